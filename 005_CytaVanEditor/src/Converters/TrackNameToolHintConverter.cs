namespace CytaVan.Editor.Converters
{
    [System.Windows.Data.ValueConversion(typeof(string), typeof(string))]
    public sealed class TrackNameToolHintConverter : System.Windows.Data.IValueConverter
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
            // Measures the name at 10 points in the bold メイリオ typeface defined below, so the width
            // matches how the header renders it.
            var a = new System.Windows.Media.FormattedText((value as string) ?? string.Empty, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, typeface, 10D, System.Windows.Media.Brushes.Black);
            // When the text fits within the width given as the parameter, the fixed resource
            // tooltip is shown; otherwise the full name is shown as its tooltip.
            return a.Width <= System.Convert.ToInt32(parameter) ? Properties.Resources.TrackHeader_TrackName_ToolTip : value;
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
        object System.Windows.Data.IValueConverter.ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        static readonly System.Windows.Media.Typeface typeface = new System.Windows.Media.Typeface(new System.Windows.Media.FontFamily("メイリオ"), System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, System.Windows.FontStretches.Normal);
    }
}
