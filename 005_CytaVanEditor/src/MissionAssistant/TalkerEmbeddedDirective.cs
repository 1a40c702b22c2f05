/*
 * Turns inline ruby markup in body text into <word pronunciation="..."> elements, strips such
 * elements back out, and detects and cleans 青空文庫 format text files. ReplaceToTSMetaText picks its
 * pattern from the setting's Language and, for Japanese, from the shared static CurrentForm. The
 * 青空文庫 patterns are built once at type initialization by string.Format from smaller pieces.
 * Conversion and detection log exceptions and fall back to the unchanged text or false.
 */
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.MissionAssistant
{
    internal static class TalkerEmbeddedDirective
    {
        /// <summary>
        /// Regex.Escape leaves these full-width marks unchanged, so each string keeps three
        /// characters and later patterns pick marks by index: ｜, 《, 》 here and ≪, ｜, ≫ below.
        /// </summary>
        private static readonly string directiveMarksFor青空文庫 = Regex.Escape("｜《》");
        private static readonly string directiveMarksForVOICEROID = Regex.Escape("≪｜≫");

        /// <summary>
        /// 青空文庫形式での埋め込み指令の記号文字で使用しているもの
        /// </summary>
        private const string additionalSymbols = "$=" + "^~" + "|`" + "+<>" + "＄＝" + "＾～" + "￥｜" + "＋＜＞";

        /// <summary>
        /// Yields character-class contents rather than a whole pattern: \p{P} plus
        /// additionalSymbols, minus 《 and 》 by .NET class subtraction, so it only works inside
        /// brackets.
        /// </summary>
        private static readonly string 青空文庫形式_記号パターン = string.Format(@"\p{{P}}{0}-[{1}{2}]", additionalSymbols, directiveMarksFor青空文庫[1], directiveMarksFor青空文庫[2]);
        /// <summary>
        /// ルビ入力パターン
        /// <br/>但しひらがななどに記号はつきません。
        /// </summary>
        private const string ルビ入力パターン = @"([\p{IsHiragana}\p{IsKatakana}]|((?<=[\p{IsHiragana}\p{IsKatakana}])’))+?";

        /// <summary>
        /// [形式名]基本指定
        /// <br/>Used: 単語(ルビ)
        /// </summary>
        private static readonly string 青空文庫形式_基本指定パターン = string.Format(@"{0}(?<word>[^{1}{2}]+?){1}(?<pronunciation>{3}){2}"
            , directiveMarksFor青空文庫[0]
            , directiveMarksFor青空文庫[1]
            , directiveMarksFor青空文庫[2]
            , ルビ入力パターン);

        /// <summary>
        /// [形式名]仮名のみ
        /// <br/>Used: 単語(ルビ)
        /// </summary>
        private static readonly string 青空文庫形式_仮名のみパターン = string.Format(@"(?<word>[\p{{IsHiragana}}\p{{IsKatakana}}]+?){0}(?<pronunciation>{2}){1}"
            , directiveMarksFor青空文庫[1]
            , directiveMarksFor青空文庫[2]
            , ルビ入力パターン);

        /// <summary>
        /// [形式名]簡易推測
        /// <br/>Used: [前文字](単語(ルビ))
        /// </summary>
        private static readonly string 青空文庫形式_簡易推測パターン = string.Format(@"(?<previous>[\s\p{{IsHiragana}}\p{{IsKatakana}}](?![{2}]))?(?<word>[^{0}{1}\s\p{{IsHiragana}}\p{{IsKatakana}}{2}]+?){0}(?<pronunciation>{3}){1}"
            , directiveMarksFor青空文庫[1]
            , directiveMarksFor青空文庫[2]
            , 青空文庫形式_記号パターン
            , ルビ入力パターン);

        /// <summary>
        /// 埋め込み指令全パターンの正規表現
        /// </summary>
        private static readonly string 青空文庫形式_パターン = string.Format(@"({0})|({1})|({2})", 青空文庫形式_基本指定パターン, 青空文庫形式_仮名のみパターン, 青空文庫形式_簡易推測パターン);

        /// <summary>
        /// 現在の語句埋め込みモードを取得または設定します。
        /// </summary>
        public static EmbeddedDirectiveForm CurrentForm { get; set; }

        /// <summary>
        /// ルビ埋め込み形式テキストを、シナリオ書式の <c>word</c> で囲まれたWordMLのテキストに変換します。
        /// </summary>
        /// <param name="setting">変換先ボーカロイドの共有データ</param>
        /// <param name="text">書式を含む本文テキスト</param>
        /// <returns>変換後のテキスト</returns>
        public static string ReplaceToTSMetaText(VocalizerSetting setting, string text)
        {
            try
            {
                // A null setting returns the text unchanged, and so does blank text. The castId
                // overload passes null when no cast matches, but it calls SingleOrDefault outside
                // this try, so duplicate Ids throw to its caller.
                if (setting == null || string.IsNullOrWhiteSpace(text)) return text;

                switch (setting.Language)
                {
                    case Language.Japanese:
                        // CurrentForm is static, so every caller converts with the same form; any
                        // other form leaves Japanese text unchanged.
                        switch (CurrentForm)
                        {
                            case EmbeddedDirectiveForm.青空文庫風:
                                // Alternatives are tried in order at each position:
                                // ｜word《reading》, then a kana word《reading》, then a non-kana word
                                // with an optional preceding space or kana captured as previous
                                // and written back before the element. For example, "は漢字《かんじ》"
                                // fails the first two alternatives and becomes は<word
                                // pronunciation="かんじ">漢字</word>.
                                return Regex.Replace(text, 青空文庫形式_パターン, delegate (Match match)
                                {
                                    return string.Format("{2}<word pronunciation=\"{1}\">{0}</word>"
                                        , match.Groups["word"].Value
                                        , match.Groups["pronunciation"].Value
                                        , match.Groups["previous"].Value);
                                });
                            case EmbeddedDirectiveForm.VOICEROID風:
                                // VOICEROID form is ≪word｜reading≫ with any word characters, but
                                // the reading must be kana; other spans are left as written.
                                return Regex.Replace(text, $@"{directiveMarksForVOICEROID[0]}(?<word>.+?){directiveMarksForVOICEROID[1]}(?<pronunciation>{ルビ入力パターン}){directiveMarksForVOICEROID[2]}", delegate (Match match)
                                {
                                    return $@"<word pronunciation=""{match.Groups["pronunciation"].Value}"">{match.Groups["word"].Value}</word>";
                                });
                            default:
                                return text;
                        }

                    case Language.Chinese:
                        // Chinese ignores CurrentForm and accepts any reading, taking the shortest
                        // span: ｜你好《nǐ hǎo》 becomes <word pronunciation="nǐ hǎo">你好</word>.
                        return Regex.Replace(text, $@"{directiveMarksFor青空文庫[0]}(?<word>.+?){directiveMarksFor青空文庫[1]}(?<pronunciation>.+?){directiveMarksFor青空文庫[2]}", delegate (Match match)
                        {
                            return $@"<word pronunciation=""{match.Groups["pronunciation"].Value}"">{match.Groups["word"].Value}</word>";
                        });

                    default:
                        return text;
                }
            }
            catch (System.Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
                return text;
            }
        }

        /// <summary>
        /// ルビ埋め込み形式テキストを、シナリオ書式の <c>word</c> で囲まれたWordMLのテキストに変換します。
        /// </summary>
        /// <param name="castId">変換先キャストのID</param>
        /// <param name="text">書式を含む本文テキスト</param>
        /// <returns>変換後のテキスト</returns>
        public static string ReplaceToTSMetaText(string castId, string text)
            => ReplaceToTSMetaText(ObjectHolder.ProductLibrary.AvailableTalkVocalSources.SingleOrDefault(item => item.Id == castId), text);

        /// <summary>
        /// ルビ埋め込みテキストから書式指定部分のみ取り除きます。
        /// </summary>
        /// <param name="text">変換前のテキスト</param>
        /// <returns>変換後のテキスト</returns>
        public static string TrimDirectives(string text)
        {
            // Removes word tags and any tag whose name starts with w, case-insensitively, keeping
            // the enclosed text: <word pronunciation="かんじ">漢字</word> becomes 漢字.
            return Regex.Replace(text, "(<word.*?>)|(</word>)|(<w.*?>)|(</w>)", string.Empty, RegexOptions.IgnoreCase);
        }

        /// <summary>
        /// Checks at most the last 1024 bytes for the marker line, then restores the stream
        /// position; a null reader or a read error is logged and gives false.
        /// </summary>
        public static bool Is青空文庫(System.IO.StreamReader reader)
        {
            try
            {
                if (reader == null) throw new System.ArgumentNullException(nameof(reader));
                // シーク位置を保存
                long seek = reader.BaseStream.Position;
                // 最後の1024バイト以内に青空文庫か否かが書かれている可能性が高い
                long length = 1024;
                if (reader.BaseStream.Length > length)
                {
                    // A negative offset from the end; streams of 1024 bytes or fewer are read from
                    // the current position instead.
                    reader.BaseStream.Seek(-length, System.IO.SeekOrigin.End);
                }
                // テキストを末尾まで読み込み
                string fileText = reader.ReadToEnd();
                // シーク位置を復帰
                reader.BaseStream.Position = seek;

                // ファイルの様式
                return !string.IsNullOrEmpty(fileText) && fileText.IsMatch(@"^青空文庫(作成)|(収録)ファイル：", RegexOptions.Multiline);
            }
            catch (System.Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
                return false;
            }
        }

        /// <summary>
        /// A null or blank path, or a file that cannot be opened, is logged and gives false; the
        /// file is opened read-only with shared read access and decoded as Shift-JIS.
        /// </summary>
        public static bool Is青空文庫(string filePath = null)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(filePath)) throw new System.ArgumentNullException("filePath");
                using (var reader = new System.IO.StreamReader(
                           System.IO.File.Open(filePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read)
                           , Encoding.GetEncoding("shift-jis")))
                {
                    return Is青空文庫(reader);
                }
            }
            catch (System.Exception ex)
            {
                Utilities.Logger.WriteErrorLog(ex);
                return false;
            }
        }

        public static string TrimCommentFor青空文庫(string text)
        {
            // Removes ［＃…］ notes with an optional leading ※, taking the shortest span on one line:
            // "本文［＃注記］続き" becomes "本文続き".
            return Regex.Replace(text, @"※?［＃.+?］", string.Empty);
        }
    }
}
