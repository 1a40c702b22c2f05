namespace CytaVan.TalkAnalyzeControl.Models
{
    /// <summary>
    /// 編集モード
    /// </summary>
    public enum EditMode
    {
        Tone,
        Speed,
        Volume,
        Accent,
        Phoneme,
        /// <summary>
        /// The editor's menu name for Tone.
        /// </summary>
        Pitch = Tone,
        /// <summary>
        /// The editor's menu name for Speed (phoneme lengths).
        /// </summary>
        Length = Speed,
    }

    /// <summary>
    /// ガイド表示モード
    /// </summary>
    public enum GuideMode
    {
        Kana,
        Phoneme,
    }
}
