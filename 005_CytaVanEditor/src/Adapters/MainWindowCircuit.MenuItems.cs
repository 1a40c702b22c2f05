/*
 * Builds the fixed groups of toggle menu items for the main window's talk, song and transport
 * menus, and defines the nested item classes they use. Every item is given a function that returns
 * its own group. Choosing an item writes that item's value into a shared target: the talk
 * analyzer, the song editor, the current scene or the main circuit. The song tool and song
 * edit-mode groups are built lazily because their items take commands from the running main
 * circuit. The file also fixes the auto-save and backup file locations and two licensing values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ServiceProcess;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        /// <summary>
        /// Each item receives a lambda rather than the array itself because the field is still null
        /// while its own initializer runs; the lambda reads the field only when called, after
        /// assignment. The last two numbers become AttributeEditorRatio and PhonemeGraphRatio:
        /// RightEven gives 1:1, RightBroad 1:2 and FillRight 0:1. FillBottom and Hidden both carry
        /// 1:0 and differ only in their pattern value.
        /// </summary>
        private static readonly IEnumerable<PhonemeGraphPlacementPatternCircuit> phonemeGraphPlacementPatterns = new PhonemeGraphPlacementPatternCircuit[]
        {
            new PhonemeGraphPlacementPatternCircuit(() => phonemeGraphPlacementPatterns, Properties.Resources.MainMenu_Talk_PhonemeGraph_Placement_FillBottom, string.Empty, MissionAssistant.PhonemeGraphPlacementPattern.FillBottom, 1.0, 0.0),
            new PhonemeGraphPlacementPatternCircuit(() => phonemeGraphPlacementPatterns, Properties.Resources.MainMenu_Talk_PhonemeGraph_Placement_RightEven, string.Empty, MissionAssistant.PhonemeGraphPlacementPattern.RightEven, 1.0, 1.0),
            new PhonemeGraphPlacementPatternCircuit(() => phonemeGraphPlacementPatterns, Properties.Resources.MainMenu_Talk_PhonemeGraph_Placement_RightBroad, string.Empty, MissionAssistant.PhonemeGraphPlacementPattern.RightBroad, 1.0, 2.0),
            new PhonemeGraphPlacementPatternCircuit(() => phonemeGraphPlacementPatterns, Properties.Resources.MainMenu_Talk_PhonemeGraph_Placement_FillRight, string.Empty, MissionAssistant.PhonemeGraphPlacementPattern.FillRight, 0.0, 1.0),
            new PhonemeGraphPlacementPatternCircuit(() => phonemeGraphPlacementPatterns, Properties.Resources.MainMenu_Talk_PhonemeGraph_Placement_Hidden, string.Empty, MissionAssistant.PhonemeGraphPlacementPattern.Hidden, 1.0, 0.0)
        };

        /// <summary>
        /// Kana and phoneme guide modes. Choosing one dereferences CurrentScene.TalkEditor, so a
        /// scene must be loaded by then.
        /// </summary>
        private static readonly IEnumerable<PhonemeGraphViewPatternCircuit> phonemeGraphViewPatterns = new PhonemeGraphViewPatternCircuit[]
        {
            new PhonemeGraphViewPatternCircuit(() => phonemeGraphViewPatterns, "カナ表示", string.Empty, CytaVan.TalkAnalyzeControl.Models.GuideMode.Kana),
            new PhonemeGraphViewPatternCircuit(() => phonemeGraphViewPatterns, "音素表示", string.Empty, CytaVan.TalkAnalyzeControl.Models.GuideMode.Phoneme)
        };

        /// <summary>
        /// Four edit modes. Unlike most groups here, each one passes a gesture label taken from
        /// resources instead of an empty string.
        /// </summary>
        private static readonly IEnumerable<PhonemeGraphEditModeCircuit> phonemeGraphEditModes = new PhonemeGraphEditModeCircuit[]
        {
            new PhonemeGraphEditModeCircuit(() => phonemeGraphEditModes, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Accent, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Accent_InputGesture, CytaVan.TalkAnalyzeControl.Models.EditMode.Accent),
            new PhonemeGraphEditModeCircuit(() => phonemeGraphEditModes, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Pitch, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Pitch_InputGesture, CytaVan.TalkAnalyzeControl.Models.EditMode.Pitch),
            new PhonemeGraphEditModeCircuit(() => phonemeGraphEditModes, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Volume, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Volume_InputGesture, CytaVan.TalkAnalyzeControl.Models.EditMode.Volume),
            new PhonemeGraphEditModeCircuit(() => phonemeGraphEditModes, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Length, Properties.Resources.MainMenu_Talk_PhonemeGraph_EditMode_Length_InputGesture, CytaVan.TalkAnalyzeControl.Models.EditMode.Length)
        };

        /// <summary>
        /// Zoom factors double at each step, from 1.0 to 64.0 across seven items, and are written
        /// to the talk analyzer's vertical zoom.
        /// </summary>
        private static readonly IEnumerable<PhonemeGraphZoomSetterCircuit> phonemeGraphZoomSetters = new PhonemeGraphZoomSetterCircuit[]
        {
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_100p, string.Empty, 1.0),
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_200p, string.Empty, 2.0),
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_400p, string.Empty, 4.0),
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_800p, string.Empty, 8.0),
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_1600p, string.Empty, 16.0),
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_3200p, string.Empty, 32.0),
            new PhonemeGraphZoomSetterCircuit(() => phonemeGraphZoomSetters, Properties.Resources.MainMenu_Talk_PhonemeGraph_Expansion_6400p, string.Empty, 64.0)
        };

        /// <summary>
        /// Lazy defers building the array until Value is first read, because each item takes a
        /// command from App.Current.MainWindowCircuit, which a static initializer could reach
        /// before that instance exists. The supplier lambdas read songEditingTools.Value. With
        /// Lazy's default thread-safety mode, reading Value while the factory is still running
        /// throws, so the suppliers must not be called from item constructors.
        /// </summary>
        private static readonly Lazy<IList<SongEditingToolCircuit>> songEditingTools = new Lazy<IList<SongEditingToolCircuit>>(() => new SongEditingToolCircuit[]
        {
            new SongEditingToolCircuit(() => songEditingTools.Value, Properties.Resources.MainMenu_Song_CursorMode_Selector, Properties.Resources.MainMenu_Song_CursorMode_Selector_ToolTip, Properties.Resources.MainMenu_Song_CursorMode_Selector_InputGesture, App.Current.MainWindowCircuit.ArrowToolSwitchCommand),
            new SongEditingToolCircuit(() => songEditingTools.Value, Properties.Resources.MainMenu_Song_CursorMode_DeepSelector, Properties.Resources.MainMenu_Song_CursorMode_DeepSelector_ToolTip, Properties.Resources.MainMenu_Song_CursorMode_DeepSelector_InputGesture, App.Current.MainWindowCircuit.BulkSelectionToolSwitchCommand),
            new SongEditingToolCircuit(() => songEditingTools.Value, Properties.Resources.MainMenu_Song_CursorMode_Pen, Properties.Resources.MainMenu_Song_CursorMode_Pen_ToolTip, Properties.Resources.MainMenu_Song_CursorMode_Pen_InputGesture, App.Current.MainWindowCircuit.PenToolSwitchCommand),
            new SongEditingToolCircuit(() => songEditingTools.Value, Properties.Resources.MainMenu_Song_CursorMode_Line, Properties.Resources.MainMenu_Song_CursorMode_Line_ToolTip, Properties.Resources.MainMenu_Song_CursorMode_Line_InputGesture, App.Current.MainWindowCircuit.LineToolSwitchCommand),
            new SongEditingToolCircuit(() => songEditingTools.Value, Properties.Resources.MainMenu_Song_CursorMode_Eraser, Properties.Resources.MainMenu_Song_CursorMode_Eraser_ToolTip, Properties.Resources.MainMenu_Song_CursorMode_Eraser_InputGesture, App.Current.MainWindowCircuit.EraserToolSwitchCommand)
        });

        /// <summary>
        /// Each step is 3840 divided by the note fraction in its title: 1/4 gives 3840 / 4 = 960
        /// and 1/32 gives 120. A triplet is two thirds of the matching plain value, for example
        /// 1920 × 2 / 3 = 1280 for the half-note triplet.
        /// </summary>
        private static readonly IEnumerable<SongEditorQuantizeSetterCircuit> songEditorQuantizeSetters = new SongEditorQuantizeSetterCircuit[]
        {
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_1, string.Empty, 3840),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_2, string.Empty, 1920),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_2_Triplet, string.Empty, 1280),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_4, string.Empty, 960),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_4_Triplet, string.Empty, 640),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_8, string.Empty, 480),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_8_Triplet, string.Empty, 320),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_16, string.Empty, 240),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_16_Triplet, string.Empty, 160),
            new SongEditorQuantizeSetterCircuit(() => songEditorQuantizeSetters, Properties.Resources.MainMenu_Song_Quantize_1_32, string.Empty, 120)
        };

        /// <summary>
        /// Built lazily for the same reason as the tool group. The integer values are not in menu
        /// order: Timing is 5 while sitting second. They act as identifiers, so reordering the
        /// entries must keep each value with its own entry.
        /// </summary>
        private static readonly Lazy<IList<SongEditorAnalyzeModeSetterCircuit>> songEditorAnalyzeModeSetters = new Lazy<IList<SongEditorAnalyzeModeSetterCircuit>>(() => new SongEditorAnalyzeModeSetterCircuit[]
        {
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Score, Properties.Resources.MainMenu_Song_EditMode_Score_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Score_InputGesture, 0, App.Current.MainWindowCircuit.ScoreEditSwitchCommand),
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Timing, Properties.Resources.MainMenu_Song_EditMode_Timing_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Timing_InputGesture, 5, App.Current.MainWindowCircuit.TimingAdjustmentSwitchCommand),
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Volume, Properties.Resources.MainMenu_Song_EditMode_Volume_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Volume_InputGesture, 2, App.Current.MainWindowCircuit.VolumeAdjustmentSwitchCommand),
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Pitch, Properties.Resources.MainMenu_Song_EditMode_Pitch_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Pitch_InputGesture, 1, App.Current.MainWindowCircuit.PitchAdjustmentSwitchCommand),
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Vibrato_Amplitude, Properties.Resources.MainMenu_Song_EditMode_Vibrato_Amplitude_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Vibrato_Amplitude_InputGesture, 3, App.Current.MainWindowCircuit.VibratoAmpAdjustmentSwitchCommand),
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Vibrato_Frequency, Properties.Resources.MainMenu_Song_EditMode_Vibrato_Frequency_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Vibrato_Frequency_InputGesture, 4, App.Current.MainWindowCircuit.VibratoCycleAdjustmentSwitchCommand),
            new SongEditorAnalyzeModeSetterCircuit(() => songEditorAnalyzeModeSetters.Value, Properties.Resources.MainMenu_Song_EditMode_Alpha, Properties.Resources.MainMenu_Song_EditMode_Alpha_ToolTip, Properties.Resources.MainMenu_Song_EditMode_Alpha_InputGesture, 6, App.Current.MainWindowCircuit.AlphaAdjustmentSwitchCommand)
        });

        /// <summary>
        /// Left, center and right. Each item sets its own initial check state from the main
        /// circuit's current horizontal location.
        /// </summary>
        private static readonly IEnumerable<HorizontalTransportPlacementPatternCircuit> horizontalTransportPlacementPatterns = new HorizontalTransportPlacementPatternCircuit[]
        {
            new HorizontalTransportPlacementPatternCircuit(() => horizontalTransportPlacementPatterns, Properties.Resources.MainMenu_Transport_HorizontalLocation_Left, string.Empty, HorizontalAlignment.Left),
            new HorizontalTransportPlacementPatternCircuit(() => horizontalTransportPlacementPatterns, Properties.Resources.MainMenu_Transport_HorizontalLocation_Center, string.Empty, HorizontalAlignment.Center),
            new HorizontalTransportPlacementPatternCircuit(() => horizontalTransportPlacementPatterns, Properties.Resources.MainMenu_Transport_HorizontalLocation_Right, string.Empty, HorizontalAlignment.Right)
        };

        /// <summary>
        /// Top, center and bottom, with initial check state handled the same way as the horizontal
        /// group.
        /// </summary>
        private static readonly IEnumerable<VerticalTransportPlacementPatternCircuit> verticalTransportPlacementPatterns = new VerticalTransportPlacementPatternCircuit[]
        {
            new VerticalTransportPlacementPatternCircuit(() => verticalTransportPlacementPatterns, Properties.Resources.MainMenu_Transport_VerticalLocation_Top, string.Empty, VerticalAlignment.Top),
            new VerticalTransportPlacementPatternCircuit(() => verticalTransportPlacementPatterns, Properties.Resources.MainMenu_Transport_VerticalLocation_Center, string.Empty, VerticalAlignment.Center),
            new VerticalTransportPlacementPatternCircuit(() => verticalTransportPlacementPatterns, Properties.Resources.MainMenu_Transport_VerticalLocation_Bottom, string.Empty, VerticalAlignment.Bottom)
        };

        /// <summary>
        /// Time and bar-based counting. Only the Time item starts checked.
        /// </summary>
        private static readonly IEnumerable<TimeBasePatternCircuit> timeBasePatterns = new TimeBasePatternCircuit[]
        {
            new TimeBasePatternCircuit(() => timeBasePatterns, Properties.Resources.MainMenu_Transport_TimeBase_Time, string.Empty, MissionAssistant.TimeBase.Time),
            new TimeBasePatternCircuit(() => timeBasePatterns, Properties.Resources.MainMenu_Transport_TimeBase_Bars, string.Empty, MissionAssistant.TimeBase.Bars)
        };

        /// <summary>
        /// The folder sits under the user's local application data folder. The trailing backslash
        /// matters, because the save paths below are built by plain string concatenation.
        /// </summary>
        private static readonly string AutoSaveBasePath = string.Format(@"{0}\CytaVan\{1} (x64)\Suspended Work\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CytaVan Creative Studio");

        /// <summary>
        /// Also ends with a separator. Path.Combine does not add a second one when the first part
        /// already ends in one.
        /// </summary>
        private static readonly string BackupPath = string.Format(@"{0}\CytaVan\{1} (x64)\Backup\", Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CytaVan Creative Studio");

        /// <summary>
        /// The two suspended-work files use fixed names 0 and 1 in the same folder, so these two
        /// kinds of save never share a file.
        /// </summary>
        private static readonly string AnonymouslySavePath = AutoSaveBasePath + "0.ces";

        private static readonly string EmergencySavePath = AutoSaveBasePath + "1.ces";

        /// <summary>
        /// Built with Path.Combine, so it lands directly inside BackupPath.
        /// </summary>
        private static readonly string blackCertificateFilePath = System.IO.Path.Combine(BackupPath, ".sudden_death");

        /// <summary>
        /// Twenty-four hours, held as a TimeSpan so it can be added to or compared with times
        /// directly.
        /// </summary>
        private static readonly TimeSpan licenseValidityPeriod = TimeSpan.FromHours(24);

        /// <summary>
        /// The availability check runs once, on the first read of Value. Every later read returns
        /// that cached result for the rest of the process, even if the service comes up or goes
        /// down afterwards.
        /// </summary>
        private static readonly Lazy<bool> LicensingServiceIsAvailable = new Lazy<bool>(() => MissionAssistant.Authorizer.ServiceIsAvailable);

        /// <summary>
        /// A layout choice that pairs a placement pattern with a size ratio for the attribute
        /// editor and one for the phoneme graph.
        /// </summary>
        public sealed class PhonemeGraphPlacementPatternCircuit : ToggledMenuItemCircuit
        {
            public MissionAssistant.PhonemeGraphPlacementPattern PhonemeGraphPlacementPattern { get; private set; }

            public double AttributeEditorRatio { get; private set; }

            public double PhonemeGraphRatio { get; private set; }

            /// <summary>
            /// value1 becomes the attribute editor ratio and value2 the phoneme graph ratio.
            /// Swapping the arguments at a call site would swap the two panes' shares.
            /// </summary>
            public PhonemeGraphPlacementPatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string gestureLabel, MissionAssistant.PhonemeGraphPlacementPattern phonemeGraphPlacementPattern, double value1, double value2)
                : base(ownerSupplier, title, gestureLabel)
            {
                this.PhonemeGraphPlacementPattern = phonemeGraphPlacementPattern;
                this.AttributeEditorRatio = value1;
                this.PhonemeGraphRatio = value2;
            }

            protected override void OnSelected()
            {
                // Passes the whole item rather than only the pattern, so the main circuit receives
                // the pattern together with both ratios.
                App.Current.MainWindowCircuit.ApplyPhonemeGraphPlacementPattern(this);
            }
        }

        public sealed class PhonemeGraphViewPatternCircuit : ToggledMenuItemCircuit
        {
            public CytaVan.TalkAnalyzeControl.Models.GuideMode Value { get; private set; }

            public PhonemeGraphViewPatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string gestureLabel, CytaVan.TalkAnalyzeControl.Models.GuideMode value)
                : base(ownerSupplier, title, gestureLabel)
            {
                this.Value = value;
            }

            protected override void OnSelected()
            {
                // Writes directly to the current scene, so switching scenes may show a different
                // guide mode from the one checked here.
                App.Current.MainWindowCircuit.CurrentScene.TalkEditor.PhonemeGuideMode = this.Value;
            }
        }

        public sealed class PhonemeGraphEditModeCircuit : ToggledMenuItemCircuit
        {
            /// <summary>
            /// Backing field for Visibility. Its default is Visibility.Visible, the enum's zero
            /// value, until something sets it.
            /// </summary>
            private Visibility visibility;

            public CytaVan.TalkAnalyzeControl.Models.EditMode Value { get; private set; }

            public Visibility Visibility
            {
                get { return this.visibility; }
                set
                {
                    // Raises a change notification only on a real change, so setting the same
                    // value again causes no refresh.
                    if (this.visibility != value)
                    {
                        this.visibility = value;
                        this.NotifyPropertyChanged("Visibility");
                    }
                }
            }

            public PhonemeGraphEditModeCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string gestureLabel, CytaVan.TalkAnalyzeControl.Models.EditMode value)
                : base(ownerSupplier, title, gestureLabel)
            {
                this.Value = value;
            }

            protected override void OnSelected()
            {
                // Goes to the shared talk analyzer object rather than to a scene, so every scene
                // sees the same edit mode.
                MissionAssistant.ObjectHolder.TalkAnalyze.EditMode = this.Value;
            }
        }

        public sealed class PhonemeGraphZoomSetterCircuit : ToggledMenuItemCircuit
        {
            public double Value { get; private set; }

            public PhonemeGraphZoomSetterCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string gestureLabel, double value)
                : base(ownerSupplier, title, gestureLabel)
            {
                this.Value = value;
            }

            protected override void OnSelected()
            {
                // The zoom factor replaces the analyzer's vertical zoom as is. It does not
                // multiply the previous zoom.
                MissionAssistant.ObjectHolder.TalkAnalyze.VerticalZoom = this.Value;
            }
        }

        /// <summary>
        /// Carries a command for switching tools and has no selection override, so choosing this
        /// item does nothing itself beyond what the base class does. The tool changes only when
        /// Command is executed.
        /// </summary>
        public sealed class SongEditingToolCircuit : ToggledMenuItemCircuit
        {
            public ICommand Command { get; private set; }

            /// <summary>
            /// The four-string base constructor also takes a description, which the tool group
            /// fills with tooltip resources.
            /// </summary>
            public SongEditingToolCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string description, string gestureLabel, ICommand command)
                : base(ownerSupplier, title, description, gestureLabel)
            {
                this.Command = command;
            }
        }

        public sealed class SongEditorQuantizeSetterCircuit : ToggledMenuItemCircuit
        {
            public int Value { get; private set; }

            public SongEditorQuantizeSetterCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string gestureLabel, int value)
                : base(ownerSupplier, title, gestureLabel)
            {
                this.Value = value;
            }

            protected override void OnSelected()
            {
                // Sets the shared song editor's quantize step to this item's value, for example
                // 960 for the quarter-note entry.
                MissionAssistant.ObjectHolder.SongEditor.Quantize = this.Value;
            }
        }

        /// <summary>
        /// Holds both a mode identifier and the command that switches to that mode. Like the tool
        /// item it has no selection override, so the switch happens only when Command is executed.
        /// </summary>
        public sealed class SongEditorAnalyzeModeSetterCircuit : ToggledMenuItemCircuit
        {
            public int Value { get; private set; }

            public ICommand Command { get; private set; }

            public SongEditorAnalyzeModeSetterCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string description, string gestureLabel, int value, ICommand command)
                : base(ownerSupplier, title, description, gestureLabel)
            {
                this.Value = value;
                this.Command = command;
            }
        }
    }
}
namespace CytaVan.Editor.Adapters
{
    using CytaVan.Editor.MissionAssistant;

    /// <summary>
    /// ルート情報配線回路。
    /// </summary>
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        /// <summary>
        /// Three window display states. Normal is first, so it is the enum's default value 0.
        /// </summary>
        private enum ViewMode
        {
            Normal,
            OverMaximized,
            PortraitOnly,
        }

        public sealed class HorizontalTransportPlacementPatternCircuit : ToggledMenuItemCircuit
        {
            public HorizontalAlignment Value
            {
                get;
                private set;
            }

            public HorizontalTransportPlacementPatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier,
                string title, string gestureLabel, HorizontalAlignment value) : base(ownerSupplier, title, gestureLabel)
            {
                Value = value;
                // The check-state read is queued on the dispatcher rather than run here. The
                // constructor runs inside MainWindowCircuit's static initialization, and
                // App.Current.MainWindowCircuit may not be set yet. It compares against the
                // captured value argument and sets IsSelectedCore, so only the item matching the
                // current location starts checked.
                App.Current.Dispatcher.BeginInvoke(new Action(() => IsSelectedCore = App.Current.MainWindowCircuit.HorizontalTransportLocation == value));
            }

            /// <summary>
            /// Choosing an item writes its alignment straight back to the main circuit's horizontal
            /// transport location, the same property its initial check state was read from.
            /// </summary>
            protected override void OnSelected() => App.Current.MainWindowCircuit.HorizontalTransportLocation = Value;
        }

        public sealed class VerticalTransportPlacementPatternCircuit : ToggledMenuItemCircuit
        {
            public VerticalAlignment Value
            {
                get;
                private set;
            }

            public VerticalTransportPlacementPatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier,
                string title, string gestureLabel, VerticalAlignment value) : base(ownerSupplier, title, gestureLabel)
            {
                Value = value;
                // Deferred on the dispatcher for the same reason as the horizontal group,
                // comparing against the main circuit's vertical location.
                App.Current.Dispatcher.BeginInvoke(new Action(() => IsSelectedCore = App.Current.MainWindowCircuit.VerticalTransportLocation == value));
            }

            /// <summary>
            /// Writes the chosen vertical alignment back to the main circuit.
            /// </summary>
            protected override void OnSelected() => App.Current.MainWindowCircuit.VerticalTransportLocation = Value;
        }

        public sealed class TimeBasePatternCircuit : ToggledMenuItemCircuit
        {
            public TimeBase Value
            {
                get;
                private set;
            }

            public TimeBasePatternCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title,
                string gestureLabel, TimeBase value) : base(ownerSupplier, title, gestureLabel)
            {
                Value = value;
                // A scene counts time until another base is chosen.
                IsSelectedCore = value == TimeBase.Time;
            }

            protected override void OnSelected()
            {
                // The scene is updated before the notification below, so anything reading
                // ToolBarTimeBase on that notification sees the new time base.
                App.Current.MainWindowCircuit.CurrentScene.TimeBase = Value;
                // Raised on the main circuit rather than on this item, because the property whose
                // readers must refresh belongs to the main circuit.
                App.Current.MainWindowCircuit.NotifyPropertyChanged(nameof(ToolBarTimeBase));
            }
        }
    }
}
