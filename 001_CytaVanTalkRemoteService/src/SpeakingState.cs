namespace CytaVan.Talk.RemoteService
{
    /// <summary>
    /// Returned by Talker.Speak. Wraps the host's state, which is null when nothing was spoken
    /// (no host, or the host could not speak); then it reads as completed and not succeeded.
    /// </summary>
    public sealed class SpeakingState
    {
        private readonly InterdomainDatagram.SpeakingState core;

        public bool IsSucceeded
        {
            get { return core != null && core.IsSucceeded; }
        }

        public bool IsCompleted
        {
            get { return core == null || core.IsCompleted; }
        }

        internal SpeakingState(InterdomainDatagram.SpeakingState core)
        {
            this.core = core;
        }

        /// <summary>
        /// Blocks until the host has finished playing the text.
        /// </summary>
        public void Wait()
        {
            if (core != null)
            {
                core.Wait();
            }
        }
    }
}
