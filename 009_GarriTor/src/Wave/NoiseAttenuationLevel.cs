/*
 * Noise attenuation levels 0 to 5, rising from None to High, with Automatic last.
 */
namespace GarriTor.Wave
{
    public enum NoiseAttenuationLevel : int
    {
        None = 0,
        Low = 1,
        MediumLow = 2,
        Normal = 3,
        High = 4,
        Automatic = 5
    }
}
