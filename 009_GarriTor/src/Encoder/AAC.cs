/*
 * Integer codes for AAC stream format and profile; profiles start at 1, so 0 names none.
 */
namespace GarriTor.Encoder
{
    public enum AACFormats : int
    {
        ADTS = 0,
        ADIF = 1
    }


    public enum AACProfiles : int
    {
        MAIN = 1,

        LC = 2,
        SRS = 3,
        LTP = 4,
    }
}
