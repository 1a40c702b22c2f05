using CytaVan.Editor.UIs.BuiltInImages;
using System;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;

namespace CytaVan.Editor.Converters
{
    /// <summary>
    /// The track header's built-in images (UIs/BuiltInImages) from the set for the track's height, 96 px times the
    /// timeline's vertical zoom: <see cref="BroadTrackHeader"/> from 96 px, <see cref="MiddleTrackHeader"/> from 62 px
    /// (the default 72 px among them), <see cref="NarrowTrackHeader"/> below.
    /// One value (the height): the image the parameter names, or the first of the names it lists that the set has;
    /// null when it has none (Narrow has no VOLUMEFADER_BASE and, of the pan fader, only PANFADER_BASE_VESTIGE).
    /// Four values (the height, a button's image name, its IsChecked and IsEnabled): the button's _VESTIGE image while
    /// it is disabled, else its _ON or _OFF image, else the one of the name alone (Broad's CAST_BUTTON).
    /// </summary>
    [ValueConversion(typeof(double), typeof(ImageSource))]
    public sealed class TrackHeightToBuiltInImage : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var height = value as double? ?? 0D;
            var set = height >= 96D ? typeof(BroadTrackHeader) : height >= 62D ? typeof(MiddleTrackHeader) : typeof(NarrowTrackHeader);
            // Middle takes the mute, solo and freeze images of Broad through properties, the others are fields.
            return (parameter as string ?? string.Empty).Split(' ')
                .Select(name => set.GetField(name)?.GetValue(null) ?? set.GetProperty(name)?.GetValue(null))
                .FirstOrDefault(image => image != null);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var name = values[1] as string;
            var state = values[3] as bool? == false ? "_VESTIGE" : values[2] as bool? == true ? "_ON" : "_OFF";
            return Convert(values[0], targetType, name + state + " " + name, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
