namespace CytaVan.Talk
{
    using std;
    using tsjapanesetalker;

    /// <summary>音素列</summary>
    public sealed unsafe partial class PhonemeCluster
    {
        /// <summary>
        /// Both pointers start null in the constructor and are released by Destroy.
        /// </summary>
        private TSAnalyzedText* pAnalyzedText_;
        private TSForcedParamWrapper* pForcedParamWrapper_;
    }
}
