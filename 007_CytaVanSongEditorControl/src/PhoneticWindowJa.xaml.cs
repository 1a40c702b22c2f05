/*
 * A small always-on-top palette offering one button per Japanese phoneme symbol from
 * Models.Score.PhoneticCmu. A click on a button or a text block reports that symbol's text to the
 * owner through MouseLeftButtonDownCallback. Closing the window triggers ClosedCallback. The owner
 * can reposition the open palette through Move.
 */
using System;
using System.Windows;

namespace CytaVan.SongEditorControl
{
    public partial class PhoneticWindowJa : Window
    {
        /// <summary>
        /// Both callbacks start as no-ops, which makes Invoke harmless until the constructor stores
        /// the caller's delegates.
        /// </summary>
        internal Action<string> MouseLeftButtonDownCallback = (d) => { };
        internal Action ClosedCallback = () => { };

        public PhoneticWindowJa(Window owner, double x, double y,
            Action<string> mouseLeftButtonDownCallback,
            Action closedCallback)
        {
            InitializeComponent();
            // One button per Japanese phoneme symbol; the style's Click handler sends its text.
            foreach (var symbol in Models.Score.PhoneticCmu[SongEditorControl.Language.Japanese]) {
                phoneticPanel.Children.Add(new System.Windows.Controls.Button { Content = symbol, MinWidth = 32, Margin = new Thickness(1) });
            }

            // オーナーウインドウ
            Owner = owner;

            // Keeps the palette above other windows so it stays reachable while the user edits in
            // the owner.
            Topmost = true;
            Move(x, y);

            MouseLeftButtonDownCallback = mouseLeftButtonDownCallback;
            ClosedCallback = closedCallback;
        }

        internal void Move(double x, double y)
        {
            Left = x;
            Top = y;
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            ClosedCallback.Invoke();
        }

        private void TextBlock_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender must be a TextBlock, and its current Text is what gets reported.
            MouseLeftButtonDownCallback.Invoke(((System.Windows.Controls.TextBlock)sender).Text);
        }

        private void PhoneticButton_Click(object sender, RoutedEventArgs e)
        {
            MouseLeftButtonDownCallback.Invoke(((System.Windows.Controls.Button)sender).Content.ToString());
        }
    }
}
