/*
 * Runs the singer's generation steps on the current score. Each method calls BusyWait, sets
 * isBusy, clears the singer's score and reloads it with ToScore(false), then calls one Generate
 * method with a stored callback delegate. A GCHandle keeps each callback delegate from being
 * collected while the call runs. The finally block frees the handle and clears isBusy in every
 * case. Exceptions are written to Trace and give a false result, as does a null singer.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Threading;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        #region GetParameter関連
        /// <summary>
        /// Returns true only when GeneratePhonemeSequence reports success; its results arrive
        /// through getPhonemeSequenceCallback.
        /// </summary>
        internal bool GetPhonemeSequence()
        {
            if (singer != null)
            {
                BusyWait();
                isBusy = true;
                BusyMode = 1;
                // ClearScore runs before ToScore(false), so the request is built from a fresh load
                // of the score.
                singer.ClearScore();
                ToScore(false);
                GCHandle phonemeSequence = GCHandle.Alloc(getPhonemeSequenceCallback);
                try
                {
                    if (singer.GeneratePhonemeSequence(getPhonemeSequenceCallback))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                finally
                {
                    phonemeSequence.Free();
                    isBusy = false;
                }
            }
            return false;
        }
        /// <summary>
        /// Same flow as GetPhonemeSequence, but requests timing data through
        /// getTimingParameterCallback.
        /// </summary>
        internal bool GetTimingParameter()
        {
            if (singer != null)
            {
                BusyWait();
                isBusy = true;
                BusyMode = 1;
                singer.ClearScore();
                ToScore(false);
                GCHandle timingParameter = GCHandle.Alloc(getTimingParameterCallback);
                try
                {
                    if (singer.GenerateTimingParameter(getTimingParameterCallback))
                    {
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                finally
                {
                    timingParameter.Free();
                    isBusy = false;
                }
            }
            return false;
        }
        /// <summary>
        /// When timing is true, a timing pass through getBaseTimingParameterCallback runs first,
        /// and if it fails the method returns false without calling GenerateParameter.
        /// </summary>
        internal bool Get4Parameter(bool timing)
        {
            if (singer != null)
            {
                BusyWait();
                isBusy = true;
                BusyMode = 1;
                singer.ClearScore();
                ToScore(false);
                
                GCHandle parameter = GCHandle.Alloc(getParameterCallback);
                GCHandle baseTimingParameter = GCHandle.Alloc(getBaseTimingParameterCallback);
                try
                {
                    if (timing)
                    {
                        if (!singer.GenerateTimingParameter(getBaseTimingParameterCallback))
                        {
                            return false;
                        }
                    }
                    // NewTiming2 stays null unless both NewTiming and BaseTiming exist, and it is
                    // passed to GenerateParameter as it is.
                    NewTiming2 = null;
                    if (NewTiming != null && BaseTiming != null)
                    {
                        NewTiming2 = new double[NewTiming.Length];
                        for (int i = 0; i < NewTiming.Length && i < BaseTiming.Length; i++)
                        {
                            // Entries equal to -20000000000 take the BaseTiming value at the same
                            // index, so NewTiming {-20000000000, 1.5} with BaseTiming {0.7, 1.2}
                            // gives {0.7, 1.5}. If BaseTiming is shorter, the remaining entries
                            // stay 0.
                            NewTiming2[i] = NewTiming[i] == -20000000000 ? BaseTiming[i] : NewTiming[i];
                        }
                    }
                    if (singer.GenerateParameter(getParameterCallback, NewTiming2))
                    {
                        // Only a successful GenerateParameter sets all six analyzed flags at once.
                        AnalyzedFlag = ToolBarControl.AnalyzeFlags.Timing | ToolBarControl.AnalyzeFlags.C0 | ToolBarControl.AnalyzeFlags.LogF0 | ToolBarControl.AnalyzeFlags.VibAmp | ToolBarControl.AnalyzeFlags.VibFrq | ToolBarControl.AnalyzeFlags.Alpha;
                        return true;
                    }
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                }
                finally
                {
                    // Both handles are freed even on the early return after a failed timing pass.
                    parameter.Free();
                    baseTimingParameter.Free();
                    isBusy = false;
                }
            }
            return false;
        }
        #endregion
    }
}
