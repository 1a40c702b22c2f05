namespace CytaVan.Talk
{
    using System.Collections.Generic;
    using System.Threading;
    using Primitives;

    internal sealed class TextToSamplesContext
    {
        private List<double> samples_ = new List<double>();
        private ManualResetEvent eventObject_ = new ManualResetEvent(false);

        public TextToSamplesContext()
        {
        }

        public void Wait()
        {
            // This blocks with no timeout. It returns only after a completed or canceled callback.
            eventObject_.WaitOne();
        }

        public double[] GetSamples()
        {
            return samples_.ToArray();
        }

        /// <summary>このコンテキストへ結果を集めるコールバックを返します。</summary>
        public VocalizerCallback CreateVocalizerCallback()
        {
            return (subject, tag, appendix) => InnerCallback(subject, this, appendix);
        }

        /// <summary>
        /// tag must be this context. appendix on Synthesized must be IEnumerable&lt;double&gt;, otherwise
        /// the cast throws.
        /// </summary>
        private static void InnerCallback(VocalizerCallbackSubject subject, object tag, object appendix)
        {
            TextToSamplesContext context = (TextToSamplesContext)tag;

            switch (subject)
            {
                case VocalizerCallbackSubject.Completed:
                // An error also releases Wait, so the samples collected so far are returned.
                case VocalizerCallbackSubject.ErrorOccurred:
                    context.eventObject_.Set();
                    break;
                case VocalizerCallbackSubject.Synthesized:
                    // Chunks are appended in arrival order.
                    context.samples_.AddRange((IEnumerable<double>)appendix);
                    break;
                default:
                    break;
            }
        }
    }
}
