using System;
using System.Threading;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    /// <summary>
    /// Made by the host for one utterance and reached by the client through a proxy. The host
    /// calls Break when playback ends.
    /// </summary>
    public sealed class SpeakingState : MarshalByRefObject
    {
        private readonly ManualResetEvent completed = new ManualResetEvent(false);

        public bool IsSucceeded { get; set; }

        /// <summary>
        /// An utterance that did not start counts as completed.
        /// </summary>
        public bool IsCompleted
        {
            get { return !IsSucceeded || completed.WaitOne(0); }
        }

        public void Break()
        {
            completed.Set();
        }

        public void Wait()
        {
            if (IsSucceeded)
            {
                completed.WaitOne();
            }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
