/*
 * One-way converter that reports whether a bound AnalyzeFlags value shares any bit with the flag
 * given as the converter parameter.
 */
using System;
using System.Windows.Data;
using CytaVan.ToolBarControl;

namespace CytaVan.SongEditorControl {
  public class FlagConverter : IValueConverter {

    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      var targetValue = (AnalyzeFlags)value;
      // The parameter may be a XAML string: value 5 with parameter "4" gives 5 & 4 = 4, so true.
      var shownParam = (AnalyzeFlags)System.Convert.ToInt32(parameter);
      return (targetValue & shownParam) != 0;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) {
      throw new NotSupportedException();
    }
  }
}
