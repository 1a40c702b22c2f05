/*
 * Turns pasted text into talk-vocal units and writes song tracks to WAV files; both do their heavy
 * work on a background task and touch the editor only on the UI thread. Text import parses lines
 * on a worker, switching cast whenever a token matches a talk voice name. A UI-thread continuation
 * then places the units in a text-vocal track under one undo record and adds them to the talk
 * editor. Track export resolves paths and sample lengths first, then exports the tracks in
 * parallel, either directly or by mixing channel exports into an interleaved buffer. Both report
 * through the busy indicator and end it when done.
 */
#region statements

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;

#endregion

namespace CytaVan.Editor.Adapters {
    public sealed partial class SceneCircuit : ViewModelBase {

        /// <summary>テキスト入力により録音ボーカルを生成します。</summary>
        /// <param name="busyIndicator"></param>
        /// <param name="progress"></param>
        private void CreateAndAddVocalsByInputText(BusyIndicatorCircuit busyIndicator, Action progress) {

            #region statements

            // Captured before the task starts, so the worker and the continuation both use the
            // group selected when the import began, even though SelectedGroup is changed later.
            UnitGroupCircuit baseGroup = SelectedGroup;

            // The text lines come from the busy indicator's attachment; if it is not a string
            // array this is null, the loop below throws inside the task, and the continuation
            // takes its faulted branch.
            string[] lines = busyIndicator.Attachment as string[];

            Task<TextVocalCircuit[]> importTask = Task<TextVocalCircuit[]>.Factory.StartNew(() => {

                #region statements

                // result collects the units built so far; noTags queues tokens that are not voice
                // names until a voice name or the end of input flushes them.
                List<TextVocalCircuit> result = new List<TextVocalCircuit>();
                List<String> noTags = new List<String>();

                StringBuilder sb = new StringBuilder();

                // Running start time for the next sentence; each flush moves it forward by a pause
                // or by the span of the units just made.
                TimeSpan id = TimeSpan.Zero;

                // The selected talk track's cast; with no talk track selected, the first available
                // talk voice is used, so that list must not be empty. Only text queued after a
                // voice-name field switches to that voice.
                String castId = (baseGroup?.Category == UnitCategory.TextVocal ? baseGroup.CastId : null) ?? ObjectHolder.ProductLibrary.AvailableTalkVocalSources.First().Id;

                for (int i = 0; i < lines.Length; ++i) {
                    busyIndicator.Advance();
                    busyIndicator.Message = String.Format("{2}（{0} / {1}）", busyIndicator.ProgressValue, lines.Length, Properties.Resources.Message_Information_LoadingText);

                    // Commas and tabs both separate fields and empty fields are dropped, so "A,,B"
                    // gives two tokens and a blank line gives none.
                    string[] tokens = lines[i].Split(new Char[] { ',', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                    for (int j = 0; j < tokens.Length; ++j) {
                        string token = tokens[j];
                        // A token switches voice only when it equals a voice name exactly;
                        // SingleOrDefault throws if two available voices share that name.
                        VocalizerSetting newVocal = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.SingleOrDefault(x => token == x.Name);
                        if (newVocal != null) {
                            // Queued text is flushed with the voice that was current before the
                            // switch, so text always belongs to the voice named before it.
                            if (noTags.Any()) {
                                // A lone token that cannot be pronounced is read as a pause: it
                                // only advances the start time by SilenceToInterval and creates no
                                // unit.
                                if (noTags.Count == 1 && !noTags.First().IsPronounceable()) {
                                    id += SilenceToInterval(noTags.First());
                                }
                                else {
                                    // Queued tokens are joined with line breaks and handed over as
                                    // one block starting at id.
                                    var details = CreateTextVocalsFromSentence(String.Join(Environment.NewLine, noTags), castId, id, null, true);
                                    result.AddRange(details);
                                    // Advances by the span from the first new unit's start to the
                                    // last one's end plus the auto-alignment gap; units from 0:02
                                    // to 0:07 with a 0.5 s gap move id by 5.5 s. Last and First
                                    // throw if no unit came back, and Value throws if either time
                                    // is null.
                                    id += (details.Last().EndTime - details.First().StartTime).Value + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval;
                                }
                                noTags.Clear();
                            }
                            castId = newVocal.Id;
                        }
                        else {
                            noTags.Add(token);
                        }
                    }
                }

                // Flushes text left over after the last line, using the same pause-or-sentence
                // rule as above.
                if (noTags.Any()) {
                    if (noTags.Count == 1 && !noTags.First().IsPronounceable()) {
                        id += SilenceToInterval(noTags.First());
                    }
                    else {
                        var details = CreateTextVocalsFromSentence(String.Join(Environment.NewLine, noTags), castId, id, null, true);
                        result.AddRange(details);
                        id += (details.Last().EndTime - details.First().StartTime).Value + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval;
                    }
                }

                if(result.Any()) {
                    // Pads the list with empty units of the last cast: below 40 units it fills up
                    // to 50 in total, otherwise it adds 10; 3 units get 47 blanks, 45 units get
                    // 10.
                    result.AddRange(GeneralExtensions.Generate(() => {
                        return new TextVocalCircuit(this, new TextVocal(result.Last().CastId)) { };
                    }, (result.Count < 40) ? 40 - result.Count + 10 : 10));

                    // Voice settings are copied and offsets laid out only when importing into an
                    // existing text-vocal track.
                    if (baseGroup != null && baseGroup.Category == UnitCategory.TextVocal) {
                        foreach (TextVocalCircuit item in result) {
                            // Units whose cast matches the unit selected in the talk editor take
                            // over its settings; regulated attributes are paired by position and
                            // Zip stops at the shorter list.
                            if (TalkEditor.SelectedUnit is TextVocalCircuit pattern && item.CastId == pattern.CastId) {
                                GeneralExtensions.ForEach(item.RegulatedAttributes.Zip(pattern.RegulatedAttributes, (lhs, rhs) => new Pair<VoiceAttributeCircuit, VoiceAttributeCircuit>(lhs, rhs)), pair => pair.lhs.UpdateValue(pair.rhs.Value, true));
                                GeneralExtensions.MergeDisparity(item.PersonalAttributes, pattern.PersonalAttributes, (lhs, rhs) => lhs.UpdateValue(rhs.Value, true));
                                if (item.IsValid) { item.RebuildPhonemes(); }
                            }
                        }

                        // Aggregate is used only for its side effect of laying units end to end:
                        // each Offset is the running total, so durations of 2 s and 3 s give
                        // offsets 0 and 2 s, and the discarded total is 5 s.
                        result.Aggregate<TextVocalCircuit, TimeSpan?>(GeneralExtensions.AsNullable(TimeSpan.Zero), (span, neo) => {
                            neo.Offset = span;
                            return (neo.Offset + neo.TotalAvailableDuration);
                        });
                    }

                    // Flags the final unit, which after padding is always one of the added blanks.
                    result.Last().AssertToBeLastOne();
                }

                if(sb.Length > 0) {
                    Logger.WriteLog(TraceEventType.Error, String.Format("テキストインポート時のエラー\r\n\r\n{0}", sb));
                }

                return result.ToArray();

                #endregion

            });

            // Runs after parsing, on the UI thread (the tracks, units and the busy overlay are
            // bound there). If parsing faulted, the error is logged and a warning is shown
            // instead of adding anything.
            importTask.ContinueWith(task => App.Current.Dispatcher.Invoke(() => {
                #region statements
                
                // Exception is checked before Result, since reading Result of a faulted task
                // throws.
                if (task.Exception == null) {
                    // At least one valid unit is needed; otherwise only an information notice is
                    // shown.
                    if (task.Result.Any(x => x.IsValid)) {

                        #region statements
                        
                        UnitGroupCircuit destinationGroup = baseGroup;

                        using (ObjectHolder.UndoBuffer.DeclareRecordingSection()) {
                            // A new track is made unless the original selection is a text-vocal
                            // track that holds no valid units yet, so a track that already has
                            // content is not added to.
                            if (baseGroup == null || baseGroup.Category != UnitCategory.TextVocal || Units.Any(x => x.GroupId == baseGroup.Id && x.IsValid)) {
                                // The new track starts muted when some track is playing solo.
                                UnitGroupCircuit newGroup = new UnitGroupCircuit(this, new UnitGroup(UnitCategory.TextVocal)) { Height = 96d * GroupListHeightRate, IsMuted = (CurrentSoloGroup != null) };
                                // Placed right after the original selection, or at the end when
                                // nothing was selected.
                                int index = (baseGroup == null) ? UnitGroups.Count : UnitGroups.IndexOf(baseGroup) + 1;
                                // Undoing removes the track and also clears any solo set on it
                                // meanwhile.
                                ObjectHolder.UndoBuffer.Record(() => { UnitGroups.Insert(index, newGroup); }, () => { UnitGroups.Remove(newGroup); newGroup.IsSolo = false; });
                                UnitGroups.Insert(index, newGroup);
                                destinationGroup = newGroup;
                            }
                            // The previously selected group and the new units are passed as state,
                            // so undo can put the old selection back after removing the units.
                            ObjectHolder.UndoBuffer.Record((a, values) => {
                                try {
                                    Mouse.OverrideCursor = Cursors.Wait;
                                    SelectedGroup = destinationGroup;
                                    TalkEditor.AddUnits(values);
                                    SelectedGroup.NotifyCastChanged();
                                    // The first unit's selection is toggled off and on at
                                    // background priority so the selection change is raised again
                                    // once the units are in place.
                                    App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new System.Action(() => { var value = values.First(); value.IsSelected = false; value.IsSelected = true; }));
                                }
                                finally {
                                    Mouse.OverrideCursor = null;
                                }
                            }, (oldGroup, values) => {
                                try {
                                    Mouse.OverrideCursor = Cursors.Wait;
                                    SelectedGroup = destinationGroup;
                                    TalkEditor.RemoveUnits(values);
                                    SelectedGroup = oldGroup;
                                    if(SelectedGroup != null) { SelectedGroup.NotifyCastChanged(); }
                                }
                                finally {
                                    Mouse.OverrideCursor = null;
                                }
                            }, SelectedGroup, task.Result);
                        }

                        // Group ids are assigned before the first add, so the units land in the
                        // destination track.
                        task.Result.ForEach(item => item.GroupId = destinationGroup.Id);
                        SelectedGroup = destinationGroup;

                        // Lets pending UI work run before the busy indicator restarts for the
                        // list-building phase, counted against the number of input lines.
                        App.Current.ProcessQueuedActivities();
                        busyIndicator.Begin(String.Format("{1}（0 / {0}）", lines.Length, Properties.Resources.Message_Information_CreatingTextList), false, lines.Length);
                        // The callback runs as units are added, advancing the progress and pumping
                        // queued UI work so the indicator repaints during a long add.
                        TalkEditor.AddUnits(task.Result, () => {
                            busyIndicator.Advance();
                            busyIndicator.Message = String.Format("{2}（{0} / {1}）", busyIndicator.ProgressValue, lines.Length, Properties.Resources.Message_Information_CreatingTextList);
                            App.Current.ProcessQueuedActivities();
                        });
                        // Same selection toggle as in the redo action, queued at Loaded priority.
                        App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new System.Action(() => { var value = task.Result.First(); value.IsSelected = false; value.IsSelected = true; }));
                        destinationGroup.NotifyCastChanged();
                        // Extends the song to the end of the last valid unit, so trailing padding
                        // does not lengthen it.
                        ExtendDuration(task.Result.Last(x => x.IsValid).EndTime.Value);

                        if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion) {
                            完了メッセージ.Show(Properties.Resources.Message_Import_Text);
                        }

                        // Returns keyboard focus to the first matching data grid in the main
                        // window, if there is one.
                        var element = Utility.FindFirstElement(App.Current.MainWindow, x => x is 局地戦用DataGrid);
                        if (element != null) {
                            (element as 局地戦用DataGrid).RetrieveFocus();
                        }


                        #endregion
                    }
                    else {
                        Notice.ShowInformation(Properties.Resources.Message_Warning_Import_NoValidData);
                    }
                }
                else {
                    #region statements
                    
                    Logger.WriteErrorLog(task.Exception);
                    Notice.ShowWarning(Properties.Resources.Message_Error_Abort);
                    
                    #endregion
                }
                // Runs on every branch, so the busy overlay closes whether the import added units,
                // found nothing valid, or failed.
                busyIndicator.End();
                App.Current.IndependentProperties.ResetActivityLevel();
                // A full garbage collection is queued at idle priority, so it runs after the
                // pending selection and UI work.
                App.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.SystemIdle, new System.Action(() => GC.Collect()));

                #endregion
            }));

            #endregion
        }

        /// <summary>トラック出力ダイアログから得た情報をもとにエクスポートを行います。</summary>
        /// <param name="data"></param>
        /// <param name="busyIndicator"></param>
        private void ExportTrack(TrackExportDialogCircuit data, BusyIndicatorCircuit busyIndicator) {
            #region statements

            // count is incremented inside Select, which runs once per track during ToArray, giving
            // indexes 0, 1, 2 in selection order.
            int count = 0;
            var tracks = data.SelectedTracks.Select(item => {
                // The path is forced to a .wav extension (compared case-insensitively, so .WAV is
                // kept) and Length is the song length in samples at 48 kHz, truncated; 2.5 s gives
                // 120000.
                return new { Index = count++, item.Id, OutputPath = (String.Compare(Path.GetExtension(item.OutputPath), ".wav", true) == 0) ? item.OutputPath : Path.ChangeExtension(item.OutputPath, ".wav"), Length = (int)(48000 * ObjectHolder.SongEditor.GetSongLength(item.Id).TotalSeconds) };
            }).ToArray();

            Task.Factory.StartNew(() => {

                #region statements
                
                // Starts true and is cleared by any direct export that reports failure; all
                // parallel iterations write to this one flag.
                bool succeeded = true;

                // Tracks are processed concurrently, but their song-editor calls are all
                // marshalled to the single UI thread.
                Parallel.ForEach(tracks, item => {

                    #region statements

                    // Stays zero unless the direct export fills it in, so mixed exports log a
                    // count of zero.
                    Int32 exportCount = 0x00000000;
                    // When the track's starting point is at or past its last sample, the track is
                    // exported directly. Only this path updates the success flag and the export
                    // count that is logged.
                    // The song editor is a control: it is called on the UI thread, which its export
                    // holds until the track is written.
                    if (App.Current.Dispatcher.Invoke(() => (Int32)ObjectHolder.SongEditor.GetTrack(item.Id).StartingPoint) >= (item.Length - 1)) {
                        succeeded &= App.Current.Dispatcher.Invoke(() => (Boolean)ObjectHolder.SongEditor.ExportTrack(item.Id, item.OutputPath, null, null, ref exportCount));
                    }
                    else {
                        // 
                        // トラックの長さ及びトラック数を調べる
                        //

                        #region statements
                        
                        Task<Int16[]> task = Task<Int16[]>.Factory.StartNew(() => {
                            // Interleaved buffer holding one sample per mixed track for each of
                            // Length frames.
                            Int16[] result = new Int16[item.Length * CoreConstants.MIXTURTRACK_TRACK_COUNT];
                            var buffer = new Int16[CoreConstants.MIXTURTRACK_TRACK_COUNT][];
                            String[] inputPaths = new String[CoreConstants.MIXTURTRACK_TRACK_COUNT];

                            //
                            // トラックの一時出力
                            //
                            for (Int32 i = 0x00000000; i < CoreConstants.MIXTURTRACK_TRACK_COUNT; ++i) {
                                Int32 trackCount;
                                // Each channel gets its own temporary file, deleted once its
                                // samples have been copied.
                                inputPaths[i] = Path.GetTempFileName();
                                // Invoke runs synchronously, so the lambda reads this iteration's
                                // i before the loop moves on; the loop index itself is passed as
                                // the track id here.
                                App.Current.Dispatcher.Invoke(() => ObjectHolder.SongEditor.ExportTrack(i, inputPaths[i], null, null, out trackCount));
                                buffer[i] = MediaSuiteCore.LoadBinaryData(inputPaths[i]);
                            }

                            //
                            // トラックデータを配列に格納
                            //
                            for (Int32 i = 0x00000000; i < CoreConstants.MIXTURTRACK_TRACK_COUNT; ++i) {
                                // Sample j of channel i goes to j*N+i; with N=2, frame 3 holds
                                // channel 0 at index 6 and channel 1 at index 7. Each loaded
                                // channel must hold at least Length samples, or this read goes out
                                // of range.
                                for (Int32 j = 0x00000000; j < item.Length; ++j) {
                                    result[(j * CoreConstants.MIXTURTRACK_TRACK_COUNT) + i] = buffer[i][j];
                                }
                            }

                            //
                            // 一時ファイルの破棄
                            //
                            for (Int32 i = 0x00000000; i < CoreConstants.MIXTURTRACK_TRACK_COUNT; ++i) {
                                File.Delete(inputPaths[i]);
                            }

                            return result; 
                        });
                        #endregion

                        // Polls every 10 ms until the mix is built, advancing progress only while
                        // the task is running; the indicator counts against the number of tracks.
                        do {
                            if (task.Status == TaskStatus.Running) {
                                busyIndicator.Advance();
                                busyIndicator.Message = String.Format("{2}（{0} / {1}）", busyIndicator.ProgressValue, tracks.Length, Properties.Resources.Message_Information_ExportText);
                            }
                            Thread.Sleep(0x0000000A);
                        } while (!task.IsCompleted);

                        // task.Result rethrows if the mix failed; otherwise the interleaved
                        // samples are written at 48 kHz with one channel per mixed track.
                        WaveSoundCircuit wave = new WaveSoundCircuit(item.OutputPath);
                        wave.Update(task.Result, 48000, (uint)CoreConstants.MIXTURTRACK_TRACK_COUNT);
                        wave.Save();
                    }

                    #endregion

                    // ins. EnterpriseLibrary for Loggingを導入（20150624）
                    // Logging
                    String singerId = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Any(x => item.Id.ToString() == x.Id) ?
                        ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Single(x => item.Id.ToString() == x.Id).Id :
                        String.Empty;

                    // Each track is logged with a fresh GUID in the 32-digit, hyphen-free N
                    // format.
                    Logger.WriteEntExportLog(item.OutputPath, singerId, exportCount, Guid.NewGuid().ToString("N"));
                });

                // Parallel.ForEach returns only after every track has finished, so the message
                // reflects all direct exports.
                if(ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion) {
                    if(succeeded) { 完了メッセージ.Show(Properties.Resources.Message_Export_Track); }
                    else { 失敗メッセージ.Show(Properties.Resources.Message_Export_AtLeastOneToBeFailed); }
                }
                
                #endregion

            }).TaskIsAwaitedAsynchronously(() => {

                #region statements
                
                // Closes the busy overlay and resets the activity level once the export task has
                // been awaited.
                busyIndicator.End();
                App.Current.IndependentProperties.ResetActivityLevel();

                #endregion

            }, HandleUnexpectedException);

            #endregion
        }
    }
}
