/*
 * Each member has its own single bit, from 1 up to 524288 (bits 0 to 19), and the enum carries
 * FlagsAttribute, so several formats can be held in one int by OR-ing them; for example
 * WaveFormat_1M08 | WaveFormat_1M16 gives 5.
 */
namespace GarriTor.Devices
{
    [System.FlagsAttribute]
    public enum WaveFormats : int
    {
        WaveFormat_1M08 = 1,
        WaveFormat_1S08 = 2,
        WaveFormat_1M16 = 4,
        WaveFormat_1S16 = 8,
        WaveFormat_2M08 = 16,
        WaveFormat_2S08 = 32,
        WaveFormat_2M16 = 64,
        WaveFormat_2S16 = 128,
        WaveFormat_44M08 = 256,
        WaveFormat_44S08 = 512,
        WaveFormat_44M16 = 1024,
        WaveFormat_44S16 = 2048,
        WaveFormat_48M08 = 4096,
        WaveFormat_48S08 = 8192,
        WaveFormat_48M16 = 16384,
        WaveFormat_48S16 = 32768,
        WaveFormat_96M08 = 65536,
        WaveFormat_96S08 = 131072,
        WaveFormat_96M16 = 262144,
        WaveFormat_96S16 = 524288
    }
}
