/*
 * Holds one speaker tag: a vocalizer level and setting, a label that is never null, the time spent
 * loading, and the moment the tag was created.
 */
using System;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// 話者タグを表します。
    /// </summary>
    internal sealed class VocalizerTag
    {
        private string label;

        /// <summary>
        /// ボーカロイドのレベルを取得または設定します。
        /// </summary>
        public VocalizerLevel Level { get; set; }

        /// <summary>
        /// ボーカロイドの設定を取得または設定します。
        /// </summary>
        public VocalizerSetting Setting { get; set; }

        /// <summary>
        /// タグ名ラベルを取得または設定します。<br/>
        /// null を設定すると空文字列として扱います。
        /// </summary>
        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value ?? string.Empty;
            }
        }

        /// <summary>
        /// 読み込みに要した時間を取得または設定します。
        /// </summary>
        public TimeSpan SpentTimeForLoading { get; set; }

        /// <summary>
        /// タグを作った時間を取得します。
        /// </summary>
        public DateTime TimeStamp { get; private set; }

        public VocalizerTag()
        {
            this.Label = string.Empty;
            // DateTime.Now gives local time, fixed here because the setter is private; Level,
            // Setting and SpentTimeForLoading keep their default values until assigned.
            this.TimeStamp = DateTime.Now;
        }
    }
}
