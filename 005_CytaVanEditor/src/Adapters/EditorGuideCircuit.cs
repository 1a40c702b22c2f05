namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// ガイドエディタについてのサーキットです。
    /// </summary>
    public sealed class EditorGuideCircuit : EditorBase
    {
    }
}
