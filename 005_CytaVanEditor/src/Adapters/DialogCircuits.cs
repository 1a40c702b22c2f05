/*
 * Backs the editor's track-export dialogs and one cast menu entry. TrackExportDialogCircuit turns
 * each supplied unit group into a TrackExportItem and lets the user pick tracks, an output folder
 * and a file-name pattern made of $-bracketed parameters. When its submit runs, it fills in each
 * selected item's OutputPath from that pattern. TracksAndFileDecisionDialogCircuit builds the same
 * kind of item list but picks a single output file through a save dialog and fixes that file's
 * extension on submit. Both dialog classes read their starting folder and the hide-exclusions flag
 * from the shared runtime settings and write the user's choices back there. GroupCastSetterCircuit
 * reads and assigns the cast ID of the current scene's selected group.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// Each item's OutputPath is assigned only inside SubmitCommand, so the selected items carry
    /// usable paths only after that command has run.
    /// </summary>
    public sealed class TrackExportDialogCircuit : ViewModelBase
    {
        /// <summary>
        /// Starts false, so the constructor's assignment of HidesExclusions only runs the setter
        /// body when the stored setting is true.
        /// </summary>
        private bool hidesExclusions;

        public string Title { get; private set; }

        public IEnumerable<TrackExportItem> Tracks { get; private set; }

        /// <summary>
        /// Deferred query over Tracks, so every enumeration reflects the current IsSelected flags
        /// rather than a snapshot.
        /// </summary>
        public IEnumerable<TrackExportItem> SelectedTracks
        {
            get { return this.Tracks.Where(track => track.IsSelected); }
        }

        public bool HidesExclusions
        {
            get { return this.hidesExclusions; }
            set
            {
                if (this.hidesExclusions != value)
                {
                    this.hidesExclusions = value;
                    this.NotifyPropertyChanged(nameof(HidesExclusions));
                    // Only disabled items are hidden or shown; enabled items stay visible whatever
                    // the flag is, and the new value is persisted to the shared settings at once.
                    this.Tracks.ForEachIf(item => !item.IsEnabled, item => item.IsVisible = !value);
                    MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.HidesUnrelatedTracksOnTrackList = value;
                }
            }
        }

        /// <summary>
        /// True when the enabler rejected at least one group; computed once in the constructor and
        /// never refreshed.
        /// </summary>
        public bool ContainsExclusions { get; private set; }

        private string outputFolder;
        public string OutputFolder
        {
            get { return this.outputFolder; }
            set
            {
                if (this.outputFolder != value)
                {
                    this.outputFolder = value;
                    this.NotifyPropertyChanged(nameof(OutputFolder));
                }
            }
        }

        /// <summary>
        /// The constructor's pattern after the fixed literal names are rewritten into tokens;
        /// TranslateParameters falls back to it when the edited pattern is blank or has no
        /// file-name part.
        /// </summary>
        private readonly string initialFileNameFormat;
        private string fileNameFormat;
        /// <summary>
        /// Holds the token form ($TN$, $DT$, $SN$), which is what submit translates;
        /// DisplayFileNameFormat is the same pattern with localized titles for the text box.
        /// </summary>
        public string FileNameFormat
        {
            get { return this.fileNameFormat; }
            set
            {
                if (this.fileNameFormat != value)
                {
                    this.fileNameFormat = value;
                    // Each lazily matched $name$ pair becomes its localized title in brackets, and
                    // unknown names are kept as they are; e.g. "$TN$_$DT$" becomes "$" +
                    // track-name title + "$_$" + date title + "$". The other backing field is
                    // written directly, so the two setters never re-enter each other.
                    this.displayFileNameFormat = string.IsNullOrEmpty(value) ? string.Empty : Regex.Replace(value, "\\" + ParameterBracket + "(?<name>.+?)" + "\\" + ParameterBracket, match =>
                    {
                        switch (match.Groups["name"].Value)
                        {
                            case TrackNameParameterName:
                                return ParameterBracket + Resources.TrackSelectionDialog_Destination_Insert_TrackName_DisplayTitle + ParameterBracket;
                            case DateTimeParameterName:
                                return ParameterBracket + Resources.TrackSelectionDialog_Destination_Insert_DateTime_DisplayTitle + ParameterBracket;
                            case SerialNoParameterName:
                                return ParameterBracket + Resources.TrackSelectionDialog_Destination_Insert_SerialNumber_DisplayTitle + ParameterBracket;
                            default:
                                return match.Value;
                        }
                    });
                    // Both names are raised because one assignment changes both views of the
                    // pattern.
                    this.NotifyPropertyChanged(nameof(FileNameFormat), nameof(DisplayFileNameFormat));
                }
            }
        }

        private string displayFileNameFormat;

        public string DisplayFileNameFormat
        {
            get { return this.displayFileNameFormat; }
            set
            {
                if (this.displayFileNameFormat != value)
                {
                    this.displayFileNameFormat = value;
                    // Reverse of the FileNameFormat mapping: a bracketed localized title turns
                    // back into its short token, and any other bracketed text passes through
                    // unchanged.
                    this.fileNameFormat = string.IsNullOrEmpty(value) ? string.Empty : Regex.Replace(value, "\\" + ParameterBracket + "(?<name>.+?)" + "\\" + ParameterBracket, match =>
                    {
                        var name = match.Groups["name"].Value;
                        if (name == Resources.TrackSelectionDialog_Destination_Insert_TrackName_DisplayTitle)
                        {
                            return TrackNameParameter;
                        }
                        if (name == Resources.TrackSelectionDialog_Destination_Insert_DateTime_DisplayTitle)
                        {
                            return DateTimeParameter;
                        }
                        if (name == Resources.TrackSelectionDialog_Destination_Insert_SerialNumber_DisplayTitle)
                        {
                            return SerialNoParameter;
                        }
                        return match.Value;
                    });
                    this.NotifyPropertyChanged(nameof(DisplayFileNameFormat), nameof(FileNameFormat));
                }
            }
        }

        private bool requiresToOutputText;

        public bool RequiresToOutputText
        {
            get { return this.requiresToOutputText; }
            set
            {
                if (this.requiresToOutputText != value)
                {
                    this.requiresToOutputText = value;
                    this.NotifyPropertyChanged(nameof(RequiresToOutputText));
                }
            }
        }

        private bool requiresToOutputLAB;

        public bool RequiresToOutputLAB
        {
            get { return this.requiresToOutputLAB; }
            set
            {
                if (this.requiresToOutputLAB != value)
                {
                    this.requiresToOutputLAB = value;
                    this.NotifyPropertyChanged(nameof(RequiresToOutputLAB));
                }
            }
        }

        private bool trackwiseSerialNumber;

        public bool TrackwiseSerialNumber
        {
            get { return this.trackwiseSerialNumber; }
            set
            {
                if (this.trackwiseSerialNumber != value)
                {
                    this.trackwiseSerialNumber = value;
                    this.NotifyPropertyChanged(nameof(TrackwiseSerialNumber));
                }
            }
        }

        public bool RequiresFileNameFormat { get; private set; }

        public bool InquiresForOutputText { get; private set; }

        public bool InquiresForOutputLAB { get; private set; }

        public bool InquiresForNumbering { get; private set; }

        /// <summary>
        /// Caret position inside DisplayFileNameFormat; InsertParameterCommand reads it to decide
        /// where to insert and moves it past whatever it inserted or removed.
        /// </summary>
        private int fileNameInsertionPoint;

        public int FileNameInsertionPoint
        {
            get { return this.fileNameInsertionPoint; }
            set
            {
                if (this.fileNameInsertionPoint != value)
                {
                    this.fileNameInsertionPoint = value;
                    this.NotifyPropertyChanged(nameof(FileNameInsertionPoint));
                }
            }
        }

        /// <summary>
        /// Renders the export date as eight digits (year, month, day) with no separators.
        /// </summary>
        private const string dateTimeFormat = "yyyyMMdd";

        #region Parameters

        /// <summary>
        /// Delimits a parameter on both sides; because "$" is a regex anchor, every pattern built
        /// from it escapes it, either by hand with "\\" or through Regex.Escape.
        /// </summary>
        private const string ParameterBracket = "$";

        public static readonly string TrackNameParameter = ParameterBracket + TrackNameParameterName + ParameterBracket;
        public static readonly string DateTimeParameter = ParameterBracket + DateTimeParameterName + ParameterBracket;
        public static readonly string SerialNoParameter = ParameterBracket + SerialNoParameterName + ParameterBracket;

        public const string TrackNameParameterName = "TN";
        public const string DateTimeParameterName = "DT";
        public const string SerialNoParameterName = "SN";

        #endregion

        /// <summary>
        /// Throws ArgumentException for a null, empty or whitespace pattern. enabler decides which
        /// groups may be exported; when it is omitted, every group is enabled.
        /// </summary>
        public TrackExportDialogCircuit(string title, string fileNameFormat, IEnumerable<UnitGroupCircuit> groups, Predicate<UnitGroupCircuit> enabler = null,
            bool requiresFileNameFormat = true, bool inquiresForOutputText = false, bool inquiresForOutputLAB = false, bool inquiresForNumbering = false)
        {
            if (string.IsNullOrWhiteSpace(fileNameFormat)) { throw new ArgumentException(nameof(fileNameFormat)); }
            this.Title = title;
            // Rewrites the three fixed literal parameter names a caller may pass into the short
            // tokens, so everything after this line only has to handle TN, DT and SN.
            fileNameFormat = Regex.Replace(fileNameFormat, Regex.Escape(ParameterBracket) + "(?<name>.+?)" + Regex.Escape(ParameterBracket), match =>
                {
                    switch (match.Groups["name"].Value)
                    {
                        case "トラック名": return TrackNameParameter;
                        case "日時": return DateTimeParameter;
                        case "通番":return SerialNoParameter;
                        default: return match.Value;
                    }
                });
            this.initialFileNameFormat = fileNameFormat;
            // Assigned through the property rather than the field so that the display form is
            // built as well.
            this.FileNameFormat = fileNameFormat;
            this.OutputFolder = MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(null);
            if (enabler == null)
            {
                enabler = _ => true;
            }
            // ToArray materializes the items once; without it, each enumeration of the Select
            // would create fresh items and lose their selection state. A group starts selected
            // only if it was selected in its source and is also enabled.
            this.Tracks = groups.Select(item => new TrackExportItem(item.Data)
            {
                IsEnabled = enabler(item),
                IsSelected = item.IsSelected && enabler(item)
            }).ToArray();
            this.ContainsExclusions = !this.Tracks.All(item => item.IsEnabled);
            this.RequiresFileNameFormat = requiresFileNameFormat;
            this.InquiresForOutputText = inquiresForOutputText;
            this.InquiresForOutputLAB = inquiresForOutputLAB;
            this.InquiresForNumbering = inquiresForNumbering;
            // The text and timing-data options start from the settings their submit saves them to.
            this.RequiresToOutputText = MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.ProvidesTextData;
            this.RequiresToOutputLAB = MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.ProvidesTimingData;
            // Must come after Tracks is built, because the setter walks Tracks to hide disabled
            // items.
            this.HidesExclusions = MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.HidesUnrelatedTracksOnTrackList;
        }

        #region Commands

        private ICommand selectAllCommand;
        private ICommand unselectAllCommand;

        public ICommand SelectAllCommand
        {
            get
            {
                // The command is created on first access and cached; it never changes disabled
                // items, which therefore stay unselected.
                return this.selectAllCommand ?? (this.selectAllCommand = DelegateCommand.Create(() =>
                    this.Tracks.ForEachIf(item => item.IsEnabled, item => item.IsSelected = true)));
            }
        }

        public ICommand UnselectAllCommand
        {
            get
            {
                return this.unselectAllCommand ?? (this.unselectAllCommand = DelegateCommand.Create(() =>
                    this.Tracks.ForEachIf(item => item.IsEnabled, item => item.IsSelected = false)));
            }
        }

        private ICommand referenceFolderCommand;

        public ICommand ReferenceFolderCommand
        {
            get
            {
                return this.referenceFolderCommand ?? (this.referenceFolderCommand = DelegateCommand.Create(() =>
                {
                    // Windows major versions below 6 get the WinForms folder browser; newer ones
                    // get the Code Pack folder picker. In both branches, cancelling leaves
                    // OutputFolder unchanged.
                    if (Environment.OSVersion.Version.Major < 6)
                    {
                        var dialog = new System.Windows.Forms.FolderBrowserDialog()
                        {
                            Description = Resources.TrackSelectionDialog_Destination_ReferenceButton_DialogTitle,
                            RootFolder = Environment.SpecialFolder.Desktop,
                            SelectedPath = this.OutputFolder
                        };
                        if (dialog.ShowDialog(App.Current.MainWindow as MainWindow) == System.Windows.Forms.DialogResult.OK)
                        {
                            this.OutputFolder = dialog.SelectedPath;
                        }
                    }
                    else
                    {
                        var dialog = new CommonOpenFileDialog()
                        {
                            IsFolderPicker = true,
                            EnsureReadOnly = false,
                            AllowNonFileSystemItems = false,
                            InitialDirectory = this.OutputFolder,
                            DefaultFileName = this.OutputFolder,
                            Title = Resources.TrackSelectionDialog_Destination_ReferenceButton_DialogTitle
                        };
                        // Parents the picker to whichever window is active, falling back to the
                        // main window when none is.
                        var owner = App.Current.Windows.Cast<System.Windows.Window>().SingleOrDefault(item => item.IsActive);
                        if (dialog.ShowDialog(owner ?? App.Current.MainWindow) == CommonFileDialogResult.Ok)
                        {
                            this.OutputFolder = dialog.FileName;
                        }
                    }
                }));
            }
        }

        private ICommand insertParameterCommand;

        public ICommand InsertParameterCommand
        {
            get
            {
                // Acts as a toggle: if the bracketed parameter already occurs in the display
                // pattern, it is removed and the caret is left where it stood; otherwise the
                // localized token is inserted at the caret.
                return this.insertParameterCommand ?? (this.insertParameterCommand = DelegateCommand.Create<string>(parameter =>
                    {
                        var matches = this.DisplayFileNameFormat.Matches(Regex.Escape(ParameterBracket) + parameter + Regex.Escape(ParameterBracket), RegexOptions.None);
                        if (matches.Any())
                        {
                            foreach (var match in matches)
                            {
                                this.DisplayFileNameFormat = this.DisplayFileNameFormat.Remove(match.Index, match.Length);
                                this.FileNameInsertionPoint = match.Index;
                            }
                            // Returning here means a removal never also inserts a token.
                            return;
                        }
                        var lhsOfInsertionPoint = this.DisplayFileNameFormat.Substring(0, this.FileNameInsertionPoint);
                        var numberOfBrackets = lhsOfInsertionPoint.Matches(Regex.Escape(ParameterBracket), RegexOptions.None);
                        // An odd count of "$" to the left means the caret sits inside a token;
                        // e.g. with "$Name$_x" and caret 3, the left part "$Na" holds one "$", so
                        // the caret is moved to 6, just past the closing "$".
                        if (numberOfBrackets.Count() % 2 != 0) // 括弧の途中だったら、試みてみる。
                        {
                            var endOfParameter = this.DisplayFileNameFormat.IndexOf(ParameterBracket, this.FileNameInsertionPoint);
                            if (endOfParameter != -1)
                            {
                                this.FileNameInsertionPoint = endOfParameter + 1;
                                lhsOfInsertionPoint = this.DisplayFileNameFormat.Substring(0, this.FileNameInsertionPoint);
                            }
                        }
                        // The length is total minus left-part length, so the right part runs from
                        // the caret to the end of the pattern.
                        var rhsOfInsertionPoint = this.DisplayFileNameFormat.Substring(this.FileNameInsertionPoint, this.DisplayFileNameFormat.Length - lhsOfInsertionPoint.Length);
                        var insertionPoint = this.FileNameInsertionPoint;
                        // Known short names are swapped for their localized titles so the inserted
                        // text matches the display form; any other name is inserted as it was
                        // passed.
                        switch (parameter)
                        {
                            case TrackNameParameterName:
                                parameter = Resources.TrackSelectionDialog_Destination_Insert_TrackName_DisplayTitle;
                                break;
                            case DateTimeParameterName:
                                parameter = Resources.TrackSelectionDialog_Destination_Insert_DateTime_DisplayTitle;
                                break;
                            case SerialNoParameterName:
                                parameter = Resources.TrackSelectionDialog_Destination_Insert_SerialNumber_DisplayTitle;
                                break;
                        }
                        this.DisplayFileNameFormat = lhsOfInsertionPoint + ParameterBracket + parameter + ParameterBracket + rhsOfInsertionPoint;
                        // Moves the caret past the inserted token; e.g. a five-character title
                        // inserted at 3 leaves the caret at 3 + 5 + 2 = 10.
                        this.FileNameInsertionPoint = insertionPoint + parameter.Length + ParameterBracket.Length * 2;
                    }));
            }
        }

        private ICommand submitCommand;

        public ICommand SubmitCommand
        {
            get
            {
                // Saves the folder and both output options to the settings, then gives every
                // selected track a file path. The command can run only while at least one track is
                // selected.
                return this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(() =>
                {
                    MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = this.OutputFolder;
                    MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.ProvidesTimingData = this.RequiresToOutputLAB;
                    MissionAssistant.ObjectHolder.RuntimeSettings.TalkEditor.ProvidesTextData = this.RequiresToOutputText;
                    // Turns the token pattern into a composite format string with {0} for the
                    // name, {1} for the date and {2} for the serial number.
                    var fileNameFormat = this.TranslateParameters(this.FileNameFormat);
                    // Despite its name, this is the serial number itself: it starts at 1 and rises
                    // by one for each selected track, in list order.
                    var serialNoWidth = 1;
                    foreach (var track in this.SelectedTracks)
                    {
                        // Windows10 環境でテストしている際に、プロジェクトファイルと同じ場所を指定時に、
                        // なぜかデフォルトの拡張子 wav で出力してしまう不具合が存在したため
                        // 09/21 のバージョン 「ラターテ」 から対策
                        var proofedFileName = Utility.ProofreadingForFileName(string.Format(fileNameFormat, track.Name, DateTime.Now, serialNoWidth));
                        track.OutputPath = Path.Combine(this.OutputFolder, proofedFileName);
                        serialNoWidth++;
                        var safeFileName = Path.GetFileNameWithoutExtension(track.OutputPath);
                        var extensionString = Path.GetExtension(track.OutputPath);
                        var extensionIndex = 1;
                        // A name is renamed while the file cannot be created or another item
                        // already holds the same path (compared case-insensitively); e.g.
                        // "Voice_01.wav" becomes "Voice_01 (1).wav", then "Voice_01 (2).wav", and
                        // so on until one is accepted.
                        while (!Utility.CanCreateFile(track.OutputPath) || this.Tracks.Any(item => item != track && string.Compare(item.OutputPath, track.OutputPath, true) == 0))
                        {
                            track.OutputPath = Path.Combine(this.OutputFolder, safeFileName + " (" + extensionIndex + ")" + extensionString);
                            extensionIndex++;
                        }
                    }
                }, () => this.Tracks.Any(item => item.IsSelected)));
            }
        }

        private string TranslateParameters(string source)
        {
            // The serial width is the digit count of the total track count, never less than 2: 5
            // tracks give floor(log10 5) + 1 = 1, raised to 2; 150 tracks give 3; an empty list
            // gives 2. The width counts all tracks, not just the selected ones.
            int serialNoLength = this.Tracks.Any() ? (int)Math.Log10(this.Tracks.Count()) + 1 : 2;
            if (serialNoLength < 2) { serialNoLength = 2; }
            // The doubled braces in "{{1:{0}}}" escape to literal braces, so the DT token becomes
            // "{1:yyyyMMdd}" and, with 5 tracks, SN becomes "{2:D2}"; "$TN$_$SN$" turns into
            // "{0}_{2:D2}". Unknown tokens are left as typed.
            return Regex.Replace(string.IsNullOrWhiteSpace(source) || string.IsNullOrWhiteSpace(Path.GetFileNameWithoutExtension(source)) ? this.initialFileNameFormat : source, Regex.Escape(ParameterBracket) + "(?<name>.+?)" + Regex.Escape(ParameterBracket), match =>
                {
                    switch (match.Groups["name"].Value)
                    {
                        case TrackNameParameterName:
                            return "{0}";
                        case DateTimeParameterName:
                            return string.Format("{{1:{0}}}", TrackExportDialogCircuit.dateTimeFormat);
                        case SerialNoParameterName:
                            return string.Format("{{2:D{0}}}", serialNoLength);
                        default:
                            return match.Value;
                    }
                });
        }

        #endregion
    }

    /// <summary>
    /// Export row wrapping one UnitGroup: Id, Category, Name and Color read straight through to it,
    /// while selection, enablement and visibility are per-dialog state that raises change
    /// notifications.
    /// </summary>
    public sealed class TrackExportItem : ViewModelBase
    {
        private bool isSelected;

        public UnitGroup Data { get; private set; }

        /// <summary>
        /// Plain property with no notification; the dialogs' submit commands assign it.
        /// </summary>
        public string OutputPath { get; set; }

        public Guid Id
        {
            get { return this.Data.Id; }
        }

        public UnitCategory Category
        {
            get { return this.Data.Category; }
        }

        public string Name
        {
            get { return this.Data.Name; }
        }

        public System.Windows.Media.Color Color
        {
            get { return this.Data.Color; }
        }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value;
                    this.NotifyPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// Items start enabled and visible; the dialog constructors then set IsEnabled from the
        /// enabler.
        /// </summary>
        private bool isEnabled = true;
        public bool IsEnabled
        {
            get { return this.isEnabled; }
            set
            {
                if (this.isEnabled != value)
                {
                    this.isEnabled = value;
                    this.NotifyPropertyChanged(nameof(IsEnabled));
                }
            }
        }

        private bool isVisible = true;
        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.NotifyPropertyChanged(nameof(IsVisible));
                }
            }
        }

        public TrackExportItem(UnitGroup data)
        {
            this.Data = data;
        }
    }

    /// <summary>
    /// Export dialog that uses the same track list as TrackExportDialogCircuit but a single output
    /// file path chosen through a save dialog instead of a folder and a name pattern.
    /// </summary>
    public sealed class TracksAndFileDecisionDialogCircuit : ViewModelBase
    {
        private bool hidesExclusions;

        public string Title { get; private set; }

        public IEnumerable<TrackExportItem> Tracks { get; private set; }

        public IEnumerable<TrackExportItem> SelectedTracks
        {
            get { return this.Tracks.Where(track => track.IsSelected); }
        }

        public bool HidesExclusions
        {
            get { return this.hidesExclusions; }
            set
            {
                if (this.hidesExclusions != value)
                {
                    this.hidesExclusions = value;
                    this.NotifyPropertyChanged(nameof(HidesExclusions));
                    this.Tracks.ForEachIf(item => !item.IsEnabled, item => item.IsVisible = !value);
                    MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.HidesUnrelatedTracksOnTrackList = value;
                }
            }
        }

        public bool ContainsExclusions { get; private set; }

        private string outputPath;
        public string OutputPath
        {
            get { return this.outputPath; }
            set
            {
                if (this.outputPath != value)
                {
                    this.outputPath = value;
                    this.NotifyPropertyChanged(nameof(OutputPath));
                }
            }
        }

        private int fileNameFilterIndex;
        /// <summary>
        /// Zero-based index into defaultExtensions; it stays 0 until a file is chosen in the save
        /// dialog.
        /// </summary>
        public int FileNameFilterIndex
        {
            get { return this.fileNameFilterIndex; }
        }

        private readonly string fileNameFilter;
        private readonly string initialFileName;
        private readonly string[] defaultExtensions;

        public TracksAndFileDecisionDialogCircuit(string title, string fileNameFilter, string initialFileName, string defaultExtension, IEnumerable<UnitGroupCircuit> groups, Predicate<UnitGroupCircuit> enabler = null)
        {
            this.Title = title;
            this.fileNameFilter = fileNameFilter;
            // defaultExtension may list several extensions separated by ',', ';' or '|', in the
            // same order as the filter entries. It must yield at least one entry, because index 0
            // is read next.
            this.defaultExtensions = defaultExtension.Split(new[] { ',', ';', '|' }, StringSplitOptions.RemoveEmptyEntries);
            // Forces the suggested name to take the first extension; e.g. with ".wav;.txt",
            // "Untitled.txt" becomes "Untitled.wav".
            if (Path.GetExtension(initialFileName) != this.defaultExtensions[0]) { initialFileName = Path.ChangeExtension(initialFileName, this.defaultExtensions[0]); }
            this.initialFileName = initialFileName;
            // The starting path combines the export folder from the settings with the corrected
            // suggested name.
            this.OutputPath = Path.Combine(MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(null), initialFileName);
            if (enabler == null)
            {
                enabler = _ => true;
            }
            // Built exactly as in TrackExportDialogCircuit, and again materialized so that
            // selection state persists across enumerations.
            this.Tracks = groups.Select(item => new TrackExportItem(item.Data)
            {
                IsEnabled = enabler(item),
                IsSelected = item.IsSelected && enabler(item)
            }).ToArray();
            this.ContainsExclusions = !this.Tracks.All(item => item.IsEnabled);
            // Set last, because the setter walks Tracks.
            this.HidesExclusions = MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.HidesUnrelatedTracksOnTrackList;
        }

        #region Commands

        private ICommand selectAllCommand;
        private ICommand unselectAllCommand;

        public ICommand SelectAllCommand
        {
            get
            {
                return this.selectAllCommand ?? (this.selectAllCommand = DelegateCommand.Create(() =>
                    this.Tracks.ForEachIf(item => item.IsEnabled, item => item.IsSelected = true)));
            }
        }

        public ICommand UnselectAllCommand
        {
            get
            {
                return this.unselectAllCommand ?? (this.unselectAllCommand = DelegateCommand.Create(() =>
                    this.Tracks.ForEachIf(item => item.IsEnabled, item => item.IsSelected = false)));
            }
        }

        private ICommand referenceFileCommand;

        public ICommand ReferenceFileCommand
        {
            get
            {
                return this.referenceFileCommand ?? (this.referenceFileCommand = DelegateCommand.Create(() =>
                {
                    // Without a caller-supplied filter, the all-files filter is used. The dialog
                    // opens in the stored export folder with the suggested name, not at the
                    // current OutputPath.
                    var dialog = new SaveFileDialog
                    {
                        Title = this.Title,
                        Filter = string.IsNullOrEmpty(this.fileNameFilter) ? Resources.Dialog_FileFilter_AllFiles : this.fileNameFilter,
                        InitialDirectory = MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(null),
                        FileName = this.initialFileName,
                        CheckPathExists = true
                    };
                    // ShowDialog returns a nullable result; null counts as a cancel, leaving the
                    // path and filter index unchanged.
                    if (dialog.ShowDialog(App.Current.MainWindow) ?? false)
                    {
                        this.OutputPath = dialog.FileName;
                        // FilterIndex is one-based, so 1 is subtracted to line it up with
                        // defaultExtensions.
                        this.fileNameFilterIndex = dialog.FilterIndex - 1;
                    }
                }));
            }
        }

        private ICommand submitCommand;

        public ICommand SubmitCommand
        {
            get
            {
                // Creates the target folder if it is missing, stores that folder as the next
                // export folder, then appends the extension belonging to the chosen filter when
                // the path does not already end with it; e.g. "out\mix" with "wav" becomes
                // "out\mix.wav". The command can run only while a track is selected and the path
                // is not blank.
                return this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(() =>
                {
                    var folder = Path.GetDirectoryName(this.OutputPath);
                    if (!Directory.Exists(folder))
                    {
                        Directory.CreateDirectory(folder);
                    }
                    MissionAssistant.ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = folder;
                    if (!this.OutputPath.IsMatch("\\.?" + this.defaultExtensions[this.FileNameFilterIndex] + "$", RegexOptions.None))
                    {
                        this.OutputPath = string.Format("{0}.{1}", this.OutputPath, this.defaultExtensions[this.FileNameFilterIndex]);
                    }
                },
                () => this.Tracks.Any(item => item.IsSelected) && !string.IsNullOrWhiteSpace(this.OutputPath)));
            }
        }

        #endregion
    }

    /// <summary>
    /// Menu item for one cast. It counts as selected when the current scene's selected group
    /// carries this CastId, and choosing it assigns that ID to the group.
    /// </summary>
    public sealed class GroupCastSetterCircuit : ToggledMenuItemCircuit
    {
        public string CastId { get; private set;}
        
        public GroupCastSetterCircuit(Func<IEnumerable<ToggledMenuItemCircuit>> ownerSupplier, string title, string castId)
            : base(ownerSupplier, title, string.Empty)
        {
            this.CastId = castId;
        }

        protected override bool IsSelectedCore
        {
            // Re-evaluated on every read against the current scene's selected group, so the value
            // depends on whatever group is selected at that moment.
            get { return App.Current.MainWindowCircuit.CurrentScene.SelectedGroup.CastId == this.CastId; }
        }

        protected override void OnSelected()
        {
            App.Current.MainWindowCircuit.CurrentScene.SelectedGroup.CastId = this.CastId;
        }

        /// <summary>
        /// Re-raises IsSelected so the menu re-reads IsSelectedCore after the selected group or its
        /// cast changes elsewhere.
        /// </summary>
        public void Refresh()
        {
            this.NotifyPropertyChanged(nameof(IsSelected));
        }
    }
}
