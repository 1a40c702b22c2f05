namespace CytaVan.Editor.Converters
{
    //
    // Summary:
    //     指定した日付/時刻値の書式設定に、日付/時刻の値を変換します。
    [System.Windows.Data.ValueConversion(typeof(System.Nullable<System.TimeSpan>), typeof(string))]
    public sealed class TimeSpanToString : System.Windows.Data.IValueConverter
    {
        //
        // 概要:
        //     WPF の値をソース ビューから変換して、ターゲット ビューに WPF のデータを表します。
        //
        // パラメーター:
        //   value:
        //     ソースのバインディング オブジェクトの値。
        //
        //   targetType:
        //     バインディング ターゲット プロパティの型。
        //
        //   parameter:
        //     使用するコンバーターのパラメーター。
        //
        //   culture:
        //     現在のカルチャを使用するコンバーター。
        //
        // 戻り値:
        //     次の値のいずれか。 戻り値 説明 変換された値。 ソースの値の変換に使用できました。 System.Windows.DependencyProperty.UnsetValue
        //     次のいずれかのケースが該当します。 System.Object が予期された型に一致しない場合の placeholder オブジェクトを返します。 FallbackValue
        //     または System.Windows.DependencyProperty.UnsetValue が指定された場合の固有の placeholder オブジェクト。
        //     値は変換できません。 かわりに、null 参照が使用されます。 reference is used instead.
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return null;
            }

            // A boxed TimeSpan? arrives either as a boxed TimeSpan or null, so after the null
            // check the value is always unboxed as a TimeSpan here.
            return Format(value is System.TimeSpan? (System.TimeSpan)value : ((System.TimeSpan?)value).Value);
        }

        //
        // 概要:
        //     WPF の値をターゲット ビューから変換して、ソース ビューに WPF のデータを表します。
        //
        // パラメーター:
        //   value:
        //     コンバーターに渡されるターゲット値。
        //
        //   targetType:
        //     ソース バインディング オブジェクトが変換する型。
        //
        //   parameter:
        //     使用するターゲット値の値
        //
        //   culture:
        //     使用するコンバーターのカルチャ。               現在のカルチャを使用するコンバーター。
        //
        // 戻り値:
        //     次の値のいずれか。 戻り値 説明 変換された値。 接続後の変換値で値の変換に使用できました。 System.Windows.Data.Binding.DoNothing
        //     バインディングは何もせず、その他の操作が行われます。 System.Windows.DependencyProperty.UnsetValue
        //     値は変換できませんでした。 結果バインディングに使用されない、バインディングの依存関係プロパティは、デフォルト値を使用します。
        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Parsing of the edited text is left to the utility, including what a null from a
            // non-string value yields.
            return Utilities.Utility.SecondsBasedStringToTimeSpan(value as string);
        }

        public static string Format(System.TimeSpan time, bool forcesSigning = false)
        {
            // Minutes are the whole total, zero-padded to three digits, with seconds and
            // milliseconds taken from the span; for example 1 hour 2 minutes 3.5 seconds gives
            // "062:03.500". The sign comes from the span, so a negative span shows "-" and a
            // positive one shows "+" only when forcesSigning is set.
            return string.Format("{0}{1:D3}:{2:ss\\.fff}", time >= System.TimeSpan.Zero ? forcesSigning ? "+" : string.Empty : "-", (int)System.Math.Abs(time.TotalMinutes), time);
        }
    }
}
