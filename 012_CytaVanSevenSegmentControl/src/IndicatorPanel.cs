/*
 * Draws a small three-slot seven-segment readout, or a centred line of text, onto a canvas.
 * OnRender picks the mode from IsValueMode. In text mode it draws ValueText. Otherwise it splits
 * Number into digits with calcFigureNumber and draws one bitmap per slot from the shared static
 * image table. All three properties are registered with AffectsRender, so setting any of them
 * causes a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.SevenSegmentControl
{
    class IndicatorPanel : Canvas
    {
        /// <summary>
        /// Shared by every panel. Indices 0 to 9 are the digit images, so a digit value can index
        /// the array directly. Indices 10 and 11 are used only for the leftmost slot.
        /// </summary>
        private static BitmapImage[] numberImage = new BitmapImage[]
        {
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_0.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_1.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_2.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_3.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_4.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_5.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_6.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_7.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_8.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_9.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_1n.png", UriKind.Absolute)),
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SevenSegmentControl;component/Resources/7seg_1c.png", UriKind.Absolute))
        };

        private static Brush textBrush = Brushes.White;
        private static Typeface typeFace = new Typeface("Meiryo");

        /// <summary>
        /// AffectsRender makes WPF invalidate the visual when Number changes, and that is what
        /// makes OnRender run again. The same holds for the two properties below.
        /// </summary>
        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.Register("Number", typeof(Int32), typeof(IndicatorPanel),
                new FrameworkPropertyMetadata(0,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public static readonly DependencyProperty ValueTextProperty =
            DependencyProperty.Register("ValueText", typeof(String), typeof(IndicatorPanel),
                new FrameworkPropertyMetadata("",
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public static readonly DependencyProperty IsValueModeProperty =
            DependencyProperty.Register("IsValueMode", typeof(Boolean), typeof(IndicatorPanel),
                new FrameworkPropertyMetadata(false,
                    FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public int Number
        {
            get { return (int)this.GetValue(NumberProperty); }
            set { this.SetValue(NumberProperty, value); }
        }

        public String ValueText
        {
            get { return (String)this.GetValue(ValueTextProperty); }
            set { this.SetValue(ValueTextProperty, value); }
        }

        public Boolean IsValueMode
        {
            get { return (Boolean)this.GetValue(IsValueModeProperty); }
            set { this.SetValue(IsValueModeProperty, value); }
        }

        /// <summary>
        /// Freezing the shared bitmaps and brush makes them read-only, so the same instances can be
        /// handed to every panel's DrawingContext.
        /// </summary>
        static IndicatorPanel()
        {
            foreach (var found in numberImage)
            {
                found.Freeze();
            }
            textBrush.Freeze();
        }

        public IndicatorPanel()
            : base()
        {
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                if (IsValueMode)
                {
                    var formattedText = new FormattedText(ValueText,
                        System.Globalization.CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, typeFace, 12.0, textBrush);
                    // Centres the text in a 44-unit-wide area. For example, text 20 wide gives x =
                    // 12, and text wider than 44 gets a negative x and spills over both edges.
                    var x = (44.0 - formattedText.Width) / 2.0;
                    drawingContext.DrawText(formattedText, new Point(x, -1));
                }
                else
                {
                    //サイズ外の場合はなにもしない
                    if (Number > 100 ||
                        Number < 0)
                    {
                        return;
                    }

                    // Digits come back least significant first, e.g. 42 gives [2, 4] and 100 gives
                    // [0, 0, 1].
                    var lstNumber = calcFigureNumber(Number);
                    // The leftmost slot uses image 11 only for a three-digit number, which in the
                    // 0 to 100 range means only 100. Every other number uses image 10.
                    drawingContext.DrawImage(lstNumber.Count < 3 ? numberImage[10] : numberImage[11], new Rect(-1, 0, 12, 16));
                    // A single-digit number gets the 0 image in the tens slot, so 7 draws images
                    // 10, 0 and 7.
                    drawingContext.DrawImage(numberImage[lstNumber.Count < 2 ? 0 : lstNumber[1]], new Rect(12, 0, 12, 16));
                    drawingContext.DrawImage(numberImage[lstNumber[0]], new Rect(25, 0, 12, 16));
                }
            }
            catch (Exception ex)
            {
                // Any drawing failure is written to the trace and otherwise ignored, leaving
                // whatever was drawn before the exception.
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// The do-while runs at least once, so 0 yields [0] rather than an empty list, which keeps
        /// lstNumber[0] valid in OnRender. A negative input would give negative remainders, but
        /// OnRender filters those numbers out first.
        /// </summary>
        public List<Int32> calcFigureNumber(Int32 digit)
        {
            var lstNum = new List<Int32>();
            do
            {
                lstNum.Add(digit % 10);
                digit = digit / 10;
            } while (digit != 0);
            return lstNum;
        }
    }
}
