using System;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// トークトラックの台詞ごとの波形出力で使うファイル名の書式です。
    /// </summary>
    public sealed class WaveformsExportDialogCircuitForTalkTrack : ViewModelBase
    {
        public const string SerialNoParameter = "$SN$";
        public const string CastNameParameter = "$CN$";
        public const string TextParameter = "$TX$";
        public const string DateTimeParameter = "$DT$";

        public const string DefaultFileNamePattern = SerialNoParameter + "_" + CastNameParameter + "_" + TextParameter;

        /// <summary>
        /// Fills a pattern (a blank one falls back to fallbackPattern): the serial number is
        /// index + 1 padded to digitCount digits, e.g. 1 of 150 lines gives "001".
        /// </summary>
        public static string FormatFileName(string pattern, string fallbackPattern, int index, int digitCount, string castName, string text)
        {
            if (string.IsNullOrWhiteSpace(pattern)) pattern = fallbackPattern;
            return Utility.ProofreadingForFileName(pattern
                .Replace(SerialNoParameter, (index + 1).ToString("D" + digitCount))
                .Replace(CastNameParameter, castName ?? string.Empty)
                .Replace(TextParameter, text ?? string.Empty)
                .Replace(DateTimeParameter, DateTime.Now.ToString("yyyyMMdd")));
        }
    }
}
