/*
 * Maps a boolean binding value to a DataGrid selection mode and back, so one flag switches a grid
 * between multi-row (Extended) and single-row selection.
 */
using System;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Data;

namespace CytaVan.Editor.Converters
{
    [ValueConversion(typeof(bool), typeof(DataGridSelectionMode))]
    public sealed class BooleanToDataGridSelectionMode : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return (bool)value ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only Extended reads back as true, and Single reads back as false.
            return (DataGridSelectionMode)value == DataGridSelectionMode.Extended;
        }
    }
}
