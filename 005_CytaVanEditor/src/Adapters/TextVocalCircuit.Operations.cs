/*
 * Implements the editing, playback and export operations of one synthesized-speech clip on a
 * track. Attribute edits flow through attribute_PropertyChanged, which rebuilds the phoneme
 * cluster, refreshes Duration, replays or stops the clip and saves the attributes. RebuildPhonemes
 * does the same rebuild when the text itself changes. Playback goes through Schedule, which either
 * renders samples at once or defers synthesis to a standby action on the SoundPlayer. BounceToFile
 * renders the same phoneme cluster into a WAV file with optional LAB and text files beside it, and
 * it shares the requestsStop field with Stop, so a Stop during an export makes it return false.
 */
using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs;
using CytaVan.Editor.UIs.Fragments.VoiceEditor;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;
using CytaVan.TalkAnalyzeControl.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Phoneme = CytaVan.Editor.Data.Phoneme;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// トラック上に設置されるユニットで、合成音声のクリップ一つ分を示します。
    /// </summary>
    /// <remarks>EditorRelated</remarks>
    public sealed partial class TextVocalCircuit : TimedUnitCircuit, ICastable, IAudioRenderer, IPlaybackDescription, IPeriod, IEditableObject
    {
        /// <summary>
        /// 指定したユニットを基に空白のユニットを生成し、インデックスを入れ替えます。
        /// </summary>
        /// <param name="baseUnit">基準となるユニット。</param>
        /// <returns>空白のユニット。</returns>
        internal static TextVocalCircuit CreateEmptyForInsertion(TextVocalCircuit baseUnit)
        {
            // A null base yields null, so callers must handle a missing insertion point.
            if (baseUnit == null) return null;

            // The copy is built from the base's serialized data, so it carries everything that
            // data holds until the text is cleared below.
            var emptyUnit = baseUnit.Duplicate();

            // A base with text gives a blank copy; when the base text is already blank, the copy
            // stays blank and the search below picks which unit gives up its creation index.
            if (!string.IsNullOrWhiteSpace(emptyUnit.Text)) { emptyUnit.InnerText = string.Empty; }
            else
            {
                // Finds the first valid talk unit in the current scene at the same start time with
                // a higher creation index; with base index 3 and matches 5 then 4 in scene order,
                // index 5 is chosen because FirstOrDefault follows scene order, not index order.
                var unit = App.Current.MainWindowCircuit.CurrentScene.Units.OfType<TextVocalCircuit>()
                    .FirstOrDefault(item => item.StartTime == baseUnit.StartTime
                    && item.CreationIndex > baseUnit.CreationIndex
                    && item.IsValid);
                // When nothing matches, the original base stays the swap partner.
                if (unit != null) { baseUnit = unit; }
            }

            // Exchanges creation indices between the chosen partner and the blank copy, so the
            // copy takes the partner's place in creation order.
            baseUnit.SwapCreationIndex(emptyUnit);

            return emptyUnit;
        }

        /// <summary>
        /// プロパティが変更された時、対応する擬似プロパティの変更を通知します。
        /// </summary>
        private void TextVocalCircuit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // nullable-valueタイプだと呼び出し側では比較が簡単ではないので
            // クラスを継承して多少なりとも挙動に介入できるように PseudoStartTime を実装します。

            if (e.PropertyName == nameof(StartTime)) NotifyPropertyChanged(nameof(PseudoStartTime));

            // Same relay for the group id, so bindings on PseudoGroupId update when GroupId
            // changes.
            if (e.PropertyName == nameof(GroupId)) NotifyPropertyChanged(nameof(PseudoGroupId));
        }

        /// <summary>
        /// 発声内容を表す各属性のいずれかが変更された時の処理を行います。
        /// </summary>
        private void attribute_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only changes to an attribute's Value are handled, and while graphIsBeingModified is
            // set they pass through with no stop, rebuild, playback or save.
            if (e.PropertyName != nameof(VoiceAttributeCircuit.Value) || graphIsBeingModified) return;

            // 停止する.

            Parent.AudioControl.Stop();

            // 再生機（Vocalizer）を取得.

            var vocalizer = GetVocalizer(true);

            // センシティブな挙動を実装.

            var attribute = sender as VoiceAttributeCircuit;

            // Component attributes are the cast's weights and get extra rules so that at least one
            // of them stays active.
            if (attribute.Type == VoiceAttributeType.Component)
            {
                // 最低一つの感情は残すように制限.
                if (PersonalAttributes.Where(item => item.Value.Group == CastId && item.Key != attribute.Name).All(item => item.Value.Value == 0) && attribute.Value < 1)
                {
                    // Setting the value raises PropertyChanged again, so the handler re-enters
                    // with 1 and does the rebuild and save there; returning avoids doing them
                    // twice. Example: other components of the cast all at 0 and this one dragged
                    // to 0.3 snaps it back to 1.
                    attribute.Value = 1;

                    return;
                }
                else if (attribute.Value == 0)
                {
                    // 感情の削除を阻止サレタ場合の自動対応.

                    var activeComponents = PersonalAttributes.Where(item => item.Value.Group == CastId && item.Key != attribute.Name && item.Value.Value > 0).ToArray();

                    // Exactly one other component is still active, so once this one reaches 0 that
                    // remaining one carries the whole weight.
                    if (activeComponents.Count() == 1)
                    {
                        var playerComponent = activeComponents.First().Value;
                        if (playerComponent.Value < 1)
                        {
                            // A remaining weight below 1, such as 0.4, is raised to 1; that
                            // assignment re-enters this handler for the other attribute, which
                            // then rebuilds, plays and saves, so this call returns.
                            playerComponent.Value = 1;

                            return;
                        }
                    }
                }

                // 感情値を変更した場合は、しかるべき専用の再構成処理が必要.

                if (phonemeCluster != null)
                {
                    // Re-applies the edited analysis definition to the existing cluster rather
                    // than creating a new one from the text as RebuildPhonemes does, then rebuilds
                    // BasePhonemes from the result.
                    phonemeCluster.Rebuild(Data.TSAnalyzedDataEditor.GetEditedDefinition());
                    BasePhonemes = phonemeCluster.Select(item => new Phoneme(item)).ToArray();

                    if (IsSelected)
                    {
                        // Only the selected clip pushes its description into the shared analysis
                        // control, which holds a single TaggedText and wrapper.
                        ObjectHolder.TalkAnalyze.TaggedText = GetPhonemeDescription();
                        ObjectHolder.TalkAnalyze.TaggedTextWrapper = Data.TSAnalyzedDataEditor;

                        // クリアするのではなく更新とする.
                        ObjectHolder.TalkAnalyze.Commit();
                    }
                }
            }

            // 必要ならそっこー再生.

            if (!string.IsNullOrWhiteSpace(Text))
            {
                // Built only when there is text; it is used for the length update below.
                var cluster = BuildPhonemeCluster();

                // 値によってはセリフ長さに影響を与える可能性があるので、調整.

                if (attribute.Type == VoiceAttributeType.Speed || attribute.Type == VoiceAttributeType.Component)
                    Duration = TimeSpan.FromSeconds(vocalizer.GetDuration(cluster));

                // 本来Ctrl+Alt+左右をやろうとしてしまいがちなので、衝突回避する.

                if (!ParameterAdjuster.NowWheeling && !ObjectHolder.UndoBuffer.IsWorking && Keyboard.Modifiers != ModifierKeys.Alt && !複数選択サレテマス)
                {
                    // 即再生が必要ならそのように.

                    if (AutoPlayback)
                    {
                        // Replay is skipped while the wheel adjusts a parameter, while the undo
                        // buffer is working, while Alt alone is held, or while 複数選択サレテマス is true,
                        // so bulk changes do not replay each unit.
                        PlayCommand.Execute(PlayCommandRequirements.ForRestarting(IsLooping: IsLooping));
                    }
                    else  // 変更したら従前のStopしないといけない.
                    {
                        Stop();
                    }
                }
            }

            // 各属性の値から感情を決定.

            SelectFeelingFromEachAttributes();

            // 変更した設定を保存する.

            VoiceAttributeStorage.Save(this);

            // Saving comes before the group is force-unfrozen; a null Group skips that step.
            Group?.IfNotNull(group => group.UnfreezeForcibly());
        }

        /// <summary>
        /// 内容を初期状態に戻します。
        /// </summary>
        public void Clear()
        {
            Text = string.Empty;
            StartTime = null;
            // The start time becomes null and the cast returns to the product library's initial
            // talk voice source.
            CastId = ObjectHolder.ProductLibrary.InitialTalkVocalSource.Id;
        }

        /// <summary>
        /// この要素の複製を作成します。
        /// </summary>
        public TextVocalCircuit Duplicate()
        {
            // Round-trips the data through its XML form, so the copy gets a new data object under
            // the same parent instead of sharing this one.
            return new TextVocalCircuit(Parent, new TextVocal(Data.ToXElement()), false);
        }

        /// <summary>
        /// 読み上げ情報のファイル出力を試みます。
        /// </summary>
        public bool BounceToFile(string outputPath, bool requiresLAB, bool requiresText)
        {
            // The return value reports whether synthesis reached Completed with no stop requested;
            // failures that reach the outer catch are logged.
            var result = false;
            try
            {
                // コンポーネント編集時に参った挙動が引き起こされるので停止.

                Parent.AudioControl.Stop();

                // The event lets this thread block until the asynchronous synthesis callback
                // signals completion, error or cancellation, so this method holds its caller until
                // then; BounceAsName calls it from a task.
                using (var signal = new ManualResetEventSlim())
                using (var writer = new BinaryWriter(File.Open(outputPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
                {
                    // パスが途中で書き換えられるのでいったん退避サセテオコウ.
                    outputPath = Path.Combine(Path.GetDirectoryName(outputPath), Utility.ProofreadingForFileName(Path.GetFileName(outputPath)));

                    var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
                    // The expected sample count at 48 kHz serves only as the progress denominator;
                    // a 2.5 s clip gives 120000.
                    var totalSamples = 48000 * Duration.Value.TotalSeconds;
                    // Header for mono 16-bit PCM at 48 kHz sized from the clip duration; Duration
                    // must have a value here or .Value throws, which the outer catch logs.
                    var riffHeader = new RIFFHeaderAssistant(1, 16, 48000, Duration.Value.TotalSeconds);
                    // Optional leading silence from the auto-alignment interval, rounded to
                    // milliseconds and turned into bytes; at the usual 96000 bytes per second for
                    // mono 16-bit 48 kHz, a 0.25 s interval adds 24000 zero bytes, and with the
                    // setting off it adds none.
                    var paddingLength = (uint)(ObjectHolder.RuntimeSettings.Track.AppliesIntervalToOutputFile ? (int)(riffHeader.Format.AverageBytesPerSecond * Math.Round(ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval.TotalSeconds, digits: 3)) : 0);
                    // Converts the summed group and master gain from decibels to a linear factor:
                    // 0 dB gives 1, -6 dB about 0.50, +6 dB about 2.0.
                    var outerVolumeRate = Math.Pow(10, (Group.Volume + Parent.AudioControl.MasterVolume) / 20.0);

                    // The padding is counted in the data length before the header is written,
                    // since the header goes out first and is not rewritten afterwards.
                    riffHeader.BitsLength += paddingLength;
                    writer.Write(riffHeader.ToBytes());

                    // A stop of an earlier playback must not cancel this export.
                    requestsStop = false;
                    GetVocalizer(true).BeginTextToSamples(BuildPhonemeCluster(), 0, 0, (subject, tag, appendix) =>
                    {
                        switch (subject)
                        {
                            case VocalizerCallbackSubject.Synthesized:
                                var samples = appendix as IEnumerable<double>;
                                // The tag is a time offset in seconds turned into a sample
                                // position, and the block at offset 0 is the first one, which is
                                // why the padding goes in there.
                                var passedSamples = 48000 * (double)tag;

                                // 最初の一個を処理する前に追加するのです.
                                if (passedSamples == 0) writer.Write(new byte[paddingLength]);

                                foreach (var sample in samples)
                                {
                                    // Scaled samples are clamped to the 16-bit range before the
                                    // cast, so a factor of 2 on a sample of 20000 gives 32767
                                    // instead of wrapping; at factor 1 the sample is cast
                                    // directly.
                                    if (outerVolumeRate != 1) writer.Write(SampleConverter.Convert((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, sample * outerVolumeRate))));
                                    else writer.Write(SampleConverter.Convert((short)sample));
                                }

                                // Progress is the share of expected samples already passed; 60000
                                // of 120000 gives 0.5.
                                busyIndicator.IfNotNull(board => board.ProgressValueAsRate = passedSamples / totalSamples);
                                break;
                            case VocalizerCallbackSubject.Phrase:

                                // キャンセル処理.

                                if (requestsStop)
                                {
                                    // A stop requested through Stop ends the wait with a false
                                    // result.
                                    result = false;
                                    signal.Set();
                                    break;
                                }

                                // 進捗更新.

                                var rawPhonemes = appendix as IPhonemeCluster;

                                // Widths are copied under a lock on ColumnWidths and only when
                                // every phoneme index fits the array; otherwise the whole phrase
                                // is skipped, since it only drives the progress display.
                                lock (ColumnWidths)
                                {
                                    // 進捗更新のみの為、ここではシーケンシャル以外を検出しても無視.

                                    if (rawPhonemes.All(item => item.Index < ColumnWidths.Length))
                                    {
                                        for (var i = 0; i < rawPhonemes.Count; i++)
                                        {
                                            ColumnWidths[rawPhonemes[(uint)i].Index] = rawPhonemes[(uint)i].Duration;
                                        }

                                        App.Current.MainWindowCircuit.NotifyColumnWidthChanged();
                                    }
                                }
                                break;
                            case VocalizerCallbackSubject.Completed:
                                // Completed counts as success only when no stop arrived in the
                                // meantime.
                                if (!requestsStop) result = true;
                                signal.Set();
                                break;
                            case VocalizerCallbackSubject.ErrorOccurred:
                                // A failed or stopped synthesis ends the wait with result false.
                                signal.Set();
                                // The result stays false on this path.
                                break;
                        }
                    }, null);

                    // Blocks until the Phrase cancel, Completed or ErrorOccurred branch sets the
                    // signal.
                    signal.Wait();

                    if (result)
                    {
                        if (requiresLAB)
                        {
                            try
                            {
                                // The LAB file sits beside the WAV under the sanitized name, using
                                // the configured encoding; a failure here is logged and leaves the
                                // result unchanged.
                                using (var writer2 = new StreamWriter(File.Open(Path.ChangeExtension(outputPath, "lab"), FileMode.Create, FileAccess.Write, FileShare.Read), ObjectHolder.RuntimeSettings.TalkEditor.OutputEncoding))
                                {
                                    phonemeCluster.QueryDuration();

                                    var workDuration = 0d;

                                    foreach (var phoneme in phonemeCluster)
                                    {
                                        // Each line holds start and end in 100-nanosecond units
                                        // (seconds times 10^7) plus the phoneme; arguments are
                                        // evaluated left to right, so the start is read before +=
                                        // advances it. Durations 0.1 and 0.25 give 0 1000000 and
                                        // 1000000 3500000.
                                        writer2.WriteLine("{0} {1} {2}", workDuration * 10000000, (workDuration += phoneme.Duration) * 10000000, phoneme.Data);
                                    }
                                }
                            }
                            catch (Exception e) { Logger.WriteErrorLog(e, "セリフ単体出力時のLAB情報構成エラー"); }
                        }

                        if (requiresText)
                        {
                            try
                            {
                                // Like the LAB file, the text file holds the clip text, and a
                                // failure here is logged without changing the result.
                                using (var writer2 = new StreamWriter(File.Open(Path.ChangeExtension(outputPath, "txt"), FileMode.Create, FileAccess.Write, FileShare.Read), ObjectHolder.RuntimeSettings.TalkEditor.OutputEncoding))
                                {
                                    writer2.WriteLine(Text);
                                }
                            }
                            catch (Exception e) { Logger.WriteErrorLog(e, "セリフ単体出力時のテキスト情報構成エラー"); }
                        }
                    }
                }
            }
            catch (Exception e) { Logger.WriteErrorLog(e); }

            return result;
        }

        /// <summary>
        /// 名前を付けてファイルへの出力を試みます。
        /// </summary>
        public void BounceAsName()
        {
            // An invalid clip only gets a warning asking for speech text.
            if (!IsValid)
            {
                Notice.ShowWarning(Properties.Resources.Message_Warning_InputSpeechText);

                return;
            }

            try
            {
                // Ordering by StartTime makes currentIndex this clip's zero-based position.
                var texts = WaveformsExportDialogCircuitForTalkTrack.NumberedLines(Parent, GroupId, out var digitCount);
                var currentIndex = texts.IndexOf(this);

                // The file name format comes from settings under a fixed key and falls back to the
                // dialog's default pattern when it is missing or blank.
                var format = ObjectHolder.RuntimeSettings.Ambient.FileNameFormatsForTrackExportDialog.GetValueOrDefault("ExportWaveformForEachText_FileName");

                if (string.IsNullOrWhiteSpace(format)) format = WaveformsExportDialogCircuitForTalkTrack.DefaultFileNamePattern;

                // The suggested name is built from this clip's index, the digit count returned by
                // NumberedLines, the cast name and a text parameter.
                var dialog = Definitions.ShowSaveFileDialogFor単体Wave出力(
                    folderPath: ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(),
                    fileName: WaveformsExportDialogCircuitForTalkTrack.FormatFileName(
                        format,
                        format,
                        currentIndex,
                        digitCount,
                        CastName,
                        WaveformsExportDialogCircuitForTalkTrack.TextParameterOf(Text)));

                // A null dialog ends the method with no export.
                if (dialog != null)
                {
                    var outputPath = dialog.OutputPath;
                    var requiresLAB = dialog.RequiresLAB;
                    var requiresText = dialog.RequiresText;

                    // The chosen folder is remembered for later exports.
                    ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = Path.GetDirectoryName(outputPath);

                    App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SimpleAlteration;

                    var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;

                    // 長い文の場合は処理中の表示を行う.
                    if (Text.Length >= 20) busyIndicator.Begin(Properties.Resources.Message_Information_CreatingFile);

                    // BounceToFile blocks until synthesis ends, so it runs in a separate task; the
                    // continuation runs on the captured synchronization context, where the
                    // indicator and messages are touched.
                    Task.Factory.StartNew(() =>
                    {
                        return BounceToFile(outputPath, requiresLAB, requiresText);
                    }).ContinueWith(task =>
                    {
                        // End runs whether or not Begin was called, including for texts shorter
                        // than 20 characters.
                        busyIndicator.End();

                        if (task.Exception == null)
                        {
                            // A false result means synthesis failed or was stopped and is shown as
                            // a file creation warning with the path.
                            if (task.Result)
                            {
                                if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion) 完了メッセージ.Showエクスポート完了($"{Properties.Resources.Message_Export_WaveformOfText}\r\n\r\n{outputPath}", outputPath);
                            }
                            else
                                Notice.ShowWarning(Properties.Resources.Message_Error_CreateFile, outputPath);
                        }
                        else
                        {
                            Logger.WriteErrorLog(task.Exception);
                            Notice.ShowInformation(Properties.Resources.Message_Error_Abort);
                        }

                        // The activity level is reset after every outcome of the task.
                        App.Current.IndependentProperties.ResetActivityLevel();
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
            }
            catch (Exception e)
            {
                // A failure before the task starts sets the activity level instead of resetting
                // it, and logs the error.
                App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SimpleAlteration;
                Logger.WriteErrorLog(e);
            }
        }

        /// <summary>
        /// この要素の音像を再生カーネルにマウントします。
        /// </summary>
        public override void Schedule(SoundPlayer player, TimeSpan startLine, TimeSpan? deadEnd, TimeSpan? repeatPoint)
        {
            // 当該要素が他の再生範囲に含まれていなければ直ちに抜ける.
            if (StartTime + Duration <= startLine || (deadEnd.HasValue && deadEnd < StartTime)) return;

            // A repeat point earlier than the start line moves the start line back to it, so the
            // clip is scheduled from there.
            if (repeatPoint.HasValue && repeatPoint < startLine) startLine = repeatPoint.Value;

            // Trims the part past deadEnd: StartTime 2 s, Duration 3 s and deadEnd 4 s give 3 - (5
            // - 4) = 2 s.
            var duration = deadEnd.HasValue && deadEnd < StartTime + Duration ? Duration.Value - ((StartTime + Duration).Value - deadEnd.Value) : Duration.Value;
            // The start line's offset inside the clip, negative when the clip begins later.
            var ordealTimeForVocalization = startLine - StartTime.Value;
            var appendedLatency = TimeSpan.Zero;

            if (ordealTimeForVocalization < TimeSpan.Zero)
            {
                appendedLatency = ordealTimeForVocalization.Negate();
            }
            else duration -= ordealTimeForVocalization;

            if (ordealTimeForVocalization < TimeSpan.Zero) ordealTimeForVocalization = TimeSpan.Zero;

            var vocalizer = GetVocalizer(true);
            // The lead time needed before sound is one player segment plus the loading time
            // recorded in the vocalizer's tag, which must be a VocalizerTag or this line throws.
            var spentLatency = player.SegmentDuration + (vocalizer.Tag as Editor.MissionAssistant.VocalizerTag).SpentTimeForLoading;

            // 原則SoundPlayerに放り込み、起動に時間が掛かるなら、音声合成が完了した時点でSoundPlayerを次のセグメントに繋がる時間に切り替え予約する.
            // 音声合成に時間が掛かるなら待ちぼーぼーとな.

            if (appendedLatency < spentLatency)
            {
                // With too little lead time the needed range, from the offset to offset plus
                // duration, is synthesized now and the player gets a full buffer.
                var samples = ObjectHolder.VocalLauncher.GetSamples(vocalizer, BuildPhonemeCluster(), ordealTimeForVocalization.TotalSeconds, (ordealTimeForVocalization + duration).TotalSeconds);
                // The buffer is stereo at 48 kHz while the samples are stored as mono at 48 kHz.
                var general = new SoundBuffer(48000, 2);

                // Here the summed decibel value goes to the buffer directly, and the pan comes
                // from the group.
                general.VolumeLevel = (float)(Group.Volume + Parent.AudioControl.MasterVolume);
                general.VolumeBalance = (float)Group.Pan;

                general.StoreSamples(48000, 1, samples);

                player.Schedule(new GeneralDescription(appendedLatency, general.Duration, general));
            }
            else
            {
                // With enough lead time an empty buffer is scheduled at the clip's position and
                // filled later.
                var general = new SoundBuffer(48000, 2);

                general.VolumeLevel = (float)(Group.Volume + Parent.AudioControl.MasterVolume);
                general.VolumeBalance = (float)Group.Pan;

                player.Schedule(new GeneralDescription(appendedLatency, duration, general));

                // The standby action fires spentLatency before the clip starts, giving synthesis
                // about that long to produce the first samples.
                player.Schedule(
                    new GeneralDescription(appendedLatency - spentLatency,
                    TimeSpan.Zero,
                    new GeneralDescription.StandbyAction((a, b) =>
                    {
                        Trace.WriteLine($"[{Parent.PlaybackTime.ToString(@"m\:ss\.fff")}]「{Utility.MakeHeadline(Text, 10)}」合成開始");

                        // Synthesis starts at 0 because this branch needs appendedLatency of at
                        // least spentLatency, so when that lead is positive the clip begins after
                        // the start line and the offset was floored to zero.
                        ObjectHolder.VocalLauncher.Launch(GetVocalizer(true), BuildPhonemeCluster(), 0, duration.TotalSeconds, (subject, tag, appendix) =>
                        {
                            if (subject == VocalizerCallbackSubject.Synthesized)
                            {
                                try
                                {
                                    // A false return from AppendSamples is only reported on the
                                    // console as a cancel.
                                    if (!general.AppendSamples(48000, 1, appendix as double[]))
                                    {
                                        Console.WriteLine("■サウンドバッファ作成（キャンセル）");
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Running out of memory also warns the user; every exception
                                    // is logged and not rethrown.
                                    if (ex is OutOfMemoryException)
                                    {
                                        Notice.ShowWarning(Properties.Resources.Message_Warning_MissingSystemResources);
                                    }

                                    Logger.WriteErrorLog(ex);

                                    Console.WriteLine("■サウンドバッファ作成（エラー）");
                                }
                            }
                        }, null);

                        // Returns Play right after launching, without waiting for synthesis.
                        return GeneralDescription.StandbyResult.Play;
                    }), null));
            }
        }

        /// <summary>
        /// フォネムのリストを再構築します。
        /// </summary>
        public void RebuildPhonemes()
        {
            var vocalizer = GetVocalizer(true);

            // The old description is kept before phonemeCluster is replaced.
            previousPhonemeDescription = GetPhonemeDescription();

            // Analyzes the text afresh after embedded directives are rewritten for this cast, then
            // stores the word-wise description in the data.
            phonemeCluster = vocalizer.CreatePhonemeCluster(TalkerEmbeddedDirective.ReplaceToTSMetaText(CastId, Text));
            Data.UpdateTSAnalyzedData(phonemeCluster.GetWordwiseDescription());

            if (IsSelected)
            {
                // スレッドセーフの為Dispatcher経由で実行させます.

                ObjectHolder.TalkAnalyze.Dispatcher.Invoke(() =>
                {
                    ObjectHolder.TalkAnalyze.TaggedText = GetPhonemeDescription();
                    ObjectHolder.TalkAnalyze.TaggedTextWrapper = Data.TSAnalyzedDataEditor;
                });
            }

            // BasePhonemes, the worker phonemes and the analysis commit follow in that order, each
            // built from the new cluster.
            BasePhonemes = phonemeCluster.Select(item => new Phoneme(item)).ToArray();

            UpdateWorkerPhonemes();

            TalkAnalyzeControl_Commit();

            // 上げ下げした音域などがDuration算出にも影響を与える為、外しません.
            Duration = TimeSpan.FromSeconds(vocalizer.GetDuration(BuildPhonemeCluster()));
        }

        /// <summary>
        /// 再生を終了します。
        /// </summary>
        public void Stop()
        {
            // Does nothing unless IsPlaying is set; otherwise it stops the vocalizer and the
            // shared SoundPlayer.
            if (IsPlaying)
            {
                GetVocalizer(false).Stop(true);
                Parent.AudioControl.SoundPlayer.Stop();

                IsPlaying = false;
                // Setting requestsStop also makes a running BounceToFile end at its next Phrase
                // callback and report false.
                requestsStop = true;
            }
        }

        /// <summary>
        /// 設定で自動再生が許可されているならそっこーで試聴します。
        /// </summary>
        public void PerformAutoPlayback()
        {
            // Plays only when auto playback is on and there is text; otherwise any playback is
            // stopped.
            if (AutoPlayback && !string.IsNullOrWhiteSpace(Text))
            {
                PlayCommand.Execute(PlayCommandRequirements.ForRestarting(IsLooping: IsLooping));
            }
            else
            {
                Stop();
            }
        }

        /// <summary>
        /// TalkAnalyzeControlにアンドゥを要求する際に呼ぶがいい
        /// </summary>
        public void TalkAnalyzeControlにアンドゥを要求する際に呼ぶがいい(TalkAnalyzeControl.Models.EditMode そんときのEditMode)
        {
            // 編集モードに入る時は実際には一旦非編集状態でなくなることにより、それ触ったらもう操作は許可しないよ
            // と解釈させ、再生していよう方、実際に再生の為の準備に入ってしまっていようとここで適切に停止としてアンドゥを要求している。

            Parent.AudioControl.Stop();

            // The audio is stopped, and the clip and its group are selected, before the analysis
            // control performs its undo.
            IsSelected = true;
            Group?.IfNotNull(group => group.IsSelected = true);
            // The graph shows, and 003 undoes into, the talk editor's selected line.
            Parent.TalkEditor.SelectedUnit = this;

            if (そんときのEditMode == EditMode.Phoneme)
            {
                // 発音情報の変更は長さに影響を与える可能性があるので、調整.
                var cluster = BuildPhonemeCluster();
                // Only Phoneme mode recomputes Duration here; other edit modes leave it unchanged.
                Duration = TimeSpan.FromSeconds(GetVocalizer(true).GetDuration(cluster));
            }
        }

        /// <summary>
        /// TalkAnalyzeControlがアンドゥした後に呼ぶがいい
        /// </summary>
        public void TalkAnalyzeControlがアンドゥした後に呼ぶがいい()
        {
            // Expects phonemeCluster to exist; the undone definition is re-applied to it and
            // BasePhonemes is rebuilt before the control commits.
            phonemeCluster.Rebuild(Data.TSAnalyzedDataEditor.GetEditedDefinition());
            BasePhonemes = phonemeCluster.Select(item => new Phoneme(item)).ToArray();

            ObjectHolder.TalkAnalyze.Commit();
        }

        /// <summary>
        /// 複数選択サレテマスかどうかを示す値を取得します。
        /// </summary>
        public bool 複数選択サレテマス => Parent.Units.Count(item => item.GroupId == GroupId && item.IsTargeted) >= 2;

        /// <summary>
        /// 指定された属性値の調整を他要素の同様の基本パラメータにも反映させます。
        /// </summary>
        /// <param name="attributeType">対象とする属性値。</param>
        /// <param name="forEachCast">同音声キャスト間の反映とするかどうかを示す値。</param>
        public void 当該要素の基本パラメータを他要素にも反映(VoiceAttributeType attributeType, bool forEachCast)
        {
            // The slot is found by attribute type, and the same index is then used on each other
            // unit's RegulatedAttributes; a missing type (-1) does nothing.
            var index = RegulatedAttributes.IndexOf(item => item.Type == attributeType);

            if (index != -1)
            {
                // With Alt held the value goes to every other valid unit of the group, otherwise
                // only to the other targeted units.
                var nonSelectedItems = (Keyboard.Modifiers == ModifierKeys.Alt ? Parent.Units.Where(item => item.GroupId == GroupId && item != this && item.IsValid) : Parent.Units.Where(item => item.GroupId == GroupId && item != this && item.IsTargeted)).OfType<TextVocalCircuit>();

                // forEachCast keeps only the units that use the same cast.
                if (forEachCast) nonSelectedItems = nonSelectedItems.Where(item => item.CastId == CastId);

                foreach (var item in nonSelectedItems)
                {
                    var currentState = item.AutoPlayback;
                    try
                    {
                        // Auto playback is off while each unit takes the value, so none of them
                        // replays, and the finally block restores it even if the update throws.
                        item.AutoPlayback = false;
                        item.RegulatedAttributes[index].当該要素の某パラメータを他要素にも反映用UpdateValue(RegulatedAttributes[index].Value);
                    }
                    finally
                    {
                        item.AutoPlayback = currentState;
                    }
                }

                // Only this unit may replay, once all the others are updated.
                PerformAutoPlayback();
            }
        }
    }
}
