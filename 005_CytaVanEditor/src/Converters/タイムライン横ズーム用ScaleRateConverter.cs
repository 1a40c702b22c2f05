/*
 * Turns an integer zoom step into a horizontal timeline scale rate by indexing a fixed table of
 * 100 rates. Static methods do the same lookup and find the step nearest a given rate. Steps below
 * 0 clamp to the first rate and steps above 99 to the last, so any integer is accepted. The
 * default UI step 49 is the index of rate 1.0. Binding back throws NotSupportedException.
 */
using CytaVan.Editor.Data;
using System;
using System.Linq;
using System.Windows.Data;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(int), typeof(double))]
    public sealed class タイムライン横ズーム用ScaleRateConverter : IValueConverter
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
        public const double UI上の初期値 = 49D;

        #endregion

        //
        // 静的変数
        //
        static readonly double[] immediates = new double[] { 0.024, 0.028, 0.032, 0.036, 0.04, 0.044, 0.048, 0.052, 0.056, 0.06, 0.064, 0.068, 0.072, 0.076, 0.08, 0.084, 0.088, 0.092, 0.096, 0.1, 0.13, 0.16, 0.19, 0.22, 0.25, 0.28, 0.31, 0.34, 0.37, 0.4, 0.43, 0.46, 0.49, 0.52, 0.55, 0.58, 0.61, 0.64, 0.67, 0.7, 0.73, 0.76, 0.79, 0.82, 0.85, 0.88, 0.91, 0.94, 0.97, 1.0, 1.04, 1.08, 1.12, 1.16, 1.2, 1.24, 1.28, 1.32, 1.36, 1.4, 1.44, 1.48, 1.52, 1.56, 1.6, 1.64, 1.68, 1.72, 1.76, 1.8, 1.84, 1.88, 1.92, 1.96, 2.0, 2.04, 2.08, 2.12, 2.16, 2.2, 2.24, 2.28, 2.32, 2.36, 2.4, 2.44, 2.48, 2.52, 2.56, 2.6, 2.64, 2.68, 2.72, 2.76, 2.8, 2.84, 2.88, 2.92, 2.96, 3.00, };

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // For example, step 49 gives 1.0, -3 gives 0.024 and 150 gives 3.0; a value that is
            // not a boxed int makes the unboxing cast throw.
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
            // Exact equality is tried first, so a rate taken from the table maps back to its own
            // step.
            var found = System.Array.IndexOf(immediates, immediate);
            if (found != -1)
            {
                return found;
            }

            // Otherwise the entry with the smallest absolute difference wins; for 0.5, the
            // neighbours 0.49 and 0.52 differ by 0.01 and 0.02, so step 32 is returned.
            return immediates.Select((item, index) => new { index, difference = System.Math.Abs(item - immediate) }).MinimumElement(item => item.difference).index;
        }
    }
}
