/*
 * Maps a boolean to a taskbar progress state, showing normal progress when true and no progress
 * indicator when false, and maps the state back.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Shell;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(bool), typeof(TaskbarItemProgressState))]
    public sealed class BooleanToTaskbarItemProgressState : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? TaskbarItemProgressState.Normal : TaskbarItemProgressState.None;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Normal converts back to true; Indeterminate, Paused, Error and None all give
            // false.
            return (TaskbarItemProgressState)value == TaskbarItemProgressState.Normal;
        }
    }
}
