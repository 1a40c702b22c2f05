using System;
using System.IO;
using System.Linq;
using System.Windows.Input;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// File ▸ Export ▸ Waveform for each text (WaveformsExportDialogForTalkTrack): the folder, the
    /// folder and file name patterns, and the submit that writes each line of one talk track.
    /// </summary>
    public sealed class WaveformsExportDialogCircuitForTalkTrack : ViewModelBase
    {
        public const string SerialNoParameter = "$SN$";
        public const string CastNameParameter = "$CN$";
        public const string TextParameter = "$TX$";
        public const string DateTimeParameter = "$DT$";

        public const string DefaultFileNamePattern = SerialNoParameter + "_" + CastNameParameter + "_" + TextParameter;

        // The keys of the patterns in AmbientSetting.FileNameFormatsForTrackExportDialog (BounceAsName reads the file one).
        private const string FolderNamePatternKey = "ExportWaveformForEachText_FolderName";
        private const string FileNamePatternKey = "ExportWaveformForEachText_FileName";

        private readonly UnitGroupCircuit track;
        private ICommand submitCommand;

        private string folderPath;
        public string FolderPath
        {
            get { return this.folderPath; }
            set
            {
                if (this.folderPath != value)
                {
                    this.folderPath = value;
                    this.NotifyPropertyChanged(nameof(FolderPath));
                }
            }
        }

        private string folderNamePattern;
        public string FolderNamePattern
        {
            get { return this.folderNamePattern; }
            set
            {
                if (this.folderNamePattern != value)
                {
                    this.folderNamePattern = value;
                    this.NotifyPropertyChanged(nameof(FolderNamePattern));
                }
            }
        }

        private string fileNamePattern;
        public string FileNamePattern
        {
            get { return this.fileNamePattern; }
            set
            {
                if (this.fileNamePattern != value)
                {
                    this.fileNamePattern = value;
                    this.NotifyPropertyChanged(nameof(FileNamePattern));
                }
            }
        }

        /// <summary>
        /// For the talk track <paramref name="track"/>: the export folder, and the patterns saved
        /// last (no folder pattern, so the files go into the folder itself, and DefaultFileNamePattern).
        /// </summary>
        public WaveformsExportDialogCircuitForTalkTrack(UnitGroupCircuit track)
        {
            var ambient = ObjectHolder.RuntimeSettings.Ambient;
            this.track = track;
            this.FolderPath = ambient.GetReliableExportFolder();
            this.FolderNamePattern = ambient.FileNameFormatsForTrackExportDialog.GetValueOrDefault(FolderNamePatternKey) ?? string.Empty;
            var fileNamePattern = ambient.FileNameFormatsForTrackExportDialog.GetValueOrDefault(FileNamePatternKey);
            this.FileNamePattern = string.IsNullOrWhiteSpace(fileNamePattern) ? DefaultFileNamePattern : fileNamePattern;
        }

        /// <summary>
        /// OK: keeps the folder and the patterns, then writes every valid line of the track, in
        /// start-time order, to FolderPath\folder pattern\file pattern.wav through BounceToFile (LAB
        /// and text beside it as the talk editor's settings say), on a worker thread under the busy
        /// indicator; the completion or failure notice follows on the UI thread.
        /// </summary>
        public ICommand SubmitCommand => this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(() =>
        {
            var ambient = ObjectHolder.RuntimeSettings.Ambient;
            var setting = ObjectHolder.RuntimeSettings.TalkEditor;
            ambient.ExportFolderPath = this.FolderPath;
            ambient.FileNameFormatsForTrackExportDialog[FolderNamePatternKey] = this.FolderNamePattern;
            ambient.FileNameFormatsForTrackExportDialog[FileNamePatternKey] = this.FileNamePattern;

            // Numbered and named as BounceAsName names one line, so a line gets the same name as alone.
            var lines = NumberedLines(this.track.Parent, this.track.Id, out var digitCount)
                .Select((item, index) =>
                {
                    var text = TextParameterOf(item.Text);
                    return new
                    {
                        Line = item,
                        OutputPath = Path.Combine(this.FolderPath,
                            FormatFileName(this.FolderNamePattern, string.Empty, index, digitCount, item.CastName, text),
                            FormatFileName(this.FileNamePattern, DefaultFileNamePattern, index, digitCount, item.CastName, text) + ".wav")
                    };
                })
                .Where(item => item.Line.GroupId == this.track.Id)
                .ToArray();
            if (!lines.Any())
            {
                Notice.ShowWarning(Resources.Message_Warning_InputSpeechText);
                return;
            }
            var outputFolder = Path.GetDirectoryName(lines[0].OutputPath);
            var requiresLAB = setting.ProvidesTimingData;
            var requiresText = setting.ProvidesTextData;
            var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
            App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SimpleAlteration;

            // Returns the number of lines that could not be written.
            new Func<int>(() =>
            {
                var failures = 0;
                for (var i = 0; i < lines.Length; i++)
                {
                    busyIndicator.Message = $"{Resources.Message_Information_CreatingFile}（{i + 1} / {lines.Length}）";
                    Directory.CreateDirectory(Path.GetDirectoryName(lines[i].OutputPath));
                    if (!lines[i].Line.BounceToFile(lines[i].OutputPath, requiresLAB, requiresText))
                    {
                        Logger.WriteLog(System.Diagnostics.TraceEventType.Error, $"台詞ごとのWave出力失敗：{lines[i].OutputPath}");
                        failures++;
                    }
                }
                return failures;
            })
            .TaskInNoticeIfNecessary(Resources.Message_Information_CreatingFile, false, task =>
            {
                busyIndicator.End();

                if (task.Exception is null)
                {
                    if (task.Result > 0)
                        失敗メッセージ.Show(Resources.Message_Export_AtLeastOneToBeFailed);
                    else if (ambient.NotifiesTaskCompletion)
                        完了メッセージ.Showエクスポート完了($"{Resources.Message_Export_WaveformForEachText}\r\n\r\n{outputFolder}", outputFolder);
                }
                else
                {
                    Logger.WriteErrorLog(task.Exception);
                    Notice.ShowInformation(Resources.Message_Error_Abort);
                }

                App.Current.IndependentProperties.ResetActivityLevel();
            });
        }));

        /// <summary>
        /// The valid talk lines a line's serial number counts (TextVocalCircuit.BounceAsName, this dialog): those of
        /// the track <paramref name="groupId"/> (of every track with TrackwiseSerialNumber off) by start time;
        /// <paramref name="digitCount"/> is the serial number's width, at least 2 (150 lines give 3).
        /// </summary>
        public static TextVocalCircuit[] NumberedLines(SceneCircuit scene, Guid? groupId, out int digitCount)
        {
            var lines = scene.Units.OfType<TextVocalCircuit>().Where(item => (!ObjectHolder.RuntimeSettings.TalkEditor.TrackwiseSerialNumber || item.GroupId == groupId) && item.IsValid).OrderBy(item => item.StartTime).ToArray();
            digitCount = Math.Max((int)Math.Log10(Math.Max(lines.Length, 1)) + 1, 2);
            return lines;
        }

        /// <summary>$TX$ of a line: at most the first 10 characters of its text, with an ellipsis when cut.</summary>
        public static string TextParameterOf(string text) => Utility.ProofreadingForFileName(text.Length > 10 ? text.Substring(0, 10) + "…" : text);

        /// <summary>
        /// Fills a pattern (a blank one falls back to fallbackPattern): the serial number is
        /// index + 1 padded to digitCount digits, e.g. 1 of 150 lines gives "001".
        /// </summary>
        public static string FormatFileName(string pattern, string fallbackPattern, int index, int digitCount, string castName, string text)
        {
            if (string.IsNullOrWhiteSpace(pattern)) pattern = fallbackPattern;
            return Utility.ProofreadingForFileName(pattern
                .Replace(SerialNoParameter, (index + 1).ToString("D" + digitCount))
                .Replace(CastNameParameter, castName ?? string.Empty)
                .Replace(TextParameter, text ?? string.Empty)
                .Replace(DateTimeParameter, DateTime.Now.ToString("yyyyMMdd")));
        }
    }
}
