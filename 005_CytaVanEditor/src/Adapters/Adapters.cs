/*
 * View models for three dialogs, plus a nested menu entry type: settings export and import, a
 * notice about a missing runtime library, and a phrase-clip catalogue.
 * ApplicationSettingExportDialogCircuit builds one AppSettingItem per setting kind. It exports
 * when no archive analysis is given and imports otherwise, handing the checked kinds to
 * AppSettingArchiveHelper on submit. PhraseClipCatalogueCircuit wraps the clips of a
 * PhraseClipCatalogue in PhraseClipCircuit objects shown through a filtered view. Its Mode,
 * UpdateTarget and CastIds decide which clips the view shows and what submitting does. Its
 * Register, Update and Remove methods change the clip list and then save the catalogue.
 */
namespace CytaVan.Editor.Adapters
{
    using CytaVan.Editor.Data;
    using CytaVan.Editor.MissionAssistant;
    using CytaVan.Editor.UIs.Boosters;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Microsoft.Win32;

    #region 設定書き出し・読み込みダイアログ用

    /// <summary>
    /// One checkbox row in the settings dialog. IsEnabled says whether the data kind is available,
    /// IsTargeted whether the user ticked it, and ImportingMethod how an import treats it. An item
    /// counts for export or import only when it is both enabled and targeted.
    /// </summary>
    public sealed class AppSettingItem : ViewModelBase
    {
        /// <summary>
        /// A static array of anonymous Title/Value pairs shared by every item. It is typed as
        /// IEnumerable because the element type is anonymous, and it offers only Replace and Merge,
        /// never Inapplicable.
        /// </summary>
        private static readonly IEnumerable importingMethods = new[]
        {
            new { Title = Properties.Resources.SettingImportDialog_ImportingMethod_Replace_Title, Value = ImportingMethod.Replace },
            new { Title = Properties.Resources.SettingImportDialog_ImportingMethod_Merge_Title, Value = ImportingMethod.Merge },
        };

        public AppSettingItem(string title, SettingDataKind dataKind)
        {
            this.Title = title;
            this.DataKind = dataKind;
        }

        private bool isEnabled;
        public string Title { get; private set; }
        public SettingDataKind DataKind { get; private set; }

        /// <summary>
        /// Changing IsEnabled also copies the new value into IsTargeted, so an available kind
        /// starts ticked and an unavailable one cannot stay ticked. Setting it to its current value
        /// does nothing, so IsTargeted is left untouched.
        /// </summary>
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    this.NotifyPropertyChanged(nameof(this.IsEnabled));

                    // IsEnabled が変更されたら、対象チェック項目となるように
                    this.IsTargeted = value;
                }
            }
        }

        private bool isTargeted;
        public bool IsTargeted
        {
            get { return this.isTargeted; }
            set
            {
                if (this.isTargeted != value)
                {
                    this.isTargeted = value;
                    this.NotifyPropertyChanged(nameof(this.IsTargeted));
                }
            }
        }

        public ImportingMethod importingMethod = ImportingMethod.Replace;
        public ImportingMethod ImportingMethod
        {
            get { return this.importingMethod; }
            set
            {
                if (this.importingMethod != value)
                {
                    this.importingMethod = value;
                    this.NotifyPropertyChanged(nameof(this.ImportingMethod));
                }
            }
        }

        /// <summary>
        /// Every instance returns the same static list, so choices bound from different rows are
        /// the same objects.
        /// </summary>
        public IEnumerable ImportingMethods
        {
            get { return Adapters.AppSettingItem.importingMethods; }
        }

        /// <summary>
        /// True unless the kind was marked Inapplicable, which only the runtime-settings item is.
        /// No change notification is raised, so it is read once per binding.
        /// </summary>
        public bool CanSelectMethod
        {
            get { return this.ImportingMethod != ImportingMethod.Inapplicable; }
        }
    }

    /// <summary>
    /// Drives the settings dialog in two modes. With no analysis result it exports: an item is
    /// enabled when its settings file exists on disk. With a result it imports: an item is enabled
    /// when the archive's DataSummaries contain exactly that kind.
    /// </summary>
    public sealed class ApplicationSettingExportDialogCircuit : ViewModelBase
    {
        private ArchiveAnalysisResult archiveAnalysisResult;

        public ApplicationSettingExportDialogCircuit(ArchiveAnalysisResult analysisResult = null/* 既存アーカイブを新たな内容で展開するために参照する解析結果 */)
        {
            // The mode is fixed here for the object's lifetime. SubmitCommand reads this flag to
            // choose between the export and import paths.
            this.doesExporting = analysisResult == null;

            this.Settings = new[]
            {
                new AppSettingItem(Properties.Resources.SettingExportDialog_RuntimeSettings_Title, SettingDataKind.RuntimeSettings) { ImportingMethod = ImportingMethod.Inapplicable },
                new AppSettingItem(Properties.Resources.SettingExportDialog_TalkDictionary_Title, SettingDataKind.TalkDictionary),
                new AppSettingItem(Properties.Resources.SettingExportDialog_Personality_Title, SettingDataKind.Personality),
                new AppSettingItem(Properties.Resources.SettingExportDialog_PhraseClips_Title, SettingDataKind.PhraseClips),
            };

            if (doesExporting)
            {
                // In export mode the archive field stays null, which is harmless because only the
                // import path reads it.
                this.Settings.ForEach(setting => setting.IsEnabled = File.Exists(AppSettingArchiveHelper.GetPathOf(setting.DataKind)));
                return;
            }

            this.archiveAnalysisResult = analysisResult;
            // The check uses the item's exact kind as the key. The talk-dictionary row is
            // therefore enabled only if the archive holds that exact key, even though the submit
            // step groups related dictionary kinds under it.
            this.Settings.ForEach(setting => setting.IsEnabled = analysisResult.DataSummaries.ContainsKey(setting.DataKind));
        }

        private bool doesExporting;

        public IEnumerable<AppSettingItem> Settings { get; private set; }
        private const string fileExtension = "ccsa";

        private ICommand submitCommand;
        public ICommand SubmitCommand
        {
            get
            {
                // The command is created on first access and cached. It can execute while at least
                // one item is both enabled and targeted.
                return this.submitCommand ?? (this.submitCommand = DelegateCommand.Create<DialogResultSetterContext>(context =>
                {
                    if (this.doesExporting)
                    {
                        // The default file name is a fixed prefix, the current time to the minute
                        // and the archive extension. The initial folder comes from the last
                        // remembered export folder.
                        var dialog = new SaveFileDialog
                        {
                            Title = Properties.Resources.SettingExportDialog_FileSaving_Title,
                            Filter = Properties.Resources.Dialog_FileFilter_SettingsArchiveFile,
                            InitialDirectory = ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(),
                            FileName = $"CCSSettings_{DateTime.Now:yyyyMMddHHmm}.{fileExtension}",
                            OverwritePrompt = true,
                            CheckPathExists = true,
                        };

                        if (dialog.ShowDialog() ?? false)
                        {
                            // The chosen folder is stored back before exporting, so the next
                            // export dialog opens there.
                            ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = Path.GetDirectoryName(dialog.FileName);
                            // Only kinds that are both enabled and ticked are passed to the
                            // export, as an array of SettingDataKind.
                            AppSettingArchiveHelper.ExportSettings(dialog.FileName, this.Settings.Where(item => item.IsEnabled && item.IsTargeted).Select(item => item.DataKind).ToArray());
                        }
                        else
                        {
                            // When the user cancels the save dialog, Canceled is set on the
                            // context so the caller can tell that nothing was exported.
                            context.Canceled = true;
                        }
                        return;
                    }

                    // In import mode, one instruction is built per archive entry. It pairs the
                    // entry's summary with the importing method chosen on the matching row.
                    var instructions = new Dictionary<SettingDataKind, ImportInstruction>();

                    foreach (var data in this.archiveAnalysisResult.DataSummaries)
                    {
                        AppSettingItem setting;

                        // This is a bit test, not an equality test. Any archive kind sharing a bit
                        // with TalkDictionary is governed by the single talk-dictionary row, and
                        // each such kind gets its own instruction under its own key.
                        if ((data.Key & SettingDataKind.TalkDictionary) != 0)
                        {
                            // 辞書に関しては、台帳種別で一つのチェック項目に紐づいているとする
                            setting = this.Settings.FirstOrDefault(item => item.DataKind == SettingDataKind.TalkDictionary);
                        }
                        else
                        {
                            setting = this.Settings.FirstOrDefault(item => item.DataKind == data.Key);
                        }

                        // Entries whose row is missing, unavailable or unticked are left out, so
                        // they are not imported.
                        if (setting != null && setting.IsEnabled && setting.IsTargeted)
                        {
                            instructions.Add(data.Key, new ImportInstruction(data.Value, setting.ImportingMethod));
                        }
                    }

                    // The archive path and the instructions are passed on with rebootNow set to
                    // true.
                    AppSettingArchiveHelper.DeclareToImportSettings(this.archiveAnalysisResult.SourcePath, instructions, rebootNow: true);
                }, context => this.Settings.Any(item => item.IsEnabled && item.IsTargeted)));
            }
        }
    }

    #endregion

    #region コマーシャル専用

    /// <summary>
    /// A notice dialog about a missing runtime library. Its text box holds a link that opens
    /// through the shell.
    /// </summary>
    public sealed class MessageDialogForVCRTCircuit : ViewModelBase
    {
        private const string url = "https://support.microsoft.com/ja-jp/help/2977003/the-latest-supported-visual-c-downloads";

        public string Title { get { return "CytaVan CS7"; } }
        public string Text { get { return Properties.Resources.Message_Information_CheckVCRuntimeLibrary_NotInstalled; } }
        public string Url { get { return url; } }

        private ICommand navigateCommand;
        public ICommand NavigateCommand
        {
            get
            {
                return this.navigateCommand ?? (this.navigateCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                {
                    // The link opens only when nothing is selected in the text box, so dragging to
                    // select or copy the text does not launch the browser.
                    if ((p.Source as System.Windows.Controls.TextBox).SelectionLength == 0)
                    {
                        // UseShellExecute hands the address to the shell, which opens it in the
                        // default browser.
                        System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = url, UseShellExecute = true });
                    }
                }));
            }
        }

        private ICommand selectionCancelCommand;
        /// <summary>
        /// MessageDialogの内部でTextBoxが<see cref="System.Windows.Controls.Primitives.TextBoxBase.SelectAll"/>により色付け状態にある場合、
        /// ウィンドウ表示からTextBox全体がハイライトされてしまうので、選択を解除する。
        /// </summary>
        public ICommand SelectionCancelCommand
        {
            get
            {
                return this.selectionCancelCommand ?? (this.selectionCancelCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                {
                    (p.Source as System.Windows.Controls.TextBox).SelectionLength = 0;
                }));
            }
        }
    }

    /// <summary>
    /// A menu node. A leaf carries a Command; a group carries SubFunctions and can be enumerated or
    /// indexed by name. Both non-empty constructors set IsEnabled to true, while the parameterless
    /// one leaves it false and both Command and SubFunctions null.
    /// </summary>
    public sealed class NamedFunction : IEnumerable<NamedFunction>
    {
        public string Name { get; private set; }
        public string InputGuide { get; set; }
        public ICommand Command { get; private set; }
        public object RuntimeParameter { get; set; }

        public NamedFunction() { }
        public NamedFunction(string name, ICommand command)
        {
            this.Name = name;
            this.Command = command;
            this.IsEnabled = true;
        }

        public NamedFunction(string name, IEnumerable<NamedFunction> subFunctions)
        {
            this.Name = name;
            this.SubFunctions = subFunctions;
            this.IsEnabled = true;
        }

        public bool IsEnabled { get; set; }
        public IEnumerable<NamedFunction> SubFunctions { get; private set; }

        /// <summary>
        /// Enumerates the child functions directly, so a group can be used as a collection source
        /// in bindings.
        /// </summary>
        public IEnumerator<NamedFunction> GetEnumerator()
        {
            return this.SubFunctions.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        /// <summary>
        /// Returns the first child whose Name equals the given string exactly, or null when none
        /// does.
        /// </summary>
        public NamedFunction this[string name]
        {
            get { return this.SubFunctions.FirstOrDefault(item => item.Name == name); }
        }

        /// <summary>
        /// Tells groups from leaves: only the constructor taking sub-functions sets SubFunctions.
        /// </summary>
        public bool HasSubFunctions
        {
            get { return this.SubFunctions != null; }
        }

        public bool FlattensSubFunctions { get; set; }
    }

    #endregion

    #region 言葉のスケッチ用

    /// <summary>
    /// View model of the phrase-clip dialog. Clips mirrors Data.Clips as PhraseClipCircuit objects,
    /// and ClipsView filters them through ShowsThis. Picking mode collects the chosen clips into
    /// MarkedClips; Alteration mode links UpdateTarget to the chosen clip.
    /// </summary>
    public sealed class PhraseClipCatalogueCircuit : ViewModelBase
    {
        /// <summary>
        /// Upper bound on clip count. CanRegisterNew compares against it, and Register refuses new
        /// clips once it is reached.
        /// </summary>
        private const int registrationMax = 10000;
        public PhraseClipCatalogue Data { get; private set; }

        public System.Collections.ObjectModel.ObservableCollection<PhraseClipCircuit> Clips { get; private set; }
        public System.Windows.Data.ListCollectionView ClipsView { get; private set; }

        public PhraseClipCatalogueMode Mode { get; set; }
        public bool AllowsMultiSelection { get; set; }
        public IEnumerable<PhraseClipCircuit> MarkedClips { get; private set; }
        public TextVocal UpdateTarget { get; set; }

        private string noticeText;
        public string NoticeText
        {
            get { return this.noticeText; }
            set
            {
                if (this.noticeText != value)
                {
                    this.noticeText = value;
                    this.NotifyPropertyChanged(nameof(this.NoticeText));
                }
            }
        }

        public DialogResultCommunicator DialogResultCommunicator { get; private set; }

        public PhraseClipCatalogueCircuit(PhraseClipCatalogue data)
        {
            // A null catalogue becomes an empty new one, so Data and Clips are never null after
            // construction.
            this.Data = data ?? new PhraseClipCatalogue();
            this.Clips = new System.Collections.ObjectModel.ObservableCollection<PhraseClipCircuit>(this.Data.Clips.Select(item => new PhraseClipCircuit(this, item)));
            this.ClipsView = new System.Windows.Data.ListCollectionView(this.Clips);
            // The filter reads Mode, FilterString, CastIds and UpdateTarget when it runs. Changing
            // any of them takes effect only after ClipsView.Refresh, which FilterString and
            // OpenCommand call.
            this.ClipsView.Filter = item => this.ShowsThis(item as PhraseClipCircuit);
            // The holder is built from both collections and a conversion each way between clip
            // data and PhraseClipCircuit. It is kept in a field for the lifetime of the circuit.
            this.synchronizerHolder = Utilities.ObservableCollectionSynchronizer.Create(this.Data.Clips, this.Clips, item => new PhraseClipCircuit(this, item), item => item.Data);
            this.DialogResultCommunicator = new DialogResultCommunicator();
            this.AllowsMultiSelection = true;
        }

        private string filterString;
        public string FilterString
        {
            get { return this.filterString; }
            set
            {
                if (this.filterString != value)
                {
                    this.filterString = value;
                    // Splits on ASCII and full-width spaces and turns each token into a regex
                    // where "*" becomes ".*" and "?" becomes "."; other characters pass through
                    // unescaped, so they keep their regex meaning, unless the token then forms no
                    // valid pattern, in which case they are matched literally. An empty or null
                    // value sets the patterns to null, which ShowsThis never reads because it
                    // checks FilterString first.
                    this.filterPatterns = string.IsNullOrEmpty(value) ? null : value.Split(new[] { ' ', '　' }, StringSplitOptions.RemoveEmptyEntries).Select(CytaVan.Editor.Utilities.Utility.WildcardToPattern).ToArray();
                    // The view is refreshed before notifying, so FilteringResultIsEmpty reads the
                    // count after the new filter has run.
                    this.ClipsView.Refresh();
                    this.NotifyPropertyChanged(nameof(this.FilterString), nameof(this.FilteringResultIsEmpty));
                }
            }
        }

        /// <summary>
        /// Only true when a filter is typed and it hides every clip, so an empty catalogue without
        /// a filter does not count as a filtering miss.
        /// </summary>
        public bool FilteringResultIsEmpty => !string.IsNullOrEmpty(this.FilterString) && this.ClipsView.Count == 0;
        public bool CanRegisterNew => this.Clips.Count < registrationMax;
        public string CastIds { get; set; }

        private string[] filterPatterns;
        private ICommand submitCommand;
        public ICommand SubmitCommand
        {
            get
            {
                // The can-execute check needs the main window's current scene to have a selected
                // group of category TextVocal, and at least one clip selected.
                return this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(() =>
                {
                    this.Submit(this.Clips.Where(item => item.IsSelected));
                }, () =>
                {
                    var selectedUnitGroup = App.Current.MainWindowCircuit.CurrentScene.SelectedGroup;
                    return selectedUnitGroup != null && selectedUnitGroup.Category == UnitCategory.TextVocal && this.Clips.Any(item => item.IsSelected);
                }));
            }
        }

        private ICommand openCommand;
        public ICommand OpenCommand // シングルトンではないため、ウィンドウオープン時に初期化の必要がある
        {
            get
            {
                return this.openCommand ?? (this.openCommand = DelegateCommand.Create(() =>
                {
                    // Refreshing first makes the view apply the Mode and UpdateTarget set by the
                    // opener before the selection is adjusted.
                    this.ClipsView.Refresh();

                    switch (this.Mode)
                    {
                        case PhraseClipCatalogueMode.Picking:
                            // Picking starts clean: the previous result and every selection are
                            // cleared.
                            this.MarkedClips = null;
                            this.Clips.ForEach(item => item.IsSelected = false);
                            break;

                        case PhraseClipCatalogueMode.Alteration:
                            if (this.UpdateTarget.PhraseClipId != null)
                            {
                                // SingleOrDefault throws if two clips share the linked id. When
                                // the linked clip is not in the list, nothing gets selected, but
                                // Text1 is still shown.
                                var match = this.Clips.SingleOrDefault(item => item.Id == this.UpdateTarget.PhraseClipId);
                                if (match != null)
                                {
                                    match.IsSelected = true;
                                }
                                this.NoticeText = Properties.Resources.PhraseClipUpdateDialog_Text1;
                            }
                            else
                            {
                                // An unlinked target starts with no clip selected and shows Text2
                                // instead.
                                this.Clips.ForEach(item => item.IsSelected = false);
                                this.NoticeText = Properties.Resources.PhraseClipUpdateDialog_Text2;
                            }
                            break;
                    }
                }));
            }
        }

        private ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return this.closeCommand ?? (this.closeCommand = DelegateCommand.Create(() =>
                {
                    // Closing clears the filter, so the next opening lists all clips. It also
                    // disposes every vocalizer whose label ends with the audition suffix, which
                    // are the ones Play creates.
                    this.FilterString = null;
                    VocalizerCoordinator.Destroy(tag => tag.Label.EndsWith("_ForPhraseAudition"));
                }));
            }
        }

        private ICommand keyDownCommand;
        public ICommand KeyDownCommand
        {
            get
            {
                return this.keyDownCommand ?? (this.keyDownCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                {
                    var e = p.TriggerParameter as System.Windows.Input.KeyEventArgs;
                    // Keys typed into a text box, such as the filter box, are left alone, so
                    // Space, Delete and Ctrl+A there keep their text-editing meaning.
                    if (e.OriginalSource is System.Windows.Controls.TextBox) { return; } // 文字列入力中の処理は委ねる

                    // While an IME is active the key arrives as ImeProcessed, so the real key is
                    // read from ImeProcessedKey to keep the shortcuts working.
                    switch (e.Key == Key.ImeProcessed ? e.ImeProcessedKey : e.Key)
                    {
                        case Key.Space:
                            // Space auditions the first selected clip in collection order. Play
                            // returns quietly when nothing is selected.
                            this.Play(this.Clips.FirstOrDefault(item => item.IsSelected));
                            break;

                        case Key.Return:
                            this.Submit(this.Clips.Where(item => item.IsSelected));
                            e.Handled = true; // ButtonのEnterキー押下によるClickイベントを発生させない
                            break;

                        case Key.Delete:
                            this.Remove(this.Clips.Where(item => item.IsSelected).ToArray()); // ObservableCollectionの変更で発動するので配列化しておく
                            break;

                        case Key.A:
                            // Requires Control alone; Ctrl+Shift+A or Ctrl+Alt+A does nothing
                            // here.
                            if (e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                            {
                                // Ctrl+A selects only the clips that ShowsThis displays, so clips
                                // hidden by the filters are never deleted with the selection.
                                this.Clips.ForEachIf(item => this.ShowsThis(item), item => item.IsSelected = true);
                            }
                            break;
                    }
                }));
            }
        }

        private ICommand keyDownOnFilterCommand;
        public ICommand KeyDownOnFilterCommand
        {
            get
            {
                return this.keyDownOnFilterCommand ?? (this.keyDownOnFilterCommand = DelegateCommand.Create<InvokeCommand.Parameter>(p =>
                {
                    // Return in the filter box applies the text passed as CommandParameter. A null
                    // parameter is ignored, and a non-string one becomes null and clears the
                    // filter.
                    if ((p.TriggerParameter as System.Windows.Input.KeyEventArgs).Key == Key.Return && p.CommandParameter != null)
                    {
                        this.FilterString = p.CommandParameter as string;
                    }
                }));
            }
        }

        private ICommand clearFilterCommand;
        public ICommand ClearFilterCommand
        {
            get
            {
                return this.clearFilterCommand ?? (this.clearFilterCommand = DelegateCommand.Create(() => this.FilterString = null));
            }
        }

        private CytaVan.Editor.Utilities.IHolder synchronizerHolder;

        /// <summary>
        /// Adds the unit as a new clip and saves the catalogue, returning true on success. It
        /// returns false when the limit is reached or an exception is logged.
        /// </summary>
        public bool Register(string name, TextVocal unit)
        {
            try
            {
                if (!this.CanRegisterNew)
                {
                    Utilities.Notice2.ShowInformation(Properties.Resources.Message_Warning_RegisteredCountLimit);
                    return false;
                }

                if (string.IsNullOrWhiteSpace(name))
                {
                    // A blank name falls back to the unit's text, cut to ten characters plus an
                    // ellipsis. For example, "abcdefghijkl" becomes "abcdefghij…", and a text of
                    // exactly ten characters also gets the ellipsis.
                    name = unit.Text.Length >= 10 ? $"{unit.Text.Substring(0, 10)}…" : unit.Text;
                }

                // Counts clips named exactly name or name followed by a space and a number in
                // parentheses. For example, with "Hi" and "Hi (1)" present, the count is 2 and the
                // new clip is named "Hi (2)".
                int count = this.Clips.Count(item => item.Name == name || System.Text.RegularExpressions.Regex.IsMatch(item.Name, $"^{System.Text.RegularExpressions.Regex.Escape(name)}\\s\\(\\d+\\)$"));
                if (count >= 1)
                {
                    name = $"{name} ({count})";
                }

                this.Clips.Add(new PhraseClipCircuit(this, name, unit));
                this.Data.Save();
                return true;
            }
            catch (Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
            }
            return false;
        }

        /// <summary>
        /// Finds the clip whose data id equals the unit's linked PhraseClipId, lets the clip copy
        /// the unit, and saves. It returns false when the unit is unlinked, no clip matches, or an
        /// exception is logged.
        /// </summary>
        public bool Update(TextVocal unit)
        {
            try
            {
                if (unit.PhraseClipId == null) { return false; }
                // SingleOrDefault throws on duplicate ids, and the catch turns that into a false
                // result.
                var clip = this.Clips.SingleOrDefault(item => item.Data.Id == unit.PhraseClipId.Value);
                if (clip == null) { return false; }
                clip.Update(unit);
                this.Data.Save();
                return true;
            }
            catch (Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
            }
            return false;
        }

        public void Remove(params PhraseClipCircuit[] targets)
        {
            // An empty target list returns without asking. Otherwise the user must confirm with
            // Yes before the clips are removed and the catalogue saved.
            if (targets.Any() && Utilities.Notice2.ShowQuestion(Properties.Resources.Message_Confirm_DeleteSelection) == MessageBoxResult.Yes)
            {
                this.Clips.RemoveRange(targets);
                this.Data.Save();
            }
        }
        private bool ShowsThis(PhraseClipCircuit clip)
        {
            // Invalid clips are hidden in every mode.
            if (clip == null || !clip.IsValid) { return false; }

            switch (this.Mode)
            {
                case PhraseClipCatalogueMode.Picking:
                    // Tokens are OR-ed, and each one may match either the remarks or the text. The
                    // cast list is split on commas, pipes or semicolons, so "a;b" shows clips
                    // whose CastId is a or b; an empty list allows all casts.
                    return (string.IsNullOrEmpty(this.FilterString) || filterPatterns.Any(pattern => System.Text.RegularExpressions.Regex.IsMatch(clip.Remarks, pattern) || System.Text.RegularExpressions.Regex.IsMatch(clip.Unit.Text, pattern))) // 文字列フィルター
                        && (string.IsNullOrEmpty(this.CastIds) || clip.Unit.CastId.In(this.CastIds.Split(',', '|', ';')));
                case PhraseClipCatalogueMode.Alteration:
                    // Alteration lists only clips with the same cast and exactly the same text as
                    // the line being updated.
                    return clip.Unit.CastId == this.UpdateTarget.CastId && clip.Unit.Text == this.UpdateTarget.Text;
            }

            // Any other mode shows every valid clip.
            return true;
        }

        public void Submit(IEnumerable<PhraseClipCircuit> targets)
        {
            // A null target list does nothing, and the dialog is not committed.
            if (targets != null)
            {
                switch (this.Mode)
                {
                    case PhraseClipCatalogueMode.Picking:
                        // The targets are copied into an array, so later selection changes do not
                        // alter the stored result.
                        this.MarkedClips = targets.ToArray();
                        break;

                    case PhraseClipCatalogueMode.Alteration:
                        // Alteration uses only the first target; an empty sequence throws here,
                        // since First has no default. That clip takes the line being updated,
                        // which is linked to it.
                        ((IPhraseClipLinkage)this.UpdateTarget).ClipId = targets.First().Id;
                        this.Update(this.UpdateTarget);
                        break;
                }

                // Commit runs after either mode has stored its result.
                this.DialogResultCommunicator.Commit();
            }
        }

        /// <summary>
        /// Auditions a clip through one vocalizer per cast, labelled with the cast id plus the
        /// audition suffix. An existing one is stopped and reused rather than created again, and it
        /// stays alive until CloseCommand disposes it.
        /// </summary>
        public void Play(PhraseClipCircuit clip)
        {
            if (clip == null || !clip.IsValid) { return; }
            var unit = clip.Unit;
            if (!unit.IsValid) { return; }

            try
            {
                var setting = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.FirstOrDefault(item => item.Id == unit.CastId);
                // A cast that is not among the available talk sources is skipped silently.
                if (setting == null) { return; }

                var label = unit.CastId + "_ForPhraseAudition";
                var vocal = VocalizerCoordinator.Get(tag => tag.Label == label);

                if (vocal == null)
                {
                    vocal = VocalizerCoordinator.Create(VocalizerLevel.Primary, unit.CastId, label, useInfoboard: true);
                }
                else
                {
                    vocal.Stop();
                }

                // Every voice setting and component value is copied from the clip's unit before
                // playback, so a reused vocalizer carries nothing over from the previous clip.
                vocal.Volume = unit.Volume.Value;
                vocal.Speed = unit.Speed.Value;
                vocal.Tone = unit.Tone.Value;
                vocal.Alpha = unit.Alpha.Value;
                vocal.LogF0Scale = unit.LogF0Scale.Value;
                vocal.Components.UpdateBy(unit.Components.ToDictionary(item => item.ComponentId, item => item.Value));

                var phonemes = TextVocalCircuit.CreatePhonemesFromOuterSource(vocal, unit);

                vocal.Play(phonemes, true);
            }
            catch (Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
            }
        }

        public void Save()
        {
            this.Data.Save();
        }

        public void Restore()
        {
            this.Data.Restore();
        }

        /// <summary>
        /// Uses the same cast-and-text test as the Alteration filter, together with the validity
        /// check. A result of zero therefore means that Alteration mode would list no clip for this
        /// cast and text.
        /// </summary>
        public int CountOfClips(string castId, string text)
        {
            return this.Clips.Count(item => item.IsValid && item.Unit.CastId == castId && item.Unit.Text == text);
        }
    }

    #endregion
}
