using System;
using System.Diagnostics;

namespace CytaVan.Talk.Primitives
{
    /// <summary>
    /// 読み上げるべき音素データを格納するクラスです。
    /// </summary>
    [DebuggerDisplay("{Data}")]
    public sealed class Phoneme
    {
        /// <summary>
        /// 読み上げる音素のデータを表す文字列を取得します。
        /// </summary>
        public String Data { get; private set; }
        /// <summary>
        /// インデックスを取得します。
        /// </summary>
        public UInt32 Index { get; private set; }
        /// <summary>
        /// 音量を取得または設定します。
        /// </summary>
        public Double Volume { get; set; }
        /// <summary>
        /// 速度を取得または設定します。
        /// </summary>
        public Double Speed { get; set; }
        /// <summary>
        /// 音程を取得または設定します。
        /// </summary>
        public Double Tone { get; set; }
        /// <summary>
        /// 長さを取得または設定します。
        /// </summary>
        public Double Duration { get; set; }
        /// <summary>
        /// アクセント句の区切り情報を取得します。
        /// </summary>
        public AccentGroupMark AccentGroupMark { get; private set; }
        /// <summary>
        /// モーラ毎のアクセントステート
        /// </summary>
        public AccentState AccentState { get; private set; }

        /// <summary>
        /// 疑問を表す無音かどうかを取得または設定します。
        /// </summary>
        public Boolean MeansQuestionableSilence { get; set; }

        /// <summary>
        /// 読み上げる音素から <see cref="Phoneme"/> クラスの
        /// インスタンスを初期化します。
        /// </summary>
        /// <param name="data">読み上げる音素データを表す文字列。</param>
        /// <param name="index">音素データのインデックス。</param>
        /// <param name="tone">音素の指定音程値。</param>
        /// <param name="speed">音素の指定速度値。</param>
        /// <param name="volume">音素の指定音量値。</param>
        public Phoneme(String data, UInt32 index, Double tone, Double speed, Double volume)
        {
            // AccentGroupMark and AccentState keep their default values unless the accented
            // constructor is used.
            this.Data = data;
            this.Index = index;
            this.Tone = tone;
            this.Speed = speed;
            this.Volume = volume;
        }

        /// <summary>
        /// 指定された音素から <see cref="Phoneme"/>クラスの
        /// インスタンスをアクセント情報付きで初期化します。
        /// </summary>
        /// <param name="data">読み上げる音素データを表す文字列。</param>
        /// <param name="index">音素データのインデックス。</param>
        /// <param name="tone">音素の指定音程値。</param>
        /// <param name="speed">音素の指定速度値。</param>
        /// <param name="volume">音素の指定音量値。</param>
        /// <param name="accentGroupMark">アクセント句の区切り情報。</param>
        /// <param name="accentState">読み上げるモーラのアクセントステート。</param>
        public Phoneme(String data, UInt32 index, Double tone, Double speed, Double volume, AccentGroupMark accentGroupMark, AccentState accentState)
            : this(data, index, tone, speed, volume)
        {
            this.AccentGroupMark = accentGroupMark;
            this.AccentState = accentState;
        }

        /// <summary>
        /// This overload leaves AccentGroupMark and AccentState at their defaults.
        /// </summary>
        public Phoneme(String data, UInt32 index, Double tone, Double speed, Double volume, Boolean meansQuestionableSilence)
            : this(data, index, tone, speed, volume)
        {
            this.MeansQuestionableSilence = meansQuestionableSilence;
        }
    }
}
