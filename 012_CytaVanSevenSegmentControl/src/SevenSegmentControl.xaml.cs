/*
 * Shows a numeric setting, formats it into ValueText and a tooltip according to Kind, and lets the
 * user edit it in place. A double-click lays a TextBox over the display, pre-filled with the
 * current value. Enter or losing focus commits through textBoxEnd, and Escape cancels. The textBox
 * field is the shared edit state: it is non-null exactly while editing, and textBoxEnd clears it
 * before writing any property, so the Value callback finds no open box to close. Kinds 3 and 4 put
 * a different unit in the box (hundredths, or an alpha from GetAlphaVlue), and textBoxEnd converts
 * it back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace CytaVan.SevenSegmentControl
{
    /// <summary>
    /// SevenSegmentControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SevenSegmentControl : UserControl
    {
        private static FontFamily fontFamily = new FontFamily("Meiryo");

        private TextBox textBox;
        /// <summary>
        /// True while the in-place edit box is open.
        /// </summary>
        public bool IsInput
        {
            get { return (textBox != null); }
        }

        public static readonly DependencyProperty NumberProperty =
            DependencyProperty.Register(
                "Number",
                typeof(Int32),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    0,
                    (d, e) =>
                    {
                    }));

        public int Number
        {
            get { return (int)this.GetValue(NumberProperty); }
            set { this.SetValue(NumberProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register(
                "Value",
                typeof(double),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    0.0,
                    (d, e) =>
                    {
                        // Setting Value while the edit box is open closes it without committing, so
                        // the box never lingers showing a stale number.
                        var control = d as SevenSegmentControl;
                        if (control.textBox != null)
                        {
                            // The new value is written into the box before it closes, so the
                            // typed text is discarded and the value just set stays.
                            control.textBox.Text = e.NewValue.ToString();
                            control.textBoxEnd(false);
                        }
                        // Runs whether or not an edit was open, so ValueText and the tooltip
                        // follow every change of Value.
                        control.SetToolTip();
                    }));

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        /// <summary>
        /// Display string written by SetToolTip and reused in the tooltip text.
        /// </summary>
        public static readonly DependencyProperty ValueTextProperty =
            DependencyProperty.Register(
                "ValueText",
                typeof(String),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    ""));

        public String ValueText
        {
            get { return (String)this.GetValue(ValueTextProperty); }
            set { this.SetValue(ValueTextProperty, value); }
        }

        /// <summary>
        /// Lower bound for committed values and the -1 end of the alpha scale.
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
            DependencyProperty.Register(
                "MinValue",
                typeof(double),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    0.0));

        public double MinValue
        {
            get { return (double)this.GetValue(MinValueProperty); }
            set { this.SetValue(MinValueProperty, value); }
        }

        /// <summary>
        /// Upper bound for committed values and the +1 end of the alpha scale.
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
            DependencyProperty.Register(
                "MaxValue",
                typeof(double),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    1.0));

        public double MaxValue
        {
            get { return (double)this.GetValue(MaxValueProperty); }
            set { this.SetValue(MaxValueProperty, value); }
        }

        /// <summary>
        /// The Value that maps to alpha 0 for Kind 4.
        /// </summary>
        public static readonly DependencyProperty CenterValueProperty =
            DependencyProperty.Register(
                "CenterValue",
                typeof(double),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    0.0));

        public double CenterValue
        {
            get { return (double)this.GetValue(CenterValueProperty); }
            set { this.SetValue(CenterValueProperty, value); }
        }

        /// <summary>
        /// Toggling it reformats ValueText, because SetToolTip treats non-value mode like Kind 0.
        /// </summary>
        public static readonly DependencyProperty IsValueModeProperty =
            DependencyProperty.Register(
                "IsValueMode",
                typeof(bool),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    true,
                    (d, e) =>
                    {
                        (d as SevenSegmentControl).SetToolTip();
                    }));

        public bool IsValueMode
        {
            get { return (bool)this.GetValue(IsValueModeProperty); }
            set { this.SetValue(IsValueModeProperty, value); }
        }

        /// <summary>
        /// Selects the unit for display and editing: 0 plain, 1 signed dB, 2 and 5 multipliers, 3
        /// hundredths shown as cents, 4 alpha around CenterValue. Changing Kind does not refresh
        /// ValueText by itself; that waits for the next Value, IsValueMode or Loaded update.
        /// </summary>
        public static readonly DependencyProperty KindProperty =
            DependencyProperty.Register(
                "Kind",
                typeof(Int32),
                typeof(SevenSegmentControl),
                new FrameworkPropertyMetadata(
                    0));

        public int Kind
        {
            get { return (int)this.GetValue(KindProperty); }
            set { this.SetValue(KindProperty, value); }
        }

        /// <summary>
        /// One tooltip instance is kept for the control's lifetime, and SetToolTip only swaps its
        /// Content.
        /// </summary>
        private ToolTip controlToolTip = new ToolTip();

        public SevenSegmentControl()
        {
            InitializeComponent();

            // Makes bindings inside baseContainer resolve against this control's own properties.
            this.baseContainer.DataContext = this;
            ToolTipService.SetToolTip(this.baseContainer, this.controlToolTip);
            // The tooltip stays up for 10000 ms, i.e. ten seconds.
            ToolTipService.SetShowDuration(this.baseContainer, 10000);
        }

        //ToolTipを設定します。
        private void SetToolTip()
        {
            var value = this.Value;
            // Non-value mode always takes this plain branch whatever Kind is. A Kind outside 0 to
            // 5 matches no branch and leaves ValueText and the tooltip as they were.
            if (!this.IsValueMode ||
                this.Kind == 0)
            {
                this.ValueText = String.Format("{0:F2}", value);
                this.controlToolTip.Content = Properties.Resources.ToolTip;
            }
            else if (this.Kind == 1)
            {
                // Non-negative values get an explicit plus, e.g. 3 gives "+3.00" and 0 gives
                // "+0.00". Negatives keep their own minus, e.g. "-1.50".
                this.ValueText = String.Format(value < 0.0 ? "{0:F2}" : "+{0:F2}", value);
                this.controlToolTip.Content = Properties.Resources.ToolTipVolume + " " + this.ValueText + "dB" + Environment.NewLine + Properties.Resources.ToolTip;
            }
            else if (this.Kind == 2)
            {
                this.ValueText = String.Format("{0:F2}", value);
                this.controlToolTip.Content = Properties.Resources.ToolTipSpeed + " x" + this.ValueText + Environment.NewLine + Properties.Resources.ToolTip;
            }
            else if (this.Kind == 3)
            {
                // Value is held in hundredths of the shown unit, e.g. 0.25 shows as "+25" Cent. F0
                // rounds, so 0.257 shows as "+26".
                value = this.Value * 100.0;
                this.ValueText = String.Format(value < 0.0 ? "{0:F0}" : "+{0:F0}", value);
                this.controlToolTip.Content = Properties.Resources.ToolTipPitch + " " + this.ValueText + "Cent" + Environment.NewLine + Properties.Resources.ToolTip;
            }
            else if (this.Kind == 4)
            {
                // Shows the position relative to CenterValue rather than the raw Value.
                value = this.GetAlphaVlue();
                this.ValueText = String.Format(value < 0.0 ? "{0:F2}" : "+{0:F2}", value);
                this.controlToolTip.Content = Properties.Resources.ToolTipAlpha + " " + this.ValueText + Environment.NewLine + Properties.Resources.ToolTip;
            }
            else if (this.Kind == 5)
            {
                this.ValueText = String.Format("{0:F2}", value);
                this.controlToolTip.Content = Properties.Resources.ToolTipIntonation + " x" + this.ValueText + Environment.NewLine + Properties.Resources.ToolTip;
            }
        }

        //Alpha値を取得するメソッド
        private double GetAlphaVlue()
        {
            // Maps Value piecewise onto -1..1 with CenterValue at 0. Above the centre the result
            // is the fraction of the way to MaxValue; below it, the fraction from MinValue minus
            // 1. With Min 0, Center 1 and Max 3, Value 2 gives 0.5 and Value 0.5 gives -0.5.
            // Casting to decimal first makes differences such as 0.3 - 0.1 exact, which a double
            // subtraction would not.
            if (this.Value > this.CenterValue)
            {
                return (double)(
                    ((decimal)this.Value - (decimal)this.CenterValue) /
                    ((decimal)this.MaxValue - (decimal)this.CenterValue));
            }
            else if (this.Value < this.CenterValue)
            {
                return (double)(
                    ((decimal)this.Value - (decimal)this.MinValue) /
                    ((decimal)this.CenterValue - (decimal)this.MinValue))
                    - 1.0;
            }
            // A Value equal to CenterValue falls through to 0, and so does NaN, since both
            // comparisons are false for it.
            return 0.0;
        }

        private void controlLoaded(object sender, RoutedEventArgs e)
        {
            // The DPI lookup runs only outside the designer, while the tooltip below is set in
            // both cases.
            if (!(bool)DesignerProperties.IsInDesignModeProperty
                                            .GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                //AlwaysOnTopに干渉しないようにDPIのみ取得で計算
                var dpi = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

                // A device transform of exactly 1.0 on both axes means 96 DPI with no scaling. At
                // any other scale the default bitmap scaling is kept.
                if (dpi.M11 == 1.0 && dpi.M22 == 1.0)
                {
                    //拡大率100%の場合補完方法を「NearestNeighbor」にして画像の補完を分かりやすく
                    RenderOptions.SetBitmapScalingMode(this.baseContainer, BitmapScalingMode.NearestNeighbor);
                }
            }
            // First fill of ValueText and the tooltip. The Value callback fires only on a change,
            // so the default 0.0 never triggers it.
            SetToolTip();
        }

        private void doubleClick(object sender, MouseButtonEventArgs e)
        {
            // A second double-click while editing creates nothing, but the event is still marked
            // handled below.
            if (textBox == null)
            {
                //コントロール作成
                textBox = new TextBox();
                textBox.SetValue(Canvas.LeftProperty, 3.0);
                textBox.SetValue(Canvas.TopProperty, 3.0);
                textBox.Width = 38.0;
                textBox.Height = 23.0;
                textBox.FontSize = 12.0;
                textBox.FontFamily = fontFamily;
                textBox.FontWeight = FontWeights.Bold;
                textBox.TextAlignment = TextAlignment.Center;

                //設定読込
                if (this.IsValueMode)
                {
                    String stPasteData;
                    // The box is pre-filled in the same unit that textBoxEnd parses it back in:
                    // alpha for Kind 4, hundredths for Kind 3, plain two decimals otherwise.
                    if (this.Kind == 4)
                    {
                        var value = this.GetAlphaVlue();
                        stPasteData = value.ToString("F2");
                    }
                    else if (this.Kind == 3)
                    {
                        var value = this.Value * 100.0;
                        stPasteData = value.ToString("F0");
                    }
                    else
                    {
                        stPasteData = this.Value.ToString("F2");
                    }
                    textBox.Text = stPasteData;
                }
                else
                {
                    textBox.Text = this.Number.ToString();
                }
                // Selecting all lets the first keystroke replace the old value.
                textBox.SelectAll();

                //イベント設定
                textBox.PreviewKeyDown += new KeyEventHandler(textBox_KeyDown);
                // Losing focus commits, so clicking elsewhere acts like Enter. PreviewKeyDown
                // catches Enter and Escape before the TextBox itself handles them.
                textBox.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(textBox_LostKeyboardFocus);

                //画面追加
                baseContainer.Children.Add(textBox);
                // Layout is updated so the newly added box is arranged before it receives focus.
                textBox.UpdateLayout();
                Keyboard.Focus(textBox);//フォーカス設定

                //IMEはOFFで
                InputMethod.Current.ImeState = InputMethodState.Off;
            }
            // Marking the event handled stops the double-click from routing further up the element
            // tree.
            e.Handled = true;
        }

        //入力を終了するメソッド
        private void textBoxEnd(Boolean enter)
        {
            try
            {
                if (textBox != null)
                {
                    // The text is read and the box removed before any parsing, so the box closes
                    // even when parsing throws.
                    var strText = textBox.Text;
                    baseContainer.Children.Remove(textBox);
                    // Cleared before Value or Number is set, so the Value callback, which closes
                    // an open box, finds none and does not call back into this method. A repeated
                    // call also becomes a no-op.
                    textBox = null;

                    if (enter)
                    {
                        //値がある場合
                        if (this.IsValueMode)
                        {
                            // Double.Parse uses the current culture. Text it rejects throws, is
                            // traced below, and leaves every property as it was.
                            double d = Double.Parse(strText);
                            if (this.Kind == 4)
                            {
                                // Converts alpha back to a 0 to 100 Number: -1 gives 0, 0 gives 50
                                // and 0.5 gives 75. The int cast truncates, so 0.33 gives 66.5 and
                                // then 66. Value itself is not changed for Kind 4.
                                var found = (int)((decimal)d * 50 + 50);
                                this.Number = Math.Min(100, Math.Max(0, found));
                            }
                            else
                            {
                                if (this.Kind == 3)
                                {
                                    // Kind 3 text is in hundredths, e.g. 25 becomes 0.25.
                                    d = d / 100.0;
                                }
                                // Clamped to MinValue..MaxValue, e.g. with the default 0 to 1
                                // range a typed 1.7 stores 1.0. The Value callback then refreshes
                                // ValueText and the tooltip.
                                this.Value = Math.Min(this.MaxValue, Math.Max(this.MinValue, d));
                            }
                        }
                        else
                        {
                            var value = Int32.Parse(strText);
                            // Clamped to 0..100, the same range IndicatorPanel draws, e.g. a typed
                            // 150 stores 100.
                            this.Number = Math.Min(100, Math.Max(0, value));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
            // Focus is moved away from the removed box whether the edit committed, was cancelled
            // or failed.
            Keyboard.Focus(baseContainer);
            MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        //テキストボックスキー入力
        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Enter and Key.Return are the same enum value in WPF, so both tests match the one
            // key.
            if (e.Key == Key.Enter ||
                e.Key == Key.Return)
            {
                this.textBoxEnd(true);
            }
            else if (e.Key == Key.Escape)
            {
                this.textBoxEnd(false);
            }
        }

        //テキストボックスフォーカス制御
        private void textBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Skips the commit when textBoxEnd has already cleared the field.
            if (textBox != null)
            {
                this.textBoxEnd(true);
            }
        }
    }
}
