/*
 * Turns an integer zoom step into a vertical timeline scale rate from a fixed ten-entry table,
 * clamping steps outside 0 to 9. Static methods do the same lookup and find the step nearest a
 * rate. The default UI step 3 selects rate 0.75. Binding back throws NotSupportedException.
 */
using CytaVan.Editor.Data;
using System;
using System.Linq;
using System.Windows.Data;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(int), typeof(double))]
    public sealed class タイムライン縦ズーム用ScaleRateConverter : IValueConverter
    {
        //------------------------------------------------------
        //
        //  公開定数
        //
        //------------------------------------------------------

        #region 公開定数

        /// <summary>
        /// ユーザインターフェース上の初期値です。
        /// </summary>
        public const double UI上の初期値 = 3D;

        #endregion

        //
        // 静的変数
        //
        static readonly double[] immediates = new double[] { 0.375D, 0.49D, 0.6458333333333334D, 0.75D, 0.85D, 1D, 1.2D, 1.4D, 1.6D, 1.8D, };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example, step 5 gives 1.0, and any step of 9 or more gives 1.8.
            return immediates[System.Math.Min(immediates.Length - 1, System.Math.Max(0, (int)value))];
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }

        public static double ConvertDirectly(int index)
        {
            return immediates[System.Math.Min(immediates.Length - 1, System.Math.Max(0, index))];
        }

        public static int InvertDirectly(double immediate)
        {
            var found = System.Array.IndexOf(immediates, immediate);
            if (found != -1)
            {
                return found;
            }

            // A rate between entries maps to the closest one; 0.9 is 0.05 from 0.85 but 0.1 from
            // 1.0, so step 4 is returned.
            return immediates.Select((item, index) => new { index, difference = System.Math.Abs(item - immediate) }).MinimumElement(item => item.difference).index;
        }
    }
}
