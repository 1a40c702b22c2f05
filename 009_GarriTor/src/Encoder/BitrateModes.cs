/*
 * Integer codes for bitrate mode; constant is 0, so an unset value means constant bitrate.
 */
namespace GarriTor.Encoder
{
    public enum BitrateModes : int
    {
        VARIABLE_BITRATE = 1,
        CONSTANT_BITRATE = 0,
    }
}
