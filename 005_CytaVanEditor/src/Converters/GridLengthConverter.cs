using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(double), typeof(GridLength))]
    public sealed class GridLengthConverter : System.Windows.Data.IValueConverter
    {
        /// <summary>
        /// Carries the dragged grid length and the partition index taken from the binding parameter
        /// to the BackConverted handler.
        /// </summary>
        internal class ConvertEventArgs : System.EventArgs
        {
            public double Height;
            public int Partition;

            public ConvertEventArgs(double height, int partition)
            {
                this.Height = height;
                this.Partition = partition;
            }
        }

        internal delegate double ConvertEventHandler(object sender, ConvertEventArgs args);

        /// <summary>
        /// Static, so a single handler serves every instance; the value it returns becomes the
        /// source value in ConvertBack.
        /// </summary>
        internal static event ConvertEventHandler BackConverted;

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
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                var globalHeight = (double)value;
                // Star units make the bound double a proportional weight, not a pixel height.
                return new GridLength(globalHeight, GridUnitType.Star);
            }
            catch
            {
                // A non-double value yields the boxed int 0 rather than a GridLength.
                return 0;
            }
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
            try
            {
                // With no handler attached, or a value that is not a GridLength, or a parameter
                // that does not convert to Int32, the source receives 0.
                return BackConverted == null ? 0 : BackConverted(null, new ConvertEventArgs(((GridLength)value).Value, System.Convert.ToInt32(parameter)));
            }
            catch
            {
                return 0;
            }
        }
    }
}
