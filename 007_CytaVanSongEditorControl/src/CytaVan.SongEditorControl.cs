/*
 * Records undo/redo history for score edits, keeps tempo and beat changes consistent across all
 * scores, restores scores from saved snapshots, runs voice-parameter analysis and drives the alpha
 * slider. An edit is wrapped by snapshotting the affected score, or every score, to a temporary
 * XML file before and after the change. The two files go into a MementoCommand that is invoked
 * through commandManager, and Edited is raised with Guid.Empty when every track is affected or
 * with one TrackId when only that track is. ReadScoresXml reads those snapshot files back.
 * Analysis runs on a single shared parameterTask, and ParameterTaskWait blocks the UI thread until
 * it finishes before a new one starts or score data is replaced. The alpha slider's 0–100 range is
 * mapped piecewise onto AlphaMin–AlphaCenter–AlphaMax, and committing a new value is either
 * immediate or delayed by a timer.
 */
using CytaVan.SongEditorControl.Memento;
using CytaVan.SongEditorControl.Models;
using CytaVan.ToolBarControl;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Linq;
using ICommand = CytaVan.SongEditorControl.Memento.ICommand;

namespace CytaVan.SongEditorControl
{
    /// <summary>
    /// Interaction logic for SongEditorControl.xaml
    /// </summary>
    public partial class SongEditorControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Handles an edit of the current score's beat list and records it for undo. When any score
        /// holds two or more keys, the edit is recorded as a snapshot of every score. Otherwise
        /// only the beat-list memento is recorded. When the beat layout actually changed,
        /// parameters are then re-analyzed synchronously for all scores.
        /// </summary>
        private void BeatChangedEventHandler(object sender, EventArgs e)
        {
            var commands = new List<ICommand>();
            // Captures the already-edited beat list; it becomes both the "after" state of the
            // command and the new BeatListMemento at the end.
            var memento = new BeatListMemento(Score.CloneBeatElements(), Score);
            var isMultiScore = false;

            foreach (var score in ScoreDictionary)
            {
                if (score.Value.CountKey() >= 2)
                {
                    isMultiScore = true;
                    break;
                }
            }

            // The edited list is set aside and the last recorded beat data is put in its place, so
            // the all-score snapshot and the minimum beat list both describe the state before the
            // edit; the edited list is put back right after.
            var oldBeatList = Score.BeatList;

            Score.BeatList = Score.CloneBeatElements(Score.BeatListMemento.MementoData);

            // The "before" snapshot is only needed when the whole-score path may be taken.
            var oldFile = isMultiScore ? WriteAllScoreXml() : null;
            string newFile = null;

            var minOldBeatList = GetMinimumBeatList();

            Score.BeatList = oldBeatList;

            var minNewBeatList = GetMinimumBeatList();

            // Comparing the minimum beat lists from before and after decides whether timing moved
            // at all. If it did not, the cheaper beat-list memento is enough even with multiple
            // keys.
            var isBeatChange = CheckBeatChange(minOldBeatList, minNewBeatList);

            if (isMultiScore && isBeatChange)
            {
                // Key positions are stored as measures, so they are recomputed from their clock
                // positions under the new beats before the "after" snapshot is taken.
                foreach (var score in ScoreDictionary)
                {
                    score.Value.SetKeyMeasureFromClock();
                }

                if (oldFile != null)
                {
                    newFile = WriteAllScoreXml();

                    if (newFile != null)
                    {
                        var memFile = new MementFile(oldFile);
                        var memNewFile = new MementFile(newFile);
                        // Guid.Empty marks the memento as covering every score rather than one
                        // track.
                        var scoreMemento = new ScoreMemento(memFile, Guid.Empty);
                        var scoreMementoNew = new ScoreMemento(memNewFile, Guid.Empty);
                        var command = new MementoCommand<MementFile, Guid>(scoreMemento, scoreMementoNew);

                        commands.Add(command);
                        commandManager.Invoke(commands);
                    }
                }
            }
            else
            {
                var command = new MementoCommand<ScoreBeat[], Score>(Score.BeatListMemento, memento);

                commands.Add(command);
                commandManager.Invoke(commands);
            }

            // A "before" file that no command references, such as when there are multiple keys but
            // no beat change, is removed so temp files do not pile up; deletion errors are
            // ignored.
            if (oldFile != null && newFile == null)
            {
                try { File.Delete(oldFile); } catch (Exception) { }
            }

            // Changed beats shift note timing, so each score is re-analyzed on the UI thread
            // behind a wait cursor. Scores with user-written parameters get a full GetParameter
            // pass, followed by the LogF0-with-vibrato pass only when that succeeds; untouched
            // scores with base timing get defaults.
            if (isBeatChange)
            {
                var cursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
                NoteTested(this, EventArgs.Empty);

                foreach (var scorePair in ScoreDictionary)
                {
                    var scoreKey = scorePair.Value;

                    if (scoreKey.IsWroteNewLogF0 || scoreKey.IsWroteNewC0 || scoreKey.IsWroteNewVibAmp || scoreKey.IsWroteNewVibFrq
                        || scoreKey.IsWroteNewTiming)
                    {
                        if (scoreKey.GetParameter())
                        {
                            scoreKey.GetLogF0WithVibParameter();
                        }
                    }
                    else if (scoreKey.BaseTiming != null)
                    {
                        scoreKey.GetDefaultParameter();
                    }
                }

                Mouse.OverrideCursor = cursor;
            }

            // The next beat edit is compared against, and undone to, this state.
            Score.BeatListMemento = memento;

            // A beat change affects all tracks, so Guid.Empty is reported; otherwise only the
            // current track is.
            Edited(this, new MementoEventArgs(isBeatChange ? Guid.Empty : Score.TrackId));
        }

        /// <summary>
        /// Applies a tempo/beat change. Written parameters are converted using the tempo list still
        /// held in TempoListMemento, which is the previous tempo, so this must run before the
        /// mementos are replaced at the end. Both mementos are then recorded as one command batch.
        /// </summary>
        private void TempoBeatChanged()
        {
            NoteTested(this, EventArgs.Empty);

            foreach (var score in ScoreDictionary)
            {
                // Only scores with user-written parameters need conversion; the others are
                // regenerated from the model later.
                if (score.Value.IsWroteNewTiming || score.Value.IsWroteNewLogF0 || score.Value.IsWroteNewC0 || score.Value.IsWroteNewVibAmp || score.Value.IsWroteNewVibFrq || score.Value.IsWroteNewAlpha)
                {
                    score.Value.TempoConvertParameter(Score.TempoListMemento.MementoData);
                }

                // Keys stored by measure are re-derived from their clock positions, as in the beat
                // handler.
                if (score.Value.CountKey() >= 2)
                {
                    score.Value.SetKeyMeasureFromClock();
                }
            }

            var commands = new List<ICommand>();
            var tempoMemento = new TempoListMemento(Score.CloneTempoElements(), Score);
            var beatMemento = new BeatListMemento(Score.CloneBeatElements(), Score);

            commands.Add(new MementoCommand<ScoreTempo[], Score>(Score.TempoListMemento, tempoMemento));
            commands.Add(new MementoCommand<ScoreBeat[], Score>(Score.BeatListMemento, beatMemento));

            commandManager.Invoke(commands);

            Score.TempoListMemento = tempoMemento;
            Score.BeatListMemento = beatMemento;
        }

        /// <summary>
        /// Restores scores from a Units element in the layout that WriteScoreXml and
        /// WriteAllScoreXml produce. Units whose Group id matches no loaded score, or that have no
        /// Song child, are skipped. It returns false on a negative start tick or on any exception,
        /// such as an unparsable Group GUID; scores restored before the failure stay restored.
        /// </summary>
        private bool ReadScoresXml(XElement xUnits)
        {
            try
            {
                foreach (var xUnit in xUnits.Elements("Unit"))
                {
                    var xGroup = xUnit.Attribute("Group");

                    if (xGroup != null)
                    {
                        var guid = Guid.Parse(xGroup.Value);
                        var score = GetSong(guid);

                        if (score != null)
                        {
                            var xSong = xUnit.Element("Song");

                            if (xSong != null)
                            {
                                // Any running background analysis is finished first, because the
                                // parameter arrays it works on are about to be cleared.
                                ParameterTaskWait();

                                // Every base and new parameter array, the phoneme sequence and the
                                // written flags are reset, so nothing from the current state
                                // survives into the restored song unless the snapshot supplies it.
                                score.BaseTiming = score.BaseC0 = score.BaseLogF0 = score.BaseVibAmp = score.BaseVibFrq = null;
                                score.NewTiming = score.NewC0 = score.NewLogF0 = score.NewVibAmp = score.NewVibFrq = score.NewAlpha = null;
                                score.PhonemeSequence = null;
                                score.IsWroteNewTiming = score.IsWroteNewC0 = score.IsWroteNewLogF0 = score.IsWroteNewVibAmp = score.IsWroteNewVibFrq = score.IsWroteNewAlpha = false;

                                var startTick = score.RestoreSongXml(xSong, true, false);

                                if (startTick >= 0)
                                {
                                    var totalSeconds = TimeSpan.FromMilliseconds(Score.GetTime(score.TotalLength));

                                    // The displayed total length only grows here; a restored score
                                    // shorter than the current maximum leaves it unchanged.
                                    if (TotalSeconds < totalSeconds)
                                    {
                                        TotalSeconds = totalSeconds;
                                    }

                                    score.AnalyzedFlag = AnalyzeFlags.None;

                                    // Re-analysis happens synchronously when an analyze mode is
                                    // active or the restored song carries user-written parameters.
                                    if (AnalyzeMode != 0 || score.IsWroteNewLogF0 || score.IsWroteNewC0 || score.IsWroteNewVibAmp || score.IsWroteNewVibFrq || score.IsWroteNewTiming)
                                    {
                                        GetParameter5(score);
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                // Called once after all units are restored so the piano roll's scrollable width
                // reflects the new lengths.
                pianoRollPanel.InitExtentWidth();

                return true;
            }
            catch (Exception)
            {
            }

            return false;
        }

        /// <summary>
        /// Wraps a change to possibly several scores in a whole-score undo step. func performs the
        /// change and returns whether anything was done. Snapshots are taken before and after, and
        /// the minimum tempo and beat lists are compared to choose the scope reported by Edited.
        /// </summary>
        private void MementoAllScore(Func<bool> func)
        {
            var oldFile = WriteAllScoreXml();

            if (oldFile != null)
            {
                var oldTempoList = GetMinimumTempoList();
                var oldBeatList = GetMinimumBeatList();

                if (func())
                {
                    var newFile = WriteAllScoreXml();

                    if (newFile != null)
                    {
                        var memFile = new MementFile(oldFile);
                        var memNewFile = new MementFile(newFile);
                        var scoreMemento = new ScoreMemento(memFile, Guid.Empty);
                        var scoreMementoNew = new ScoreMemento(memNewFile, Guid.Empty);
                        var command = new MementoCommand<MementFile, Guid>(scoreMemento, scoreMementoNew);
                        var commands = new List<ICommand>();

                        commands.Add(command);
                        commandManager.Invoke(commands);

                        var newTempoList = GetMinimumTempoList();
                        var newBeatList = GetMinimumBeatList();
                        // A tempo or beat change shifts timing on every track, so the scope widens
                        // to Guid.Empty; otherwise only the current track is reported.
                        var guid = CheckBeatChange(oldBeatList, newBeatList) || CheckTempoChange(oldTempoList, newTempoList)
                            ? Guid.Empty
                            : Score.TrackId;

                        Edited(this, new MementoEventArgs(guid));
                    }
                    else
                    {
                        // Without an "after" snapshot no command is created, so the "before" file
                        // is discarded.
                        try { File.Delete(oldFile); } catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps an action on one score in an undo step keyed by that score's TrackId. Nothing
        /// happens for a null score, and the action is skipped if the "before" snapshot could not
        /// be written.
        /// </summary>
        private void MementoScore(Score score, Action action)
        {
            if (score != null)
            {
                var oldFile = WriteScoreXml(score);

                if (oldFile != null)
                {
                    action();
                    var newFile = WriteScoreXml(score);

                    if (oldFile != null && newFile != null)
                    {
                        var memFile = new MementFile(oldFile);
                        var memNewFile = new MementFile(newFile);
                        var scoreMemento = new ScoreMemento(memFile, score.TrackId);
                        var scoreMementoNew = new ScoreMemento(memNewFile, score.TrackId);
                        var command = new MementoCommand<MementFile, Guid>(scoreMemento, scoreMementoNew);
                        var commands = new List<ICommand>();

                        commands.Add(command);
                        commandManager.Invoke(commands);
                        Edited(this, new MementoEventArgs(score.TrackId));
                    }
                    else
                    {
                        // Both snapshot files are dropped when the pair is incomplete. Each
                        // deletion swallows its own exception, so a missing file does not stop the
                        // other deletion.
                        try { File.Delete(oldFile); } catch (Exception) { }
                        try { File.Delete(newFile); } catch (Exception) { }
                    }
                }
            }
        }

        /// <summary>
        /// Serializes one score as Memento/Units/Unit[Group=TrackId]/Song into a new temporary file
        /// and returns its path; the caller, or the memento built from it, is responsible for the
        /// file. A null score yields null and creates no file.
        /// </summary>
        private string WriteScoreXml(Score score)
        {
            if (score != null)
            {
                XDocument xDoc = new XDocument();
                XElement xMemento = new XElement("Memento");

                xDoc.Add(xMemento);

                XElement xUnits = new XElement("Units");

                xMemento.Add(xUnits);

                XElement xUnit = new XElement("Unit",
                    new XAttribute("Group", score.TrackId));

                xUnits.Add(xUnit);

                XElement xSong = score.ToSongXml(false);

                xUnit.Add(xSong);

                var file = Path.GetTempFileName();

                xDoc.Save(file);

                return file;
            }

            return null;
        }

        /// <summary>
        /// Serializes every score in ScoreDictionary into one temporary file, with one Unit per
        /// score, and returns its path, or null without creating a file when the dictionary is
        /// empty.
        /// </summary>
        private string WriteAllScoreXml()
        {
            XDocument xDoc = new XDocument();
            XElement xMemento = new XElement("Memento");

            xDoc.Add(xMemento);

            XElement xUnits = new XElement("Units");

            xMemento.Add(xUnits);

            var count = 0;

            foreach (var pair in ScoreDictionary)
            {
                var score = pair.Value;
                XElement xUnit = new XElement("Unit",
                    new XAttribute("Group", score.TrackId));

                xUnits.Add(xUnit);

                // Only the first unit is serialized with the ToSongXml flag set to true; all later
                // units pass false.
                XElement xSong = score.ToSongXml(count == 0);

                xUnit.Add(xSong);
                ++count;
            }

            if (count > 0)
            {
                var file = Path.GetTempFileName();

                xDoc.Save(file);
                return file;
            }

            return null;
        }

        /// <summary>
        /// Blocks the UI thread behind a wait cursor until the running analysis task completes,
        /// then restores the previous cursor. Calling it before starting a new task or replacing
        /// score data keeps at most one task working on score data at a time.
        /// </summary>
        private void ParameterTaskWait()
        {
            if (parameterTask != null && !parameterTask.IsCompleted)
            {
                var cursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
                parameterTask.Wait();
                Mouse.OverrideCursor = cursor;
            }
        }

        /// <summary>
        /// Starts background analysis using Get4Parameter with the given timing flag. It is skipped
        /// when the voice model or dictionary path is missing or AnalyzedFlag already equals all
        /// seven flags combined; because this is an equality test, any partial set of flags still
        /// triggers analysis.
        /// </summary>
        private void UpdateParameter4(Score score, bool timing)
        {
            if (score.VoiceModelPath != null && score.VoiceDicPath != null && score.AnalyzedFlag != (AnalyzeFlags.Timing | AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.Alpha))
            {
                ParameterTaskWait();
                // AnalyzingFlag is set and the panel repainted before the task starts, so the
                // piano roll can show the score as busy right away.
                score.AnalyzingFlag = true;

                if (pianoRollPanel != null)
                {
                    pianoRollPanel.InvalidateVisual();
                }

                NoteTested(this, EventArgs.Empty);
                // The task touches no UI element directly; it only sets flags (AnalyzingFlag,
                // isPianoRollRefresh, IsForceRenderBackingStore) for the UI side to pick up
                // afterwards.
                parameterTask = Task.Factory.StartNew(() =>
                {
                    if (score.Get4Parameter(timing))
                    {
                        score.GetLogF0WithVibParameter();

                        if (pianoRollPanel != null)
                        {
                            pianoRollPanel.IsForceRenderBackingStore = true;
                        }
                    }

                    score.AnalyzingFlag = false;
                    isPianoRollRefresh = true;
                });
            }
        }

        /// <summary>
        /// Re-runs only the LogF0-with-vibrato pass in the background. Because &amp;&amp; binds
        /// tighter than ||, this happens in mode 1 when VibAmp or VibFrq is referenced, or in any
        /// mode above 1 when LogF0 is referenced.
        /// </summary>
        private void UpdateLogF0WithVibParameter(Score score)
        {
            if (score.VoiceModelPath != null && score.VoiceDicPath != null)
            {
                if (AnalyzeMode == 1 && (AnalyzeRefer & (AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq)) != 0 ||
                    AnalyzeMode > 1 && (AnalyzeRefer & AnalyzeFlags.LogF0) != 0)
                {
                    ParameterTaskWait();
                    score.AnalyzingFlag = true;

                    if (pianoRollPanel != null)
                    {
                        pianoRollPanel.InvalidateVisual();
                    }

                    NoteTested(this, EventArgs.Empty);
                    parameterTask = Task.Factory.StartNew(() =>
                    {
                        score.GetLogF0WithVibParameter();
                        score.AnalyzingFlag = false;
                        isPianoRollRefresh = true;

                        if (pianoRollPanel != null)
                        {
                            pianoRollPanel.IsForceRenderBackingStore = true;
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same flow as UpdateParameter4, but the analysis uses GetParameter.
        /// </summary>
        private void UpdateParameter5(Score score)
        {
            if (score.VoiceModelPath != null && score.VoiceDicPath != null && score.AnalyzedFlag != (AnalyzeFlags.Timing | AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.Alpha))
            {
                ParameterTaskWait();
                score.AnalyzingFlag = true;

                if (pianoRollPanel != null)
                {
                    pianoRollPanel.InvalidateVisual();
                }

                NoteTested(this, EventArgs.Empty);
                parameterTask = Task.Factory.StartNew(() =>
                {
                    if (score.GetParameter())
                    {
                        score.GetLogF0WithVibParameter();

                        if (pianoRollPanel != null)
                        {
                            pianoRollPanel.IsForceRenderBackingStore = true;
                        }
                    }

                    score.AnalyzingFlag = false;
                    isPianoRollRefresh = true;
                });
            }
        }

        /// <summary>
        /// Synchronous counterpart of UpdateParameter5, run on the calling thread behind a wait
        /// cursor. It has no AnalyzedFlag check and does not touch AnalyzingFlag.
        /// </summary>
        private void GetParameter5(Score score)
        {
            if (score.VoiceModelPath != null && score.VoiceDicPath != null)
            {
                var cursor = Mouse.OverrideCursor;
                Mouse.OverrideCursor = Cursors.Wait;
                NoteTested(this, EventArgs.Empty);

                if (score.GetParameter())
                {
                    score.GetLogF0WithVibParameter();

                    if (pianoRollPanel != null)
                    {
                        pianoRollPanel.IsForceRenderBackingStore = true;
                    }
                }

                Mouse.OverrideCursor = cursor;
            }
        }

        /// <summary>
        /// Background pass that fills default parameters; unlike the other updates, the forced
        /// re-render is requested whatever GetDefaultParameter produced.
        /// </summary>
        private void UpdateDefaultParameter(Score score)
        {
            if (score.VoiceModelPath != null && score.VoiceDicPath != null && score.AnalyzedFlag != (AnalyzeFlags.Timing | AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.Alpha))
            {
                ParameterTaskWait();
                score.AnalyzingFlag = true;

                if (pianoRollPanel != null)
                {
                    pianoRollPanel.InvalidateVisual();
                }

                NoteTested(this, EventArgs.Empty);
                parameterTask = Task.Factory.StartNew(() =>
                {
                    score.GetDefaultParameter();
                    score.AnalyzingFlag = false;
                    isPianoRollRefresh = true;

                    if (pianoRollPanel != null)
                    {
                        pianoRollPanel.IsForceRenderBackingStore = true;
                    }
                });
            }
        }

        /// <summary>
        /// Opens the tempo dialog at a screen position. Screen pixels are divided by DpiScale to
        /// get device-independent units for the window. When it closes with OK, the total length,
        /// cursor and marker times are recomputed, because a tempo change alters the clock-to-time
        /// mapping. A FormatException thrown while the dialog is shown closes it without applying
        /// anything.
        /// </summary>
        private void TempoDialog(double x, double y, ScoreTempo scoreTempo, int clock)
        {
            var tempoDialog = new TempoDialog(Application.Current.MainWindow, (double)(x / DpiScale), (double)(y / DpiScale), scoreTempo, clock, Quantize);

            try
            {
                var result = tempoDialog.ShowDialog();

                if (result == true)
                {
                    UpdateTotalSeconds();
                    Seconds = TimeSpan.FromMilliseconds(Score.GetTime(SongCursor));
                    StartSeconds = TimeSpan.FromMilliseconds(Score.GetTime(StartMarker));
                    EndSeconds = TimeSpan.FromMilliseconds(Score.GetTime(EndMarker));
                    UpdateIndicator();
                }
            }
            catch (FormatException)
            {
                tempoDialog.Close();
            }
        }

        /// <summary>
        /// Returns 1 when no score holds two or more keys, so no question is needed, 2 when the
        /// user confirms the warning, and 0 when the user cancels. Only one dialog is shown,
        /// however many scores qualify.
        /// </summary>
        private int BeatChangeCheck()
        {
            foreach (var score in ScoreDictionary)
            {
                if (score.Value.CountKey() >= 2)
                {
                    var result = MessageBox.Show(Application.Current.MainWindow,
                        Properties.Resources.BeatChangeConfirmationDialogText,
                        Properties.Resources.BeatChangeConfirmationDialogTitle,
                        MessageBoxButton.OKCancel, MessageBoxImage.Asterisk);

                    return result == MessageBoxResult.OK ? 2 : 0;
                }
            }

            return 1;
        }

        /// <summary>
        /// Any nonzero result from BeatChangeCheck, whether no confirmation was needed or the user
        /// agreed, lets the beat dialog open.
        /// </summary>
        private void BeatDialog(double x, double y, ScoreBeat scoreBeat, int clock)
        {
            if (BeatChangeCheck() != 0)
            {
                var beatDialog = new BeatDialog(Application.Current.MainWindow, (double)(x / DpiScale), (double)(y / DpiScale), scoreBeat, clock);
                var result = beatDialog.ShowDialog();

                if (result == true)
                {
                    UpdateIndicator();
                }
            }
        }

        /// <summary>
        /// Edits the tempo element in effect at the song cursor. The dialog opens at the mouse
        /// position and receives the element's own clock, not the cursor clock.
        /// </summary>
        private void TempoClickEventHandler(object sender, EventArgs e)
        {
            var scoreTempo = Score.GetTempoElement(SongCursor);

            if (scoreTempo != null)
            {
                var point = Application.Current.MainWindow.PointToScreen(Mouse.GetPosition(Application.Current.MainWindow));

                TempoDialog(point.X, point.Y, scoreTempo, scoreTempo.Clock);

                if (pianoRollPanel != null && pianoInfoPanel != null)
                {
                    pianoInfoPanel.InvalidateVisual();
                    pianoRollPanel.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Beat counterpart of TempoClickEventHandler, using the beat element in effect at the song
        /// cursor.
        /// </summary>
        private void BeatClickEventHandler(object sender, EventArgs e)
        {
            var scoreBeat = Score.GetBeatElement(SongCursor);

            if (scoreBeat != null)
            {
                var point = Application.Current.MainWindow.PointToScreen(Mouse.GetPosition(Application.Current.MainWindow));

                BeatDialog(point.X, point.Y, scoreBeat, scoreBeat.Clock);

                if (pianoRollPanel != null && pianoInfoPanel != null)
                {
                    pianoInfoPanel.InvalidateVisual();
                    pianoRollPanel.InvalidateVisual();
                }
            }
        }

        /// <summary>
        /// Shows a warning box whose text begins with the entry assembly's version on its own line,
        /// followed by the message.
        /// </summary>
        internal void ErrorDialog(string message)
        {
            MessageBox.Show(Application.Current.MainWindow,
                "Version " + Assembly.GetEntryAssembly().GetName().Version?.ToString()
                + Environment.NewLine + message,
                "Song Error",
                MessageBoxButton.OK, MessageBoxImage.Warning);
        }

        /// <summary>
        /// Clicking the corner panel moves keyboard focus to the piano roll scroll viewer so its
        /// key handling applies.
        /// </summary>
        private void pianoCornerPanel_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Keyboard.Focus(pianoRollScrollViewer);
        }

        private void alphaParameterSlider_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            alphaParameterSlider_IsDragging = true;
        }

        /// <summary>
        /// The final value is committed immediately with a delay of 0; the dragging flag is cleared
        /// only afterwards, so this call is still treated as part of the drag.
        /// </summary>
        private void alphaParameterSlider_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            alphaParameterSlider_Changed((sender as Slider).Value, 0);
            alphaParameterSlider_IsDragging = false;
        }

        /// <summary>
        /// While dragging, -1 updates only the displayed value; other changes, such as a click, the
        /// wheel or keys, are committed through a 500 ms timer so quick repeated steps produce a
        /// single undo entry.
        /// </summary>
        private void alphaParameterSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!alphaParameterSlider_IsDragging)
            {
                alphaParameterSlider_Changed(e.NewValue, 500);
            }
            else
            {
                alphaParameterSlider_Changed(e.NewValue, -1);
            }
        }

        /// <summary>
        /// Maps a slider position in 0–100 to an alpha value and, depending on msec, commits it now
        /// (0), schedules it (&gt;0) or only displays it (&lt;0). Example with AlphaMin 0.5,
        /// AlphaCenter 1.0 and AlphaMax 2.0: position 75 gives (75−50)×(2.0−1.0)/50+1.0 = 1.5,
        /// position 25 gives 25×(1.0−0.5)/50+0.5 = 0.75, and position 50 keeps the center. Decimal
        /// arithmetic keeps these steps free of binary rounding noise.
        /// </summary>
        private void alphaParameterSlider_Changed(double value, double msec)
        {
            // alphaParameterSlider_IsConvert is cleared while the slider is set from code, so
            // those programmatic changes are not taken as user edits.
            if (Score != null && alphaParameterSlider_IsConvert)
            {
                var cValue = Score.AlphaCenter;

                if (value > 50)
                {
                    cValue = (double)(((decimal)value - 50) * ((decimal)Score.AlphaMax - (decimal)Score.AlphaCenter) / 50 + (decimal)Score.AlphaCenter);
                }
                else if (value < 50)
                {
                    cValue = (double)((decimal)value * ((decimal)Score.AlphaCenter - (decimal)Score.AlphaMin) / 50 + (decimal)Score.AlphaMin);
                }

                // A value equal to the last recorded alpha is ignored, so returning to the
                // committed value schedules nothing.
                if (cValue != Score.AlphaMemento.MementoData)
                {
                    if (msec >= 0)
                    {
                        NoteTested(this, EventArgs.Empty);
                        // Stopping the timer first restarts the delay, so only the last of several
                        // quick changes is committed.
                        alphaParameterDispatcherTimer.Stop();

                        if (msec == 0)
                        {
                            Score.Alpha = cValue;
                            alphaParameterMemento(Score);
                        }

                        if (msec > 0)
                        {
                            // The score is stored in the timer's Tag so the tick commits to the
                            // score that was current when the change was made, even if Score
                            // changes in between.
                            alphaParameterDispatcherTimer.Tag = Score;
                            alphaParameterDispatcherTimer.Interval = TimeSpan.FromMilliseconds(msec);
                            alphaParameterDispatcherTimer.Start();
                        }
                    }

                    AlphaValue = cValue;
                }
            }
        }

        /// <summary>
        /// Inverse of the slider mapping, used to show a score's alpha on the slider. It only
        /// applies to the current Score and is skipped when Alpha holds double.MaxValue. With the
        /// example range above, alpha 1.5 gives round((1.5−1.0)/(2.0−1.0)×50)+50 = 75, so the
        /// slider lands on whole steps.
        /// </summary>
        private void alphaParameterSlider_Update(Score score)
        {
            if (score != null && (object)score == Score && score.Alpha != double.MaxValue)
            {
                // Conversion is turned off while the slider is set so the resulting ValueChanged
                // does not record a memento.
                alphaParameterSlider_IsConvert = false;

                if (score.Alpha > score.AlphaCenter)
                {
                    alphaParameterSlider.Value = (double)(Math.Round(((decimal)score.Alpha - (decimal)score.AlphaCenter) / ((decimal)score.AlphaMax - (decimal)score.AlphaCenter) * 50)) + 50;
                }
                else if (score.Alpha < score.AlphaCenter)
                {
                    alphaParameterSlider.Value = (double)(Math.Round(((decimal)score.Alpha - (decimal)score.AlphaMin) / ((decimal)score.AlphaCenter - (decimal)score.AlphaMin) * 50));
                }
                else
                {
                    alphaParameterSlider.Value = 50;
                }

                alphaParameterSevenSegment.MinValue = score.AlphaMin;
                alphaParameterSevenSegment.MaxValue = score.AlphaMax;
                alphaParameterSevenSegment.CenterValue = score.AlphaCenter;

                AlphaValue = score.Alpha;
                alphaParameterSlider_IsConvert = true;
            }
        }

        /// <summary>
        /// Each wheel event moves the slider by exactly one unit, whatever the size of Delta, kept
        /// within 0–100; it is ignored during playback.
        /// </summary>
        private void alphaParameterSlider_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (!IsPlay)
            {
                if (e.Delta > 0)
                {
                    alphaParameterSlider.Value = Math.Min(100, alphaParameterSlider.Value += 1);
                }
                else
                {
                    alphaParameterSlider.Value = Math.Max(0, alphaParameterSlider.Value -= 1);
                }
            }
        }

        /// <summary>
        /// Ctrl+click resets the slider to the score's AlphaDefault, using the same mapping as
        /// alphaParameterSlider_Update; the ValueChanged handler then commits the new value.
        /// </summary>
        private void alphaParameterSlider_LeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
            {
                if (Score.AlphaDefault > Score.AlphaCenter)
                {
                    alphaParameterSlider.Value = (double)(Math.Round(((decimal)Score.AlphaDefault - (decimal)Score.AlphaCenter) / ((decimal)Score.AlphaMax - (decimal)Score.AlphaCenter) * 50)) + 50;
                }
                else if (Score.AlphaDefault < Score.AlphaCenter)
                {
                    alphaParameterSlider.Value = (double)(Math.Round(((decimal)Score.AlphaDefault - (decimal)Score.AlphaMin) / ((decimal)Score.AlphaCenter - (decimal)Score.AlphaMin) * 50));
                }
                else
                {
                    alphaParameterSlider.Value = 50;
                }
            }
        }

        /// <summary>
        /// One-shot: the timer stops itself, then records the alpha memento for the score captured
        /// in Tag when the change was scheduled.
        /// </summary>
        private void alphaParameterDispatcherTimer_Tick(object sender, EventArgs args)
        {
            alphaParameterDispatcherTimer.Stop();

            var score = (Score)alphaParameterDispatcherTimer.Tag;

            alphaParameterMemento(score);
        }
    }
}
