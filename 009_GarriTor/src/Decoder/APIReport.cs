/*
 * Declares value sets for audio code. AAC_SBR_Priority is a plain choice between two values, while
 * AudioChannel and WaveDeviceCapabilities are bit-flag enums whose members combine into one value;
 * WaveOutput and WaveInput read and write channel masks as AudioChannel.
 */
namespace GarriTor.Decoder
{
    
    
    public enum AAC_SBR_Priority
    {
        
        Performance = 1,
        
        /// <summary>
        /// Quality is 0, so a default AAC_SBR_Priority field holds Quality.
        /// </summary>
        Quality = 0,
    }
}
namespace GarriTor.Devices
{
    
    
    /// <summary>
    /// Each member is a distinct power of two, so Speaker_Front_Left | Speaker_Front_Right |
    /// Speaker_Front_Center gives 1 + 2 + 4 = 7.
    /// </summary>
    [System.FlagsAttribute()]
    public enum AudioChannel
    {
        
        Speaker_Top_Back_Right = 131072,
        
        Speaker_Top_Back_Center = 65536,
        
        Speaker_Top_Back_Left = 32768,
        
        Speaker_Top_Front_Right = 16384,
        
        Speaker_Top_Front_Center = 8192,
        
        Speaker_Top_Front_Left = 4096,
        
        Speaker_Top_Center = 2048,
        
        Speaker_Side_Right = 1024,
        
        Speaker_Side_Left = 512,
        
        Speaker_Back_Center = 256,
        
        Speaker_Front_Right_Of_Center = 128,
        
        Speaker_Front_Left_Of_Center = 64,
        
        Speaker_Back_Right = 32,
        
        Speaker_Back_Left = 16,
        
        Speaker_Low_Frequency = 8,
        
        Speaker_Front_Center = 4,
        
        Speaker_Front_Right = 2,
        
        Speaker_Front_Left = 1,
        
        /// <summary>
        /// Speaker_Default sets no bit, so HasFlag(Speaker_Default) is true for any mask.
        /// </summary>
        Speaker_Default = 0,
    }

    /// <summary>
    /// Flags run from 1 to 32; a value of 12 means WaveCapVolume (4) plus WaveCapLeftRightVolume
    /// (8).
    /// </summary>
    [System.FlagsAttribute()]
    public enum WaveDeviceCapabilities
    {

        WaveCapSampleAccurate = 32,

        WaveCapSync = 16,

        WaveCapLeftRightVolume = 8,

        WaveCapVolume = 4,

        WaveCapPlaybackrate = 2,

        WaveCapPitch = 1,
    }
}
