/*
 * Four blur method selectors whose values match their numeric suffixes, 0 to 3.
 */
namespace GarriTor.Imaging
{
    public enum AdaptiveBlurMethod : int
    {
        Method0 = 0,
        Method1 = 1,
        Method2 = 2,
        Method3 = 3
    }
}
