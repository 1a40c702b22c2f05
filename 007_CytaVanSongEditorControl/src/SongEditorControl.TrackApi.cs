/*
 * Gives outside callers track-level control over the song editor. Each operation finds a track's
 * Score by its Guid through GetSong or ScoreDictionary, and an unknown id gives a neutral result.
 * ClearSong, SetSongXml, LoadFromXml and LoadFromMidi all replace a track's content and then throw
 * away its Base and New parameter arrays, phoneme sequence, IsWroteNew flags and AnalyzedFlag, so
 * nothing derived from the old notes survives. Play, Stop, Pause and Resume share the static
 * Score.playStopWatch. ExportScore turns GetSequence callbacks into a WAV file. Undo and redo go
 * through commandManager, and the tempo and beat baselines are static on Score.
 */
using CytaVan.Audio;
using CytaVan.SevenSegmentControl;
using CytaVan.SongEditorControl.Memento;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Properties;
using CytaVan.ToolBarControl;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.WindowsRuntime;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
namespace CytaVan.SongEditorControl
{
    /// <summary>
    /// SongEditorControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SongEditorControl : UserControl
    {
        /// <summary>
        /// Empties the track's elements and drops every analysis result tied to them. An unknown id
        /// does nothing.
        /// </summary>
        public void ClearSong(Guid trackId)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                // Audition is cancelled first, before the element list changes.
                this.AuditionCancel(false);
                score.DeleteAllElement();
                score.AnalyzedFlag = AnalyzeFlags.None;

                // Both parameter sets, the phoneme sequence and the IsWroteNew flags are cleared
                // with the notes they were computed from. The same block is repeated in
                // SetSongXml, LoadFromXml and LoadFromMidi.
                score.BaseTiming = null;
                score.BaseC0 = null;
                score.BaseLogF0 = null;
                score.BaseVibAmp = null;
                score.BaseVibFrq = null;

                score.NewTiming = null;
                score.NewC0 = null;
                score.NewLogF0 = null;
                score.NewVibAmp = null;
                score.NewVibFrq = null;
                score.NewAlpha = null;

                score.PhonemeSequence = null;

                score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;
                // Switches back to AnalyzeMode 0, the mode in which Audition and AuditionEnd work
                // on selected notes instead of a range.
                this.AnalyzeMode = 0;
                this.UpdateTotalSeconds();
                this.pianoRollPanel.InvalidateVisual();
                this.pianoInfoPanel.InvalidateVisual();
            }
        }

        /// <summary>
        /// Returns true only for a track whose element list holds exactly two entries: first a Key
        /// with Fifths 0 and Mode 0, then a Dynamics whose value is 5. Any note, a changed key or a
        /// changed dynamics makes it false, and so does an unknown id.
        /// </summary>
        public bool CheckSongEmpty(Guid trackId)
        {
            var score = this.GetSong(trackId);
            // Count is tested before either index is read, so a shorter list never reaches
            // ElementList[1].
            if (score != null && score.ElementList.Count == 2 && score.ElementList[0].Type == ScoreElementType.Key)
            {
                var i = (ScoreKey)score.ElementList[0];
                if (i.Fifths == 0 && i.Mode == 0 && score.ElementList[1].Type == ScoreElementType.Dynamics && ((ScoreDynamics)score.ElementList[1]).Dynamics == 5)
                {
                    return true;
                }
            }
            return false;
        }

        public void MementoSong()
        {

        }

        /// <summary>
        /// TotalLength is a clock value, and Score.GetTime turns it into milliseconds. An unknown
        /// id gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan GetSongLength(Guid trackId)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                return TimeSpan.FromMilliseconds(Score.GetTime(score.TotalLength));
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Serializes the track with ToSongXml(true), or returns null for an unknown id.
        /// </summary>
        public XElement GetSongXml(Guid trackId)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                return score.ToSongXml(true);
            }
            return null;
        }

        /// <summary>
        /// Replaces the track's content from song XML and returns RestoreSongXml's non-negative
        /// state. It returns -1 for an unknown id, and also for any negative state, whatever that
        /// state was.
        /// </summary>
        public int SetSongXml(Guid trackId, XElement xSong, bool isConductorImport)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                // The pending parameter task is waited for before the arrays are discarded, so the
                // discard happens after that task.
                this.ParameterTaskWait();
                score.BaseTiming = null;
                score.BaseC0 = null;
                score.BaseLogF0 = null;
                score.BaseVibAmp = null;
                score.BaseVibFrq = null;

                score.NewTiming = null;
                score.NewC0 = null;
                score.NewLogF0 = null;
                score.NewVibAmp = null;
                score.NewVibFrq = null;
                score.NewAlpha = null;

                score.PhonemeSequence = null;

                score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;

                var state = score.RestoreSongXml(xSong, isConductorImport, true);

                // Everything below runs only after a successful restore. After a failed restore
                // the parameter arrays stay cleared.
                if (state >= 0)
                {
                    var total = TimeSpan.FromMilliseconds(Score.GetTime(score.TotalLength));
                    // TotalSeconds only grows here. For example, a restored length of 90 s leaves
                    // a TotalSeconds of 120 s unchanged, while 150 s replaces it.
                    if (this.TotalSeconds < total)
                    {
                        this.TotalSeconds = total;
                    }
                    this.UpdateIndicator();

                    // Rebuilds the tempo and beat memento baselines from the lists as they now
                    // stand, and the alpha baseline from the restored alpha. Later undo steps then
                    // start from the imported state.
                    SongEditorControl.ResetTempoBeatMemento();
                    this.ResetAlphaMemento(score);
                    this.isFirstNoteCentering = false;

                    // Redraws only when the restored track is the one on screen and both panels
                    // exist.
                    if (score == this.Score && this.pianoRollPanel != null && this.pianoInfoPanel != null)
                    {
                        this.pianoRollPanel.InitExtentWidth();
                        this.pianoRollPanel.InvalidateVisual();
                        this.pianoInfoPanel.InvalidateVisual();
                    }

                    // The analysis flags are cleared after the restore, and GetParameter5 then
                    // runs for this score.
                    score.AnalyzedFlag = AnalyzeFlags.None;
                    GetParameter5(score);
                    return state;
                }
            }
            return -1;
        }

        /// <summary>
        /// Begin and end of 0 ask for the whole track, as ExportScore also does. Returns false for
        /// an unknown id; otherwise it returns GetSequence's own result.
        /// </summary>
        public bool GetSongSequence(Guid trackId, Action<double[]> synthesizedCallback, Action<bool> endCallback)
        {
            Score score;
            if (!this.ScoreDictionary.TryGetValue(trackId, out score))
            {
                return false;
            }
            return score.GetSequence(0, 0, synthesizedCallback, endCallback);
        }

        public bool GetAuditionSequence(Guid trackId, Action<double[]> synthesizedCallback, Action<bool> endCallback)
        {
            Score score;
            if (!this.ScoreDictionary.TryGetValue(trackId, out score))
            {
                return false;
            }
            // Keyboard audition sounds the current pitch at the song cursor. Otherwise the range
            // selection is converted from clocks to milliseconds and used as the begin and end of
            // the sequence.
            if (this.isKeyboardAudition)
            {
                return score.GetAuditionSequence(this.CurrentPitch, this.SongCursor, synthesizedCallback, endCallback);
            }
            return score.GetSequence(Score.GetTime(this.RangeSelectionClock), Score.GetTime(this.RangeSelectionClock + this.RangeSelectionDuration), synthesizedCallback, endCallback);
        }

        /// <summary>
        /// Does nothing unless an audition is running. For a non-keyboard audition it releases the
        /// button and, in AnalyzeMode 0, removes a single range selection as well.
        /// </summary>
        public void AuditionEnd()
        {
            if (this.isAudition)
            {
                this.isAudition = false;
                if (!this.isKeyboardAudition)
                {
                    this.auditionButton.IsChecked = false;
                    if (this.AnalyzeMode == 0 && this.RangeSelectionMode == RangeSelectionModeKind.Single)
                    {
                        this.RangeSelectionMode = RangeSelectionModeKind.None;
                        this.pianoRollPanel.InvalidateVisual();
                    }
                }
            }
        }

        /// <summary>
        /// Starts playback from the current position in milliseconds up to the end marker, or with
        /// end 0 when the marker is off. IsPlay is set even when the call then returns false
        /// because the track is muted or the position is at or past TotalLength.
        /// </summary>
        public bool Play(Guid trackId, SoundBuffer destinationBuffer, bool isMute = false)
        {
            this.ParameterTaskWait();
            var score = this.GetSong(trackId);
            if (score != null)
            {
                this.IsPlay = true;
                Score.IntersectParameter = null;
                if (!isMute)
                {
                    // The position in milliseconds is converted to a clock so it can be compared
                    // with TotalLength.
                    if (Score.GetClock(this.Seconds.TotalMilliseconds) < score.TotalLength)
                    {
                        if (soundPlayer != null)
                        {
                            // playbackStarted removes itself after its first call, so each Play
                            // adds exactly one one-shot handler. When soundPlayer is null, the
                            // stopwatch is not started through this path.
                            soundPlayer.PlaybackStarted += this.playbackStarted;
                        }
                        var begin = this.Seconds.TotalMilliseconds;
                        var end = this.IsEndMarkerEnable ? this.EndSeconds.TotalMilliseconds : 0;
                        return score.Play(begin, end, destinationBuffer);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Starts the shared stopwatch on the player's first feedback, unless it is already
        /// running, and then detaches itself.
        /// </summary>
        private void playbackStarted(object sender, FeedbackEventArgs e)
        {
            if (!Score.playStopWatch.IsRunning)
            {
                Score.playStopWatch.Start();
            }
            soundPlayer.PlaybackStarted -= this.playbackStarted;
        }

        /// <summary>
        /// Stops every track, not just the current one, and resets the shared stopwatch to zero.
        /// Afterwards it may refresh the current score's parameters.
        /// </summary>
        public void Stop()
        {
            foreach (var elem in this.ScoreDictionary)
            {
                elem.Value.Stop();
            }
            Score.playStopWatch.Reset();
            this.IsPlay = false;
            if (this.Score != null)
            {
                if (!this.Score.AnalyzingFlag && this.AnalyzeMode != 0)
                {
                    // Parameters are refreshed when no timing exists, or when AnalyzeMode is not 5
                    // and none of C0, LogF0, VibAmp or VibFrq is analysed. For example, mode 2
                    // with only Timing set leads to UpdateParameter5, and mode 5 with a BaseTiming
                    // present does not. Nothing is refreshed while analysis is running or in mode
                    // 0.
                    if (this.Score.BaseTiming == null || (this.AnalyzeMode != 5 && (this.Score.AnalyzedFlag & (AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq)) == 0))
                    {
                        UpdateParameter5(this.Score);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same test as Stop. When the current score lacks parameters, it raises
        /// NoteTested and returns, leaving the stopwatch and IsPlay untouched. Otherwise it pauses
        /// the stopwatch without resetting it.
        /// </summary>
        public void Pause()
        {
            if (this.AnalyzeMode != 0 && this.Score != null)
            {
                if (this.Score.BaseTiming == null || (this.AnalyzeMode != 5 && (this.Score.AnalyzedFlag & (AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq)) == 0))
                {
                    SongEditorControl.NoteTested(this, EventArgs.Empty);
                    return;
                }
            }
            Score.playStopWatch.Stop();
            this.IsPlay = false;
        }
        /// <summary>
        /// Starts the stopwatch again without a reset, so elapsed time carries on from where Pause
        /// stopped it.
        /// </summary>
        public void Resume()
        {
            Score.playStopWatch.Start();
            this.IsPlay = true;
        }

        /// <summary>
        /// Toggles the audition button. Turning it on needs at least one selected note in
        /// AnalyzeMode 0, and a range selection of positive duration in any other mode; otherwise
        /// the button stays off.
        /// </summary>
        public void Audition()
        {
            if (this.Score != null && this.auditionButton != null)
            {
                if (this.auditionButton.IsChecked == true)
                {
                    this.auditionButton.IsChecked = false;
                }
                else
                {
                    if (this.AnalyzeMode == 0)
                    {
                        if (this.Score.CountSelectedNote() > 0)
                        {
                            this.auditionButton.IsChecked = true;
                        }
                    }
                    else if (this.RangeSelectionMode != RangeSelectionModeKind.None && this.RangeSelectionDuration > 0)
                    {
                        this.auditionButton.IsChecked = true;
                    }
                }
            }
        }

        public void MakeVisibleCursor()
        {
            this.MakeVisibleClock(this.SongCursor);
        }

        /// <summary>
        /// Applies a slur to the selected elements. Only the info panel is redrawn.
        /// </summary>
        public void SetSlur()
        {
            if (this.Score != null && this.pianoInfoPanel != null)
            {
                this.Score.SlurSelectedElement();
                this.pianoInfoPanel.InvalidateVisual();
            }
        }

        /// <summary>
        /// Imports MusicXML into the track and returns its title. It returns null for an unknown
        /// id, a cancelled prompt or a failed load.
        /// </summary>
        public string LoadFromXml(Guid trackId, string fileName)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                var resetFlag = true;
                // The prompt appears only when more than one track exists. Yes keeps resetFlag
                // true, No clears it, and Cancel aborts before anything is loaded. With a single
                // track, resetFlag is always true.
                if (this.ScoreDictionary.Count > 1)
                {
                    var result = MessageBox.Show(Application.Current.MainWindow, Properties.Resources.MusicXmlImportConfirmationText, Properties.Resources.MusicXmlImportDialogTitle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                    if (result == MessageBoxResult.No)
                    {
                        resetFlag = false;
                    }
                    else if (result == MessageBoxResult.Cancel)
                    {
                        return null;
                    }
                }

                var title = score.LoadFromMusicXml(fileName, resetFlag);
                // A null title means the load failed, and the existing parameters are then left as
                // they are.
                if (title != null)
                {
                    // The QuantizeNote result picks the message shown afterwards: 0 shows none, 1
                    // means lengths were adjusted, 2 means positions were adjusted, and any other
                    // value means both were.
                    var ret = score.QuantizeNote();

                    score.BaseTiming = null;
                    score.BaseC0 = null;
                    score.BaseLogF0 = null;
                    score.BaseVibAmp = null;
                    score.BaseVibFrq = null;

                    score.NewTiming = null;
                    score.NewC0 = null;
                    score.NewLogF0 = null;
                    score.NewVibAmp = null;
                    score.NewVibFrq = null;
                    score.NewAlpha = null;

                    score.PhonemeSequence = null;
                    score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;
                    score.AnalyzedFlag = AnalyzeFlags.None;

                    // Tempo and beat changes and post-load work run only after the parameter state
                    // has been reset.
                    this.TempoBeatChanged();
                    this.PostLoad();

                    if (ret != 0)
                    {
                        string message;
                        if (ret == 1)
                        {
                            message = Properties.Resources.AdjustNotesLength;
                        }
                        else if (ret == 2)
                        {
                            message = Properties.Resources.AdjustNotesPosition;
                        }
                        else
                        {
                            message = Properties.Resources.AdjustNotesPositionLength;
                        }

                        MessageBox.Show(Application.Current.MainWindow, message, Properties.Resources.MusicXmlImportDialogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                return title;
            }
            return null;
        }

        /// <summary>
        /// Raises NoteTested, then clears the singer's score and rebuilds it with ToScore(true)
        /// before saving. The file therefore reflects the current elements, and the singer's result
        /// is returned as a bool.
        /// </summary>
        public bool SaveToMusicXML(Guid trackId, string fileName)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                SongEditorControl.NoteTested(this, EventArgs.Empty);
                score.singer.ClearScore();
                score.ToScore(true);
                return (bool)score.singer.SaveScoreToMusicXML(fileName);
            }
            return false;
        }

        public bool SaveSongLab(Guid trackId, string fileName)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                // Parameters are computed first when timing has not been analysed or no BaseTiming
                // exists, since the lab file is written from them.
                if ((score.AnalyzedFlag & AnalyzeFlags.Timing) == 0 || score.BaseTiming == null)
                {
                    score.GetParameter();
                }
                return score.SaveSongLab(fileName);
            }
            return false;
        }

        /// <summary>
        /// Position of the track among the tracks the control holds, in the order they were
        /// created; the same index ExportTrack(int, ...) takes. -1 for an unknown id.
        /// </summary>
        public int GetTrackIndex(Guid trackId)
        {
            return this.ScoreDictionary.Keys.ToList().IndexOf(trackId);
        }

        /// <summary>
        /// Same lookup as GetSong; null for an unknown id.
        /// </summary>
        public Score GetTrack(Guid trackId)
        {
            return this.GetSong(trackId);
        }

        /// <summary>
        /// Writes the whole track as a 48 kHz 16-bit mono WAV file and waits until it is written.
        /// The callbacks, when given, also receive each synthesized chunk and the outcome;
        /// exportCount is raised by one for a written file.
        /// </summary>
        public bool ExportTrack(Guid trackId, string fileName, Action<double[]> synthesizedCallback, Action<bool> endCallback, ref int exportCount)
        {
            var score = this.GetSong(trackId);
            // Because of the short-circuit, an unknown id returns false before any file is created
            // or endCallback is called. exportCount changes only on success.
            if (score == null || !ExportScore(score, fileName, synthesizedCallback, endCallback))
            {
                return false;
            }
            exportCount++;
            return true;
        }

        /// <summary>
        /// ExportTrack for the track at an index of GetTrackIndex, as one channel of a mixture: the
        /// file is filled with silence to the length of the longest track, and an index with no
        /// track gives silence alone. trackCount is 1 for a track written, else 0.
        /// </summary>
        public bool ExportTrack(int trackIndex, string fileName, Action<double[]> synthesizedCallback, Action<bool> endCallback, out int trackCount)
        {
            trackCount = 0;
            // Pads every channel to the longest track. The sample count is 48 per millisecond of
            // the greatest TotalLength, so a 2500 ms track gives 120000 samples. With no tracks,
            // DefaultIfEmpty makes it 0.
            var total = (int)(48.0 * Score.GetTime(this.ScoreDictionary.Values.Select(s => s.TotalLength).DefaultIfEmpty(0).Max()));
            // ElementAtOrDefault gives null for a negative or too-large index, and such an index
            // then produces the silent file.
            var score = this.ScoreDictionary.Values.ElementAtOrDefault(trackIndex);
            // ExportScore runs before the null test so that an index with no track still writes
            // its silence. The call still returns false and trackCount stays 0.
            if (!ExportScore(score, fileName, synthesizedCallback, endCallback, total) || score == null)
            {
                return false;
            }
            trackCount = 1;
            return true;
        }

        /// <summary>
        /// Writes the score (none: no samples) as a 48 kHz 16-bit mono WAV, filled with silence up
        /// to sampleCount samples.
        /// </summary>
        private static bool ExportScore(Score score, string fileName, Action<double[]> synthesizedCallback, Action<bool> endCallback, int sampleCount = 0)
        {
            // With no score there is nothing to wait for, so succeeded starts true and the signal
            // starts set. With a score, both are decided by the end callback.
            var succeeded = score == null;
            // FileMode.Create replaces an existing file. Other readers may open it while it is
            // being written.
            using (var signal = new System.Threading.ManualResetEventSlim(score == null))
            using (var writer = new System.IO.BinaryWriter(System.IO.File.Open(fileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.Read)))
            {
                // The header is written again with the data length once every sample is in.
                writer.Write(new RIFFHeaderAssistant(1, 16, 48000U, 0U).ToBytes());
                var written = 0;
                // Each chunk value is cast straight to a 16-bit sample with no scaling and written
                // in order. written counts samples for the padding and the final header.
                if (score != null && !score.GetSequence(0, 0, data =>
                    {
                        foreach (var value in data)
                        {
                            writer.Write((short)value);
                        }
                        written += data.Length;
                        synthesizedCallback?.Invoke(data);
                    }, isSucceeded =>
                    {
                        succeeded = isSucceeded;
                        signal.Set();
                    }))
                {
                    // When GetSequence refuses to start, endCallback gets false and the file is
                    // closed with the placeholder header.
                    endCallback?.Invoke(false);
                    return false;
                }
                // Blocks the caller until the end callback fires, so padding and the header come
                // after the last chunk.
                signal.Wait();
                // Pads with zero samples up to sampleCount. For example, 96000 written samples
                // against 120000 adds 24000. Nothing is added when written already reaches
                // sampleCount.
                for (; written < sampleCount; written++)
                {
                    writer.Write((short)0);
                }
                writer.Seek(0, System.IO.SeekOrigin.Begin);
                // Overwrites the header at offset 0 with the data length in bytes, two per sample;
                // 120000 samples give 240000 bytes.
                writer.Write(new RIFFHeaderAssistant(1, 16, 48000U, (uint)written * 2).ToBytes());
            }
            // The outcome is reported only after the using blocks have closed the file. A null
            // score reports true.
            endCallback?.Invoke(succeeded);
            return succeeded;
        }

        /// <summary>
        /// Reads the MIDI header and tracks, then lets the user pick tracks in MidiImportDialog.
        /// Returns the Midi object, or null after a cancelled dialog or an error message.
        /// </summary>
        public Midi MidiTrackDialog(Window owner, string fileName, int maxTracks)
        {
            var midi = new Midi(fileName);
            string errorMessage = Properties.Resources.MidiImportHeaderError;

            int res = midi.CheckHeader();
            if (res == 0)
            {
                // Only format 0 files ask whether channels should become separate tracks, and this
                // must be decided before GetTrack runs.
                if (midi.FormatType == 0)
                {
                    midi.IsChannelToTrack = (MessageBox.Show(owner, Properties.Resources.MidiImportChannelSelect, Properties.Resources.MidiImportDialogTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes);
                }
                res = midi.GetTrack();
                if (res >= 0)
                {
                    var dialog = new MidiImportDialog(owner, midi, maxTracks);
                    if (dialog.ShowDialog() == false)
                    {
                        return null;
                    }
                    return midi;
                }

                errorMessage = Properties.Resources.MidiImportTrackError;
            }
            // Codes -2, -3 and -4 pick a specific message whichever stage failed. Any other code
            // keeps the header or track message chosen by the stage that failed.
            switch (res)
            {
                case -2:
                    errorMessage = Properties.Resources.MidiImportFormatError;
                    break;
                case -3:
                    errorMessage = Properties.Resources.MidiImportNoTrackError;
                    break;
                case -4:
                    errorMessage = Properties.Resources.MidiImportTimeBaseError;
                    break;
            }
            MessageBox.Show(owner, errorMessage, "CytaVan CS6", MessageBoxButton.OK, MessageBoxImage.Hand);
            return null;
        }

        /// <summary>
        /// Uses a limit of 8 tracks for the dialog.
        /// </summary>
        public Midi MidiTrackDialog(Window owner, string fileName)
        {
            return this.MidiTrackDialog(owner, fileName, 8);
        }

        /// <summary>
        /// Loads the checked MIDI tracks into the given tracks and returns false if anything
        /// throws. Tracks loaded before the exception stay loaded.
        /// </summary>
        public bool LoadFromMidi(Guid[] trackIds, Midi midi)
        {
            try
            {
                // A conductor import replaces the static tempo and beat lists shared by every
                // track, but only when the file has entries. Overlaps are then removed and the
                // lists sorted.
                if (midi.IsConductorImport)
                {
                    if (midi.TempoList.Count > 0)
                    {
                        Score.TempoList = midi.TempoList;
                        Score.CleanTempoOverlap();
                        Score.TempoList.Sort();
                    }
                    if (midi.BeatList.Count > 0)
                    {
                        Score.BeatList = midi.BeatList;
                        // Beat measures are derived from clocks, and clocks are then recomputed
                        // from measures, before overlaps are removed.
                        Score.SetBeatMeasureFromClock();
                        Score.SetBeatClockFromMeasure();
                        Score.CleanBeatOverlap();
                        Score.BeatList.Sort();
                    }
                }
                int ret = 0;
                // The i-th id receives the i-th checked MIDI track. With tracks 1 and 3 checked
                // and ids [A, B], A gets track 1 and B gets track 3. An id with no matching
                // checked track is left unchanged, and an unknown id still uses up its position.
                for (int i = 0; i < trackIds.Length; i++)
                {
                    var score = this.GetSong(trackIds[i]);
                    if (score != null)
                    {
                        int num = 0;
                        for (int j = 0; j < midi.Tracks.Length; j++)
                        {
                            if (midi.Tracks[j].IsChecked)
                            {
                                if (num++ == i)
                                {
                                    score.LoadFromMidi(midi.Tracks[j]);
                                    ret = score.QuantizeNote();

                                    score.BaseTiming = null;
                                    score.BaseC0 = null;
                                    score.BaseLogF0 = null;
                                    score.BaseVibAmp = null;
                                    score.BaseVibFrq = null;

                                    score.NewTiming = null;
                                    score.NewC0 = null;
                                    score.NewLogF0 = null;
                                    score.NewVibAmp = null;
                                    score.NewVibFrq = null;
                                    score.NewAlpha = null;

                                    score.PhonemeSequence = null;
                                    score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;
                                    score.AnalyzedFlag = AnalyzeFlags.None;
                                    break;
                                }
                            }
                        }
                    }
                }
                this.TempoBeatChanged();
                this.PostLoad();

                // The message reflects the QuantizeNote result of the last track loaded.
                if (ret != 0)
                {
                    string message;
                    if (ret == 1)
                    {
                        message = Properties.Resources.AdjustNotesLength;
                    }
                    else if (ret == 2)
                    {
                        message = Properties.Resources.AdjustNotesPosition;
                    }
                    else
                    {
                        message = Properties.Resources.AdjustNotesPositionLength;
                    }

                    MessageBox.Show(Application.Current.MainWindow, message, Properties.Resources.MusicXmlImportDialogTitle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                return true;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return false;
        }

        /// <summary>
        /// Found scores are packed from the front in id order, and unknown ids leave null entries
        /// at the end. For ids [A, X, B] with X unknown, the array is [A, B, null].
        /// </summary>
        public bool SaveToMidi(Guid[] trackIds, string fileName)
        {
            var scores = new Score[trackIds.Length];

            for (int i = 0, j = 0; i < trackIds.Length; i++)
            {
                var score = this.GetSong(trackIds[i]);
                if (score != null)
                {
                    scores[j++] = score;
                }
            }

            return Midi.Export(fileName, scores);
        }

        public void SetTrackName(Guid trackId, string name)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                score.TrackName = name;
            }
        }

        /// <summary>
        /// Sets the mute state and raises isPianoRollRefresh instead of redrawing here.
        /// </summary>
        public void SetMute(Guid trackId, bool isMute)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                score.IsMute = isMute;
                this.isPianoRollRefresh = true;
            }
        }

        /// <summary>
        /// 別トラック描画用
        /// </summary>
        public void PianoThumbnailRender(Guid trackId, DrawingContext drawingContext, double viewportWidth, double viewportHeight, double horizontalOffset, double horizontalScale)
        {
            Score score;
            if (this.ScoreDictionary.TryGetValue(trackId, out score))
            {
                // The live pianoRollPanel is passed only for the track currently being edited;
                // every other track gets null.
                PianoRollPanel.PianoThumbnailRender(score, drawingContext, viewportWidth, viewportHeight, horizontalOffset, horizontalScale, score == this.Score ? this.pianoRollPanel : null);
            }
        }

        /// <summary>
        /// True when any IsWroteNew flag is set. The loads, SetSongXml and ClearSong all reset
        /// these flags.
        /// </summary>
        public bool CheckParameterEdited(Guid trackId)
        {
            var score = this.GetSong(trackId);
            if (score != null)
            {
                if (score.IsWroteNewTiming || score.IsWroteNewLogF0 || score.IsWroteNewC0 || score.IsWroteNewVibAmp || score.IsWroteNewVibFrq || score.IsWroteNewAlpha)
                {
                    return true;
                }
            }
            return false;
        }

        public static List<int> GetClock(double[] msec)
        {
            return Score.GetClock(msec);
        }

        /// <summary>
        /// Converts measure, beat and tick to a clock value, then to milliseconds, through Score's
        /// static conversions.
        /// </summary>
        public static double GetTime(int measure, int beat, int tick)
        {
            return Score.GetTime(Score.GetClock(measure, beat, tick));
        }

        public static List<ScoreTempo> GetTempoList()
        {
            return Score.TempoList;
        }

        public static List<ScoreBeat> GetBeatList()
        {
            return Score.BeatList;
        }

        /// <summary>
        /// Clears the undo history, rebuilds the tempo and beat baselines and raises
        /// HistoryCleared.
        /// </summary>
        public void ResetMemento()
        {
            this.commandManager.Clear();
            SongEditorControl.ResetTempoBeatMemento();
            SongEditorControl.HistoryCleared(this, EventArgs.Empty);
        }

        /// <summary>
        /// Removes the range selection and turns off and disables the audition button before
        /// undoing. Undone carries the affected track's id, or Guid.Empty when ScoreUndo returns
        /// null. Redo follows the same steps.
        /// </summary>
        public void Undo()
        {
            this.RangeSelectionMode = RangeSelectionModeKind.None;
            if (this.auditionButton != null)
            {
                this.auditionButton.IsChecked = false;
                this.auditionButton.IsEnabled = false;
            }
            var score = this.ScoreUndo();
            var trackId = (score != null) ? score.TrackId : Guid.Empty;
            SongEditorControl.Undone(this, new MementoEventArgs(trackId));
            if (this.pianoRollPanel != null)
            {
                this.pianoRollPanel.InvalidateVisual();
            }
            if (this.pianoInfoPanel != null)
            {
                this.pianoInfoPanel.InvalidateVisual();
            }
            this.UpdateIndicator();
            this.UpdateTotalSeconds();
        }

        public void Redo()
        {
            this.RangeSelectionMode = RangeSelectionModeKind.None;
            if (this.auditionButton != null)
            {
                this.auditionButton.IsChecked = false;
                this.auditionButton.IsEnabled = false;
            }
            var score = this.ScoreRedo();
            var trackId = (score != null) ? score.TrackId : Guid.Empty;
            SongEditorControl.Redone(this, new MementoEventArgs(trackId));
            if (this.pianoRollPanel != null)
            {
                this.pianoRollPanel.InvalidateVisual();
            }
            if (this.pianoInfoPanel != null)
            {
                this.pianoInfoPanel.InvalidateVisual();
            }
            this.UpdateIndicator();
            this.UpdateTotalSeconds();
        }

        public bool CanExecuteUndo()
        {
            return this.commandManager.CanExecuteUndo();
        }

        public bool CanExecuteRedo()
        {
            return this.commandManager.CanExecuteRedo();
        }

        /// <summary>
        /// Snapshots copies of the shared tempo and beat lists as new baselines. They carry a null
        /// track id because these lists belong to no single track.
        /// </summary>
        private static void ResetTempoBeatMemento()
        {
            Score.TempoListMemento = new TempoListMemento(Score.CloneTempoElements(), null);
            Score.BeatListMemento = new BeatListMemento(Score.CloneBeatElements(), null);
        }

        /// <summary>
        /// Records the track's current alpha as its new undo baseline; a null score is ignored.
        /// </summary>
        private void ResetAlphaMemento(Score score)
        {
            if (score != null)
            {
                score.AlphaMemento = new ScoreAlphaMemento(score.Alpha, score.TrackId);
            }
        }

        /// <summary>
        /// Records one undo step only when both snapshots exist. A null snapshot, from an empty
        /// range, records nothing and raises no Edited.
        /// </summary>
        private void ParameterMementoInvoke(ParameterMementoData prevMementoData, ParameterMementoData nextMementoData, Score score)
        {
            if (prevMementoData != null && nextMementoData != null)
            {
                var prev = new ParameterMemento(prevMementoData, score.TrackId);
                var next = new ParameterMemento(nextMementoData, score.TrackId);

                var command = new MementoCommand<ParameterMementoData, Guid>(prev, next);

                var list = new List<CytaVan.SongEditorControl.Memento.ICommand>();
                list.Add(command);
                this.commandManager.Invoke(list);
                SongEditorControl.Edited(this, new MementoEventArgs(score.TrackId));
            }
        }
        /// <summary>
        /// Copies the inclusive range from beginIndex to endIndex, with the end clamped to the last
        /// index, and stores the full array length for later resizing. For data of length 100,
        /// begin 90 and end 120, it copies 10 values starting at 90 with a total of 100. An empty
        /// range gives null.
        /// </summary>
        private ParameterMementoData GetParameterMementoData(double[] data, int beginIndex, int endIndex, int analyzeMode)
        {
            if (endIndex >= data.Length)
            {
                endIndex = data.Length - 1;
            }
            int dataLength = endIndex - beginIndex + 1;

            if (dataLength > 0)
            {
                var newData = new double[dataLength];

                for (int i = 0; i < dataLength; i++)
                {
                    newData[i] = data[beginIndex + i];
                }

                return new ParameterMementoData(newData, beginIndex, data.Length, analyzeMode);
            }
            return null;
        }

        /// <summary>
        /// Writes a snapshot back into target through ref, so the caller's array may be replaced.
        /// If the stored total length differs, target is first rebuilt at that length: it is cut
        /// when shorter, or extended with -20000000000 when longer. For example, with length 80, a
        /// total of 100 and 10 values at 90, indices 80 to 89 get the constant and 90 to 99 get the
        /// snapshot.
        /// </summary>
        private void SetMementoParameter(ParameterMementoData mementoData, ref double[] target)
        {
            if (mementoData.TotalLength != target.Length)
            {
                var newTarget = new double[mementoData.TotalLength];

                for (int i = 0; i < mementoData.TotalLength; i++)
                {
                    newTarget[i] = (i >= target.Length) ? -20000000000 : target[i];
                }
                target = newTarget;
            }
            for (int i = 0; i < mementoData.Data.Length; i++)
            {
                target[mementoData.StartIndex + i] = mementoData.Data[i];
            }
        }
    }
}
