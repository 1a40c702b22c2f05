/*
 * Keeps a score's pitch data in step with the singer engine: it builds log F0 with vibrato through
 * a native callback, remaps edited curves and timings when the tempo list changes, and writes a
 * phoneme label file. Parameter curves are frame arrays of 5 ms each, and timing arrays hold five
 * seconds values per phoneme. The value -2e+10 marks an entry that was never edited, so the
 * matching Base value applies. NewTiming2 and NewVibAmp2 are staging arrays:
 * GetLogF0WithVibParameter fills them for the engine call, and the callback clears them.
 * TempoConvertParameter may end by calling GetLogF0WithVibParameter again, so regeneration follows
 * a timing change.
 */
using CytaVan.SongEditorControl.Utilities;
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;

using GetLogF0WithVibParameterCallbackPointer = System.IntPtr;
using LogF0WithVibLength = System.Int32;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        #region GetLogF0ParameterWithVibrato

        /// <summary>
        /// グリッド情報に対応する歌声データを取得します。
        /// </summary>
        /// <returns>取得に成功したか。</returns>
        internal bool GetLogF0WithVibParameter()
        {
            if (singer != null)
            {
                // Wait for any running job before claiming the busy flag, so two engine jobs never
                // overlap; the finally block always clears the flag.
                BusyWait();
                this.isBusy = true;
                this.BusyMode = 1;
                singer.ClearScore();
                this.ToScore(false); // Waveを生成する。

                // Pins the callback delegate so the garbage collector cannot reclaim it while the
                // engine may still call it; it is released in finally.
                GCHandle gch = GCHandle.Alloc(getLogF0WithVibParameterCallback);

                try
                {
                    this.NewVibAmp2 = this.NewVibAmp;
                    // When vibrato is off, the engine gets an amplitude array filled with -1e+10
                    // instead of the edited one.
                    if (!this.IsVibrato)
                    {
                        // With no edited amplitudes, the frame count comes from the score length:
                        // a GetTime result of 1001 gives ceil(200.2) = 201 frames.
                        int length = (this.NewVibAmp is null) ?
                            (int)Math.Ceiling(GetTime(this.TotalLength) / 5.0) :
                            this.NewVibAmp.Length;
                        this.NewVibAmp2 = new double[length];
                        Utility.ArrayFill(this.NewVibAmp2, -1e+10);
                    }

                    this.NewTiming2 = null;
                    // Timing is merged only when both arrays exist; otherwise null goes to the
                    // engine.
                    if (this.NewTiming != null && this.BaseTiming != null)
                    {
                        // Scoreに記入されていない Timing は Base から取得する。
                        this.NewTiming2 = new double[this.NewTiming.Length];
                        for (int i = 0; i < this.NewTiming.Length; i++)
                        {
                            // Entries beyond the end of BaseTiming stay 0.0.
                            if (i >= this.BaseTiming.Length) break; // 範囲超過

                            // Unedited entries (-2e+10) take the Base value, e.g. New {-2e+10,
                            // 0.4} over Base {0.1, 0.3} gives {0.1, 0.4}.
                            this.NewTiming2[i] = this.NewTiming[i] == -2e+10 ?
                                this.BaseTiming[i] : this.NewTiming[i];
                        }
                    }

                    if (singer.GenerateLogF0WithVibParameter(getLogF0WithVibParameterCallback, this.NewTiming2,
                        this.NewC0, this.NewLogF0, this.NewVibAmp2, this.NewVibFrq))
                    {
                        // The flag is set only when the engine reports success; an exception or a
                        // false result returns false.
                        this.AnalyzedFlag |= ToolBarControl.AnalyzeFlags.LogF0WithVib;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                finally
                {
                    gch.Free();
                    // 解放
                    this.isBusy = false;
                }
            }
            return false;
        }

        #region RSから非同期で通知されるコールバック関数

        /// <summary>
        /// Runs when the engine delivers its result: it copies the native buffer of the given
        /// length into LogF0WithVib, then drops the staging arrays.
        /// </summary>
        private void GetLogF0WithVibParameterCallback(GetLogF0WithVibParameterCallbackPointer LogF0WithVibValue, LogF0WithVibLength LogF0WithVibLength)
        {
            this.LogF0WithVib = new double[LogF0WithVibLength];
            Marshal.Copy(LogF0WithVibValue, LogF0WithVib, 0, LogF0WithVibLength);

            this.NewTiming2 = this.NewVibAmp2 = null; // 解放
        }

        #endregion

        #endregion

        #region テンポ変更

        /// <summary>
        /// テンポリストが変更されたかを判定します。
        /// </summary>
        internal bool CheckTempoEdited(ScoreTempo[] oldTempoArray)
        {
            // A different entry count counts as an edit without comparing the entries.
            if (TempoList.Count != oldTempoArray.Length) return true;

            for (int i = 0; i < TempoList.Count; i++)
            {
                // Entries are compared by position, so the same tempos in a different order also
                // count as an edit.
                if (TempoList[i].Clock != oldTempoArray[i].Clock || TempoList[i].Tempo != oldTempoArray[i].Tempo)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// テンポ変化に対して変化させなければいけないパラメータが変化した時の
        /// 新ピッチ生成(RS処理)。
        /// </summary>
        /// <param name="oldTempoArray">テンポ変更前の「テンポリスト」。</param>
        internal void TempoConvertParameter(ScoreTempo[] oldTempoArray)
        {
            try
            {
                // Nothing is remapped unless at least one curve or the timing has been written by
                // the user.
                if (this.IsWroteNewTiming || this.IsWroteNewLogF0 || this.IsWroteNewC0 ||
                    this.IsWroteNewVibAmp || this.IsWroteNewVibFrq || this.IsWroteNewAlpha)
                {
                    GetDefaultParameter();

                    // Total length in ms, from 5 ms frames; the loop stops once either time base
                    // passes it.
                    double Length = this.BaseC0.Length * 5.0;

                    double[] NewC0_t = new double[this.BaseC0.Length];
                    // The results start as all unedited (-2e+10), so frames that no segment
                    // reaches fall back to Base values.
                    Utility.ArrayFill(NewC0_t, 0, NewC0_t.Length, -2e+10);

                    double[] NewLogF0_t = new double[this.BaseLogF0.Length];
                    Utility.ArrayFill(NewLogF0_t, 0, NewLogF0_t.Length, -2e+10);

                    double[] NewVibAmp_t = new double[this.BaseVibAmp.Length];
                    Utility.ArrayFill(NewVibAmp_t, 0, NewVibAmp_t.Length, -2e+10);

                    double[] NewVibFrq_t = new double[this.BaseVibFrq.Length];
                    Utility.ArrayFill(NewVibFrq_t, 0, NewVibFrq_t.Length, -2e+10);

                    // Alpha is sized from BaseVibFrq and starts at 0.0, not at the unedited
                    // marker.
                    double[] NewAlpha_t = new double[this.BaseVibFrq.Length];
                    Utility.ArrayFill(NewAlpha_t, 0, NewAlpha_t.Length, 0.0);
                    #region declaration

                    int TimingIndex = 0;
                    int OldIndex = 0;
                    int NewIndex = 0;

                    double OldT = 0, NewT = 0;
                    double OldInv = 0, OldInv2 = 0;
                    double NewInv = 0, NewInv2 = 0;
                    long OldPreClock = 0, NewPreClock = 0;
                    long OldNextClock = 0, NewNextClock = 0;
                    long NowClock = 0;
                    #endregion

                    // An empty tempo list falls back to defaultTempo.
                    double OldTempo = oldTempoArray.Length != 0 ? oldTempoArray[0].Tempo : defaultTempo;
                    double OldNextTempo = OldTempo;

                    double NewTempo = TempoList.Count > 0 ? TempoList[0].Tempo : defaultTempo;
                    double NewNextTempo = NewTempo;

                    do
                    {
                        // 変更前のテンポリストから次の変化点を探す。
                        if (OldNextClock <= NowClock)
                        {
                            // 982056960 acts as a clock no tempo change reaches, so the segment
                            // runs to the end when no further change exists. The scan skips
                            // entries whose tempo equals the current one, so a repeated tempo is
                            // not a change point.
                            OldNextClock = 982056960L;
                            OldTempo = OldNextTempo;
                            while (OldIndex < oldTempoArray.Length)
                            {
                                ScoreTempo tempi = oldTempoArray[OldIndex++];
                                // テンポの変わり目に到達したか
                                if (OldTempo != tempi.Tempo)
                                {
                                    OldNextClock = tempi.Clock;
                                    OldNextTempo = tempi.Tempo;
                                    break;
                                }
                            }
                        }

                        // 変更後のテンポリストから次の変化点を探す。
                        if (NewNextClock <= NowClock)
                        {
                            NewNextClock = 982056960L;
                            NewTempo = NewNextTempo;
                            while (NewIndex < TempoList.Count)
                            {
                                ScoreTempo tempi = TempoList[NewIndex++];
                                // テンポの変わり目に到達したか
                                if (NewTempo != tempi.Tempo)
                                {
                                    NewNextClock = tempi.Clock;
                                    NewNextTempo = tempi.Tempo;
                                    break;
                                }
                            }
                        }

                        OldInv = OldT;
                        NewInv = NewT;
                        double PreNewSec = NewInv2;
                        double PreOldSec = OldInv2;

                        // Each step covers the span up to whichever list changes tempo first, so
                        // both tempos stay constant within it.
                        NowClock = OldNextClock < NewNextClock ? OldNextClock : NewNextClock;
                        // Clock から Time(ms) を計算。
                        // OldT / NewT: 「これまでに加算した総時間」
                        OldT += (NowClock - OldPreClock) * 60.0 * 1000.0 / OldTempo / 960.0;
                        NewT += (NowClock - NewPreClock) * 60.0 * 1000.0 / NewTempo / 960.0;

                        NewInv2 = NewT / 1000.0;
                        OldInv2 = OldT / 1000.0;

                        // OldInv and NewInv are the segment start times in ms, so dividing by 5
                        // gives the first frame in each time base.
                        if (this.NewC0 != null)
                            TempoConvertParameterSub(OldTempo, NewTempo, (int)(OldInv / 5), (int)(NewInv / 5),
                                (int)(NewT / 5), this.NewC0, NewC0_t);

                        if (this.NewLogF0 != null)
                            TempoConvertParameterSub(OldTempo, NewTempo, (int)(OldInv / 5), (int)(NewInv / 5),
                                (int)(NewT / 5), this.NewLogF0, NewLogF0_t);

                        if (this.NewVibAmp != null)
                            TempoConvertParameterSub(OldTempo, NewTempo, (int)(OldInv / 5), (int)(NewInv / 5),
                                (int)(NewT / 5), this.NewVibAmp, NewVibAmp_t);

                        if (this.NewVibFrq != null)
                            TempoConvertParameterSub(OldTempo, NewTempo, (int)(OldInv / 5), (int)(NewInv / 5),
                                (int)(NewT / 5), this.NewVibFrq, NewVibFrq_t);

                        if (this.NewAlpha != null)
                            TempoConvertParameterSub(OldTempo, NewTempo, (int)(OldInv / 5), (int)(NewInv / 5),
                                (int)(NewT / 5), this.NewAlpha, NewAlpha_t);

                        if (this.NewTiming != null)
                        {
                            // Only timings before the end of this old segment are moved.
                            // TimingIndex carries over, so each entry is converted once.
                            while (TimingIndex < this.NewTiming.Length && this.NewTiming[TimingIndex] < OldInv2)
                            {
                                if (this.NewTiming[TimingIndex] != -2e+10)
                                {
                                    // A timing keeps its offset into the segment, scaled by
                                    // OldTempo / NewTempo: at 120 to 60 BPM, 0.2 s after the start
                                    // becomes 0.4 s after the new start.
                                    this.NewTiming[TimingIndex] = PreNewSec +
                                        (this.NewTiming[TimingIndex] - PreOldSec) * OldTempo / NewTempo;
                                }
                                TimingIndex++;
                            }
                        }

                        OldPreClock = NowClock;
                        NewPreClock = NowClock;
                    } while (OldInv < Length && NewInv < Length);

                    // Only curves that existed are replaced; null curves stay null.
                    if (this.NewC0 != null)
                        this.NewC0 = NewC0_t;
                    if (this.NewLogF0 != null)
                        this.NewLogF0 = NewLogF0_t;
                    if (this.NewVibAmp != null)
                        this.NewVibAmp = NewVibAmp_t;
                    if (this.NewVibFrq != null)
                        this.NewVibFrq = NewVibFrq_t;
                    if (this.NewAlpha != null)
                        this.NewAlpha = NewAlpha_t;
                    if (this.NewTiming != null)
                    {
                        int fixedStart = 0, fixedLen = 0;
                        // The timing array is normalized after remapping; the out values are not
                        // used here.
                        TimingNormalize(ref fixedStart, ref fixedLen);
                    }


                    // Only a timing change triggers refreshing the parameters and generating log
                    // F0 again.
                    if (this.IsWroteNewTiming)
                    {
                        if (GetParameter())
                            this.GetLogF0WithVibParameter();
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
        /// <summary>
        /// Fills new frames from PreBIndex up to PreBNextIndex by stepping through the old frames
        /// at the tempo ratio: with old 120 and new 60 BPM, frame i reads old frame PreAIndex +
        /// i/2, so each old frame appears twice.
        /// </summary>
        private void TempoConvertParameterSub(double PreATempo, double PreBTempo,
            int PreAIndex, int PreBIndex, int PreBNextIndex,
            double[] oldData, double[] newData)
        {
            int j = PreBIndex, i = 0;
            while (j < PreBNextIndex && j < newData.Length)
            {
                int index = PreAIndex + (int)((i * PreBTempo) / PreATempo);
                // 曲末で New > Old テンポ変更時に範囲超過障害発生の恐れあり。
                if (index < oldData.Length)
                {
                    newData[j] = oldData[index];
                }
                j++; i++;
            }
        }

        /// <summary>
        /// Writes one line per phoneme as start, end and name, overwriting the file; it returns
        /// true unless an exception is thrown.
        /// </summary>
        internal bool SaveSongLab(string fileName)
        {
            using (StreamWriter fw = new StreamWriter(fileName, false))
            {
                for (int i = 0; i < this.PhonemeSequence.Length; i++)
                {
                    string phoneme = this.PhonemeSequence[i];
                    // Blank phonemes are written as pau.
                    if (string.IsNullOrWhiteSpace(phoneme)) phoneme = "pau";

                    double start = 0.0;
                    if (i > 0)
                    {
                        // Each phoneme owns five timing entries, so the last entry of the previous
                        // phoneme (index 4 for i = 1) is this phoneme's start; the first phoneme
                        // starts at 0.
                        int timingPtr = i * 5 - 1;
                        start = this.NewTiming == null || this.NewTiming[timingPtr] == -2e+10 ?
                            this.BaseTiming[timingPtr] : this.NewTiming[timingPtr];
                    }

                    int timingPtr2 = (i + 1) * 5 - 1;
                    double end = this.NewTiming == null || this.NewTiming[timingPtr2] == -2e+10 ?
                        this.BaseTiming[timingPtr2] : this.NewTiming[timingPtr2];

                    // Seconds are scaled by 10^7 into 100-nanosecond units: 0.25 s is written as
                    // 2500000.
                    fw.WriteLine((start * 1000.0 * 10000.0).ToString() + " " + (end * 1000.0 * 10000.0).ToString() + " " + phoneme);
                }
            }
            return true;
        }

        #endregion
    }
}
