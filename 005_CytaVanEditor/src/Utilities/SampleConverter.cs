namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// Turns samples into the bytes of a 16-bit PCM WAV data chunk.
    /// </summary>
    internal static class SampleConverter
    {
        /// <summary>
        /// Little-endian, as RIFF requires: -2 (0xFFFE) gives FE FF.
        /// </summary>
        public static byte[] Convert(short sample)
        {
            return new[] { (byte)sample, (byte)(sample >> 8) };
        }
    }
}
