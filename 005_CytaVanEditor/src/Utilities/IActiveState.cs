/*
 * Exposes one read-write flag saying whether the implementing object is active.
 */
namespace CytaVan.Editor.Utilities
{
    public interface IActiveState
    {
        bool IsActive { get; set; }
    }
}
