/*
 * Represents one mora as an array of phoneme strings plus a settable accent state, and converts
 * comma-joined phoneme strings to katakana through a fixed lookup table. Text, PhonemeText and
 * Guide are recomputed from Phonemes on each read. Equality, the == and != operators and the hash
 * code all rest on the phonemes joined without separators and compared ignoring case, so the
 * accent state plays no part in equality. The static MoraTextFrom and MorasTextFrom helpers share
 * the table: a single mora is keyed by its phonemes joined with commas, and several moras are
 * separated by '|'. Destroy sets Phonemes to null, and GetHashCode returns 0 in that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace CytaVan.Talk.Primitives.AlvoNor2Assistance
{
    [DebuggerDisplay("{Guide}")]
    public sealed class Mora
    {
        /// <summary>
        /// カタカナを取得
        /// </summary>
        /// <remarks>
        /// 対応するカタカナがない時は空文字列を返します。
        /// </remarks>
        public String Text
        {
            // Joins the phonemes with commas and looks them up, so {"k","a"} yields カ and any
            // combination missing from the table yields an empty string.
            get { return MoraTextFrom(this.Phonemes); }
        }
        /// <summary>
        /// 音素を取得
        /// </summary>
        public String[] Phonemes { get; private set; }
        /// <summary>
        /// 音素をコンマ区切りの文字列で取得
        /// </summary>
        public String PhonemeText
        {
            get { return String.Join(",", Phonemes); }
        }

        /// <summary>
        /// アクセント状態を取得
        /// </summary>
        public AccentState AccentState { get; internal set; }

        /// <summary>
        /// 休符かどうかを取得します。
        /// </summary>
        public Boolean MeansPause
        {
            get
            {
                // A mora counts as a pause when any of its phonemes is exactly "pau"; this match
                // is case-sensitive, unlike Equals.
                return Array.Exists(this.Phonemes, phoneme => phoneme == "pau");
            }
        }

        /// <summary>
        /// この型のデバッグ表示用です。
        /// コンストラクタなどが変更される可能性があります。
        /// </summary>
        internal String Guide
        {
            // Debug display reuses PhonemeText, so a mora shows as its comma-joined phonemes such
            // as k,a.
            get { return this.PhonemeText; }
        }

        /// <summary>
        /// モーラを生成
        /// </summary>
        /// <param name="phonemes">音素列</param>
        /// <param name="accentState">アクセント情報</param>
        internal Mora(String[] phonemes, AccentState accentState)
        {
            // An empty array is rejected as well as null, with the same ArgumentNullException, so
            // every constructed mora has at least one phoneme.
            if (phonemes == null || phonemes.Length == 0)
            {
                throw new ArgumentNullException("phonemes");
            }

            // The caller's array reference is stored, not a copy, so later changes to that array
            // show through Phonemes, Text and equality.
            this.Phonemes = phonemes;
            this.AccentState = accentState;
        }

        /// <summary>
        /// オブジェクトを破棄します。
        /// </summary>
        internal void Destroy()
        {
            // Only the phoneme array is released; AccentState keeps its value.
            this.Phonemes = null;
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
            // The as cast turns both null and objects of other types into null, so either case
            // returns false before any phoneme is read.
            var m = obj as Mora;
            if (Object.ReferenceEquals(m, null))
            {
                return false;
            }

            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            // Differing phoneme counts return false early; with equal counts the joined strings
            // are compared, so {"K","a"} equals {"k","A"}.
            if (this.Phonemes.Length != m.Phonemes.Length)
            {
                return false;
            }

            // String.Compare with ignoreCase true uses the current culture, which GetHashCode
            // mirrors through CurrentCultureIgnoreCase so that equal moras hash alike.
            return String.Compare(String.Join(String.Empty, this.Phonemes), String.Join(String.Empty, m.Phonemes), true) == 0;
        }

        public override Int32 GetHashCode()
        {
            // The hash follows Equals: the joined phonemes compared ignoring case.
            if (this.Phonemes == null)
            {
                return 0;
            }

            return StringComparer.CurrentCultureIgnoreCase.GetHashCode(String.Join(String.Empty, this.Phonemes));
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
            // A null left side is equal only to a null right side; otherwise Equals handles a null
            // right side by returning false.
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

        /// <summary>
        /// Takes one mora's phonemes already joined with commas. The key "N" is tested as is
        /// because lowercasing would turn it into "n", which is not in the table; every other input
        /// is lowercased, so "K,A" finds カ while "n" finds nothing and gives an empty string. A
        /// null argument throws from ToLower.
        /// </summary>
        internal static String MoraTextFrom(String phonemes)
        {
            String result;

            return phonemesAndMoraMap.TryGetValue(phonemes == "N" ? phonemes : phonemes.ToLower(), out result) ? result : String.Empty;
        }

        internal static String MoraTextFrom(String[] phonemes)
        {
            // Joining with commas builds the key that the string overload expects.
            return MoraTextFrom(String.Join(",", phonemes));
        }

        /// <summary>
        /// Splits on '|' into per-mora groups and concatenates their katakana, so "k,a|N" gives カン;
        /// a group not in the table adds nothing rather than failing.
        /// </summary>
        internal static String MorasTextFrom(String phonemeGroup)
        {
            var b = new StringBuilder();
            foreach (var s in phonemeGroup.Split(new Char[] { '|' }))
            {
                b.Append(MoraTextFrom(s));
            }

            return b.ToString();
        }

        internal static String MorasTextFrom(String[] phonemeGroups)
        {
            // Each array element is one mora's comma-joined phonemes; joining them with '|' lets
            // the string overload do the work.
            return MorasTextFrom(String.Join("|", phonemeGroups));
        }

        /// <summary>
        /// Keys are lowercase comma-joined phonemes except "N", and values are the katakana for
        /// that mora. Lookups are case-sensitive, which is why MoraTextFrom lowercases its input
        /// first.
        /// </summary>
        private static readonly Dictionary<String, String> phonemesAndMoraMap
        = new Dictionary<String, String>
        {
            { "a", "ア" }, 
            { "i", "イ" }, 
            { "y,e", "イェ" }, 
            { "u", "ウ" }, 
            { "w,i", "ウィ" }, 
            { "w,e", "ウェ" }, 
            { "w,o", "ウォ" }, 
            { "e", "エ" }, 
            { "o", "オ" }, 
            { "k,a", "カ" }, 
            { "k,i", "キ" }, 
            { "ky,e", "キェ" }, 
            { "ky,a", "キャ" }, 
            { "ky,u", "キュ" }, 
            { "ky,o", "キョ" }, 
            { "k,u", "ク" }, 
            { "k,e", "ケ" }, 
            { "k,o", "コ" }, 
            { "g,a", "ガ" }, 
            { "g,i", "ギ" }, 
            { "gy,e", "ギェ" }, 
            { "gy,a", "ギャ" }, 
            { "gy,u", "ギュ" }, 
            { "gy,o", "ギョ" }, 
            { "g,u", "グ" }, 
            { "g,e", "ゲ" }, 
            { "g,o", "ゴ" }, 
            { "s,a", "サ" }, 
            { "sh,i", "シ" }, 
            { "sh,e", "シェ" }, 
            { "sh,a", "シャ" }, 
            { "sh,u", "シュ" }, 
            { "sh,o", "ショ" }, 
            { "s,u", "ス" }, 
            { "s,i", "スィ" }, 
            { "s,e", "セ" }, 
            { "s,o", "ソ" }, 
            { "z,a", "ザ" }, 
            { "j,i", "ジ" }, 
            { "j,e", "ジェ" }, 
            { "j,a", "ジャ" }, 
            { "j,u", "ジュ" }, 
            { "j,o", "ジョ" }, 
            { "z,u", "ズ" }, 
            { "z,i", "ズィ" }, 
            { "z,e", "ゼ" }, 
            { "z,o", "ゾ" }, 
            { "t,a", "タ" }, 
            { "ch,i", "チ" }, 
            { "ch,e", "チェ" }, 
            { "ch,a", "チャ" }, 
            { "ch,u", "チュ" }, 
            { "ch,o", "チョ" }, 
            { "ts,u", "ツ" }, 
            { "cl", "ッ" }, 
            { "ts,a", "ツァ" }, 
            { "ts,i", "ツィ" }, 
            { "ts,e", "ツェ" }, 
            { "ts,o", "ツォ" }, 
            { "t,e", "テ" }, 
            { "t,i", "ティ" }, 
            { "ty,a", "テャ" }, 
            { "ty,u", "テュ" }, 
            { "ty,o", "テョ" }, 
            { "t,o", "ト" }, 
            { "t,u", "トゥ" }, 
            { "d,a", "ダ" }, 
            { "d,e", "デ" }, 
            { "d,i", "ディ" }, 
            { "dy,a", "デャ" }, 
            { "dy,u", "デュ" }, 
            { "dy,o", "デョ" }, 
            { "d,o", "ド" }, 
            { "d,u", "ドゥ" }, 
            { "n,a", "ナ" }, 
            { "n,i", "ニ" }, 
            { "ny,e", "ニェ" }, 
            { "ny,a", "ニャ" }, 
            { "ny,u", "ニュ" }, 
            { "ny,o", "ニョ" }, 
            { "n,u", "ヌ" }, 
            { "n,e", "ネ" }, 
            { "n,o", "ノ" }, 
            { "h,a", "ハ" }, 
            { "h,i", "ヒ" }, 
            { "hy,e", "ヒェ" }, 
            { "hy,a", "ヒャ" }, 
            { "hy,u", "ヒュ" }, 
            { "hy,o", "ヒョ" }, 
            { "f,u", "フ" }, 
            { "f,a", "ファ" }, 
            { "f,i", "フィ" }, 
            { "f,e", "フェ" }, 
            { "f,o", "フォ" }, 
            { "h,e", "ヘ" }, 
            { "h,o", "ホ" }, 
            { "b,a", "バ" }, 
            { "b,i", "ビ" }, 
            { "by,e", "ビェ" }, 
            { "by,a", "ビャ" }, 
            { "by,u", "ビュ" }, 
            { "by,o", "ビョ" }, 
            { "b,u", "ブ" }, 
            { "b,e", "ベ" }, 
            { "b,o", "ボ" }, 
            { "p,a", "パ" }, 
            { "p,i", "ピ" }, 
            { "py,e", "ピェ" }, 
            { "py,a", "ピャ" }, 
            { "py,u", "ピュ" }, 
            { "py,o", "ピョ" }, 
            { "p,u", "プ" }, 
            { "p,e", "ペ" }, 
            { "p,o", "ポ" }, 
            { "m,a", "マ" }, 
            { "m,i", "ミ" }, 
            { "my,e", "ミェ" }, 
            { "my,a", "ミャ" }, 
            { "my,u", "ミュ" }, 
            { "my,o", "ミョ" }, 
            { "m,u", "ム" }, 
            { "m,e", "メ" }, 
            { "m,o", "モ" }, 
            { "y,a", "ヤ" }, 
            { "y,u", "ユ" }, 
            { "y,o", "ヨ" }, 
            { "r,a", "ラ" }, 
            { "r,i", "リ" }, 
            { "ry,e", "リェ" }, 
            { "ry,a", "リャ" }, 
            { "ry,u", "リュ" }, 
            { "ry,o", "リョ" }, 
            { "r,u", "ル" }, 
            { "r,e", "レ" }, 
            { "r,o", "ロ" }, 
            { "w,a", "ワ" }, 
            { "N", "ン" }, 
            { "v,a", "ヴァ" }, 
            { "v,i", "ヴィ" }, 
            { "v,u", "ヴ" }, 
            { "v,e", "ヴェ" }, 
            { "v,o", "ヴォ" }, 
        };
    }
}
