using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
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
                    // A new scene's talk editor takes the chosen phoneme-graph placement.
                    var placement = phonemeGraphPlacementPatterns.FirstOrDefault(item => item.IsSelected);
                    if (placement != null) this.ApplyPhonemeGraphPlacementPattern(placement);
                    // A new scene counts in the chosen time base, which the Time base lists show checked.
                    var timeBase = timeBasePatterns.FirstOrDefault(item => item.IsSelected);
                    if (timeBase != null && value != null) value.TimeBase = timeBase.Value;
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

        /// <summary>Transport ▸ Return to beginning on stopped: the setting AudioControlCircuit reads when playback stops.</summary>
        public bool ReturnsToBeginningOnStopped
        {
            get { return ObjectHolder.RuntimeSettings.Ambient.ForciblyReturnsToBeginning; }
            set
            {
                ObjectHolder.RuntimeSettings.Ambient.ForciblyReturnsToBeginning = value;
                this.NotifyPropertyChanged(nameof(ReturnsToBeginningOnStopped));
            }
        }

        /// <summary>Talk ▸ Input continuously: the setting the talk list's Enter handling (DataGridConvenience) reads.</summary>
        public bool ContinualInput
        {
            get { return ObjectHolder.RuntimeSettings.TalkEditor.ContinualInput; }
            set
            {
                ObjectHolder.RuntimeSettings.TalkEditor.ContinualInput = value;
                this.NotifyPropertyChanged(nameof(ContinualInput));
            }
        }

        /// <summary>Talk ▸ Auto alignment: the setting that lets a talk line's change move the lines after it (SceneCircuit, TextVocalCircuit read it).</summary>
        public bool AllowsInterrupt
        {
            get { return ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt; }
            set
            {
                ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt = value;
                this.NotifyPropertyChanged(nameof(AllowsInterrupt));
            }
        }

        /// <summary>Talk ▸ Phoneme graph ▸ Show the duration manipulator: the setting both phoneme graphs' IsOverlayDuration follow.</summary>
        public bool ShowsLengthManipulator
        {
            get { return ObjectHolder.RuntimeSettings.TalkEditor.ShowsLengthManipulator; }
            set
            {
                ObjectHolder.RuntimeSettings.TalkEditor.ShowsLengthManipulator = value;
                this.NotifyPropertyChanged(nameof(ShowsLengthManipulator));
            }
        }

        // 表示モードと、MainWindowBehavior が双方向に結ぶウインドウの配置

        public double Left { get { return this.left; } set { this.left = value; this.NotifyPropertyChanged(nameof(Left)); } }
        public double Top { get { return this.top; } set { this.top = value; this.NotifyPropertyChanged(nameof(Top)); } }
        public double Width { get { return this.width; } set { this.width = value; this.NotifyPropertyChanged(nameof(Width)); } }
        public double Height { get { return this.height; } set { this.height = value; this.NotifyPropertyChanged(nameof(Height)); } }
        public WindowState WindowState { get { return this.windowState; } set { this.windowState = value; this.NotifyPropertyChanged(nameof(WindowState)); } }
        // MainWindowBehavior binds these two-way, which needs a setter; the view mode decides them, so a value from the window is answered with it.
        public WindowStyle WindowStyle { get { return this.viewMode == ViewMode.Normal ? WindowStyle.SingleBorderWindow : WindowStyle.None; } set { this.NotifyPropertyChanged(nameof(WindowStyle)); } }
        public bool Topmost { get { return this.viewMode == ViewMode.OverMaximized; } set { this.NotifyPropertyChanged(nameof(Topmost)); } }
        /// <summary>View ▸ Portrait: the window shows the portrait alone, without frame, and is moved by dragging it anywhere.</summary>
        public bool IsPortraitOnly => this.viewMode == ViewMode.PortraitOnly;

        // 音素グラフの配置: 右側の枠は配分の比率で、下側の枠は配置パターンで決まる (Hidden と FillBottom は同じ比率)
        public bool ShowsAttributeEditor => this.CurrentScene.TalkEditor.AttributeEditorRatio > 0;
        public bool ShowsPhonemeGraph => this.CurrentScene.TalkEditor.PhonemeGraphRatio > 0;
        public bool ShowsOuterPhonemeGraph => this.CurrentScene.TalkEditor.PhonemeGraphPlacementPattern == PhonemeGraphPlacementPattern.FillBottom;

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

        /// <summary>
        /// The toolbar's time base (0 bars, 1 time): the one the Time base lists have chosen. The toolbar's own
        /// time-base menu chooses there too while the time base may be changed (CanChangeTimeBase, as those lists
        /// are enabled); otherwise the toolbar shows the chosen one again.
        /// </summary>
        public int ToolBarTimeBase
        {
            get { return timeBasePatterns.FirstOrDefault(item => item.IsSelected)?.Value == TimeBase.Bars ? 0 : 1; }
            set
            {
                if (this.CurrentScene?.CanChangeTimeBase == true) timeBasePatterns.First(item => item.Value == (value == 0 ? TimeBase.Bars : TimeBase.Time)).IsSelected = true;
                this.NotifyPropertyChanged(nameof(ToolBarTimeBase));
            }
        }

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
        private DateTime lastLicenseCheck;

        private DispatcherTimer licenseCheckTimer;

        private CommandLineTransmission commandLineTransmission;

        /// <summary>
        /// Authorisation comes first: when it fails the program ends (ForceShutdownException, which
        /// App.OnStartup turns into a quiet shutdown) before any project or window exists.
        /// </summary>
        public MainWindowCircuit()
        {
            // Authorizer writes the trial state into App.Current.MainWindowCircuit while it runs.
            App.Current.MainWindowCircuit = this;
            // No main window exists while Authorize runs: each licence dialog becomes App.MainWindow
            // while it is open, and closing it must not end the program. Meanwhile only an explicit
            // Shutdown (App.OnStartup, on ForceShutdownException or an error) ends it.
            var shutdownMode = App.Current.ShutdownMode;
            App.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            try
            {
                Authorizer.Authorize();
            }
            catch (AssertionException exception)
            {
                Logger.WriteErrorLog(exception, "ライセンス認証失敗により起動中止");
                Notice.ShowWarning("{0}", exception.Message);
                throw new ForceShutdownException(exception.Message, exception);
            }
            finally
            {
                App.Current.ShutdownMode = shutdownMode;
            }

            this.BusyIndicator = new BusyIndicatorCircuit();
            this.Sequence = new SequenceCircuit();
            this.CurrentScene = this.Sequence.Scenes.First();
            this.InitializeCommands();

            // 前回の起動マークが残っていれば、前回は正しく終了しなかった
            var crashed = this.StartsAfterCrash();
            this.起動マーキング();

            // A fatal error leaves the project in the emergency slot for the next start.
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => this.SaveForEmergency();

            UpdateAnnounceCircuit2.ClearWreck();

            // The rest needs the main window (its handle for the command-line receiver, its
            // Closing event), which App shows right after this constructor.
            App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
            {
                var window = App.Current.MainWindow;
                window.Closing += this.MainWindow_Closing;

                this.commandLineTransmission = new CommandLineTransmission(window);
                this.commandLineTransmission.Received += switches => this.ApplyCommandLine(switches.Source);

                this.ResetSelectionState_PhonemeGraphPlacementPattern();
                this.RestoreOnStart(crashed);
                this.ApplyCommandLine(Environment.CommandLine);

                TalkingServiceHost.Instance.Start();

                this.CheckForUpdatesOnStart();
                this.StartLicenseRecheck();
            }));
        }

        /// <summary>
        /// True when the marker of an earlier start is still there (that run did not end through
        /// the main window) or the earlier run ended by <see cref="Abort"/>.
        /// </summary>
        private bool StartsAfterCrash()
        {
            return this.まだ起動マーキングしてないのに既に起動マークがあるぞ() || Settings.Default.SuddenDeath;
        }

        /// <summary>
        /// After a crash the project of the emergency slot is offered; otherwise, when the
        /// previous state is to be resumed, the last edited file or the unnamed project of the
        /// anonymous slot is opened. Both slots are read once.
        /// </summary>
        private void RestoreOnStart(bool crashed)
        {
            if (crashed && File.Exists(EmergencySavePath))
            {
                if (Notice.ShowQuestion(Resources.Message_Confirm_RestoreFromBackup) == MessageBoxResult.Yes)
                    this.OpenProject(EmergencySavePath, false);
                DeleteQuietly(EmergencySavePath);
            }
            else if (ObjectHolder.RuntimeSettings.Ambient.ResumesPreviousState)
            {
                var lastEditedFile = ObjectHolder.RuntimeSettings.Ambient.LastEditedFile;
                if (!string.IsNullOrEmpty(lastEditedFile) && File.Exists(lastEditedFile))
                    this.OpenProject(lastEditedFile, true);
                else if (File.Exists(AnonymouslySavePath))
                    this.OpenProject(AnonymouslySavePath, false);
            }
            DeleteQuietly(AnonymouslySavePath);

            Settings.Default.SuddenDeath = false;
            Settings.Default.Save();
        }

        /// <summary>
        /// /load:path (CommandLineHelper's LoadingSwitch), from this start's command line or one
        /// forwarded by a second start: a project is opened, any other file is imported as a
        /// MusicXML score into the selected track.
        /// </summary>
        private void ApplyCommandLine(string commandLine)
        {
            var loading = new CommandLineHelper(commandLine).Find<LoadingSwitch>();
            if (loading == null || !File.Exists(loading.FilePath)) return;

            if (string.Compare(Path.GetExtension(loading.FilePath), ProjectFileExtension, true) == 0)
            {
                if (this.SaveIfModified()) this.OpenProject(loading.FilePath, true);
            }
            else
            {
                App.Current.IndependentProperties.IsConductorImportOfSong = true;
                this.CurrentScene.ImportMusicXml(loading.FilePath, this.CurrentScene.SelectedGroup);
            }
        }

        /// <summary>
        /// UpdateAnnounceCircuit tells whether this version may still be used: a revoked one shows
        /// the newer version and ends. The announcement of UpdateAnnounceCircuit2 (with its
        /// updater) follows when the setting asks for a check on start.
        /// </summary>
        private void CheckForUpdatesOnStart()
        {
            var announcement = new UpdateAnnounceCircuit();
            announcement.CheckNewerVersion(App.PackageModel);
            if (!announcement.ThisVersionIsAvailable)
            {
                announcement.ShowDialog(true);
                this.aborting = true;
                App.Current.Shutdown();
                return;
            }

            if (ObjectHolder.RuntimeSettings.Ambient.CheckForUpdatesOnStartUp)
            {
                var announcement2 = new UpdateAnnounceCircuit2();
                if (announcement2.CheckNewer() == VersionCheckResult.NewerWasFound)
                    announcement2.ShowDialog(false);
            }
        }

        /// <summary>
        /// A trial start is checked again with the licence server once per
        /// <see cref="licenseValidityPeriod"/>, counted in server time, while the program runs.
        /// </summary>
        private void StartLicenseRecheck()
        {
            if (!(this.TrialDaysOfRemainder >= 0) || !LicensingServiceIsAvailable.Value) return;

            this.lastLicenseCheck = this.GetDateTimeOnServer() ?? DateTime.Now;
            this.licenseCheckTimer = new DispatcherTimer(TimeSpan.FromHours(1), DispatcherPriority.Background, (sender, e) => this.RecheckLicense(), App.Current.Dispatcher);
        }

        /// <summary>
        /// Ends the program (after offering to save) when the trial is no longer in use, has
        /// passed its expiration date, or cannot be confirmed by the server.
        /// </summary>
        private void RecheckLicense()
        {
            // The server's clock when it answers, so a changed local clock neither hastens nor
            // delays the check; the local one otherwise.
            var serverNow = this.GetDateTimeOnServer();
            var now = serverNow ?? DateTime.Now;
            if (now - this.lastLicenseCheck < licenseValidityPeriod) return;
            this.lastLicenseCheck = now;

            TrialState state;
            try
            {
                state = Authorizer.CheckTrialUseAtRuntime();
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, "体験版の定期確認時");
                state = TrialState.NotUse;
            }

            if (state == TrialState.InUse && serverNow.HasValue && !(serverNow.Value > this.TrialExpirationDate)) return;

            this.licenseCheckTimer.Stop();
            Notice.ShowWarning(Resources.Message_License_AppTrial_AlreadyExpired);
            this.SaveIfModified();
            this.aborting = true;
            App.Current.Shutdown();
        }

        /// <summary>
        /// Ends the current work after a hung audio preparation: the project is saved to the
        /// emergency slot, the next start is told so (Settings.SuddenDeath), and the program quits.
        /// Called from timer threads too, so the work goes to the dispatcher.
        /// </summary>
        public void Abort()
        {
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (this.aborting) return;
                this.aborting = true;
                this.SaveForEmergency();
                Settings.Default.SuddenDeath = true;
                Settings.Default.Save();
                App.Current.Shutdown();
            }));
        }

        /// <summary>
        /// Ends the program for the updater, which waits for this process to end; saving was
        /// offered before the update began (UpdateAnnounceCircuit2.UpdateCommand).
        /// </summary>
        public void QuitForUpdate()
        {
            this.aborting = true;
            App.Current.Shutdown();
        }

        /// <summary>
        /// Asks whether to save a modified project and saves it. Returns false when the user
        /// cancels or the save fails, so the caller must not go on.
        /// </summary>
        public bool SaveIfModified()
        {
            if (!this.HasModified) return true;

            switch (Notice.ShowQuestionOrCancellation(Resources.Message_Confirm_SaveProject))
            {
                case MessageBoxResult.Yes:
                    return this.SaveProject(false);
                case MessageBoxResult.No:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Phoneme durations of the line being rendered were written into its column widths
        /// (TextVocalCircuit.ColumnWidths, from the vocalizer's thread); the talk editor's line
        /// re-reads them.
        /// </summary>
        public void NotifyColumnWidthChanged()
        {
            (this.CurrentScene.TalkEditor.SelectedUnit as TextVocalCircuit)?.NotifyPropertyChanged(nameof(TextVocalCircuit.ColumnWidths));
        }

        private bool HasModified => this.Sequence.HasModified || this.holdsRestoredProject
            || ObjectHolder.SongEditorHasModifiedAboutEmpty()
            || this.Sequence.Scenes.SelectMany(scene => scene.UnitGroups).Any(group => group.Category == UnitCategory.SingerSong && ObjectHolder.SongEditorHasModifiedOf(group.Id));

        /// <summary>
        /// The window's Closing: a cancelled save keeps it open. Closing for good clears the start
        /// marker, keeps an unnamed project for the next start when the previous state is resumed,
        /// stops the talk service and saves the runtime settings. ClosingCompleted tells either way.
        /// </summary>
        private void MainWindow_Closing(object sender, CancelEventArgs e)
        {
            var canceled = false;
            if (!this.aborting)
            {
                if (ObjectHolder.RuntimeSettings.Ambient.ResumesPreviousState && string.IsNullOrEmpty(this.ProjectFilePath) && this.HasModified)
                    WriteProjectQuietly(this.Sequence.Data, AnonymouslySavePath);
                else
                    canceled = !this.SaveIfModified();
            }
            e.Cancel = canceled;

            if (!canceled)
            {
                this.CurrentScene.AudioControl.Stop();
                this.licenseCheckTimer?.Stop();
                this.commandLineTransmission?.Dispose();
                TalkingServiceHost.Instance.Dispose();
                this.起動マーク消去();
                ObjectHolder.RuntimeSettings.Ambient.LastEditedFile = this.ProjectFilePath;
                ObjectHolder.RuntimeSettings.TalkEditor.PhonemeGraphPlacementPattern = this.CurrentScene.TalkEditor.PhonemeGraphPlacementPattern;
                ObjectHolder.RuntimeSettings.Save();
            }

            this.ClosingCompleted(canceled);
        }

        /// <summary>
        /// Writes a modified project to the emergency slot; a failure is only logged.
        /// </summary>
        private void SaveForEmergency()
        {
            if (this.Sequence != null && this.HasModified)
                WriteProjectQuietly(this.Sequence.Data, EmergencySavePath);
        }

        /// <summary>
        /// Opens a project file. A file from an autosave slot is opened as an unnamed project
        /// (<paramref name="keepsName"/> false), so saving it asks for a name.
        /// </summary>
        private bool OpenProject(string path, bool keepsName)
        {
            Sequence data;
            try
            {
                data = ReadProject(path);
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, "プロジェクト読み込み時");
                Notice.ShowWarning(Resources.Message_Error_OpenFile);
                return false;
            }

            this.CurrentScene.AudioControl.Stop();
            ObjectHolder.UndoBuffer.Clear();
            this.Sequence.Reset(data);
            this.CurrentScene = this.Sequence.Scenes.First();
            this.ProjectFilePath = keepsName ? path : null;
            // A project restored from a slot counts as unsaved until it is saved.
            this.holdsRestoredProject = !keepsName;
            if (keepsName)
            {
                this.Sequence.CommitSensing();
                this.AddRecentFile(path);
            }
            return true;
        }

        /// <summary>
        /// Saves under the project's name, or under a name asked for when it has none or
        /// <paramref name="asNewName"/> is set. The file being overwritten goes to the backup
        /// folder first (File ▸ Open backup reads it).
        /// </summary>
        private bool SaveProject(bool asNewName)
        {
            var path = this.ProjectFilePath;
            if (asNewName || string.IsNullOrEmpty(path))
            {
                var dialog = new Microsoft.Win32.SaveFileDialog
                {
                    Title = Resources.Dialog_SaveProject_Title,
                    Filter = Resources.Dialog_FileFilter_CCSProjectFile,
                    InitialDirectory = string.IsNullOrEmpty(path) ? ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder() : Path.GetDirectoryName(path),
                    FileName = string.IsNullOrEmpty(path) ? Resources.Dialog_Generic_DefaultName_Project : Path.GetFileName(path),
                    DefaultExt = ProjectFileExtension,
                    OverwritePrompt = true,
                };
                if (!(dialog.ShowDialog() ?? false)) return false;
                path = dialog.FileName;
            }

            try
            {
                if (File.Exists(path))
                {
                    Directory.CreateDirectory(BackupPath);
                    File.Copy(path, Path.Combine(BackupPath, Path.GetFileName(path)), true);
                }
                WriteProject(this.Sequence.Data, path);
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, "プロジェクト保存時");
                Notice.ShowWarning(Resources.Message_Error_Save);
                return false;
            }

            this.ProjectFilePath = path;
            this.holdsRestoredProject = false;
            this.Sequence.CommitSensing();
            ObjectHolder.SongEditorCommitSensing();
            this.AddRecentFile(path);
            return true;
        }

        /// <summary>
        /// Puts the file first in the recent list (RuntimeSettings' LoadedFiles), at most
        /// Settings.MaxRecentFileHistory entries.
        /// </summary>
        private void AddRecentFile(string path)
        {
            var ambient = ObjectHolder.RuntimeSettings.Ambient;
            ambient.LoadedFiles = new[] { path }
                .Concat(ambient.LoadedFiles.Where(item => string.Compare(item, path, true) != 0))
                .Take(Settings.Default.MaxRecentFileHistory)
                .ToArray();
            this.NotifyPropertyChanged(nameof(RecentFiles));
        }

        private const string ProjectFileExtension = ".ccs";

        private static Sequence ReadProject(string path) => new Sequence(XElement.Load(path));

        private static void WriteProject(Sequence data, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            data.ToXElement().Save(path);
        }

        private static void WriteProjectQuietly(Sequence data, string path)
        {
            try
            {
                WriteProject(data, path);
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception, "自動保存時");
            }
        }

        private static void DeleteQuietly(string path)
        {
            try
            {
                if (File.Exists(path)) File.Delete(path);
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
            }
        }

        /// <summary>
        /// Set when the program ends without asking (Abort, a revoked version, an ended trial).
        /// </summary>
        private bool aborting;

        private bool holdsRestoredProject;
    }
}
