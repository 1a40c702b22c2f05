/*
 * Mirror axis codes; Both is its own value 2, not Horizontal | Vertical.
 */
namespace GarriTor.Imaging
{
    public enum MirrorAxis : int
    {
        Horizontal = 0,

        Vertical = 1,

        Both = 2
    }
}
