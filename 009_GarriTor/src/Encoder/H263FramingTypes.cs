/*
 * Integer codes choosing between two H.263 framing schemes, 0 or 1.
 */
namespace GarriTor.Encoder
{
    #region
    public enum H263FramingTypes : int
    {
        RFC_2190 = 0,
        RFC_2429 = 1
    }
    #endregion
}
