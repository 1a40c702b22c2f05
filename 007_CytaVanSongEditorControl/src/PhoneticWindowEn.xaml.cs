/*
 * Shows a small palette window of English phonetic symbols. The constructor adds one button for
 * each symbol in the score's English phonetic list, places the window at x and y, and stores the
 * two callbacks. Clicking a button, or a TextBlock wired in the markup, sends its text to the
 * selection callback, and closing the window calls the close callback.
 */
namespace CytaVan.SongEditorControl
{
  using System;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
using CytaVan.SongEditorControl.Utilities;

  public partial class PhoneticWindowEn : Window
  {
    /// <summary>
    /// Both callbacks default to empty lambdas and are replaced by the constructor's arguments.
    /// </summary>
    internal Action<string> MouseLeftButtonDownCallback = d => { };
    internal Action ClosedCallback = () => { };

    public PhoneticWindowEn(Window owner, double x, double y, Action<string> mouseLeftButtonDownCallback, Action closedCallback)
    {
      InitializeComponent();
      // One button per English phoneme symbol; the style's Click handler sends its text.
      foreach (var symbol in Models.Score.PhoneticCmu[SongEditorControl.Language.English])
      {
        phoneticPanel.Children.Add(new Button { Content = symbol, MinWidth = 32, Margin = new Thickness(1) });
      }
      Owner = owner;
      Move(x, y);
      MouseLeftButtonDownCallback = mouseLeftButtonDownCallback;
      ClosedCallback = closedCallback;
    }

    /// <summary>
    /// Sets Left and Top directly, with no adjustment. The owner can call this again to move the
    /// window while it is open.
    /// </summary>
    internal void Move(double x, double y)
    {
      Left = x;
      Top = y;
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      ClosedCallback();
    }

    private void TextBlock_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
    {
      MouseLeftButtonDownCallback(((TextBlock)sender).Text);
    }

    private void PhoneticButton_Click(object sender, RoutedEventArgs e)
    {
      MouseLeftButtonDownCallback (((Button)sender).Content.ToString());
    }
  }
}
