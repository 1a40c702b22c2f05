/*
 * Holds a word's text, the moras cut from a flat phoneme array and one accent state per mora, with
 * AccentStates as long as Moras after construction. The constructor groups phonemes into moras and
 * picks each mora's accent from the phoneme that ends it. AccentIndex then reads or rewrites the
 * whole accent array as a single position, and ImportAccentStates copies states from another word
 * with the same mora count. Equality looks only at the mora sequence, so text and accents play no
 * part.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace CytaVan.Talk.Primitives
{
    /// <summary>
    /// 単語です。
    /// </summary>
    /// <para>
    /// この型（とそのメンバ）は歌声合成システムCeVIO Creative Studioでの使用を想定しています。
    /// クラス名やメソッド名、メンバ変数などが将来変更される可能性があります。
    /// </para>
    [DebuggerDisplay("{Guide}")]
    public sealed class Word
    {
        /// <summary>
        /// 単語の文字列を取得します。
        /// </summary>
        public String Text { get; private set; }
        /// <summary>
        /// 単語を構成するモーラの配列を取得します。
        /// </summary>
        public Mora[] Moras { get; private set; }
        /// <summary>
        /// モーラ単位でアクセント状態を指定する配列を取得します。
        /// </summary>
        public AccentState[] AccentStates { get; private set; }
        /// <summary>
        /// アクセントの位置を取得または設定します。
        /// </summary>
        public Int32 AccentIndex
        {
            get
            {
                // Returns the position of the last High mora, or -1 when none is High; with states
                // Low, High, High, Low it returns 2.
                return Array.LastIndexOf<AccentState>(this.AccentStates, AccentState.High);
            }
            set
            {
                // Zero or a negative value marks only the first mora High and the rest Low, so the
                // getter then returns 0.
                if (value <= 0)
                {
                    this.AccentStates[0] = AccentState.High;

                    for (var i = 1; i < this.AccentStates.Length; ++i)
                    {
                        this.AccentStates[i] = AccentState.Low;
                    }
                }
                else
                {
                    // Values past the end are clamped to the last mora, and index 0 is set Low in
                    // this branch: with four moras, 2 gives Low, High, High, Low and 10 gives Low,
                    // High, High, High.
                    if (value >= this.Moras.Length)
                    {
                        value = this.Moras.Length - 1;
                    }

                    for (var i = 0; i < this.AccentStates.Length; ++i)
                    {
                        this.AccentStates[i] = ((0 < i && i <= value) ? AccentState.High : AccentState.Low);
                    }
                }
            }
        }
        /// <summary>
        /// アクセント情報付きモーラたちのコレクションを取得します。
        /// </summary>
        public IEnumerable<AccentedMora> AccentedMoras
        {
            get
            {
                for (var i = 0; i < this.Moras.Length; ++i)
                {
                    // Each enumeration creates new AccentedMora objects holding the state current
                    // at that moment, so later AccentIndex changes do not reach pairs already
                    // produced.
                    yield return new AccentedMora(this.Moras[i], this.AccentStates[i]);
                }
            }
        }

        /// <summary>
        /// 休符かどうかを取得します。
        /// </summary>
        public Boolean MeansPause
        {
            get
            {
                return Array.Exists(this.Moras, mora => mora.MeansPause);
            }
        }

        /// <summary>
        /// この型のデバッグ表示用です。
        /// コンストラクタなどが変更される可能性があります。
        /// </summary>
        internal String Guide
        {
            get
            {
                // Shows the text and the moras as comma-joined phonemes separated by '|', for
                // example 記号 (k,i|g,o|o).
                return String.Format("{0} ({1})", this.Text, String.Join("|", Array.ConvertAll(this.Moras, mora => mora.Guide)));
            }
        }

        /// <summary>
        /// 単語を生成します。
        /// </summary>
        /// <param name="text">読みが反映された単語。以下のように書きます。
        /// 例：「記号」</param>
        /// <param name="phonemes">音素の配列。以下のように書きます。
        /// 例：{ "k", "i", "g", "o", "o" }</param>
        /// <param name="moraAccents">音素単位でのアクセント状態を指定する配列</param>
        public Word(String text, String[] phonemes, AccentState[] moraAccents)
        {
            // moraAccents is indexed by phoneme position, so it must be at least as long as
            // phonemes; j marks where the current mora starts.
            var moras = new List<Mora>();
            var accentStates = new List<AccentState>();

            var j = 0;
            for (var i = 0; i < phonemes.Length; ++i)
            {
                // N, cl and pau each form a mora alone, matched case-sensitively, and j moves past
                // them, so phonemes gathered since j before them are not kept.
                if (phonemes[i] == "N" || phonemes[i] == "cl" || phonemes[i] == "pau")
                {
                    moras.Add(new Mora(new [] { phonemes[i] }));
                    accentStates.Add(moraAccents[i]);
                    j = i + 1;
                }
                else
                {
                    // A vowel, in any case, closes a mora spanning from j through i:
                    // {"k","i","g","o","o"} gives k,i then g,o then o, taking moraAccents at
                    // indexes 1, 3 and 4. Other phonemes only accumulate, and any left after the
                    // last closing phoneme form no mora.
                    switch (phonemes[i].ToLower())
                    {
                        case "a":
                        case "i":
                        case "u":
                        case "e":
                        case "o":
                            var length = (i + 1) - j;

                            var moraPhonemes = new String[length];
                            Array.Copy(phonemes, j, moraPhonemes, 0, length);

                            moras.Add(new Mora(moraPhonemes));
                            accentStates.Add(moraAccents[i]);
                            j = i + 1;
                            break;
                    }
                }
            }

            this.Moras = moras.ToArray();
            this.AccentStates = accentStates.ToArray();
            this.Text = text;
        }

        /// <summary>
        /// 指定したオブジェクトがこの単語と等しいかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象の <see cref="System.Object"/>。</param>
        /// <returns>
        /// 指定したオブジェクトが単語であり、かつモーラの並びが互いに見て等しい（アクセントの
        /// 状態は考慮されなません）場合は true、違う場合は false。
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // Null is never equal here, since this instance is not null.
            if (Object.ReferenceEquals(obj, null))
            {
                return Object.ReferenceEquals(this, obj);
            }
            else if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            var word = obj as Word;
            // Objects of other types and words with different mora counts are unequal; Text and
            // AccentStates are not compared.
            if (Object.ReferenceEquals(word, null) || this.Moras.Length != word.Moras.Length)
            {
                return false;
            }

            for (var i = 0; i < this.Moras.Length; ++i)
            {
                // Mora inequality compares phonemes ignoring case, so words that differ only in
                // phoneme case are equal.
                if (this.Moras[i] != word.Moras[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 二つの単語が等しいかどうかを判定します。
        /// </summary>
        /// <param name="a">判定対象の <see cref="Word"/>。</param>
        /// <param name="b">判定対象の <see cref="Word"/>。</param>
        /// <returns>
        /// <paramref name="a"/> と <paramref name="b"/> が等しい（アクセントの状態は考慮されなません）
        /// 場合は true、違う場合は false。２つの単語が共に null の場合もまた、等しいものとして
        /// 扱われます。
        /// </returns>
        public static Boolean operator ==(Word a, Word b)
        {
            return Object.ReferenceEquals(a, null) ? Object.ReferenceEquals(b, null) : a.Equals(b);
        }

        /// <summary>
        /// 二つの単語が異なるかどうかを判定します。
        /// </summary>
        /// <param name="a">判定対象の <see cref="Word"/>。</param>
        /// <param name="b">判定対象の <see cref="Word"/>。</param>
        /// <returns>
        /// <paramref name="a"/> と <paramref name="b"/> が異なる
        /// （アクセントの状態は考慮されなません）場合は true、等しい場合は false。
        /// ２つの単語が共に null の場合は等しいものとして扱われます。
        /// </returns>
        public static Boolean operator !=(Word a, Word b)
        {
            return !(a == b);
        }

        /// <summary>
        /// 単語の書式なし表現の文字列を返します。
        /// </summary>
        /// <returns>単語の書式なし表現を格納する <see cref="System.String"/>。</returns>
        public override String ToString()
        {
            return this.Text;
        }

        /// <summary>
        /// アクセント指定情報を別の単語から取り込みます。
        /// </summary>
        /// <param name="other">アクセント指定情報を取り込む <see cref="Word"/>オブジェクト。</param>
        public void ImportAccentStates(Word other)
        {
            // Nothing is copied when other is null or its state count differs; values are copied
            // into this word's own array, so the two words do not share it afterwards.
            if (other != null && other.AccentStates != null && other.AccentStates.Length == this.AccentStates.Length)
            {
                Array.Copy(other.AccentStates, this.AccentStates, this.AccentStates.Length);
            }
        }
    }
}
