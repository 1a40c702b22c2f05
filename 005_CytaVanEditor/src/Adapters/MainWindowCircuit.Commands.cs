/*
 * Builds the main menu's commands and the helpers they share. InitializeCommands assigns every
 * command property, so each one is null until it has run. The commands act on CurrentScene, on the
 * Sequence, and on shared objects in ObjectHolder such as the undo buffer, the toolbar and the
 * song editor. Commands that replace the open project (new, open, open recent, import settings)
 * first call SaveIfModified and stop when it returns false. Dialogs go through ShowDialog, which
 * makes the main window their owner; file choices go through AskFileToOpen, which returns null
 * when the user cancels.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// The main menu's commands (MainMenu_* resources), each over code that exists.
    /// </summary>
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        // ファイル
        public ICommand NewProjectCommand { get; private set; }
        public ICommand OpenProjectCommand { get; private set; }
        public ICommand OpenBackupProjectCommand { get; private set; }
        public ICommand OpenRecentFileCommand { get; private set; }
        public ICommand SaveProjectCommand { get; private set; }
        public ICommand SaveProjectAsCommand { get; private set; }
        public ICommand ImportMusicXMLCommand { get; private set; }
        public ICommand ImportSettingsCommand { get; private set; }
        public ICommand ExportSettingsCommand { get; private set; }
        public ICommand ExportMixedWaveformCommand { get; private set; }
        public ICommand ExportWaveformOfSongCommand { get; private set; }
        public ICommand ExportTextCommand { get; private set; }
        public ICommand QuitCommand { get; private set; }

        // 編集
        public ICommand UndoCommand { get; private set; }
        public ICommand RedoCommand { get; private set; }
        public ICommand CutCommand { get; private set; }
        public ICommand CopyCommand { get; private set; }
        public ICommand PasteCommand { get; private set; }
        public ICommand InsertCommand { get; private set; }
        public ICommand DeleteCommand { get; private set; }
        public ICommand SelectAllCommand { get; private set; }
        public ICommand BeginEditCommand { get; private set; }
        public ICommand BeginEditNextUnitCommand { get; private set; }
        public ICommand BeginEditPreviousUnitCommand { get; private set; }

        // トーク
        public ICommand RegisterWordCommand { get; private set; }
        public ICommand UserDictionaryCommand { get; private set; }
        public ICommand PhraseClipsCommand { get; private set; }
        public ICommand ResetPhonemeGraphCommand { get; private set; }

        // ソング: ツールと調整モードの切り替え、小節
        public ICommand ArrowToolSwitchCommand { get; private set; }
        public ICommand BulkSelectionToolSwitchCommand { get; private set; }
        public ICommand PenToolSwitchCommand { get; private set; }
        public ICommand LineToolSwitchCommand { get; private set; }
        public ICommand EraserToolSwitchCommand { get; private set; }
        public ICommand ScoreEditSwitchCommand { get; private set; }
        public ICommand TimingAdjustmentSwitchCommand { get; private set; }
        public ICommand VolumeAdjustmentSwitchCommand { get; private set; }
        public ICommand PitchAdjustmentSwitchCommand { get; private set; }
        public ICommand VibratoAmpAdjustmentSwitchCommand { get; private set; }
        public ICommand VibratoCycleAdjustmentSwitchCommand { get; private set; }
        public ICommand AlphaAdjustmentSwitchCommand { get; private set; }
        public ICommand AddMeasureCommand { get; private set; }
        public ICommand InsertMeasuresCommand { get; private set; }
        public ICommand DeleteMeasuresCommand { get; private set; }
        public ICommand FillSpacesCommand { get; private set; }
        public ICommand SongInputSentenceCommand { get; private set; }

        // 再生
        public ICommand PlayOrPauseCommand { get; private set; }
        public ICommand StopCommand { get; private set; }
        public ICommand MoveToBeginningCommand { get; private set; }
        public ICommand MoveToStartMarkerCommand { get; private set; }
        public ICommand MoveToEndMarkerCommand { get; private set; }
        public ICommand MoveToSpecifiedPositionCommand { get; private set; }
        public ICommand MoveToSelectedItemCommand { get; private set; }

        /// <summary>
        /// Transport ▸ Move to selected item's item: on a talk track the line the talk editor has chosen, on
        /// another track the unit chosen on its lane.
        /// </summary>
        private TimedUnitCircuit SelectedItem => (this.CurrentScene?.SelectedGroup?.Category == UnitCategory.TextVocal
            ? this.CurrentScene.TalkEditor.SelectedUnit : this.CurrentScene?.Units.FirstOrDefault(item => item.IsInSelectedGroup && item.IsSelected)) as TimedUnitCircuit;

        // 表示
        public ICommand ViewDefaultCommand { get; private set; }
        public ICommand ViewPortraitCommand { get; private set; }
        public ICommand ViewWidenCommand { get; private set; }

        // ツール
        public ICommand PreferenceCommand { get; private set; }

        // ヘルプ
        public ICommand VersionCommand { get; private set; }
        public ICommand ActivateLicenseCommand { get; private set; }
        public ICommand ProductKeysCommand { get; private set; }
        public ICommand PurchaseCommand { get; private set; }
        public ICommand CheckNewVersionCommand { get; private set; }
        public ICommand ManualCommand { get; private set; }
        public ICommand OfficialWebSiteCommand { get; private set; }

        /// <summary>
        /// The lambdas capture this and read CurrentScene when they run, not when they are created,
        /// so they follow any later change of scene.
        /// </summary>
        private void InitializeCommands()
        {
            // ファイル
            this.NewProjectCommand = DelegateCommand.Create(() =>
            {
                // When SaveIfModified returns false the current project is left untouched.
                // Playback is stopped and the undo history cleared before Sequence.Reset.
                // CurrentScene is then pointed at the first scene of the reset sequence.
                if (!this.SaveIfModified()) return;
                this.CurrentScene.AudioControl.Stop();
                ObjectHolder.UndoBuffer.Clear();
                this.Sequence.Reset();
                this.CurrentScene = this.Sequence.Scenes.First();
                // A null path leaves the new project without a file name; the restored-project
                // flag is cleared along with it.
                this.ProjectFilePath = null;
                this.holdsRestoredProject = false;
            });
            // The file dialog starts in the import folder taken from the runtime settings.
            this.OpenProjectCommand = DelegateCommand.Create(() => this.AskAndOpenProject(ObjectHolder.RuntimeSettings.Ambient.GetReliableImportFolder()));
            // A backup is opened unnamed, like an autosave slot: Save asks for a name instead of
            // writing over the backup itself.
            this.OpenBackupProjectCommand = DelegateCommand.Create(() => this.AskAndOpenProject(BackupPath, false));
            this.OpenRecentFileCommand = DelegateCommand.Create<string>(path =>
            {
                // Opens the given path without a file dialog and keeps its name. It is enabled
                // only for a non-empty path, and the save prompt can still stop it.
                if (this.SaveIfModified()) this.OpenProject(path, true);
            }, path => !string.IsNullOrEmpty(path));
            // Save and Save As share SaveProject; only Save As passes true.
            this.SaveProjectCommand = DelegateCommand.Create(() => this.SaveProject(false));
            this.SaveProjectAsCommand = DelegateCommand.Create(() => this.SaveProject(true));
            this.ImportMusicXMLCommand = DelegateCommand.Create(() =>
            {
                var path = AskFileToOpen(Resources.Dialog_Import_MusicXML_Title, Resources.Dialog_FileFilter_MusicXMLFile, ObjectHolder.RuntimeSettings.Ambient.GetReliableImportFolder());
                // A cancelled file dialog returns null and ends the command here.
                if (path == null) return;
                // The chosen file's folder is written to ImportFolderPath before the import runs;
                // the import then targets the scene's selected group.
                ObjectHolder.RuntimeSettings.Ambient.ImportFolderPath = Path.GetDirectoryName(path);
                this.CurrentScene.ImportMusicXml(path, this.CurrentScene.SelectedGroup);
            });
            this.ImportSettingsCommand = DelegateCommand.Create(() =>
            {
                var path = AskFileToOpen(Resources.SettingImportDialog_ReferenceFileDialog_Title, Resources.Dialog_FileFilter_SettingsArchiveFile, ObjectHolder.RuntimeSettings.Ambient.GetReliableImportFolder());
                if (path == null) return;
                // The archive is checked before the save prompt, so a file that is not a settings
                // archive only produces a warning and leaves the project as it is.
                var analysisResult = AppSettingArchiveHelper.AnalyzeArchive(path);
                if (analysisResult == null)
                {
                    Notice.ShowWarning(Resources.Message_Warning_FileIsNotSettingArchive);
                    return;
                }
                // 取り込みは再起動を伴うので、編集中の内容を先に保存してもらう
                if (!this.SaveIfModified()) return;
                ShowDialog(new ApplicationSettingImportDialog(), new ApplicationSettingExportDialogCircuit(analysisResult));
            });
            this.ExportSettingsCommand = DelegateCommand.Create(() => ShowDialog(new ApplicationSettingExportDialog(), new ApplicationSettingExportDialogCircuit()));
            // The three export entries hand over to the current scene's own export methods.
            this.ExportMixedWaveformCommand = DelegateCommand.Create(() => this.CurrentScene.Execute_ExportMixDown());
            this.ExportWaveformOfSongCommand = DelegateCommand.Create(() => this.CurrentScene.Execute_ExportTrackWaveList());
            this.ExportTextCommand = DelegateCommand.Create(() => this.CurrentScene.コンテキストメニューからExportTextVocalsAsText());
            // Quit closes the main window, and Close raises the window's Closing event just as the
            // title bar's close button does.
            this.QuitCommand = DelegateCommand.Create(() => App.Current.MainWindow.Close());

            // 編集
            this.UndoCommand = DelegateCommand.Create(() => ObjectHolder.UndoBuffer.Undo(), () => ObjectHolder.UndoBuffer.CanUndo);
            this.RedoCommand = DelegateCommand.Create(() => ObjectHolder.UndoBuffer.Redo(), () => ObjectHolder.UndoBuffer.CanRedo);
            // The edit entries hand over to this class's Editorial* and BeginEdit* methods.
            this.CutCommand = DelegateCommand.Create(this.EditorialCut);
            this.CopyCommand = DelegateCommand.Create(this.EditorialCopy);
            this.PasteCommand = DelegateCommand.Create(this.EditorialPaste);
            this.InsertCommand = DelegateCommand.Create(this.EditorialInsert);
            this.DeleteCommand = DelegateCommand.Create(this.EditorialDelete);
            this.SelectAllCommand = DelegateCommand.Create(this.EditorialSelectAll);
            this.BeginEditCommand = DelegateCommand.Create(this.BeginEdit);
            this.BeginEditNextUnitCommand = DelegateCommand.Create(this.BeginEditNextUnit);
            this.BeginEditPreviousUnitCommand = DelegateCommand.Create(this.BeginEditPreviousUnit);

            // トーク
            this.RegisterWordCommand = DelegateCommand.Create(() => this.Sequence.UserGlossary.AddCommand.Execute(null));
            this.UserDictionaryCommand = DelegateCommand.Create(() => ShowDialog(new UserGlossaryDialog(), this.Sequence.UserGlossary));
            this.PhraseClipsCommand = DelegateCommand.Create(() => this.CurrentScene.TalkEditor.InsertPhraseClips());
            // Phoneme graph ▸ Reset, on the selected line while it has its analysis (a blank line holds the shared empty one)
            this.ResetPhonemeGraphCommand = DelegateCommand.Create(() => (this.CurrentScene.TalkEditor.SelectedUnit as TextVocalCircuit).ResetPhonemeGraph(),
                () => (this.CurrentScene?.TalkEditor.SelectedUnit as TextVocalCircuit)?.Data.TSAnalyzedDataEditor is { } analysis && analysis != TextVocal.EmptyTSAnalyzedData);

            // ソング: ツールは道具バーのボタンを、調整モードは道具バーの分析モードを切り替える
            this.ArrowToolSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.IsArrowButtonChecked = true);
            // Each tool command sets one toolbar button's checked flag to true, as the Arrow
            // command above does; none of them sets other buttons to false here.
            this.BulkSelectionToolSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.IsBulkSelectionButtonChecked = true);
            this.PenToolSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.IsPenButtonChecked = true);
            this.LineToolSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.IsLineButtonChecked = true);
            this.EraserToolSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.IsEraserButtonChecked = true);
            // The mode commands give AnalyzeMode one number each: score editing 0, pitch 1, volume
            // 2, vibrato amplitude 3, vibrato cycle 4, timing 5, alpha 6.
            this.ScoreEditSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 0);
            this.PitchAdjustmentSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 1);
            this.VolumeAdjustmentSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 2);
            this.VibratoAmpAdjustmentSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 3);
            this.VibratoCycleAdjustmentSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 4);
            this.TimingAdjustmentSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 5);
            this.AlphaAdjustmentSwitchCommand = DelegateCommand.Create(() => ObjectHolder.ToolBar.AnalyzeMode = 6);
            // The measure and lyric entries are the song editor control's routed commands, run
            // against the song editor through ExecuteOnSongEditor.
            this.AddMeasureCommand = DelegateCommand.Create(() => ExecuteOnSongEditor(SongEditorControl.SongEditorControl.ExtendMeasureCommand));
            this.InsertMeasuresCommand = DelegateCommand.Create(() => ExecuteOnSongEditor(SongEditorControl.SongEditorControl.InsertMeasureCommand));
            this.DeleteMeasuresCommand = DelegateCommand.Create(() => ExecuteOnSongEditor(SongEditorControl.SongEditorControl.DeleteMeasureCommand));
            this.FillSpacesCommand = DelegateCommand.Create(() => ExecuteOnSongEditor(SongEditorControl.SongEditorControl.FillSpacesCommand));
            this.SongInputSentenceCommand = DelegateCommand.Create(() => ExecuteOnSongEditor(SongEditorControl.SongEditorControl.LyricCommand));

            // 再生
            this.PlayOrPauseCommand = DelegateCommand.Create(() => (this.CurrentScene.AudioControl.IsPlaying ? this.CurrentScene.AudioControl.PauseCommand : this.CurrentScene.AudioControl.PlayCommand).Execute(null));
            this.StopCommand = DelegateCommand.Create(() => this.CurrentScene.AudioControl.Stop());
            this.MoveToBeginningCommand = DelegateCommand.Create(() => this.CurrentScene.AudioControl.Rewind());
            // The marker moves set the scene's playback time to the repeat point or the dead end,
            // and each is enabled only while the scene specifies that marker.
            this.MoveToStartMarkerCommand = DelegateCommand.Create(() => this.CurrentScene.PlaybackTime = this.CurrentScene.RepeatPoint, () => this.CurrentScene.SpecifiesRepeatPoint);
            this.MoveToEndMarkerCommand = DelegateCommand.Create(() => this.CurrentScene.PlaybackTime = this.CurrentScene.DeadEnd, () => this.CurrentScene.SpecifiesDeadEnd);
            // 位置入力ダイアログ: 時間軸は場面のもの、上限は場面の長さ、小節の初期値は道具バーの小節表示
            this.MoveToSpecifiedPositionCommand = DelegateCommand.Create(() =>
            {
                var circuit = new LocationInputDialogCircuit(this.CurrentScene.TimeBase, this.CurrentScene.Duration, this.CurrentScene.PlaybackTime, new Measure(ObjectHolder.ToolBar.Bars));
                // circuit.Time is applied only when the dialog returns true; any other result
                // leaves the playback position where it was.
                if (ShowDialog(new LocationInputDialog(), circuit) == true) this.CurrentScene.PlaybackTime = circuit.Time;
            });
            // A click on the toolbar's time display (not while playing) is this command, as the song editor takes its tempo and beat clicks
            ToolBarControl.ToolBarControl.TimeClick += (sender, e) => this.MoveToSpecifiedPositionCommand.Execute(null);
            // Enabled only while SelectedItem is a TimedUnitCircuit with a start time. A selected
            // unit of another type becomes null through the as cast, which disables the command.
            this.MoveToSelectedItemCommand = DelegateCommand.Create(() => this.CurrentScene.PlaybackTime = this.SelectedItem.StartTime.Value, () => this.SelectedItem?.StartTime != null);

            // 表示
            this.ViewDefaultCommand = DelegateCommand.Create(() => this.ChangeViewMode(ViewMode.Normal));
            this.ViewPortraitCommand = DelegateCommand.Create(() => this.ChangeViewMode(ViewMode.PortraitOnly));
            this.ViewWidenCommand = DelegateCommand.Create(() => this.ChangeViewMode(ViewMode.OverMaximized));

            // ツール
            this.PreferenceCommand = DelegateCommand.Create(() =>
            {
                // The dialog's result is not checked, so the refresh below runs after OK and
                // Cancel alike; after Cancel it reads settings that have not changed.
                ShowDialog(new ApplicationSettingDialog(), new ApplicationSettingDialogCircuit());
                // OK puts new settings in place; the Transport and Talk menus' checks and the portrait pane read them again
                this.NotifyPropertyChanged(nameof(ReturnsToBeginningOnStopped), nameof(ContinualInput), nameof(AllowsInterrupt), nameof(ShowsLengthManipulator));
                this.CurrentScene.UpdatePortraitImage(null);
                this.CurrentScene.NotifyPropertyChanged(nameof(SceneCircuit.ShowsCharacterVisual), nameof(SceneCircuit.UpsideRightWidth));
            });

            // ヘルプ
            this.VersionCommand = DelegateCommand.Create(() => ShowDialog(new VersionDialog(), new VersionDialogCircuit()));
            this.ActivateLicenseCommand = DelegateCommand.Create(() =>
            {
                // Both online entries check for a network first and show only an information
                // notice when none is available.
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    Notice.ShowInformation(Resources.Message_Information_RuntimeActivation_NotConnectedToNetwork);
                    return;
                }
                ShowDialog(new ProductKeyDialogForRuntime(), new RuntimeAuthorizationCircuit());
            });
            this.ProductKeysCommand = DelegateCommand.Create(() => ShowDialog(new LicenseListDialog(), new LicenseListDialogCircuit()));
            // Purchase uses the command Authorizer supplies instead of one built here.
            this.PurchaseCommand = Authorizer.GetShowPurchasePageCommand();
            this.CheckNewVersionCommand = DelegateCommand.Create(() =>
            {
                if (!NetworkInterface.GetIsNetworkAvailable())
                {
                    Notice.ShowInformation(Resources.Message_Information_CheckUpdate_NotConnectedToNetwork);
                    return;
                }
                var announcement = new UpdateAnnounceCircuit2();
                // NewerWasFound shows the update dialog, TheLatest shows an information notice,
                // and any other result shows a warning that the check failed.
                switch (announcement.CheckNewer())
                {
                    case VersionCheckResult.NewerWasFound:
                        announcement.ShowDialog(true);
                        break;
                    case VersionCheckResult.TheLatest:
                        Notice.ShowInformation(Resources.Message_Information_LatestVersion);
                        break;
                    default:
                        Notice.ShowWarning(Resources.Message_Warning_UpdateCheckFailed);
                        break;
                }
            });
            // Manual and the website entry pass the URL stored in the application settings to
            // Authorizer's web command.
            this.ManualCommand = DelegateCommand.Create(() => Authorizer.GetWebToCommand().Execute(Settings.Default.OnlineHelpURL));
            this.OfficialWebSiteCommand = DelegateCommand.Create(() => Authorizer.GetWebToCommand().Execute(Settings.Default.OfficialSiteURL));
        }

        private void AskAndOpenProject(string initialDirectory, bool keepsName = true)
        {
            // The save prompt comes before the file dialog, so refusing it shows no dialog, and a
            // cancelled file dialog opens nothing. keepsName is passed on to OpenProject; only the
            // backup command passes false.
            if (!this.SaveIfModified()) return;
            var path = AskFileToOpen(Resources.Dialog_OpenProject_Title, Resources.Dialog_FileFilter_CCSProjectFile, initialDirectory);
            if (path != null) this.OpenProject(path, keepsName);
        }

        /// <summary>
        /// Normal is the framed window; the two others drop the frame: the widened one fills the
        /// screen over the task bar (topmost), the portrait-only one keeps its place and size.
        /// </summary>
        private void ChangeViewMode(ViewMode value)
        {
            // viewMode is set before the notifications are raised, so bindings that re-read
            // WindowStyle, Topmost and IsPortraitOnly see the new mode. Example: OverMaximized
            // sets WindowState to Maximized, while PortraitOnly and Normal both set it to Normal.
            this.viewMode = value;
            this.WindowState = value == ViewMode.OverMaximized ? WindowState.Maximized : WindowState.Normal;
            this.NotifyPropertyChanged(nameof(WindowStyle), nameof(Topmost), nameof(IsPortraitOnly));
        }

        private static void ExecuteOnSongEditor(RoutedCommand command)
        {
            // Runs the routed command with the song editor as its target. ObjectHolder.SongEditor
            // is cast with as, so an object that is not an IInputElement gives a null target.
            command.Execute(null, ObjectHolder.SongEditor as IInputElement);
        }

        private static string AskFileToOpen(string title, string filter, string initialDirectory)
        {
            // CheckFileExists makes the dialog refuse names of files that do not exist.
            var dialog = new Microsoft.Win32.OpenFileDialog { Title = title, Filter = filter, InitialDirectory = initialDirectory, CheckFileExists = true };
            // ShowDialog counts only true as OK; a null or false result returns null here.
            return (dialog.ShowDialog(App.Current.MainWindow) ?? false) ? dialog.FileName : null;
        }

        private static bool? ShowDialog(Window dialog, object dataContext)
        {
            // Owner and DataContext are set before ShowDialog, so the dialog opens over the main
            // window and its bindings see the circuit from the start.
            dialog.Owner = App.Current.MainWindow;
            dialog.DataContext = dataContext;
            // Returns the dialog's result, which callers compare with true to tell acceptance from
            // cancellation.
            return dialog.ShowDialog();
        }
    }
}
