namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// ガイドエディタについてのサーキットです。
    /// </summary>
    public sealed class EditorGuideCircuit : EditorBase
    {
        /// <summary>
        /// Active from the start: no track, so no editor, is selected yet.
        /// </summary>
        public EditorGuideCircuit()
        {
            this.Activate();
        }
    }
}
