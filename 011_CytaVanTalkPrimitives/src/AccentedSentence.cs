using System.Collections.Generic;

namespace CytaVan.Talk.Primitives
{
    /// <summary>
    /// アクセント情報つき文章です。
    /// </summary>
    /// <remarks>
    /// この型（とそのメンバ）は歌声合成システムCeVIO Creative Studioでの使用を想定しています。
    /// クラス名やメソッド名、メンバ変数などが将来変更される可能性があります。
    /// </remarks>
    public abstract class AccentedSentence
    {
        /// <summary>
        /// アクセント指定のある単語の配列を取得します。
        /// </summary>
        public Word[] Words { get; private set; }

        /// <summary>
        /// 音素単位のアクセント状態のコレクションを返します。
        /// </summary>
        /// <returns>
        /// 音素ごとのアクセント状態を取得できる <see cref="T:System.Collections.Generic.IEnumerable`1"/>。
        /// </returns>
        public IEnumerable<AccentState> ExtractRawAccents()
        {
            // Each mora's state is repeated once per phoneme. For example, moras "k,a" (High) and
            // "N" (Low) give High, High, Low.
            foreach (var word in this.Words)
            {
                for (var i = 0; i < word.Moras.Length; ++i)
                {
                    var mora = word.Moras[i];
                    for (var j = 0; j < mora.Phonemes.Length; ++j)
                    {
                        yield return word.AccentStates[i];
                    }
                }
            }
        }

        /// <summary>
        /// アクセント情報つき文章を構築します。
        /// </summary>
        /// <param name="words">アクセント指定のある単語の配列。</param>
        protected AccentedSentence(Word[] words)
        {
            this.Words = words;
        }
    }
}
