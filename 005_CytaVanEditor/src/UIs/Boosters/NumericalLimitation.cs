/*
 * Restricts a TextBox to numeric input and keeps its text in step with a two-way bindable Value.
 * Input is limited to Minimum and Maximum with at most Digits decimal places. PreviewKeyDown
 * filters keystrokes, paste is swapped for a parsed and rounded number, and losing focus validates
 * the text, clamps it and writes it to Value. Any change of Value, from a binding or from
 * LostFocus, rewrites the text with optional zero padding of the integer part. The input handlers
 * exist only while the box is loaded: Loaded and Unloaded each remove themselves and register the
 * other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{

  /// <summary>
  /// テキストボックスに数値の入力に制限を掛ける
  /// </summary>
  public sealed class NumericalLimitation : Behavior<TextBox>
  {
    #region dependency properties

    /// <summary>
    /// 数値を取得と設定を行います
    /// </summary>
    public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
        "Value",
        typeof(double),
        typeof(NumericalLimitation),
        new FrameworkPropertyMetadata(
            0d,
            FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            OnDependencyPropertyChanged));

    public double Value
    {
      get => (double)GetValue(ValueProperty);
      set => SetValue(ValueProperty, value);
    }

    /// <summary>
    /// 最大値を取得と設定を行います
    /// </summary>
    public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
        "Maximum",
        typeof(double),
        typeof(NumericalLimitation),
        new UIPropertyMetadata(
            double.MaxValue,
            OnDependencyPropertyChanged));

    public double Maximum
    {
      get => (double)GetValue(MaximumProperty);
      set => SetValue(MaximumProperty, value);
    }

    /// <summary>
    /// 最小値を取得と設定を行います
    /// </summary>
    public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
        "Minimum",
        typeof(double),
        typeof(NumericalLimitation),
        new UIPropertyMetadata(
            0d,
            OnDependencyPropertyChanged));

    public double Minimum
    {
      get => (double)GetValue(MinimumProperty);
      set => SetValue(MinimumProperty, value);
    }

    /// <summary>
    /// 表示文字列のゼロパディング数を取得と設定を行います
    /// </summary>
    public static readonly DependencyProperty PaddingCountByZeroProperty = DependencyProperty.Register(
        "PaddingCountByZero",
        typeof(int),
        typeof(NumericalLimitation),
        new UIPropertyMetadata(0)); // 0 はゼロパディング無しに相当

    public int PaddingCountByZero
    {
      get => (int)GetValue(PaddingCountByZeroProperty);
      set => SetValue(PaddingCountByZeroProperty, value);
    }
    #endregion

    #region properties

    /// <summary>
    /// Allowed decimal places after the point, clamped by the setter to 0..16, so 20 becomes 16 and
    /// -3 becomes 0; with the default 0 no digit can be typed after a point and pasted numbers are
    /// rounded to integers.
    /// </summary>
    private int digits;
    public int Digits
    {
      get => digits;
      set
      {
        if (value < 0)
        {
          value = 0;
        }
        else if (value > 16)
        {
          value = 16;
        }
        digits = value;
      }
    }
    #endregion

    // 依存関係プロパティが変化したときに呼ばれる
    private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
    {
      if (!(o is NumericalLimitation limitation))
      {
        return;
      }

      // Only Value changes touch the text; Minimum and Maximum share this callback but do nothing,
      // so narrowing the range does not re-clamp the current Value. With padding 3, 5.25 shows as
      // "005.25" and 5 as "005", since the # places are optional.
      if (e.Property == ValueProperty)
      {
        // A custom zero-padding format pads the integer part and keeps any fraction of the boxed
        // double.
        limitation.AssociatedObject.Text = (limitation.PaddingCountByZero == 0)
          ? e.NewValue.ToString()
          : string.Format($"{{0:{new string('0', limitation.PaddingCountByZero)}.################}}", e.NewValue);
      }
    }

    #region public methods

    protected override void OnAttached()
    {
      base.OnAttached();

      // Turning off the input method makes text arrive as plain key presses that PreviewKeyDown
      // can filter.
      InputMethod.SetIsInputMethodEnabled(AssociatedObject, false);
      AssociatedObject.Loaded += AssociatedObject_Loaded;
      AssociatedObject.Unloaded += AssociatedObject_Unloaded;
    }

    protected override void OnDetaching()
    {
      base.OnDetaching();
    }
    #endregion

    #region private methods

    private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
    {
      // Caps the length at the number of characters in double.MaxValue's own string form.
      AssociatedObject.MaxLength = double.MaxValue.ToString().Length;// 進数分しか入力できないようにする。
      AssociatedObject.Text = (PaddingCountByZero == 0)
        ? Value.ToString()
        : string.Format($"{{0:{new string('0', PaddingCountByZero)}.################}}", Value);

      AssociatedObject.PreviewKeyDown += AssociatedObject_PreviewKeyDown;
      AssociatedObject.LostFocus += AssociatedObject_LostFocus;
      DataObject.AddPastingHandler(AssociatedObject, AssociatedObject_DataObjectPasting);

      // Handlers are added on Loaded and removed on Unloaded, each unsubscribing itself and
      // subscribing the other, so every load/unload cycle is covered.
      AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
      AssociatedObject.Unloaded += AssociatedObject_Unloaded;
      AssociatedObject.Loaded -= AssociatedObject_Loaded;
    }

    private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
    {
      // Puts MaxLength back to the TextBox default while the behavior's handlers are detached.
      AssociatedObject.MaxLength = (int)TextBox.MaxLengthProperty.DefaultMetadata.DefaultValue;

      AssociatedObject.PreviewKeyDown -= AssociatedObject_PreviewKeyDown;
      AssociatedObject.LostFocus -= AssociatedObject_LostFocus;
      DataObject.RemovePastingHandler(AssociatedObject, AssociatedObject_DataObjectPasting);

      AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
      // Re-subscribing Loaded lets the next load install the handlers again.
      AssociatedObject.Loaded += AssociatedObject_Loaded;
    }

    private void AssociatedObject_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      switch (e.Key)
      {
        // These letters pass only with Ctrl alone, for select-all, copy, paste, cut, redo and
        // undo; Ctrl+V still goes through the pasting handler.
        case Key.A:
        case Key.C:
        case Key.V:
        case Key.X:
        case Key.Y:
        case Key.Z:
          if (e.KeyboardDevice.Modifiers != ModifierKeys.Control)
          {
            e.Handled = true;
          }
          break;

        case Key.Decimal:
        case Key.OemPeriod:
          // Blocks a second point; the check looks at the whole text, including any selection the
          // keystroke would replace.
          if (AssociatedObject.Text.Contains("."))
          {
            e.Handled = true;
          }
          break;

        // マイナス
        case Key.OemMinus:
        case Key.Subtract:
          {
            // A minus is allowed only when Minimum is negative and none is present yet; the caret
            // then moves to index 0 so the sign lands in front, e.g. "12" becomes "-12".
            if (Minimum >= 0)
            {
              e.Handled = true;
            }
            else if (AssociatedObject.Text.Contains("-"))
            {
              e.Handled = true;
            }
            else
            {
              AssociatedObject.CaretIndex = 0;
            }
          }
          break;

        // Navigation and deletion keys pass without checks.
        case Key.Tab:
        case Key.Up:
        case Key.Down:
        case Key.Left:
        case Key.Right:
        case Key.Back:
        case Key.Delete:
        case Key.Home:
        case Key.End:
          break;

        default:
          // Everything else is blocked while Shift is held, when the key is neither a top-row nor
          // a keypad digit, or when まだだまだいける reports the decimal places are used up.
          e.Handled = (e.KeyboardDevice.Modifiers == ModifierKeys.Shift ||
            ((e.Key < Key.D0 || e.Key > Key.D9) && (e.Key < Key.NumPad0 || e.Key > Key.NumPad9) || !まだだまだいける()));
          break;
      }
    }

    private void AssociatedObject_LostFocus(object sender, RoutedEventArgs e)
    {
      // Empty or blank text becomes 0 and skips the range check.
      if (string.IsNullOrWhiteSpace(AssociatedObject.Text))
      {
        AssociatedObject.Text = "0";
        Value = 0;
        return;
      }
      else if (AssociatedObject.Text.StartsWith("."))
      {
        // ".5" becomes "0.5" before parsing.
        AssociatedObject.Text = "0" + AssociatedObject.Text;
      }
      else if (AssociatedObject.Text.EndsWith("."))
      {
        // "12." becomes "12"; Replace removes every point, and the key filter allows only one.
        AssociatedObject.Text = AssociatedObject.Text.Replace(".", string.Empty);
      }

      // On failure TryParse leaves value at 0, so the range check below still runs with 0. With
      // Minimum 5, both the text and Value then become 5.
      if (!double.TryParse(AssociatedObject.Text, out var value))
      {
        AssociatedObject.Text = "0";
      }
      // Out-of-range input is clamped, e.g. Maximum 100 and "250" gives text "100" and Value 100;
      // in range, the text stays as typed unless the change of Value reformats it.
      if (value < Minimum)
      {
        AssociatedObject.Text = Minimum.ToString();
        Value = Minimum;
      }
      else if (value > Maximum)
      {
        AssociatedObject.Text = Maximum.ToString();
        Value = Maximum;
      }
      else
      {
        Value = value;
      }
    }

    private void AssociatedObject_DataObjectPasting(object sender, DataObjectPastingEventArgs e)
    {
      // 貼り付けられた文字列を半角数値に変換後、double に変換する
      if (double.TryParse(Utilities.Utility.NarrowString(e.DataObject.GetData(typeof(string)) as string), out double value)
        && Minimum < value && value < Maximum)
      {
        // Only values strictly between Minimum and Maximum are taken, so a paste equal to either
        // bound is ignored. An accepted paste replaces the whole text, rounded to Digits, e.g.
        // Digits 2 turns "3.14159" into "3.14".
        AssociatedObject.Text = Math.Round(value, Digits).ToString();
      }

      // The paste itself is always cancelled; accepted text was already written above, and Value
      // is only updated when focus is lost.
      e.CancelCommand();
      e.Handled = true;
    }

    private bool まだだまだいける()
    {
      // A digit may be typed when there is no point, or the caret is before the point, or the
      // caret is at most Digits places past it. With Digits 2 and "1.2", caret 3 gives 2 and the
      // digit is allowed. With "1.23", caret 4 gives 3 and it is blocked.
      var dotIndex = AssociatedObject.Text.IndexOf(".");

      return dotIndex == -1 // そもそも小数じゃない
        || dotIndex > AssociatedObject.CaretIndex // 文字入力位置が小数よりも大きい
        || (AssociatedObject.CaretIndex - dotIndex) <= Digits; // 文字入力位置が制限より小さい
    }

    #endregion
  }
}
