using System;
using System.Globalization;
using System.Windows.Data;

namespace CytaVan.Editor.Converters
{
    /// <summary>
    /// Negates a flag both ways, e.g. for the song editor's IsValueMode bound to
    /// ShowsParametersInPercentage.
    /// </summary>
    [ValueConversion(typeof(bool), typeof(bool))]
    public sealed class Inverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
