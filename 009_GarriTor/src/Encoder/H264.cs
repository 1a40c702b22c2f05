/*
 * Integer option codes for H.264 encoder settings.
 */
namespace GarriTor.Encoder
{
    #region
    public enum H264Deblocking : int
    {
        Enabled = 0,
        Disabled = 1,
        Enabled_local = 2
    }
    #endregion

    #region
    /// <summary>
    /// Values are sparse and unordered: 0, 2, 6, 5.
    /// </summary>
    public enum H264MotionEstimation : int
    {
        Full = 0,
        Log = 2,

        TreeBased = 6,
        Orthogonal = 5,
    }
    #endregion

    #region
    /// <summary>
    /// No member is 0, so the default value names none.
    /// </summary>
    public enum H264RateControlType : int
    {
        ConstantBitrateSlice = 4,
        ConstantQualitySlice = 5,

        ConstantBitrate = 1,

        ConstantQuality = 2
    }
    #endregion

    /// <summary>
    /// Codes fall as speed rises: HIGH_SPEED is 0, LOW_SPEED 3.
    /// </summary>
    public enum H264Speed : int
    {
        LOW_SPEED = 3,

        MEDIUM_LOW = 2,

        MEDIUM_HIGH = 1,
        HIGH_SPEED = 0
    }

    #region
    public enum H264TransformAdaptivity : int
    {
        Transform_4x4 = 0,
        Transform_8x8 = 1
    }
    #endregion
}
