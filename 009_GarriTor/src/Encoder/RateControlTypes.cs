/*
 * Rate control codes; constant quality is 0 and so the default.
 */
namespace GarriTor.Encoder
{
    public enum RateControlTypes : int
    {
        CONSTANT_QUALITY = 0  ,
        CONSTANT_BITRATE = 1 ,
    }
}
