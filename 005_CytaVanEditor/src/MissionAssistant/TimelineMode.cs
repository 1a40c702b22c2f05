namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// タイムラインの単位を表す。
    /// </summary>
    public enum TimelineMode
    {
        /// <summary>
        /// 時間表示。
        /// </summary>
        Time,

        /// <summary>
        /// 小節：拍子表示。
        /// </summary>
        Bar,
    }
}
