using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    //=====================================================================
    /// <summary>
    ///   シーン回路クラスです。
    /// </summary>
    public sealed partial class SceneCircuit : ViewModelBase
    {
    }
}
