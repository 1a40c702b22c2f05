/*
 * Part of the Score class that pastes clipboard elements into the score and shifts element, tempo
 * and beat clocks. It also grows or shrinks the five per-frame parameter arrays and loads a MIDI
 * track. The rest converts positions: clock to and from measure, beat and tick using BeatList, and
 * clock to and from milliseconds using TempoList. Clock units are 3840 per whole note for beat
 * math and 960 per quarter note for tempo math. Every lookup scans TempoList or BeatList from the
 * front and stops at the first later entry, so both lists must stay sorted by clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CytaVan.SongEditorControl.Utilities;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        /// <summary>
        /// クリップボードのデータを貼り付け
        /// </summary>
        internal bool PasteClipElementBulk(int clock, int adjustNotePitch, bool isBeatKeyPaste)
        {
            // These flags record which lists gained entries, so the later sorting and cleanup
            // steps run only for those lists.
            bool isAdd = false;
            bool isKeyAdd = false;
            bool isDynamicsAdd = false;
            bool isTempoAdd = false;
            bool isBeatAdd = false;
            // Collects every pasted item that went into ElementList, including keys and dynamics
            // as well as notes; it is then handed to CheckNoteOverlap.
            List<ScoreElement> noteList = new List<ScoreElement>();

            // With an empty clipboard or an empty BeatList nothing is pasted and false is
            // returned; BeatList[0] is needed below to find the first measure's length.
            if (ClipElementList != null && ClipElementList.Count > 0 && BeatList != null && BeatList.Count > 0)
            {
                // The offset moves the clip so its first element lands on clock, and the other
                // elements keep their distance from it. For example, a clip starting at 7680
                // pasted at 11520 adds 3840 to every element.
                int adjClock = clock - ClipElementList[0].Clock;
                // Length of the first measure in clocks under the first time signature: 4/4 gives
                // 960 * 4 = 3840, and 3/4 gives 2880.
                int beatClock = (3840 / BeatList[0].BeatType) * BeatList[0].Beats;

                foreach (ScoreElement el in ClipElementList)
                {
                    // The clipboard entry is cloned so the clipboard is unchanged and can be
                    // pasted again. The clone is marked IsPaste until the cleanup below clears the
                    // flag, and it starts with no memento.
                    ScoreElement se = (ScoreElement)el.Clone();
                    se.Clock += adjClock;
                    se.IsPaste = true;
                    se.memento = null;

                    switch (se.Type)
                    {
                        // Tempos go to TempoList rather than ElementList; that list is sorted and
                        // cleaned after the loop.
                        case ScoreElementType.Tempo:
                            TempoList.Add((ScoreTempo)se);
                            isTempoAdd = true;
                            break;

                        case ScoreElementType.Beat:
                            // Beats are pasted only when isBeatKeyPaste is set and are otherwise
                            // dropped. Key elements are not gated by this flag and go through the
                            // default branch.
                            if (isBeatKeyPaste)
                            {
                                BeatList.Add((ScoreBeat)se);
                                isBeatAdd = true;
                            }
                            break;

                        case ScoreElementType.Note:
                            // Notes that would fall before the end of the first measure are
                            // skipped.
                            if (se.Clock >= beatClock) //小節線より後にあること。小節線より前は貼り付けない
                            {
                                // The pitch step is brought back into 0..11 by carrying into the
                                // octave. For example, step 2 shifted by -5 gives -3, which
                                // becomes step 9 one octave lower; step 10 shifted by +5 gives 15,
                                // which becomes step 3 one octave higher.
                                if (adjustNotePitch != 0)
                                {
                                    ScoreNote note = (ScoreNote)se;
                                    note.PitchStep += adjustNotePitch;
                                    while (note.PitchStep < 0)
                                    {
                                        note.PitchStep += 12;
                                        note.PitchOctave--;
                                    }
                                    if (note.PitchStep >= 12)
                                    {
                                        note.PitchOctave += (uint)(note.PitchStep / 12);
                                        note.PitchStep %= 12;
                                    }
                                    // Solfege-lyric notes get a new lyric for their shifted pitch
                                    // under the key at their clock. Fifths 0 and mode 0 are used
                                    // when no key is found.
                                    if (note.DoReMi)
                                    {
                                        int fifths = 0;
                                        int mode = 0;
                                        ScoreKey key = GetKey(note.Clock);
                                        if (key != null)
                                        {
                                            fifths = key.Fifths;
                                            mode = key.Mode;
                                        }
                                        note.Lyric = GetDefaultLyric(note.PitchStep, fifths, mode);
                                    }
                                }
                                ElementList.Add(se);
                                noteList.Add(se);
                                isAdd = true;
                            }
                            break;

                        // Keys, dynamics and every other non-tempo, non-beat, non-note type are
                        // added to ElementList unconditionally.
                        default:
                            if (se.Type == ScoreElementType.Key)
                            {
                                isKeyAdd = true;
                            }
                            else if (se.Type == ScoreElementType.Dynamics)
                            {
                                isDynamicsAdd = true;
                            }
                            ElementList.Add(se);
                            noteList.Add(se);
                            isAdd = true;
                            break;
                    }
                }

                // Cleanup runs only when ElementList gained items. mergeList and keyList start
                // empty, and keyList is passed on to the key and dynamics cleanup in whatever
                // state CheckNoteOverlap leaves it.
                if (isAdd)
                {
                    List<ScoreElement> mergeList = new List<ScoreElement>();
                    List<ScoreElement> keyList = new List<ScoreElement>();
                    CheckNoteOverlap(noteList, mergeList, keyList, false);  // 重なったノート修正
                    AutoSlur();      // スラー自動設定

                    if (isKeyAdd)
                    {
                        CleanKeyOverlap(keyList);           // 重複したキー情報の修正
                    }
                    if (isDynamicsAdd)
                    {
                        CleanDynamicsOverlap(keyList);      // 重複したダイナミックス情報の修正
                    }

                    // IsPaste is cleared only after the cleanup calls, so the flag is still set on
                    // the pasted elements while those calls run.
                    foreach (ScoreElement item in ElementList)
                    {
                        item.IsPaste = false;
                    }
                }

                if (isBeatAdd)
                {
                    // Appended beats may be out of clock order. The scanning lookups such as
                    // GetBeatElement and GetLocation need the list sorted.
                    BeatList.Sort();

                    foreach (ScoreBeat beat in BeatList)
                    {
                        beat.IsPaste = false;
                    }
                }

                if (isTempoAdd)
                {
                    // Sorting comes before CleanTempoOverlap, so the overlap cleanup sees tempos
                    // in clock order.
                    TempoList.Sort();
                    CleanTempoOverlap();    // 重複したテンポ情報の修正

                    foreach (ScoreTempo tempo in TempoList)
                    {
                        tempo.IsPaste = false;
                    }
                }

                // Runs whenever the clipboard and BeatList are non-empty, even if every element
                // was skipped.
                UpdateTotalLength();
            }

            // Key and dynamics additions are already counted through isAdd.
            return (isAdd || isTempoAdd || isBeatAdd);
        }

        /// <summary>
        /// テンポ・拍子情報を調整
        /// </summary>
        internal static void AdjustTempoBeat(int beginClock, int adjustClock)
        {
            // Shifts every tempo and beat at or after beginClock by adjustClock, and a negative
            // value moves them earlier. Elements are left alone; AdjustElement handles ElementList
            // separately. Neither list is re-sorted afterwards.
            foreach (ScoreTempo tempo in TempoList)
            {
                if (tempo.Clock >= beginClock)
                {
                    tempo.Clock += adjustClock;
                }
            }

            foreach (ScoreBeat beat in BeatList)
            {
                if (beat.Clock >= beginClock)
                {
                    beat.Clock += adjustClock;
                }
            }
        }

        /// <summary>
        /// 要素を調整
        /// </summary>
        internal void AdjustElement(int beginClock, int adjustClock)
        {
            // Same shift as AdjustTempoBeat, applied to ElementList only and without re-sorting.
            foreach (ScoreElement item in ElementList)
            {
                if (item.Clock >= beginClock)
                {
                    item.Clock += adjustClock;
                }
            }
        }

        /// <summary>
        /// 可変パラメータを延長
        /// </summary>
        internal void LengthenParameter5(int beginIndex, int length)
        {
            // Inserts length slots at beginIndex into each of the five arrays, growing each one.
            // An array is skipped if it is null or not longer than beginIndex. For example, a
            // 5-entry array with beginIndex 2 and length 3 becomes 8 entries: 0-1 unchanged, 2-4
            // filled, and 5-7 holding the old 2-4.
            if (this.NewC0 != null && this.NewC0.Length > beginIndex)
            {
                double[] newC0 = new double[this.NewC0.Length + length];
                Array.Copy(this.NewC0, newC0, beginIndex);
                Array.Copy(this.NewC0, beginIndex, newC0, beginIndex + length, this.NewC0.Length - beginIndex);
                // Inserted slots get -2e+10 in the first four arrays and 0.0 in NewAlpha, the same
                // values ShortenParameter5 writes.
                Utility.ArrayFill(newC0, beginIndex, length, -2e+10);
                this.NewC0 = newC0;
            }

            if (this.NewLogF0 != null && this.NewLogF0.Length > beginIndex)
            {
                double[] newLogF0 = new double[this.NewLogF0.Length + length];
                Array.Copy(this.NewLogF0, newLogF0, beginIndex);
                Array.Copy(this.NewLogF0, beginIndex, newLogF0, beginIndex + length, this.NewLogF0.Length - beginIndex);
                Utility.ArrayFill(newLogF0, beginIndex, length, -2e+10);
                this.NewLogF0 = newLogF0;
            }

            if (this.NewVibAmp != null && this.NewVibAmp.Length > beginIndex)
            {
                double[] newVibAmp = new double[this.NewVibAmp.Length + length];
                Array.Copy(this.NewVibAmp, newVibAmp, beginIndex);
                Array.Copy(this.NewVibAmp, beginIndex, newVibAmp, beginIndex + length, this.NewVibAmp.Length - beginIndex);
                Utility.ArrayFill(newVibAmp, beginIndex, length, -2e+10);
                this.NewVibAmp = newVibAmp;
            }

            if (this.NewVibFrq != null && this.NewVibFrq.Length > beginIndex)
            {
                double[] newVibFrq = new double[this.NewVibFrq.Length + length];
                Array.Copy(this.NewVibFrq, newVibFrq, beginIndex);
                Array.Copy(this.NewVibFrq, beginIndex, newVibFrq, beginIndex + length, this.NewVibFrq.Length - beginIndex);
                Utility.ArrayFill(newVibFrq, beginIndex, length, -2e+10);
                this.NewVibFrq = newVibFrq;
            }

            if (this.NewAlpha != null && this.NewAlpha.Length > beginIndex)
            {
                double[] newAlpha = new double[this.NewAlpha.Length + length];
                Array.Copy(this.NewAlpha, newAlpha, beginIndex);
                Array.Copy(this.NewAlpha, beginIndex, newAlpha, beginIndex + length, this.NewAlpha.Length - beginIndex);
                Utility.ArrayFill(newAlpha, beginIndex, length, 0.0);
                this.NewAlpha = newAlpha;
            }
        }

        /// <summary>
        /// 可変パラメータを短縮
        /// </summary>
        internal void ShortenParameter5(int beginIndex, int length)
        {
            // Removes length slots at beginIndex without changing array lengths. The tail moves
            // left and the freed slots at the end are refilled. For example, an 8-entry array with
            // beginIndex 2 and length 3 copies 5-7 onto 2-4 and then fills 5-7.
            if (this.NewC0 != null && this.NewC0.Length > beginIndex)
            {
                // When the removed range reaches the array end, nothing is left to shift, so only
                // beginIndex to the end is filled.
                if (this.NewC0.Length <= beginIndex + length)
                {
                    Utility.ArrayFill(this.NewC0, beginIndex, this.NewC0.Length - beginIndex, -2e+10);
                }
                else
                {
                    Array.Copy(this.NewC0, beginIndex + length, this.NewC0, beginIndex, this.NewC0.Length - beginIndex - length);
                    Utility.ArrayFill(this.NewC0, this.NewC0.Length - length, length, -2e+10);
                }
            }

            if (this.NewLogF0 != null && this.NewLogF0.Length > beginIndex)
            {
                if (this.NewLogF0.Length <= beginIndex + length)
                {
                    Utility.ArrayFill(this.NewLogF0, beginIndex, this.NewLogF0.Length - beginIndex, -2e+10);
                }
                else
                {
                    Array.Copy(this.NewLogF0, beginIndex + length, this.NewLogF0, beginIndex, this.NewLogF0.Length - beginIndex - length);
                    Utility.ArrayFill(this.NewLogF0, this.NewLogF0.Length - length, length, -2e+10);
                }
            }

            if (this.NewVibAmp != null && this.NewVibAmp.Length > beginIndex)
            {
                if (this.NewVibAmp.Length <= beginIndex + length)
                {
                    Utility.ArrayFill(this.NewVibAmp, beginIndex, this.NewVibAmp.Length - beginIndex, -2e+10);
                }
                else
                {
                    Array.Copy(this.NewVibAmp, beginIndex + length, this.NewVibAmp, beginIndex, this.NewVibAmp.Length - beginIndex - length);
                    Utility.ArrayFill(this.NewVibAmp, this.NewVibAmp.Length - length, length, -2e+10);
                }
            }

            if (this.NewVibFrq != null && this.NewVibFrq.Length > beginIndex)
            {
                if (this.NewVibFrq.Length <= beginIndex + length)
                {
                    Utility.ArrayFill(this.NewVibFrq, beginIndex, this.NewVibFrq.Length - beginIndex, -2e+10);
                }
                else
                {
                    Array.Copy(this.NewVibFrq, beginIndex + length, this.NewVibFrq, beginIndex, this.NewVibFrq.Length - beginIndex - length);
                    Utility.ArrayFill(this.NewVibFrq, this.NewVibFrq.Length - length, length, -2e+10);
                }
            }

            if (this.NewAlpha != null && this.NewAlpha.Length > beginIndex)
            {
                if (this.NewAlpha.Length <= beginIndex + length)
                {
                    Utility.ArrayFill(this.NewAlpha, beginIndex, this.NewAlpha.Length - beginIndex, 0.0);
                }
                else
                {
                    Array.Copy(this.NewAlpha, beginIndex + length, this.NewAlpha, beginIndex, this.NewAlpha.Length - beginIndex - length);
                    Utility.ArrayFill(this.NewAlpha, this.NewAlpha.Length - length, length, 0.0);
                }
            }
        }

        /// <summary>
        /// クリップボードに入っているデータ種類を返します。
        /// </summary>
        internal static ScoreElementType GetClipElementType()
        {
            // Only the first clipboard element's type is checked, and None is returned for an
            // empty or null clipboard.
            if (ClipElementList != null && ClipElementList.Count > 0)
            {
                return ClipElementList[0].Type;
            }
            else
            {
                return ScoreElementType.None;
            }
        }

        /// <summary>
        /// clock発生の直前のテンポを返す
        /// </summary>
        internal static double GetTempo(int clock)
        {
            // Returns the tempo of the last entry whose clock is at or before clock, or
            // defaultTempo if there is none. For example, with 120 at 0 and 90 at 3840, clock 3839
            // gives 120 and clock 3840 gives 90.
            double tempo = defaultTempo;

            foreach (var t in TempoList)
            {
                if (t.Clock > clock)
                {
                    break;
                }

                tempo = t.Tempo;
            }
            return tempo;
        }

        /// <summary>
        /// clock発生の直前のテンポ要素を返す
        /// </summary>
        internal static ScoreTempo GetTempoElement(int clock)
        {
            // Same scan as GetTempo, but returns the entry itself, or null when clock is before
            // every tempo.
            ScoreTempo te = null;

            foreach (var t in TempoList)
            {
                if (t.Clock > clock)
                {
                    break;
                }

                te = t;
            }
            return te;
        }

        /// <summary>
        /// clock発生の直前の拍子要素を返す
        /// </summary>
        internal static ScoreBeat GetBeatElement(int clock)
        {
            // Returns the last beat entry at or before clock, or null when clock is before the
            // first one.
            ScoreBeat be = null;

            foreach (var beat in BeatList)
            {
                if (beat.Clock > clock)
                {
                    break;
                }

                be = beat;
            }
            return be;
        }

        /// <summary>
        /// 小節と拍に変換
        /// </summary>
        internal static void GetLocation(int clock, out int retMeasure, out int retBeat, out int retTick, out int retBeats, out int retBeatType)
        {
            // The scan walks runs of an unchanged time signature, and the first run starts at
            // clock 0 and measure 0. BeatList must hold at least one entry. Measures and beats are
            // counted from 0.
            int bi = 1;
            int pastClock = 0;
            int pastMeasure = 0;
            int endMeasure;

            int nextBeats = BeatList[0].Beats;
            int nextBeatType = BeatList[0].BeatType;
            int beats, beatType;
            int beatClock, tick;
            int measureClock = 0;

            while (true)
            {
                beats = nextBeats;
                beatType = nextBeatType;

                endMeasure = int.MaxValue;
                // Clocks per beat: a quarter-note beat type of 4 gives 960, and an eighth gives
                // 480.
                tick = 3840 / beatType;
                beatClock = tick * beats;
                // Entries that repeat the current signature are skipped. The run ends only at the
                // next entry that changes beats or beat type.
                while (bi < BeatList.Count)
                {
                    ScoreBeat beat = BeatList[bi++];

                    if (beats != beat.Beats || beatType != beat.BeatType)
                    {
                        // The number of whole measures from the run start to the change, added to
                        // the run's first measure. Example: 4/4 at 0 and 3/4 at 7680 gives 7680 /
                        // 3840 + 0 = 2.
                        endMeasure = ((beat.Clock - pastClock) / beatClock) + pastMeasure;
                        pastClock = beat.Clock;
                        nextBeats = beat.Beats;
                        nextBeatType = beat.BeatType;
                        break;
                    }
                }

                // The last run keeps endMeasure at int.MaxValue, so the outer loop keeps stepping
                // measures until clock is inside one. Continuing the example, clock 9000 passes
                // measures 0 and 1 and reaches measure 2 in 3/4 starting at 7680. That gives beat
                // 1320 / 960 = 1 and tick 360.
                while (pastMeasure < endMeasure)
                {
                    if (clock < measureClock + beatClock)
                    {
                        retMeasure = pastMeasure;
                        retBeat = (clock - measureClock) / tick;
                        retTick = (clock - measureClock) % tick;
                        retBeats = beats;
                        retBeatType = beatType;
                        return;
                    }

                    measureClock += beatClock;
                    pastMeasure++;
                }
            }
        }

        /// <summary>
        /// 小節と拍からclockを取得
        /// </summary>
        internal static int GetClock(int measure, int beat, int tick)
        {
            // Reverse of GetLocation, using the same runs of unchanged time signature starting
            // from clock 0. BeatList must hold at least one entry.
            int pastClock = 0;
            int pastMeasure = 0;
            int endMeasure;

            int beats = BeatList[0].Beats;
            int beatType = BeatList[0].BeatType;
            int timeResoluthion = 3840 / beatType;
            int bi = 1;
            int retClock = 0;

            while (true)
            {
                endMeasure = int.MaxValue;
                // beatClock is taken from the current run's values before the inner loop
                // overwrites beats and beatType with the next run's.
                int beatClock = timeResoluthion * beats;
                // Kept because the inner loop may switch timeResoluthion to the next signature's
                // beat length before this run is used below.
                int runResolution = timeResoluthion;
                while (bi < BeatList.Count)
                {
                    ScoreBeat be = BeatList[bi++];

                    if (beats != be.Beats || beatType != be.BeatType)
                    {
                        endMeasure = ((be.Clock - pastClock) / beatClock) + pastMeasure;
                        pastClock = be.Clock;
                        beats = be.Beats;
                        beatType = be.BeatType;
                        timeResoluthion = 3840 / beatType;
                        break;
                    }
                }

                // Bar endMeasure is the first bar of the next signature, so it is left to the next
                // run; the last run has endMeasure int.MaxValue, so the loop always ends there.
                if (endMeasure > measure)
                {
                    // Example with 4/4 at 0 and 3/4 at 7680: measure 2, beat 1, tick 360 first
                    // adds 3840 * 2 = 7680 in the else branch. The next run then adds 0 + 1 * 960
                    // + 360, giving 9000.
                    retClock += beatClock * (measure - pastMeasure) + beat * runResolution + tick;
                    return retClock;
                }
                else
                {
                    retClock += beatClock * (endMeasure - pastMeasure);
                    pastMeasure = endMeasure;
                }
            }
        }

        /// <summary>
        /// 時刻(ミリ秒)からclockを取得
        /// </summary>
        internal static int GetClock(double msec)
        {
            // Walks runs of unchanged tempo, with the first run starting at clock 0 using
            // TempoList[0]'s tempo whatever that entry's clock is. A run takes (clocks * 60000) /
            // tempo / 960 milliseconds, with 960 clocks per quarter-note beat.
            int ti = 0;
            double pastMsec = 0.0;
            double pastClock = 0.0;
            double endClock;
            double tempo = TempoList.Count > 0 ? TempoList[0].Tempo : defaultTempo;
            while (true)
            {
                double tempo2 = tempo;
                // The last run, once TempoList is used up, is bounded at 982056960 clocks.
                endClock = 982056960;
                while (ti < TempoList.Count)
                {
                    ScoreTempo te = TempoList[ti++];

                    // Entries that repeat the current tempo are skipped, so a run ends only where
                    // the tempo value changes.
                    if (tempo2 != te.Tempo)
                    {
                        endClock = te.Clock;
                        tempo = te.Tempo;
                        break;
                    }
                }

                double deltaMsec = ((endClock - pastClock) * 60000) / tempo2 / 960;
                if (pastMsec + deltaMsec >= msec)
                {
                    // Inverse of the run duration formula. For example, tempo 120 and 500 ms give
                    // 120 * 960 * 500 / 60000 = 960 clocks. Halves round away from zero.
                    return (int)Math.Round(pastClock + ((tempo2 * 960 * (msec - pastMsec)) / 60000), MidpointRounding.AwayFromZero);
                }
                else
                {
                    pastMsec += deltaMsec;
                    pastClock = endClock;
                }
            }
        }

        /// <summary>
        /// 時刻配列からclock配列を取得
        /// </summary>
        internal static List<int> GetClock(double[] msec)
        {
            // 時刻からclock配列を算出、TempoListだけを使用
            List<int> retClock = new List<int>();
            // msec[0] is read before any length check, so the array must be non-empty. The times
            // must be ascending, because each is matched in one forward pass over the tempo runs.
            int mi = 0;
            int ti = 0;
            double pastMsec = 0.0;
            double pastClock = 0.0;
            double endClock;
            double tempo = TempoList.Count > 0 ? TempoList[0].Tempo : defaultTempo;
            while (true)
            {
                double tempo2 = tempo;
                endClock = 982056960;
                while (ti < TempoList.Count)
                {
                    ScoreTempo te = TempoList[ti++];

                    if (tempo2 != te.Tempo)
                    {
                        endClock = te.Clock;
                        tempo = te.Tempo;
                        break;
                    }
                }

                double deltaMsec = ((endClock - pastClock) * 60000) / tempo2 / 960;
                // Several times may fall inside one tempo run, so they are converted here before
                // moving to the next run.
                while (pastMsec + deltaMsec >= msec[mi])
                {
                    retClock.Add((int)Math.Round(pastClock + ((tempo2 * 960 * (msec[mi] - pastMsec)) / 60000), MidpointRounding.AwayFromZero));
                    if (++mi >= msec.Length)
                    {
                        return retClock;
                    }
                }

                pastMsec += deltaMsec;
                pastClock = endClock;
            }
        }

        /// <summary>
        /// clockからの時間を取得
        /// </summary>
        internal static double GetTime(int clock)
        {
            // pastClock and endClock are long so that (clock - pastClock) * 60000 is computed in
            // 64 bits. For example, 50000 * 60000 would not fit in an int. The first run uses
            // TempoList[0]'s tempo from clock 0.
            int ti = 0;
            double pastMsec = 0.0;
            long pastClock = 0;
            long endClock;
            double tempo = TempoList.Count > 0 ? TempoList[0].Tempo : defaultTempo;
            while (true)
            {
                double tempo2 = tempo;
                endClock = 982056960;
                while (ti < TempoList.Count)
                {
                    ScoreTempo se = TempoList[ti++];

                    if (tempo2 != se.Tempo)
                    {
                        endClock = se.Clock;
                        tempo = se.Tempo;
                        break;
                    }
                }

                // A clock exactly on a tempo change is timed with the earlier tempo, which gives
                // the same result as the later one at that point. For example, clock 960 at tempo
                // 120 gives 960 * 60000 / 120 / 960 = 500 ms.
                if (endClock >= clock)
                {
                    return pastMsec + ((clock - pastClock) * 60000) / tempo2 / 960;
                }
                else
                {
                    pastMsec += ((endClock - pastClock) * 60000) / tempo2 / 960;
                    pastClock = endClock;
                }
            }
        }

        /// <summary>
        /// clock[]からの時間を取得
        /// </summary>
        internal static List<double> GetTime(int[] clock)
        {
            // clock配列から時刻を算出、TempoListだけを使用
            List<double> retTimestamp = new List<double>();
            // clock[0] is read before any length check, so the array must be non-empty. The clocks
            // must be ascending for the single forward pass.
            int cii = 0;
            int ti = 0;
            double pastMsec = 0.0;
            long pastClock = 0;
            long endClock;
            double tempo = TempoList.Count > 0 ? TempoList[0].Tempo : defaultTempo;
            while (true)
            {
                double tempo2 = tempo;
                endClock = 982056960;
                while (ti < TempoList.Count)
                {
                    ScoreTempo t = TempoList[ti++];
                    if (tempo2 != t.Tempo)
                    {
                        endClock = t.Clock;
                        tempo = t.Tempo;
                        break;
                    }
                }

                // Several clocks may fall inside one tempo run, so they are all converted before
                // moving to the next run.
                while (endClock >= clock[cii])
                {
                    retTimestamp.Add(pastMsec + ((clock[cii] - pastClock) * 60000) / tempo2 / 960);
                    if (++cii >= clock.Length)
                    {
                        return retTimestamp;
                    }
                }

                pastMsec += ((endClock - pastClock) * 60000) / tempo2 / 960;
                pastClock = endClock;
            }
        }

        /// <summary>
        /// MIDIトラックからスコアを取得
        /// </summary>
        internal void LoadFromMidi(MidiTrack midiTrack)
        {
            // The track's own element objects are kept and modified in place; only the list
            // holding them is new.
            List<ScoreElement> tmpElementList = new List<ScoreElement>();

            foreach (ScoreElement item in midiTrack.ScoreElements)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    ScoreNote note = (ScoreNote)item;
                    // Note octaves are lowered by one. A note whose result falls outside 0..8 is
                    // dropped, so an octave of 0 (giving -1) or 10 is not loaded, while 5 becomes
                    // 4.
                    int octave = (int)note.PitchOctave - 1;
                    if (octave < 0 || octave > 8)
                    {
                        continue;
                    }
                    else
                    {
                        note.PitchOctave = (uint)octave;
                    }
                }

                tmpElementList.Add(item);
            }

            // ElementList is replaced, not merged, and is sorted so the key-tracking pass below
            // sees keys and notes in clock order.
            ElementList = tmpElementList;
            ElementList.Sort();

            // ドレミ補完処理
            int fifths = 0;
            // fifths and mode follow the latest key seen in the sorted list, so notes before any
            // key use 0 and 0.
            int mode = 0;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    ScoreKey scoreKey = (ScoreKey)item;
                    fifths = scoreKey.Fifths;
                    mode = scoreKey.Mode;
                    continue;
                }
                else if (item.Type == ScoreElementType.Note)
                {
                    ScoreNote note = (ScoreNote)item;
                    // Only notes with no lyric are filled. They take DefaultLyric, or a lyric
                    // derived from pitch and key when DefaultLyric is empty; only the derived
                    // lyric sets DoReMi.
                    if (note.Lyric == null || note.Lyric.Length == 0)
                    {
                        note.Lyric = DefaultLyric;
                        if (string.IsNullOrEmpty(DefaultLyric))
                        {
                            note.Lyric = GetDefaultLyric(note.PitchStep, fifths, mode);
                            note.DoReMi = true;
                        }
                    }
                }
            }

            // キー・強弱情報の最適化
            List<ScoreElement> mergeList = new List<ScoreElement>();
            // Both cleanups receive the same initially empty list.
            CleanKeyOverlap(mergeList);           // 重複したキー情報の修正
            CleanDynamicsOverlap(mergeList);      // 重複したダイナミックス情報の修正

            // Runs after the lyrics are filled and the key and dynamics are cleaned, in this
            // order.
            CheckLyric2(null);      // 歌詞のエラーチェック
            GetPhonemeSequence();   // 音素列取得
            SetKeyMeasureFromClock(); //キーの小節位置取得
        }
    }
}
