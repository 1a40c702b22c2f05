using System;
using System.Diagnostics;

namespace CytaVan.Talk.Primitives
{
    /// <summary>
    /// この型（とそのメンバ）は歌声合成システムCeVIO Creative Studioでの使用を想定しています。
    /// クラス名やメソッド名、メンバ変数などが将来変更される可能性があります。
    /// </summary>
    [DebuggerDisplay("{Guide}")]
    public sealed class Mora
    {
        /// <summary>
        /// 音素列を取得します。
        /// </summary>
        public String[] Phonemes { get; private set; }

        /// <summary>
        /// 休符かどうかを取得します。
        /// </summary>
        public Boolean MeansPause
        {
            get
            {
                // A mora counts as a pause if any of its phonemes is exactly "pau"; the match is
                // case-sensitive.
                return Array.Exists(this.Phonemes, phoneme => phoneme == "pau");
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
                return String.Join(",", this.Phonemes);
            }
        }

        /// <summary>
        /// モーラを生成します。
        /// </summary>
        /// <param name="phonemes">モーラを構成する音素列。</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="phonemes"/> は null です。
        /// </exception>
        internal Mora(String[] phonemes)
        {
            if (phonemes == null)
            {
                throw new ArgumentNullException("phonemes");
            }

            this.Phonemes = phonemes;
        }

        /// <summary>
        /// 指定したオブジェクトがこのモーラと等しいかどうかを判定します。
        /// </summary>
        /// <param name="obj">判定対象の <see cref="System.Object"/>。</param>
        /// <returns>
        /// 指定したオブジェクトがモーラであり、かつ音素列が互いに見て同じ場合は true、
        /// 違う場合は false。
        /// </returns>
        public override Boolean Equals(Object obj)
        {
            // With a null argument this returns false, because this instance is never null here.
            if (Object.ReferenceEquals(obj, null))
            {
                return Object.ReferenceEquals(this, obj);
            }
            else if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            var mora = obj as Mora;
            // The length check runs first, so { "k", "a" } and { "ka" } are unequal even though
            // both join to "ka".
            if (Object.ReferenceEquals(mora, null) || this.Phonemes.Length != mora.Phonemes.Length)
            {
                return false;
            }

            // The joined phonemes are compared ignoring case, so { "K", "A" } equals { "k", "a" }.
            return String.Compare(String.Join(String.Empty, this.Phonemes), String.Join(String.Empty, mora.Phonemes), true) == 0;
        }

        /// <summary>
        /// 二つのモーラが等しいかどうかを判定します。
        /// </summary>
        /// <param name="a">判定対象のモーラ。</param>
        /// <param name="b">判定対象のモーラ。</param>
        /// <returns>
        /// <paramref name="a"/> と <paramref name="b"/> が等しい場合は true、違う場合は
        /// false。２つのモーラが共に null の場合もまた、等しいものとして扱われます。
        /// </returns>
        public static Boolean operator ==(Mora a, Mora b)
        {
            // Both null gives true; a null left side with a non-null right side gives false
            // without calling Equals.
            return Object.ReferenceEquals(a, null) ? Object.ReferenceEquals(b, null) : a.Equals(b);
        }

        /// <summary>
        /// 二つのモーラが異なるかどうかを判定します。
        /// </summary>
        /// <param name="a">判定対象のモーラ。</param>
        /// <param name="b">判定対象のモーラ。</param>
        /// <returns>
        /// <paramref name="a"/> と <paramref name="b"/> が異なる場合は true、等しい場合は
        /// false。２つのモーラが共に null の場合は等しいものとして扱われます。
        /// </returns>
        public static Boolean operator !=(Mora a, Mora b)
        {
            return !(a == b);
        }
    }
}
