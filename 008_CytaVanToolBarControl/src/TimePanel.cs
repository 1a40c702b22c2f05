/*
 * Draws the current playback position as seven-segment digit bitmaps, either as minutes, seconds
 * and milliseconds or as the three counters in Bars, depending on TimeBase. Every property is
 * flagged AffectsRender, so assigning TimeBase, Seconds or Bars invalidates the visual and
 * OnRender redraws the whole readout. OnRender splits each value with GetFigureNumber, pads
 * missing leading digits with zeros, and draws each digit through DrawNumber at fixed positions.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.ToolBarControl
{
    /// <summary>
    /// タイムパネルに表示する「現在の再生位置」の描画を担当
    /// </summary>
    internal class TimePanel : Canvas
    {
        /// <summary>
        /// Indexed directly by digit value 0 to 9; the array is shared by all instances and frozen
        /// in the static constructor.
        /// </summary>
        private static BitmapImage[] numberImage =
        {
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_0.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_1.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_2.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_3.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_4.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_5.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_6.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_7.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_8.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/7seg_9.png")),
        };

        /// <summary>
        /// Label strips drawn above the digits to show the active mode; the seconds and bars strips
        /// use the same rectangle.
        /// </summary>
        private static BitmapImage indicatorSecondsImage = new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/indicator_seconds.png"));
        private static BitmapImage indicatorBarsImage = new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/indicator_bars.png"));
        private static BitmapImage indicatorBarsDummyImage = new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/indicator_bars_seal.png"));

        public int TimeBase
        {
            get { return (int)GetValue(TimeBaseProperty); }
            set { SetValue(TimeBaseProperty, value); }
        }

        public TimeSpan Seconds
        {
            get { return (TimeSpan)GetValue(SecondsProperty); }
            set { SetValue(SecondsProperty, value); }
        }

        public int[] Bars
        {
            get { return (int[])GetValue(BarsProperty); }
            set { SetValue(BarsProperty, value); }
        }

        /// <summary>
        /// 0 selects the seconds readout and 1 the Bars readout; any other value leaves the panel
        /// blank.
        /// </summary>
        public static readonly DependencyProperty TimeBaseProperty =
            DependencyProperty.Register("TimeBase", typeof(int), typeof(TimePanel), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public static readonly DependencyProperty SecondsProperty =
            DependencyProperty.Register("Seconds", typeof(TimeSpan), typeof(TimePanel), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// The three entries are drawn as three, two and three digits; the default all-zero array
        /// shows 000 00 000. Only assigning a new array triggers a redraw, because editing elements
        /// in place leaves the reference unchanged.
        /// </summary>
        public static readonly DependencyProperty BarsProperty =
            DependencyProperty.Register("Bars", typeof(int[]), typeof(TimePanel), new FrameworkPropertyMetadata(new int[3], FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// Frozen bitmaps are immutable and can be shared by every panel instance.
        /// </summary>
        static TimePanel()
        {
            foreach (var item in numberImage)
            {
                item.Freeze();
            }
            indicatorSecondsImage.Freeze();
            indicatorBarsImage.Freeze();
            indicatorBarsDummyImage.Freeze();
        }

        internal TimePanel()
        {
        }

        /// <summary>
        /// Both modes fill the same eight digit cells, grouped 3-2-3, so switching TimeBase only
        /// changes the numbers and the label strip. Exceptions while drawing are caught and end the
        /// pass.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try 
            {
                switch (TimeBase)
                {
                    case 0:
                        drawingContext.DrawImage(indicatorSecondsImage, new Rect(56, 6, 41, 5));
                        // Hours are folded into the minutes group, e.g. 1 h 5 min gives 65, digits
                        // [5, 6], drawn as 0 6 5.
                        List<int> sHour = GetFigureNumber(Seconds.Hours * 60 + Seconds.Minutes);
                        // Missing high digits are drawn as 0 for fixed-width padding; index 0 of
                        // the list is always the units digit.
                        DrawNumber(drawingContext, 16, 14, sHour.Count < 3 ? 0 : sHour[2]);
                        DrawNumber(drawingContext, 30, 14, sHour.Count < 2 ? 0 : sHour[1]);
                        DrawNumber(drawingContext, 44, 14, sHour[0]);

                        List<int> sSec = GetFigureNumber(Seconds.Seconds);
                        DrawNumber(drawingContext, 63, 14, sSec.Count < 2 ? 0 : sSec[1]);
                        DrawNumber(drawingContext, 77, 14, sSec[0]);

                        // Milliseconds are padded to three digits, e.g. 7 ms gives [7] and draws 0
                        // 0 7.
                        List<int> sMsec = GetFigureNumber(Seconds.Milliseconds);
                        DrawNumber(drawingContext, 96, 14, sMsec.Count < 3 ? 0 : sMsec[2]);
                        DrawNumber(drawingContext, 110, 14, sMsec.Count < 2 ? 0 : sMsec[1]);
                        DrawNumber(drawingContext, 124, 14, sMsec[0]);
                        break;

                    case 1:
                        drawingContext.DrawImage(indicatorBarsImage, new Rect(56, 6, 41, 5));
                        // The same padding rules as the seconds mode apply to the three entries of
                        // Bars, in order.
                        List<int> b = GetFigureNumber(Bars[0]);
                        DrawNumber(drawingContext, 16, 14, b.Count < 3 ? 0 : b[2]);
                        DrawNumber(drawingContext, 30, 14, b.Count < 2 ? 0 : b[1]);
                        DrawNumber(drawingContext, 44, 14, b[0]);

                        List<int> t = GetFigureNumber(Bars[1]);
                        DrawNumber(drawingContext, 63, 14, t.Count < 2 ? 0 : t[1]);
                        DrawNumber(drawingContext, 77, 14, t[0]);

                        List<int> s = GetFigureNumber(Bars[2]);
                        DrawNumber(drawingContext, 96, 14, s.Count < 3 ? 0 : s[2]);
                        DrawNumber(drawingContext, 110, 14, s.Count < 2 ? 0 : s[1]);
                        DrawNumber(drawingContext, 124, 14, s[0]);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception)
            {

            }
        }

        private void DrawNumber(DrawingContext drawingContext, double x, double y, int n)
        {
            // Scales the digit bitmap into a 14 by 20 cell at (x, y); n must be 0 to 9.
            drawingContext.DrawImage(numberImage[n], new Rect(x, y, 14, 20));
        }

        /// <summary>
        /// Returns decimal digits least significant first, e.g. 65 gives [5, 6]; the do-while
        /// yields [0] for 0, so index 0 always exists.
        /// </summary>
        private List<int> GetFigureNumber(int digit)
        {
            List<int> ret = new List<int>();

            do
            {
                ret.Add(digit % 10);
                digit /= 10;
            } while (digit != 0);

            return ret;
        }
    }
}
