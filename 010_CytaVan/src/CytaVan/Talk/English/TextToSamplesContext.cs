/*
 * Collects the Double samples a Vocalizer delivers through its callback and lets a caller block
 * until synthesis finishes. Vocalizer.TextToSamples passes an instance as the callback tag, calls
 * Wait, then copies the result out with GetSamples.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using CytaVan.Talk.Primitives;

namespace CytaVan.Talk.English
{
    internal sealed partial class TextToSamplesContext
    {
        private List<Double> samples_;
        /// <summary>
        /// Starts unsignaled; once set it stays set, so any later Wait returns at once.
        /// </summary>
        private ManualResetEvent eventObject_;

        public TextToSamplesContext()
        {
            samples_ = new List<Double>();
            eventObject_ = new ManualResetEvent(false);
        }

        /// <summary>
        /// Blocks with no timeout until a Completed or ErrorOccurred callback arrives; after an
        /// error, GetSamples returns whatever was appended before it.
        /// </summary>
        public void Wait()
        {
            eventObject_.WaitOne();
        }

        public Double[] GetSamples()
        {
            return samples_.ToArray();
        }

        /// <summary>
        /// Completed or ErrorOccurred events release Wait; Synthesized events append that buffer's Double
        /// samples; every other subject is ignored.
        /// </summary>
        private static void InnerCallback(VocalizerCallbackSubject subject, Object tag, Object appendix)
        {
            // The tag must be a TextToSamplesContext and, for Synthesized, the appendix an
            // IEnumerable<Double>; otherwise the casts throw InvalidCastException.
            TextToSamplesContext context1 = (TextToSamplesContext)tag;
            switch (subject)
            {
                case VocalizerCallbackSubject.Completed:
                case VocalizerCallbackSubject.ErrorOccurred:
                {
                    context1.eventObject_.Set();
                    break;
                }
                default:
                {
                    if (subject != VocalizerCallbackSubject.Synthesized)
                    {
                        return;
                    }
                    context1.samples_.AddRange((IEnumerable<Double>)appendix);
                    break;
                }
            }
        }
    }
}
