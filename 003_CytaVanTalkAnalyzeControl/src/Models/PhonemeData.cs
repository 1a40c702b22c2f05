namespace CytaVan.TalkAnalyzeControl.Models
{
    /// <summary>
    /// 音素データ: the phoneme symbol and its tone (log F0), length in seconds (Speed) and volume.
    /// </summary>
    public class PhonemeData
    {
        public string Text { get; set; }
        public double Tone { get; set; }
        public double Speed { get; set; }
        public double Volume { get; set; }
    }

    /// <summary>
    /// 音素メタデータ: what the tagged text adds to one phoneme. Kana is set on the first phoneme of
    /// each mora, Word (with Word2, the silent symbols that follow the word) on the first phoneme of
    /// each word, and Speed holds the phoneme's original length.
    /// </summary>
    public class PhonemeMetaData
    {
        public string Kana { get; set; }
        public double Speed { get; set; }
        public string Word { get; set; }
        public string Word2 { get; set; }
    }
}
