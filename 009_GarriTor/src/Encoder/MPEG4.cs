/*
 * MPEG-4 encoder option codes; accuracy uses 1, 2, 4 and rate control 0, 2.
 */
namespace GarriTor.Encoder
{
    #region
    public enum MPEG4MotionEstimationAccuracy : int
    {
        Full = 1,
        Half = 2,
        Quarter = 4,
    }
    #endregion

    #region 
    public enum MPEG4RateControlType : int
    {
        ConstantQuality = 0,
        ConstantBitrate = 2
    }
    #endregion
}
