/*
 * Runs a singer's synthesis over a time range and hands the audio back through caller-supplied
 * callbacks. GetSequence waits until the score is not busy, rebuilds the singer's score and
 * prepares the timing and vibrato arrays. It stores the caller's delegates in fields, starts
 * synthesis and marks the score busy. The native side then calls SequenceSynthesizedCallback with
 * sample blocks, and SequenceEndCallback clears the busy flag.
 */
using CytaVan.SongEditorControl.Utilities;
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        /// <summary>
        /// Returns true only when a singer exists and its Stop call reports success.
        /// </summary>
        internal bool SynthesizeStop()
        {
            if (singer != null && singer.Stop())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The millisecond bounds are passed to Synthesize as seconds (1500 becomes 1.5). Returns
        /// false when there is no singer or Synthesize refuses.
        /// </summary>
        internal bool GetSequence(double beginMilliseconds, double endMilliseconds, Action<double[]> synthesizedCallback, Action<bool> endCallback)
        {
            if (singer != null)
            {
                BusyWait();
                singer.ClearScore();
                ToScore(false);

                // The delegate fields passed to native code are held by GCHandles so they stay
                // reachable while synthesis runs.
                GCHandle synthesizedHandle = GCHandle.Alloc(sequenceSynthesizedCallback);
                GCHandle endHandle = GCHandle.Alloc(sequenceEndCallback);

                sequenceSynthesizedCallback2 = synthesizedCallback;
                sequenceEndCallback2 = endCallback;

                NewVibAmp2 = NewVibAmp;

                if (!this.IsVibrato)
                {
                    // With no stored array, the length comes from the total time in steps of 5;
                    // for example, a GetTime result of 1003 gives Ceiling(200.6) = 201.
                    int length = this.NewVibAmp != null ? this.NewVibAmp.Length : (int)Math.Ceiling(GetTime(this.TotalLength) / 5.0);
                    NewVibAmp2 = new double[length];
                    Utility.ArrayFill(NewVibAmp2, -1E+10);
                }
                NewTiming2 = null;
                if (this.NewTiming != null && this.BaseTiming != null)
                {
                    NewTiming2 = new double[NewTiming.Length];
                    IsWroteNewTiming = false;
                    for (int i = 0; i < NewTiming.Length && i < BaseTiming.Length; i++)
                    {
                        // An entry of -2E+10 is unset and falls back to BaseTiming. Indexes beyond
                        // BaseTiming's length stay 0.
                        if (NewTiming[i] == -2E+10)
                        {
                            NewTiming2[i] = BaseTiming[i];
                        }
                        else { NewTiming2[i] = NewTiming[i]; IsWroteNewTiming = true; }
                    }
                    // If every entry fell back, null is passed instead.
                    if (!IsWroteNewTiming)
                    { NewTiming2 = null; }
                }

                GetAbsoluteAlpha();

                if (singer.Synthesize(beginMilliseconds / 1000, endMilliseconds / 1000, sequenceSynthesizedCallback, sequenceEndCallback, false, NewTiming2, NewC0, NewLogF0, NewVibAmp2, NewVibFrq, NewAlpha2))
                {
                    this.isBusy = true;
                    BusyMode = 0;
                    return true;
                }
            }
            return false;
        }

        private void SequenceSynthesizedCallback(IntPtr value, int length)
        {
            lock (lockObj)
            {
                try
                {
                    var array = new double[length];
                    Marshal.Copy(value, array, 0, length);
                    if (sequenceSynthesizedCallback2 != null)
                    {
                        sequenceSynthesizedCallback2(array);
                    }
                    return;
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex);
                    // A failure ends the sequence, so the end callback still reports true.
                    SequenceEndCallback();
                }
            }
        }

        private void SequenceEndCallback()
        {
            this.isBusy = false;

            if (sequenceEndCallback2 != null)
            {
                sequenceEndCallback2(true);
            }
        }
    }
}
