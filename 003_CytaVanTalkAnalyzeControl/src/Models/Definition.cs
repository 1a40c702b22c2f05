namespace CytaVan.TalkAnalyzeControl.Models
{
    /// <summary>
    /// 定数
    /// </summary>
    internal static class Definition
    {
        /// <summary>
        /// The bottom of the log length graph, on its 0 (0.01 s) to 1 (1 s) scale: 0.025 s, the
        /// shortest length the engine takes.
        /// </summary>
        internal static readonly double SpeedMinLog = (System.Math.Log10(0.025 * 10) + 1) / 2;

        /// <summary>
        /// The top of the volume graph in dB: volume 7, the largest the engine takes, is about 60 dB.
        /// </summary>
        internal const double VolumeMaxDB = 60.0;
    }
}
