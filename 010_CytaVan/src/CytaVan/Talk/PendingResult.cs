/*
 * Holds a list of doubles together with a ManualResetEvent, keeping both in fields that callers
 * can read and replace through properties.
 */
using System.Collections.Generic;
using System.Threading;

namespace CytaVan.Talk
{
    sealed class PendingResult
    {
        private List<double> result;
        private ManualResetEvent signal;

        /// <summary>
        /// Stores both references as passed, without null checks.
        /// </summary>
        public PendingResult(List<double> result, ManualResetEvent signal)
        {
            this.result = result;
            this.signal = signal;
        }

        public List<double> Result { get { return result; } set { result = value; } }

        public ManualResetEvent Signal { get { return signal; } set { signal = value; } }
    }
}
