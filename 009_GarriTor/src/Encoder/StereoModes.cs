/*
 * Stereo mode codes from 0 to 3; MONO is 0, the default.
 */
namespace GarriTor.Encoder
{
    public enum StereoModes : int
    {
        MONO = 0,
        LEFT_RIGHT_STEREO = 1,
        JOINT_STEREO = 2,
        MID_SIDE_STEREO = 3,
    }
}
