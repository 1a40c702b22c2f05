/*
 * Unwraps a nullable TimeSpan for a binding target that needs a plain TimeSpan, and wraps it again
 * on the way back.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(Nullable<TimeSpan>), typeof(TimeSpan))]
    public sealed class NullableTimeSpanToTimeSpan : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var time = value as Nullable<TimeSpan>;
            // A null source, or a value that is not a TimeSpan, shows as zero.
            return time.HasValue ? time.Value : TimeSpan.Zero;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((TimeSpan)value).AsNullable();
        }
    }
}
