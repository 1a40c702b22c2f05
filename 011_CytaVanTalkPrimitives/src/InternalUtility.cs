/*
 * Converts Japanese text between half-width and full-width forms and between hiragana and katakana
 * by calling the Windows LCMapString function under the ja-JP locale. Each converter returns null
 * or empty input unchanged and otherwise goes through ConvertString, which asks MapString for the
 * needed length and then fills a buffer. MapString falls back to a Kernel32 replacement class once
 * the native call is found missing, and remembers that in a static flag.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;

namespace CytaVan.Talk.Primitives
{
    // 各種文字列をDLLレベルで変換するクラスです。
    internal static class InternalUtility
    {
        // 半角と全角、ひらがなとカタカナの間で文字列を変換します。
        #region importing

        [DllImport("Kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern int LCMapString(
            int Locale, LCMapStringFlags dwMapFlags, string lpSrcStr, int cchSrc, char[] lpDestStr, int cchDest);

        [Flags]
        private enum LCMapStringFlags : uint
        {
            LCMAP_HIRAGANA = 0x00100000,
            LCMAP_KATAKANA = 0x00200000,
            LCMAP_HALFWIDTH = 0x00400000,
            LCMAP_FULLWIDTH = 0x00800000,
            NORM_IGNOREKANATYPE = 0x00010000,
            /// <summary>
            /// ToHiragana passes the hiragana and full-width flags together through this combined
            /// value.
            /// </summary>
            LCMAP_HIRAGANA_FLEXIBLE = (LCMAP_HIRAGANA | LCMAP_FULLWIDTH),
        }

        // Win32のLCMapStringがない環境（Linux/Mono）ではstubs/Kernel32の置き換えを使う
        private static bool lacksWin32;

        /// <summary>
        /// After the first EntryPointNotFoundException or DllNotFoundException the native call is
        /// not tried again in this process, and every later call goes straight to the Kernel32
        /// replacement with the flags cast to uint.
        /// </summary>
        private static int MapString(int locale, LCMapStringFlags flags, string source, int sourceLength, char[] destination, int destinationLength)
        {
            if (!lacksWin32)
            {
                try
                {
                    return LCMapString(locale, flags, source, sourceLength, destination, destinationLength);
                }
                catch (Exception ex) when (ex is EntryPointNotFoundException || ex is DllNotFoundException)
                {
                    lacksWin32 = true;
                }
            }
            return Kernel32.LCMapString(locale, (uint)flags, source, sourceLength, destination, destinationLength);
        }

        #endregion

        #region static members

        private static readonly CultureInfo japaneseCulture = CultureInfo.GetCultureInfo("ja-JP");

        internal static String NarrowString(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            return ConvertString(value, LCMapStringFlags.LCMAP_HALFWIDTH);
        }

        internal static String WidenString(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            return ConvertString(value, LCMapStringFlags.LCMAP_FULLWIDTH);
        }

        internal static String ToKatakana(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            return ConvertString(value, LCMapStringFlags.LCMAP_KATAKANA);
        }

        internal static String ToHiragana(String value)
        {
            if (String.IsNullOrEmpty(value))
            {
                return value;
            }

            return ConvertString(value, LCMapStringFlags.LCMAP_HIRAGANA_FLEXIBLE);
        }

        private static String ConvertString(String value, LCMapStringFlags flags)
        {
            // The first call passes no buffer and a zero length, which asks only for the required
            // output size; zero means the mapping failed, and the input is returned unchanged.
            var length = MapString(japaneseCulture.LCID, flags, value, value.Length, null, 0);

            if (length == 0)
            {
                return value;
            }

            var destinationStr = new Char[length];
            length = MapString(japaneseCulture.LCID, flags, value, value.Length, destinationStr, destinationStr.Length);

            // A failed second call also falls back to the original string instead of returning a
            // partly filled buffer.
            if (length <= 0)
            {
                return value;
            }

            // バックスラッシュは全角で返すようにする
            return (new String(destinationStr)).Replace('\\', '￥');
        }

        #endregion
    }
}
