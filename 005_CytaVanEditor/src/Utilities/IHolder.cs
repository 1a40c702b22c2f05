using System;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// Keeps a link (such as a collection synchronizer) alive; disposing it releases the link.
    /// </summary>
    public interface IHolder : IDisposable
    {
    }
}
