using System;
using System.Diagnostics;

namespace CytaVan.Talk.Primitives.AlvoNor2Assistance
{
    /// <summary>
    /// The debugger shows the word text.
    /// </summary>
    [DebuggerDisplay("{Text}")]
    public sealed class Word
    {
        /// <summary>
        /// 単語の文字列を取得します。
        /// </summary>
        public String Text { get; private set; }
        /// <summary>
        /// 発音を取得します。
        /// </summary>
        public String Pronunciation { get; private set; }
        /// <summary>
        /// 単語を構成するモーラの配列を取得します。
        /// </summary>
        public Mora[] Moras { get; private set; }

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
        /// 単語を生成します。
        /// </summary>
        /// <param name="text">単語の文字列。</param>
        /// <param name="pronunciation">発音記号。</param>
        /// <param name="moras">モーラの配列。</param>
        internal Word(String text, String pronunciation, Mora[] moras)
        {
            this.Text = text;
            this.Pronunciation = pronunciation;
            // The moras array is kept as given, without a copy. Destroy later destroys those same
            // moras.
            this.Moras = moras;
        }

        /// <summary>
        /// オブジェクトを破棄します。
        /// </summary>
        internal void Destroy()
        {
            this.Text = null;
            this.Pronunciation = null;

            if (this.Moras != null)
            {
                // Every mora is destroyed, so any code still holding one will find its Phonemes
                // set to null.
                Array.ForEach(this.Moras, item =>
                {
                    item.Destroy();
                });
                this.Moras = null;
            }
        }

        /// <summary>
        /// 指定したオブジェクトが単語と等しいかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象の <see cref="System.Object"/>。</param>
        /// <returns>
        /// 指定したオブジェクトが単語であり、かつモーラの並びが互いに見て等しい場合は true、
        /// 違う場合は false。
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            var w = obj as Word;
            if (Object.ReferenceEquals(w, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            if (this.Moras.Length != w.Moras.Length)
            {
                return false;
            }

            for (var i = 0; i < this.Moras.Length; ++i)
            {
                // Comparison uses the Mora == operator, so it matches phonemes ignoring case and
                // ignores accent state.
                if (this.Moras[i] != w.Moras[i])
                {
                    return false;
                }
            }

            return true;
        }

        public override Int32 GetHashCode()
        {
            // The hash depends only on the mora count, so two Equal words share a hash code.
            return this.Moras == null ? 0 : this.Moras.Length;
        }

        /// <summary>
        /// 二つの単語が等しいかどうかを判定します。
        /// </summary>
        /// <param name="a">判定対象の <see cref="Word"/>。</param>
        /// <param name="b">判定対象の <see cref="Word"/>。</param>
        /// <returns>
        /// <paramref name="a"/> と <paramref name="b"/> が等しい場合は true、違う場合は
        /// false。２つの単語が共に null の場合もまた、等しいものとして扱われます。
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
        /// <paramref name="a"/> と <paramref name="b"/> が異なる場合は true、等しい場合は
        /// false。２つの単語が共に null の場合は等しいものとして扱われます。
        /// </returns>
        public static Boolean operator !=(Word a, Word b)
        {
            return !(a == b);
        }
    }
}
