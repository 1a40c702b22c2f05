/*
 * Code-behind for a WPF window that takes a key split over four text boxes, section1 to section4.
 * Typing until a box is full moves focus to the next box. Pasting a whole hyphenated key fills all
 * four boxes at once. Pasting a short fragment is allowed only when it uses digits and upper-case
 * letters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using CytaVan;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// ProductKeyDialogEx.xaml の相互作用ロジック
    /// </summary>
    public partial class ProductKeyDialogEx : Window
    {
        public ProductKeyDialogEx()
        {
            InitializeComponent();
        }

        private void section_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // section4 is the last box, so filling it never moves focus on.
            if (!object.ReferenceEquals(textBox, this.section4))
            {
                // Focus moves only when the box is at MaxLength and the caret is at its end. For
                // example, with MaxLength 5, typing the fifth character at the end moves focus,
                // but editing earlier inside a full box does not.
                if ((textBox.Text.Length >= textBox.MaxLength) &&
                    (textBox.CaretIndex >= textBox.MaxLength))
                {
                    textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }

        private void section_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            string text = e.DataObject.GetData(typeof(string)) as string;
            if (text != null)
            {
                // A full key, such as four groups of five digits or upper-case letters joined by
                // hyphens, is split into the four boxes. The method then returns without
                // cancelling the paste.
                Match match = Regex.Match(text, @"^(?<section1>[0-9A-Z]{5})-(?<section2>[0-9A-Z]{5})-(?<section3>[0-9A-Z]{5})-(?<section4>[0-9A-Z]{5})$");
                if (match.Success)
                {
                    this.section1.Text = match.Groups["section1"].Value;
                    this.section2.Text = match.Groups["section2"].Value;
                    this.section3.Text = match.Groups["section3"].Value;
                    this.section4.Text = match.Groups["section4"].Value;
                    return;
                }

                // Any other string must be one to five digits or upper-case letters, such as
                // "AB12", or the paste is cancelled. Lower-case text, a hyphen or a sixth
                // character all fail. Data with no string form skips this check.
                if (!Regex.IsMatch(text, @"^[0-9A-Z]{1,5}$"))
                {
                    e.CancelCommand();
                }
            }
        }
    }
}
