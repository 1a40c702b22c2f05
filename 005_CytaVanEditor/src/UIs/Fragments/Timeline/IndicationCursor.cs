/*
 * Draws a 2-pixel-wide white vertical bar as the adorner's child and ties its height to the
 * adorned element's ActualHeight through a binding, shortened by a converter so the bar stops
 * above the horizontal scroll bar area.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
    public sealed class IndicationCursor : MobileAdorner
    {
        public IndicationCursor(FrameworkElement adornedElement, FrameworkElement frameOfReference) : base(adornedElement, frameOfReference)
        {
            Child = new Rectangle
            {
                Margin = new Thickness(0, 1, 0, 0),
                Width = 2,
                Fill = Brushes.White
            };

            // The binding uses the adorned element itself as Source, so the bar is resized
            // whenever that element's layout height changes.
            Child.SetBinding(
                HeightProperty,
                new Binding("ActualHeight")
                {
                    Source = adornedElement,
                    Converter = new HeightAdjuster()
                });
        }

        [ValueConversion(typeof(double), typeof(double))]
        private sealed class HeightAdjuster : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Subtracts the system horizontal scroll bar height plus 5, so an ActualHeight of
                // 200 with a 17-pixel scroll bar gives a bar of 178.
                return (double)value - (SystemParameters.HorizontalScrollBarHeight + 5);
            }

            object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return null;
            }
        }
    }
}
