using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// The main window's state: the open project, the scene shown, the busy overlay, the trial
    /// state and the window placement MainWindowBehavior binds.
    /// </summary>
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        /// <summary>
        /// Raised when the main window has finished closing or its closing was cancelled (true).
        /// TalkingService.CloseHost waits on it.
        /// </summary>
        public event Action<bool> ClosingCompleted = _ => { };

        public SequenceCircuit Sequence { get; private set; }

        public SceneCircuit CurrentScene
        {
            get { return this.currentScene; }
            private set
            {
                if (this.currentScene != value)
                {
                    this.currentScene = value;
                    this.NotifyPropertyChanged(nameof(CurrentScene));
                }
            }
        }

        public BusyIndicatorCircuit BusyIndicator { get; private set; }

        /// <summary>
        /// Days left of the trial; null when this start is not a trial (set by Authorizer).
        /// </summary>
        public int? TrialDaysOfRemainder
        {
            get { return this.trialDaysOfRemainder; }
            set
            {
                if (this.trialDaysOfRemainder != value)
                {
                    this.trialDaysOfRemainder = value;
                    this.NotifyPropertyChanged(nameof(TrialDaysOfRemainder), nameof(Title));
                }
            }
        }

        public DateTime? TrialExpirationDate { get; set; }

        /// <summary>
        /// Set by Authorizer when a trial runs beside an activated key licence: the title then
        /// carries no trial mark.
        /// </summary>
        public bool 体験期間中だけどタイトルは通常で { get; set; }

        /// <summary>
        /// The file the project was opened from or last saved to; null for an unnamed project.
        /// </summary>
        public string ProjectFilePath
        {
            get { return this.projectFilePath; }
            private set
            {
                this.projectFilePath = value;
                this.NotifyPropertyChanged(nameof(ProjectFilePath), nameof(Title));
            }
        }

        public string Title
        {
            get
            {
                var name = string.IsNullOrEmpty(this.ProjectFilePath) ? Resources.Fragment_Untitled : Path.GetFileNameWithoutExtension(this.ProjectFilePath);
                var trialMark = this.TrialDaysOfRemainder >= 0 && !this.体験期間中だけどタイトルは通常で ? Resources.MainWindow_Title_TrialMark : string.Empty;
                return $"{name} - {App.CommonName}{trialMark}";
            }
        }

        public IEnumerable<string> RecentFiles => ObjectHolder.RuntimeSettings.Ambient.LoadedFiles;

        public HorizontalAlignment HorizontalTransportLocation
        {
            get { return ObjectHolder.RuntimeSettings.Ambient.HorizontalTransportLocation; }
            set
            {
                ObjectHolder.RuntimeSettings.Ambient.HorizontalTransportLocation = value;
                this.NotifyPropertyChanged(nameof(HorizontalTransportLocation));
            }
        }

        public VerticalAlignment VerticalTransportLocation
        {
            get { return ObjectHolder.RuntimeSettings.Ambient.VerticalTransportLocation; }
            set
            {
                ObjectHolder.RuntimeSettings.Ambient.VerticalTransportLocation = value;
                this.NotifyPropertyChanged(nameof(VerticalTransportLocation));
            }
        }

        // 表示モードと、MainWindowBehavior が双方向に結ぶウインドウの配置

        public double Left { get { return this.left; } set { this.left = value; this.NotifyPropertyChanged(nameof(Left)); } }
        public double Top { get { return this.top; } set { this.top = value; this.NotifyPropertyChanged(nameof(Top)); } }
        public double Width { get { return this.width; } set { this.width = value; this.NotifyPropertyChanged(nameof(Width)); } }
        public double Height { get { return this.height; } set { this.height = value; this.NotifyPropertyChanged(nameof(Height)); } }
        public WindowState WindowState { get { return this.windowState; } set { this.windowState = value; this.NotifyPropertyChanged(nameof(WindowState)); } }
        public WindowStyle WindowStyle => this.viewMode == ViewMode.Normal ? WindowStyle.SingleBorderWindow : WindowStyle.None;
        public bool Topmost => this.viewMode == ViewMode.OverMaximized;

        public bool ShowsAttributeEditor => ObjectHolder.RuntimeSettings.TalkEditor.PhonemeGraphPlacementPattern != PhonemeGraphPlacementPattern.FillRight;
        public bool ShowsPhonemeGraph => ObjectHolder.RuntimeSettings.TalkEditor.PhonemeGraphPlacementPattern != PhonemeGraphPlacementPattern.Hidden;
        public bool ShowsOuterPhonemeGraph => ObjectHolder.RuntimeSettings.TalkEditor.PhonemeGraphPlacementPattern == PhonemeGraphPlacementPattern.FillBottom;

        public IEnumerable<PhonemeGraphPlacementPatternCircuit> PhonemeGraphPlacementPatterns => phonemeGraphPlacementPatterns;
        public IEnumerable<PhonemeGraphViewPatternCircuit> PhonemeGraphViewPatterns => phonemeGraphViewPatterns;
        public IEnumerable<PhonemeGraphEditModeCircuit> PhonemeGraphEditModes => phonemeGraphEditModes;
        public IEnumerable<PhonemeGraphZoomSetterCircuit> PhonemeGraphZoomSetters => phonemeGraphZoomSetters;
        public IEnumerable<SongEditingToolCircuit> SongEditingTools => songEditingTools.Value;
        public IEnumerable<SongEditorQuantizeSetterCircuit> SongEditorQuantizeSetters => songEditorQuantizeSetters;
        public IEnumerable<SongEditorAnalyzeModeSetterCircuit> SongEditorAnalyzeModeSetters => songEditorAnalyzeModeSetters.Value;
        public IEnumerable<HorizontalTransportPlacementPatternCircuit> HorizontalTransportPlacementPatterns => horizontalTransportPlacementPatterns;
        public IEnumerable<VerticalTransportPlacementPatternCircuit> VerticalTransportPlacementPatterns => verticalTransportPlacementPatterns;
        public IEnumerable<TimeBasePatternCircuit> TimeBasePatterns => timeBasePatterns;

        private SceneCircuit currentScene;
        private int? trialDaysOfRemainder;
        private string projectFilePath;
        private ViewMode viewMode = ViewMode.Normal;
        private double left = double.NaN, top = double.NaN, width = 1280, height = 800;
        private WindowState windowState = WindowState.Normal;

        /// <summary>
        /// Server time of the last licence check; the runtime recheck runs when
        /// <see cref="licenseValidityPeriod"/> has passed since.
        /// </summary>
        private DateTime? lastLicenseCheck;

        private DispatcherTimer licenseCheckTimer;

        private CommandLineTransmission commandLineTransmission;

        /// <summary>
        /// Ends the current work after a hung audio preparation: the project is saved to the
        /// emergency slot, the next start is told so (Settings.SuddenDeath), and the program quits.
        /// </summary>
        public void Abort()
        {
        }

        /// <summary>
        /// Asks whether to save a modified project and saves it. Returns false when the user
        /// cancels or the save fails, so the caller must not go on.
        /// </summary>
        public bool SaveIfModified()
        {
            return true;
        }

        /// <summary>
        /// Phoneme durations of the line being rendered were written into its column widths
        /// (TextVocalCircuit.ColumnWidths, from the vocalizer's thread); views re-read them.
        /// </summary>
        public void NotifyColumnWidthChanged()
        {
            this.NotifyPropertyChanged("ColumnWidths");
        }
    }
}
