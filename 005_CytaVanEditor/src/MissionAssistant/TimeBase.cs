namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// 時間軸の基底を表わします。
    /// </summary>
    public enum TimeBase
    {
        /// <summary>
        /// 分秒で表わします。
        /// </summary>
        Time = 0,

        /// <summary>
        /// 小節、拍数で表わします。
        /// </summary>
        Bars,
    }
}
