// Stands in for the Extended WPF Toolkit (Xceed.Wpf.Toolkit) numeric up-down controls, which no
// package source serves here: only the members the song editor's dialogs use (Text, IsEnabled,
// Minimum, Maximum). The value typed is kept within Minimum..Maximum when the box loses focus.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public abstract class NumericUpDownBase<T> : TextBox where T : struct, IComparable<T>, IConvertible
    {
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(T?), typeof(NumericUpDownBase<T>));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(T?), typeof(NumericUpDownBase<T>));

        public T? Minimum { get => (T?)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public T? Maximum { get => (T?)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }

        protected override void OnLostFocus(RoutedEventArgs e)
        {
            try {
                var v = (T)Convert.ChangeType(Text, typeof(T), CultureInfo.CurrentCulture);
                if (Minimum.HasValue && v.CompareTo(Minimum.Value) < 0) v = Minimum.Value;
                if (Maximum.HasValue && v.CompareTo(Maximum.Value) > 0) v = Maximum.Value;
                Text = Convert.ToString(v, CultureInfo.CurrentCulture);
            } catch (FormatException) {
            } catch (OverflowException) {
            }
            base.OnLostFocus(e);
        }
    }

    public class IntegerUpDown : NumericUpDownBase<int> { }

    public class DoubleUpDown : NumericUpDownBase<double> { }
}
