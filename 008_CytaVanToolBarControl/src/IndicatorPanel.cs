/*
 * Draws the tempo, time signature and quantize readouts as seven-segment digit bitmaps on a
 * Canvas. A property-changed callback splits Tempo into five digits and caches them in
 * tempoNumbers. OnRender reads Beat and Quantize directly. Every registered property is flagged
 * AffectsRender, so assigning any of them invalidates the visual and WPF calls OnRender again,
 * which redraws all digits at fixed pixel positions. GetFigureNumber supplies digits least
 * significant first, and DrawNumber maps each digit to its bitmap.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.ToolBarControl
{
    /// <summary>
    /// タイムパネルで表示するテンポとビートの値の描画を担当
    /// </summary>
    internal class IndicatorPanel : Canvas
    {
        // 4分音符当たりの解像度
        private const int PPQ = 960;

        /// <summary>
        /// Indexed directly by digit value, so DrawNumber needs n from 0 to 9; the array is shared
        /// by all instances and frozen in the static constructor.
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
        /// Index 0 is drawn for a plain quantize value and index 1 for a triplet, matching the
        /// qNumerator value computed in OnRender.
        /// </summary>
        private static BitmapImage[] tripletImage =
        {
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/triplet_off.png")),
            new BitmapImage(new System.Uri(@"pack://application:,,,/CytaVan.ToolBarControl;component/Resources/triplet_on.png")),
        };

        public double Tempo
        {
            get { return (double)GetValue(TempoProperty); }
            set { SetValue(TempoProperty, value); }
        }

        public int[] Beat
        {
            get { return (int[])GetValue(BeatProperty); }
            set { SetValue(BeatProperty, value); }
        }

        public int Quantize
        {
            get { return (int)GetValue(QuantizeProperty); }
            set { SetValue(QuantizeProperty, value); }
        }

        public int QuantizeDenominator
        {
            get { return (int)GetValue(QuantizeDenominatorProperty); }
            set { SetValue(QuantizeDenominatorProperty, value); }
        }

        /// <summary>
        /// Tempo digits are kept in sync by the callback below rather than formatted in OnRender;
        /// the default 0.0 never triggers the callback, which fits tempoNumbers starting as all
        /// zeros.
        /// </summary>
        public static readonly DependencyProperty TempoProperty =
            DependencyProperty.Register("Tempo", typeof(double), typeof(IndicatorPanel), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender,
                new PropertyChangedCallback((d, e) =>
                {
                    var tb = d as IndicatorPanel;

                    var dVal = (double)e.NewValue;

                    // The format pads to three integer digits and rounds to two decimals, e.g.
                    // 98.456 becomes "098.46"; subtracting '0' below yields 0, 9, 8, 4, 6, and
                    // index 3, the decimal separator, is skipped.
                    var tempoStr = dVal.ToString("000.00");

                    tb.tempoNumbers[0] = tempoStr[0] - '0';
                    tb.tempoNumbers[1] = tempoStr[1] - '0';
                    tb.tempoNumbers[2] = tempoStr[2] - '0';
                    tb.tempoNumbers[3] = tempoStr[4] - '0';
                    tb.tempoNumbers[4] = tempoStr[5] - '0';
                })));

        /// <summary>
        /// Holds the numerator and denominator. Array values compare by reference, so changing an
        /// element in place doesn't redraw and a new array has to be assigned. The default array is
        /// one instance shared by every panel that keeps the default.
        /// </summary>
        public static readonly DependencyProperty BeatProperty =
            DependencyProperty.Register("Beat", typeof(int[]), typeof(IndicatorPanel), new FrameworkPropertyMetadata(new int[2] { 4, 4 }, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// The default PPQ / 4 = 240 ticks is a sixteenth note, which OnRender shows as 1/16.
        /// </summary>
        public static readonly DependencyProperty QuantizeProperty =
            DependencyProperty.Register("Quantize", typeof(int), typeof(IndicatorPanel), new FrameworkPropertyMetadata(PPQ / 4, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        public static readonly DependencyProperty QuantizeDenominatorProperty =
            DependencyProperty.Register("QuantizeDenominator", typeof(int), typeof(IndicatorPanel), new FrameworkPropertyMetadata(16, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// Freezing makes the shared bitmaps immutable, so every panel instance can draw them
        /// without change tracking.
        /// </summary>
        static IndicatorPanel()
        {
            foreach (var item in numberImage)
            {
                item.Freeze();
            }
            tripletImage[0].Freeze();
            tripletImage[1].Freeze();
        }

        /// <summary>
        /// テンポ値の各桁を格納しておく変数
        /// </summary>
        private int[] tempoNumbers = new int[5];

        internal IndicatorPanel()
        {
        }

        /// <summary>
        /// Digit cells are 14 px wide and placed 14 px apart, with wider gaps between groups. Any
        /// exception while drawing is caught, which ends the pass with whatever was already drawn.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // テンポ
                DrawNumber(drawingContext, 152, 14, tempoNumbers[0]);
                DrawNumber(drawingContext, 166, 14, tempoNumbers[1]);
                DrawNumber(drawingContext, 180, 14, tempoNumbers[2]);

                DrawNumber(drawingContext, 199, 14, tempoNumbers[3]);
                DrawNumber(drawingContext, 213, 14, tempoNumbers[4]);

                // 拍子
                List<int> numerator = GetFigureNumber(Beat[0]);
                // The numerator is right-aligned: a single digit lands at 255, and a tens digit,
                // when present, at 241; e.g. 12 gives [2, 1], so 1 is drawn at 241 and 2 at 255.
                if (numerator.Count >= 2)
                {
                    DrawNumber(drawingContext, 241, 14, numerator[1]);
                }
                DrawNumber(drawingContext, 255, 14, numerator[0]);

                List<int> denominator = GetFigureNumber(Beat[1]);
                // The denominator is left-aligned at 281 and spills to 295 only for two digits,
                // e.g. 16 draws 1 at 281 and 6 at 295.
                if (denominator.Count < 2)
                {
                    DrawNumber(drawingContext, 281, 14, denominator[0]);
                }
                else
                {
                    DrawNumber(drawingContext, 281, 14, denominator[1]);
                    DrawNumber(drawingContext, 295, 14, denominator[0]);
                }

                // Quantize
                DrawNumber(drawingContext, 323, 14, 1);

                // The fixed 1 drawn just above is the numerator of the 1/N quantize readout; a
                // Quantize value matching none of the cases below keeps 1 here and shows 1/1
                // without the triplet mark.
                var qDenominator = 1; // クオンタイズの分母
                var qNumerator = 0;   // 連符の場合は1がつく

                // クオンタイズ値から分母と連符の有無を求める
                if (Quantize == PPQ * 4 / 2)
                {
                    // With PPQ = 960 the chain checks these tick lengths: 1920 half, 1280 half
                    // triplet, 960 quarter, 640 quarter triplet, 480 eighth, 320 eighth triplet,
                    // 240 sixteenth, 160 sixteenth triplet, 120 thirty-second.
                    qDenominator = 2;
                }
                else if (Quantize == PPQ * 4 / 3)
                {
                    qDenominator = 2;
                    qNumerator = 1;
                }
                else if (Quantize == PPQ)
                {
                    qDenominator = 4;
                }
                else if (Quantize == PPQ * 4 / 6)
                {
                    qDenominator = 4;
                    qNumerator = 1;
                }
                else if (Quantize == PPQ / 2)
                {
                    qDenominator = 8;
                }
                else if(Quantize == PPQ * 4 / 12)
                {
                    qDenominator = 8;
                    qNumerator = 1;
                }
                else if (Quantize == PPQ / 4)
                {
                    qDenominator = 16;
                }
                else if (Quantize == PPQ * 4 / 24)
                {
                    qDenominator = 16;
                    qNumerator = 1;
                }
                else if (Quantize == PPQ / 8)
                {
                    qDenominator = 32;
                }

                // Same left alignment as the beat denominator: 8 draws at 349 only, while 16 or 32
                // put the tens digit at 349 and the units at 363.
                List<int> qDigit = GetFigureNumber(qDenominator);
                if (qDigit.Count < 2)
                {
                    DrawNumber(drawingContext, 349, 14, qDigit[0]);
                }
                else
                {
                    DrawNumber(drawingContext, 349, 14, qDigit[1]);
                    DrawNumber(drawingContext, 363, 14, qDigit[0]);
                }

                // qNumerator is 0 or 1 here, selecting the off or on triplet bitmap after the
                // denominator.
                drawingContext.DrawImage(tripletImage[qNumerator], new Rect(378, 15, 8, 9));
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Scales the digit bitmap into a 14 by 20 cell with its top-left corner at (x, y).
        /// </summary>
        private void DrawNumber(DrawingContext drawingContext, double x, double y, int n)
        {
            drawingContext.DrawImage(numberImage[n], new Rect(x, y, 14, 20));
        }

        /// <summary>
        /// Splits a non-negative number into decimal digits, least significant first, e.g. 240
        /// gives [0, 4, 2]; the do-while always adds one entry, so 0 gives [0] and callers can read
        /// index 0.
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
