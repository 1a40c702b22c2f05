/*
 * Restores a song from XML into the score's tempo, beat and element lists and its per-frame
 * parameter arrays, then plays the score through a singer engine. RestoreSongXml parses each child
 * with GetScoreElemnt, adds a default key and dynamics, optionally cleans overlaps, and fills the
 * parameter arrays with the two run-length readers. Play waits out any earlier run with BusyWait,
 * rebuilds the singer's score, derives the play-only arrays NewVibAmp2 and NewTiming2, raises
 * isPlay and isBusy, and starts synthesis. SynthesizedCallback and EndCallback work through those
 * same flags: the first streams samples into destinationBuffer while isPlay holds, and the second
 * clears both flags and the play-only arrays. Stop clears isPlay so that streaming halts.
 */
using CytaVan.Audio;
using CytaVan.SongEditorControl.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        /// <summary>
        /// 音符リストを復元
        /// </summary>
        /// <param name="xSong"></param>
        internal int RestoreSongXml(XElement xSong, bool isConductorImport, bool isNormalize)
        {
            int retValue = 0;
            try
            {
                var tempoList = new List<ScoreTempo>();
                var beatList = new List<ScoreBeat>();
                var elementList = new List<ScoreElement>();

                // Only Tempo elements are kept from this section, and any other kind found here is
                // dropped without notice.
                var xTempo = xSong.Element("Tempo");
                if (xTempo != null)
                {
                    foreach (var xElement in xTempo.Elements())
                    {
                        var e = GetScoreElemnt(xElement);
                        if (e != null && e.Type == ScoreElementType.Tempo) tempoList.Add((ScoreTempo)e);
                    }
                }

                var xBeat = xSong.Element("Beat");
                if (xBeat != null)
                {
                    foreach (var xElement in xBeat.Elements())
                    {
                        var e = GetScoreElemnt(xElement);
                        if (e != null && e.Type == ScoreElementType.Beat) beatList.Add((ScoreBeat)e);
                    }
                }

                // The Score section may also carry tempo and beat entries, which join the same
                // lists as the dedicated sections.
                var xScore = xSong.Element("Score");
                var keyCount = 0;
                var dynamicsCount = 0;
                if (xScore != null)
                {
                    var al = xScore.Attribute("Alpha");
                    if (al != null)
                    {
                        // double.Parse follows the current culture, and a parse failure reaches
                        // the outer catch, so the whole restore returns -1.
                        var alpha = double.Parse(al.Value);
                        // Values from 0.4 up to but not including 0.5 become 0.5 and set flag
                        // 0x10, so 0.45 gives 0.5. Below 0.4 a nonzero AlphaCenter is added, so
                        // 0.3 with AlphaCenter 0.2 gives 0.5. Values of 0.5 or more pass
                        // unchanged.
                        if (alpha < 0.5)
                        {
                            if (alpha >= 0.4)
                            {
                                alpha = 0.5;
                                retValue |= 0x10;   // ωの読み替えあり
                            }
                            else if (AlphaCenter != 0)
                            {
                                alpha += AlphaCenter;
                            }
                        }
                        Alpha = alpha;
                    }
                    var vb = xScore.Attribute("Vibrato");
                    // Vibrato stays on unless the attribute is exactly "false", so "False" or a
                    // missing attribute both leave it on.
                    IsVibrato = (vb != null && vb.Value.Equals("false")) ? false : true;
                    foreach (var xElement in xScore.Elements())
                    {
                        var e = GetScoreElemnt(xElement);
                        if (e != null)
                        {
                            if (e.Type == ScoreElementType.Tempo) tempoList.Add((ScoreTempo)e);
                            else if (e.Type == ScoreElementType.Beat) beatList.Add((ScoreBeat)e);
                            else
                            {
                                if (e.Type == ScoreElementType.Key) keyCount++;
                                else if (e.Type == ScoreElementType.Dynamics) dynamicsCount++;
                                else if (e.Type == ScoreElementType.Note)
                                {
                                    var n = (ScoreNote)e;
                                    // Ties are stripped from every restored note and the removal
                                    // is reported through flag 0x8.
                                    if (n.TieStart || n.TieStop)
                                    {
                                        n.TieStart = n.TieStop = false;
                                        retValue |= 0x8;    // タイ情報を削除
                                    }
                                }
                                elementList.Add(e);
                            }
                        }
                    }
                }

                // These defaults guarantee at least one key element (0, 0) and one dynamics
                // element (5) even when the XML has none.
                if (keyCount == 0) elementList.Add(new ScoreKey(0, 0));
                if (dynamicsCount == 0) elementList.Add(new ScoreDynamics(5));
                // The parsed tempos and beats replace the current lists only on a conductor import
                // where both lists are non-empty. Otherwise they are discarded and TempoList and
                // BeatList keep their earlier contents.
                if (isConductorImport && tempoList.Count > 0 && beatList.Count > 0)
                {
                    // テンポ・拍子のオーバーラップを修正
                    TempoList = tempoList;
                    BeatList = beatList;
                    // Measures are derived from clocks on the new lists before the overlap
                    // cleaning runs on them.
                    SetBeatMeasureFromClock();
                    if (isNormalize)
                    {
                        CleanTempoOverlap();
                        CleanBeatOverlap();
                    }
                }
                ElementList = elementList;

                // The shift keeps the overlap result away from bit 0, so a result of 1 shows up as
                // 0x2.
                if (isNormalize) retValue |= NormalizeNoteOverlap() << 1; //重なり訂正

                // 総小節数を算出
                UpdateTotalLength();
                CheckLyricAll();    // ダウンロード歌詞置換処理

                SetKeyMeasureFromClock();

                // With no Parameter section, the existing arrays and their IsWrote flags are left
                // untouched.
                var xParameter = xSong.Element("Parameter");
                if (xParameter != null)
                {
                    var xLogF01 = xParameter.Element("LogF0");
                    IsWroteNewLogF0 = RestoreParameterXml(xLogF01, ref NewLogF0);
                    var xC02 = xParameter.Element("C0");
                    IsWroteNewC0 = RestoreParameterXml(xC02, ref NewC0);
                    var xVibAmp3 = xParameter.Element("VibAmp");
                    IsWroteNewVibAmp = RestoreParameterXml(xVibAmp3, ref NewVibAmp);
                    var xVibFrq3 = xParameter.Element("VibFrq");
                    IsWroteNewVibFrq = RestoreParameterXml(xVibFrq3, ref NewVibFrq);
                    var xTiming2 = xParameter.Element("Timing");
                    IsWroteNewTiming = RestoreParameterXml(xTiming2, ref NewTiming);
                    var xAlpha = xParameter.Element("Alpha");
                    IsWroteNewAlpha = RestoreAlphaParameterXml(xAlpha, ref NewAlpha);
                }

                return retValue;
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return -1;
        }

        /// <summary>
        /// Decodes a run-length array. Length sizes a new array that replaces the caller's.
        /// Unwritten slots hold -2e10, and NoData slots hold -1e10. Index moves the cursor and
        /// Repeat fills that many slots. For Length 5 with Data Repeat 2 holding 0.5 followed by
        /// NoData Index 3, the result is [0.5, 0.5, -2e10, -1e10, -2e10]. An index past the end
        /// throws into the caller's catch. The method returns true only if some Data or NoData
        /// entry was read.
        /// </summary>
        private bool RestoreParameterXml(XElement xNode,ref double[] data)
        {
            bool wrote = false;
            if (xNode != null)
            {
                var l = xNode.Attribute("Length");
                if (l != null)
                {
                    data = new double[int.Parse(l.Value)];
                    Utility.ArrayFill(data, -2e10);
                    int i = 0;
                    foreach (var xNode2 in xNode.Elements())
                    {
                        var xIndex2 = xNode2.Attribute("Index");
                        if (xIndex2 != null) i = int.Parse(xIndex2.Value);
                        var xRepeat = xNode2.Attribute("Repeat");
                        int repeat = xRepeat != null ? int.Parse(xRepeat.Value) : 1;
                        // Elements with other names still advance the cursor by their repeat count
                        // without writing anything.
                        if (xNode2.Name.LocalName == "Data")
                        {
                            for (int j = 0; j < repeat; j++) data[i + j] = double.Parse(xNode2.Value);
                            wrote = true;
                        }
                        else if (xNode2.Name.LocalName == "NoData")
                        {
                            for (int j = 0; j < repeat; j++) data[i + j] = -1e10;
                            wrote = true;
                        }
                        i += repeat;
                    }
                }
            }
            return wrote;
        }

        /// <summary>
        /// Works like RestoreParameterXml but the background value is 0 and only Data entries
        /// write. NoData and other entries just move the cursor past slots that stay 0.
        /// </summary>
        private bool RestoreAlphaParameterXml(XElement xNode, ref double[] data)
        {
            bool wrote = false;
            if (xNode != null)
            {
                var l = xNode.Attribute("Length");
                if (l != null)
                {
                    data = new double[int.Parse(l.Value)];
                    Utility.ArrayFill(data, 0);
                    int i = 0;
                    foreach (var xNode2 in xNode.Elements())
                    {
                        var xIndex2 = xNode2.Attribute("Index");
                        if (xIndex2 != null) i = int.Parse(xIndex2.Value);
                        var xRepeat = xNode2.Attribute("Repeat");
                        int repeat = xRepeat != null ? int.Parse(xRepeat.Value) : 1;
                        if (xNode2.Name.LocalName == "Data")
                        {
                            for (int j = 0; j < repeat; j++) data[i + j] = double.Parse(xNode2.Value);
                            wrote = true;
                        }
                        i += repeat;
                    }
                }
            }
            return wrote;
        }

        /// <summary>
        /// Maps an element name to a score element and requires a Clock attribute. An unknown name
        /// or a missing required attribute returns null. Parse errors are traced and also return
        /// null, so one malformed element is skipped instead of failing the whole restore.
        /// </summary>
        private ScoreElement GetScoreElemnt(XElement xElement)
        {
            try
            {
                var xClock = xElement.Attribute("Clock");
                if (xClock != null)
                {
                    int clock = int.Parse(xClock.Value);
                    switch (xElement.Name.LocalName)
                    {
                        case "Key":
                            var xFifths = xElement.Attribute("Fifths");
                            var xMode = xElement.Attribute("Mode");
                            if (xFifths != null && xMode != null) return new ScoreKey(int.Parse(xFifths.Value), int.Parse(xMode.Value)) { Clock = clock };
                            break;
                        case "Sound":
                            var xTempo = xElement.Attribute("Tempo");
                            if (xTempo != null) return new ScoreTempo(double.Parse(xTempo.Value)) { Clock = clock };
                            break;
                        case "Time":
                            var xBeats = xElement.Attribute("Beats");
                            var xBeatType = xElement.Attribute("BeatType");
                            if (xBeats != null && xBeatType != null)
                                return new ScoreBeat(int.Parse(xBeats.Value), int.Parse(xBeatType.Value)) { Clock = clock };
                            break;
                        case "Dynamics":
                            var xValue1 = xElement.Attribute("Value");
                            if (xValue1 != null) return new ScoreDynamics(int.Parse(xValue1.Value)) { Clock = clock };
                            break;
                        case "Wedge":
                            var xValue2 = xElement.Attribute("Value");
                            if (xValue2 != null) return new ScoreWedge(int.Parse(xValue2.Value)) { Clock = clock };
                            break;
                        case "Note":
                            var xPitchStep = xElement.Attribute("PitchStep");
                            var xPitchOctave = xElement.Attribute("PitchOctave");
                            var xDuration = xElement.Attribute("Duration");
                            var xLyric = xElement.Attribute("Lyric");
                            if (xPitchStep != null && xPitchOctave != null && xDuration != null && xLyric != null)
                            {
                                var n = new ScoreNote()
                                {
                                    Clock = clock,
                                    PitchStep = int.Parse(xPitchStep.Value),
                                    PitchOctave = uint.Parse(xPitchOctave.Value),
                                    Duration = (uint)Math.Min(uint.Parse(xDuration.Value), 230400),
                                    Lyric = xLyric.Value
                                };
                                // CheckLyric runs on the freshly built note before the optional
                                // flags below are applied.
                                CheckLyric(n);
                                var xDoReMi = xElement.Attribute("DoReMi");
                                var xBreath = xElement.Attribute("Breath");
                                var xAccent = xElement.Attribute("Accent");
                                var xStacatto = xElement.Attribute("Staccato");
                                var xTieStart = xElement.Attribute("TieStart");
                                var xTieStop = xElement.Attribute("TieStop");
                                var xSlurStart = xElement.Attribute("SlurStart");
                                var xSlurStop = xElement.Attribute("SlurStop");
                                var xPhonetic = xElement.Attribute("Phonetic");
                                var xSyllabic = xElement.Attribute("Syllabic");
                                // Each flag overrides the note's default only when its attribute
                                // is present. bool.Parse accepts "true" or "false" in any case,
                                // but a value like "1" throws and the whole note is lost.
                                if (xBreath != null) n.Breath = bool.Parse(xBreath.Value);
                                if (xDoReMi != null) n.DoReMi = bool.Parse(xDoReMi.Value);
                                if (xAccent != null) n.Accent = bool.Parse(xAccent.Value);
                                if (xStacatto != null) n.Staccato = bool.Parse(xStacatto.Value);
                                if (xTieStart != null) n.TieStart = bool.Parse(xTieStart.Value);
                                if (xTieStop != null) n.TieStop = bool.Parse(xTieStop.Value);
                                if (xSlurStart != null) n.SlurStart = bool.Parse(xSlurStart.Value);
                                if (xSlurStop != null) n.SlurStop = bool.Parse(xSlurStop.Value);
                                if(xPhonetic != null) n.Phonetic = xPhonetic.Value;
                                if(xSyllabic != null) n.Syllabic = int.Parse(xSyllabic.Value);
                                return n;
                            }
                            break;
                    }
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
            }
            return null;
        }

        /// <summary>
        /// Polls isBusy every 30 ms for up to 10 seconds. In BusyMode 2 it stops the singer first
        /// so the wait can end sooner.
        /// </summary>
        internal void BusyWait()
        {
            //待機
            if (isBusy)
            {
                if (BusyMode == 2)
                {
                    //厳密モード：プレイ中なら停止
                    if (singer != null) singer.Stop();
                }
                var waitTimer = new Stopwatch();
                waitTimer.Start();
                while (isBusy && waitTimer.ElapsedMilliseconds < 10000)
                {
                    System.Threading.Thread.Sleep(30);
                }
                waitTimer.Stop();
                // The flag is cleared even after a timeout, so a run that is still going is
                // treated as finished.
                isBusy = false;
            }
        }


        /// <summary>
        /// Returns false with no side effects when there is no singer or playback is already
        /// running. The millisecond bounds are passed to the singer in seconds.
        /// </summary>
        internal bool Play(double beginMilliseconds, double endMilliseconds, SoundBuffer destinationBuffer)
        {
            if (singer != null && !isPlay)
            {
                //待機
                BusyWait();
                singer.ClearScore();
                ToScore(false);
                this.destinationBuffer = destinationBuffer;
                synthesizedCounter = 0;

                // With vibrato on, NewVibAmp2 is the same array reference as NewVibAmp, not a
                // copy.
                NewVibAmp2 = NewVibAmp;
                if (!IsVibrato)
                {
                    // Without stored amplitudes the length is the ceiling of GetTime(TotalLength)
                    // divided by 5, so 1002 gives 201 slots. These slots are filled with -1e10,
                    // the value RestoreParameterXml uses for NoData.
                    int vCount = NewVibAmp != null ? NewVibAmp.Length : (int)Math.Ceiling(GetTime(TotalLength) / 5);
                    NewVibAmp2 = new double[vCount];
                    Utility.ArrayFill(NewVibAmp2, -1e10);
                }
                NewTiming2 = null;
                // Slots never written (-2e10) take BaseTiming and the others keep the user's
                // value. For example, New [-2e10, 0.3] and Base [0.1, 0.2] give [0.1, 0.3]. The
                // loop stops at the shorter array, so any tail beyond BaseTiming stays 0.
                if (NewTiming != null && BaseTiming != null)
                {
                    NewTiming2 = new double[NewTiming.Length];
                    // IsWroteNewTiming is recomputed here, which replaces the value set during
                    // restore.
                    IsWroteNewTiming = false;
                    for (int i = 0; i < NewTiming.Length && i < BaseTiming.Length; i++)
                    {
                        if (NewTiming[i] == -2e10)
                        {
                            NewTiming2[i] = BaseTiming[i];
                        }
                        else
                        {
                            NewTiming2[i] = NewTiming[i];
                            IsWroteNewTiming = true;
                        }
                    }
                    // When no slot was user-written, null is passed so the engine receives no
                    // timing array.
                    if (!IsWroteNewTiming) NewTiming2 = null;
                }
                // Runs before Synthesize, which takes NewAlpha2 as its last array.
                GetAbsoluteAlpha();
                // The flags are raised before Synthesize so that callbacks arriving during the
                // call already see isPlay. A false result lowers both flags again.
                isPlay = true;
                isBusy = true;
                BusyMode = 0;

                if (singer.Synthesize(beginMilliseconds / 1000, endMilliseconds / 1000, synthesizedCallback, endCallback, false,
                    NewTiming2, NewC0, NewLogF0, NewVibAmp2, NewVibFrq, NewAlpha2) == true)
                {
                    return true;
                }
                isPlay = false;
                isBusy = false;
            }
            return false;
        }

        /// <summary>
        /// Copies length doubles from the native pointer and appends them as 48 kHz mono.
        /// synthesizedCounter/48 is the milliseconds of audio produced, and the loop sleeps while
        /// that runs more than 2000 ms ahead of playStopWatch. For example, 144000 samples is 3000
        /// ms, which sleeps while the watch reads under 1000. Clearing isPlay ends the wait.
        /// </summary>
        private void SynthesizedCallback(IntPtr value, int length)
        {
            // The lock serializes sample appends, so a second call blocks while the first is
            // throttling.
            lock (lockObj)
            {
                try
                {
                    if (isPlay)
                    {
                        var array = new double[length];
                        System.Runtime.InteropServices.Marshal.Copy(value, array, 0, length);
                        destinationBuffer.AppendSamples(48000, 1, array);
                        synthesizedCounter += length;
                        while (isPlay && synthesizedCounter / 48 > playStopWatch.Elapsed.TotalMilliseconds + 2000)
                        {
                            System.Threading.Thread.Sleep(100);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Invoke is synchronous, so the error dialog runs on the UI dispatcher while
                    // this callback still holds the lock.
                    System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                    {
                        songEditorControl.ErrorDialog(exception.ToString());
                    }));
                }
            }
        }

        /// <summary>
        /// Closes the destination buffer and drops the play-only arrays. Clearing isBusy here is
        /// what lets a waiting BusyWait return early.
        /// </summary>
        private void EndCallback()
        {
            try
            {
                destinationBuffer.EndAppending();
                NewAlpha2 = NewTiming2 = NewVibAmp2 = null;
                isPlay = false;
                isBusy = false;
            }
            catch (Exception exception)
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new System.Action(() =>
                {
                    songEditorControl.ErrorDialog(exception.ToString());
                }));
            }
        }

        /// <summary>
        /// Clears isPlay before calling SynthesizeStop so the throttle loop in SynthesizedCallback
        /// exits. When nothing is playing it returns false without calling the engine.
        /// </summary>
        internal bool Stop()
        {
            if (isPlay)
            {
                isPlay = false;
                return SynthesizeStop();
            }
            return false;
        }

    }
}
