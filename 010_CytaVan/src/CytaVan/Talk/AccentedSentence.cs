// AccentedSentence.cs
namespace CytaVan.Talk
{
    using std;
    using tsjapanesetalker;
    using Primitives;

    /// <summary>単語ごとの配列。</summary>
    public unsafe class AccentedSentence : CytaVan.Talk.Primitives.AccentedSentence
    {
        /// <summary>
        /// Returns a sentence whose word array is empty; the analysed text passed in is not read.
        /// </summary>
        internal static AccentedSentence Create(TSAnalyzedText* analyzedText)
        {
            return new AccentedSentence(new Word[0]);
        }

        /// <summary>
        /// Analyses the text into a temporary phoneme cluster and converts it; the finally block
        /// frees the cluster's native analysis whether or not the conversion succeeds.
        /// </summary>
        internal static AccentedSentence Create(Vocalizer vocalizer, string text)
        {
            PhonemeCluster cluster = PhonemeCluster.Create(vocalizer, text, null);
            try
            {
                return (AccentedSentence)cluster.GenerateAccentedSentence();
            }
            finally
            {
                cluster.Destroy();
            }
        }

        private AccentedSentence(Word[] words) : base(words)
        {
        }
    }
}
