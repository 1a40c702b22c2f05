/*
 * Adapts a scene for the song editor view. Playback time, dead end and repeat point read and write
 * through the parent SceneCircuit, and the parent's property changes are raised again here under
 * the same names. It also carries the song editor's saved settings between the scene data and the
 * live tool bar and editor. SetPreservedState stages a scene's saved settings,
 * ValidatePreservedState applies them once a singer song group is selected and drops the staged
 * copy, and PreserveState writes the live settings back into the scene only when nothing is
 * staged.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;

using CytaVan.Editor.Data;
using CytaVan.Editor.UIs;
using CytaVan.Editor.UIs.Boosters;
using CytaVan.Editor.Utilities;

using CytaVan.ToolBarControl;

namespace CytaVan.Editor.Adapters
{
    public sealed class SongEditorCircuit : EditorBase
    {
        /// <summary>
        /// Holds a scene's saved song editor settings between SetPreservedState and
        /// ValidatePreservedState.
        /// </summary>
        private sealed class PreservedEditorState
        {
            internal int Quantize
            {
                get; set;
            }

            internal int Mode
            {
                get; set;
            }

            internal int EditingTool
            {
                get; set;
            }

            internal AnalyzeFlags DetailReferenceState
            {
                get; set;
            }

            internal AnalyzeFlags DetailReferenceOldState
            {
                get; set;
            }
        }

        /// <summary>
        /// Null means nothing is staged; ValidatePreservedState resets it to null after applying
        /// it.
        /// </summary>
        private PreservedEditorState initialEditorState;

        public SceneCircuit Parent { get; private set; }

        public Guid PresentationId
        {
            // Guid.Empty stands for no selected group.
            get { return (Parent.SelectedGroup != null) ? Parent.SelectedGroup.Id : Guid.Empty; }
        }

        public TimeSpan PlaybackTime
        {
            get { return Parent.PlaybackTime; }

            set
            {
                if (Parent.PlaybackTime != value)
                {
                    Parent.PlaybackTime = value;

                    NotifyPropertyChanged("PlaybackTime");
                }
            }
        }

        public TimeSpan DeadEnd
        {
            get { return Parent.DeadEnd; }

            set
            {
                if (Parent.DeadEnd != value)
                {
                    Parent.DeadEnd = value;

                    NotifyPropertyChanged("DeadEnd");
                }
            }
        }

        public TimeSpan RepeatPoint
        {
            get { return Parent.RepeatPoint; }

            set
            {
                if (Parent.RepeatPoint != value)
                {
                    Parent.RepeatPoint = value;

                    NotifyPropertyChanged("RepeatPoint");
                }
            }
        }

        internal SongEditorCircuit(SceneCircuit parent)
        {
            Parent                  =  parent;
            // The parent keeps a reference to this handler until Dispose removes it.
            Parent.PropertyChanged += Parent_PropertyChanged;
        }

        public override void Dispose()
        {
            Parent.PropertyChanged -= Parent_PropertyChanged;
        }

        private void Parent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A selection change is not raised again under its own name. For a singer song
                // group it becomes a PresentationId change and applies any staged settings; other
                // categories raise nothing.
                case "SelectedGroup" :
                {
                    if (Parent.SelectedGroup != null && Parent.SelectedGroup.Category == UnitCategory.SingerSong)
                    {
                        NotifyPropertyChanged("PresentationId");
                        ValidatePreservedState();
                    }
                    break;
                }
                default :
                    // Every other parent property is raised again under its own name, which is how
                    // PlaybackTime, DeadEnd and RepeatPoint here stay current when the parent
                    // changes them.
                    NotifyPropertyChanged(e.PropertyName);
                    break;
            }
        }
        
        public ICommand DurationChangedCommand
        {
            get { return Parent.SongDurationChangedCommand; }
        }

        public void SetPreservedState(CytaVan.Editor.Data.Scene source)
        {
            // A staged object that is already present is reused, so a second call before it is
            // applied overwrites the first.
            if (initialEditorState == null)
                initialEditorState = new PreservedEditorState();

            initialEditorState.Quantize              = source.SongEditorQuantizeSetting;
            initialEditorState.Mode                  = source.SongEditorModeSetting;
            initialEditorState.EditingTool           = source.SongEditorToolSetting;
            initialEditorState.DetailReferenceState  = source.SongEditorDetailReferenceState;
            initialEditorState.DetailReferenceOldState = source.SongEditorDetailReferenceOldState;
        }

        public void ValidatePreservedState()
        {
            if (initialEditorState != null)
            {
                Editor.MissionAssistant.ObjectHolder.ToolBar.Quantize              = initialEditorState.Quantize;
                Editor.MissionAssistant.ObjectHolder.ToolBar.AnalyzeMode           = initialEditorState.Mode;
                // Exactly one tool button is checked for indexes 0 to 4; any other index leaves
                // all five unchecked.
                Editor.MissionAssistant.ObjectHolder.ToolBar.IsArrowButtonChecked  = initialEditorState.EditingTool == 0;
                Editor.MissionAssistant.ObjectHolder.ToolBar.IsPenButtonChecked    = initialEditorState.EditingTool == 1;
                Editor.MissionAssistant.ObjectHolder.ToolBar.IsLineButtonChecked   = initialEditorState.EditingTool == 2;
                Editor.MissionAssistant.ObjectHolder.ToolBar.IsEraserButtonChecked = initialEditorState.EditingTool == 3;

                Editor.MissionAssistant.ObjectHolder.ToolBar.IsBulkSelectionButtonChecked = initialEditorState.EditingTool == 4;

                // dynamic defers member lookup to run time, so a renamed or missing member on the
                // song editor fails only when this line runs.
                dynamic editor = Editor.MissionAssistant.ObjectHolder.SongEditor;

                editor.AnalyzeRefer     = initialEditorState.DetailReferenceState;
                editor.PrevAnalyzeRefer = initialEditorState.DetailReferenceOldState;

                // Clearing the staged state means it is applied only once, and it lets
                // PreserveState write again.
                initialEditorState = null;
            }
        }

        /// <summary>
        /// Keeps the song editor's current quantize, mode, tool and detail reference in the scene,
        /// so a save stores them. Until ValidatePreservedState has applied the scene's own state,
        /// the values read from it stand.
        /// </summary>
        public void PreserveState()
        {
            if (initialEditorState != null)
                return;

            dynamic editor = Editor.MissionAssistant.ObjectHolder.SongEditor;

            // Quantize and mode are read from the song editor here, while ValidatePreservedState
            // writes them to the tool bar.
            Parent.Data.SongEditorQuantizeSetting = (int)editor.Quantize;
            Parent.Data.SongEditorModeSetting     = (int)editor.AnalyzeMode;
            // The tool index as ValidatePreservedState reads it: 0 arrow, 1 pen, 2 line, 3 eraser,
            // 4 bulk selection.
            Parent.Data.SongEditorToolSetting     = (bool)editor.IsPenButtonChecked ? 1 : (bool)editor.IsLineButtonChecked ? 2 : (bool)editor.IsEraserButtonChecked ? 3 : (bool)editor.IsBulkSelectionButtonChecked ? 4 : 0;
            Parent.Data.SongEditorDetailReferenceState    = (AnalyzeFlags)editor.AnalyzeRefer;
            Parent.Data.SongEditorDetailReferenceOldState = (AnalyzeFlags)editor.PrevAnalyzeRefer;
        }
    }
}
