/*
 * Drives the singer engine for two jobs: synthesizing a short one-note audition at a given pitch
 * and clock, and generating analysis parameters for the whole score. Both wait out any busy state,
 * clear the singer's score and write fresh score data to it. Each then starts an engine call with
 * callback delegates held by GCHandles, and sets isBusy and BusyMode to record which job is
 * running. CheckParameterWrote is a helper that tests whether an array holds any value other than
 * a given one.
 */
using CytaVan.ToolBarControl;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        /// <summary>
        /// Returns false without doing anything when there is no singer, playback is running, or
        /// the pitch is too high; on success it leaves the score busy in mode 2 and returns true.
        /// </summary>
        internal bool GetAuditionSequence(int pitch, int clock, Action<double[]> synthesizedCallback, Action<bool> endCallback)
        {
            if (singer != null && !isPlay)
            {
                int octave = pitch + 4;
                // Example: pitch 60 gives octave 64 and 64 / 12 = 5, so octave2 = 3, and PitchStep
                // below becomes 11 - 4 = 7; octave2 turns negative from pitch 104 up, which skips
                // the audition.
                int octave2 = 8 - (octave / 12);
                if (octave2 >= 0)
                {
                    //ビジー状態のときは指定の時間だけ待機する
                    BusyWait();

                    //楽譜情報をクリアする
                    singer.ClearScore();

                    //楽譜情報に指定レベルを設定する
                    singer.SetAlpha(CS7EngineAlpha);

                    System.Runtime.InteropServices.GCHandle.Alloc(this.sequenceSynthesizedCallback);
                    System.Runtime.InteropServices.GCHandle.Alloc(this.sequenceEndCallback);

                    // The caller's callbacks are kept in fields; Synthesize receives the sequence
                    // callback field delegates, not these.
                    sequenceSynthesizedCallback2 = synthesizedCallback;
                    sequenceEndCallback2 = endCallback;

                    //テンポ情報
                    oneTempo.Tempo = GetTempo(clock);
                    oneTempo.ToScore(singer);

                    // Only the beat values at this clock are used; the other location outputs are
                    // discarded.
                    GetLocation(clock, out _, out _, out _, out int Beats, out int BeatType);//小節頭テンポからサンプル中の拍子を取得する

                    //拍子情報
                    oneBeat.Beats = Beats;
                    oneBeat.BeatType = BeatType;
                    oneBeat.ToScore(singer);

                    int Fifths = 0;
                    int Mode = 0;
                    var DefaultKey = GetKey(clock);
                    if (DefaultKey != null)
                    {
                        //Cメジャー（0,0）
                        Fifths = DefaultKey.Fifths;
                        Mode = DefaultKey.Mode;
                    }

                    //音符情報
                    oneNote.PitchOctave = (uint)octave2;
                    oneNote.PitchStep = 11 - (octave % 12);
                    // Example in 4/4: Clock = 3840 / 4 * 4 = 3840 ticks and Duration = 960, one
                    // beat; integer division truncates for beat types that do not divide 3840.
                    oneNote.Clock = 3840 / BeatType * Beats;
                    oneNote.Duration = (uint)(3840 / BeatType);
                    oneNote.Lyric = DefaultLyric;
                    if (string.IsNullOrEmpty(DefaultLyric))
                    {
                        oneNote.Lyric = GetDefaultLyric(oneNote.PitchStep, Fifths, Mode);
                    }
                    oneNote.ToScore(singer);
                    // Clock minus half the note, converted at 960 ticks per quarter: at tempo 120
                    // in 4/4, (3840 - 480) * 60000 / 120 / 960 / 1000 = 1.75.
                    double Length = (oneNote.Clock - (long)(oneNote.Duration / 2)) * 60000.0 / oneTempo.Tempo / 960.0 / 1000.0;
                    if (singer.Synthesize(Length, 0.0, this.sequenceSynthesizedCallback, this.sequenceEndCallback, false))
                    {
                        isBusy = true;
                        BusyMode = 2;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only when data is non-null and some element differs from value; the loop skips the
        /// leading run of equal elements. Null or empty gives false, and [0, 0, 1] with value 0
        /// stops at index 2 and gives true.
        /// </summary>
        internal static bool CheckParameterWrote(double[] data, double value)
        {
            int index = 0;
            if (data != null)
            {
                for (; index < data.Length && data[index] == value; index++) ;
            }
            return data != null && index < data.Length;
        }

        internal bool GetParameter()
        {
            if (singer != null)
            {
                //ビジー状態のときは指定の時間だけ待機する
                BusyWait();

                // isBusy is set before the engine calls and cleared in finally whatever the
                // outcome.
                isBusy = true;

                BusyMode = 1;

                //楽譜情報をクリアする
                singer.ClearScore();

                //楽譜情報を出力する
                ToScore(false);

                //コールバック（delegate）をGCに渡して、アドレスを取得する
                GCHandle getParameterHandle = GCHandle.Alloc(getParameterCallback);
                GCHandle getTimingParameterHandle = GCHandle.Alloc(getTimingParameterCallback);
                try
                {
                    //タイミング補正のプラグインだったとき
                    if (singer.GenerateTimingParameter(getTimingParameterCallback))
                    {
                        NewTiming2 = null;
                        if (NewTiming != null && BaseTiming != null)
                        {
                            // Entries equal to -2e+010 take the BaseTiming value; if BaseTiming is
                            // shorter, the rest stay 0, and if either array is null, null is
                            // passed to GenerateParameter.
                            NewTiming2 = new double[NewTiming.Length];
                            for (int index2 = 0; index2 < NewTiming.Length && index2 < BaseTiming.Length; index2++)
                            {
                                NewTiming2[index2] = NewTiming[index2] == -2e+010 ? BaseTiming[index2] : NewTiming[index2];
                            }
                        }
                        if (singer.GenerateParameter(getParameterCallback, NewTiming2))
                        {
                            AnalyzedFlag = AnalyzeFlags.Timing | AnalyzeFlags.C0 | AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | AnalyzeFlags.Alpha;
                            return true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                finally
                {
                    // Runs after both engine calls return, whether they succeed, fail or throw.
                    getParameterHandle.Free();
                    getTimingParameterHandle.Free();
                    isBusy = false;
                }
            }
            // Reached when singer is null, either generation call fails, or an exception was
            // traced, so no analysis is marked as done.
            AnalyzedFlag = AnalyzeFlags.None;
            return false;
        }
    }
}
