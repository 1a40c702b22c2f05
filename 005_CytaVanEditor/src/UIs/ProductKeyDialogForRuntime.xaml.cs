/*
 * Code-behind for a WPF window that reads a key through four text boxes, section1 to section4. A
 * full box passes focus to the next box. A pasted key in hyphenated form is spread across all four
 * boxes. Other pasted text is kept only if it is a short run of digits and upper-case letters.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using CytaVan;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// ProductKeyDialogForRuntime.xaml の相互作用ロジック
    /// </summary>
    public partial class ProductKeyDialogForRuntime : Window
    {
        public ProductKeyDialogForRuntime()
        {
            InitializeComponent();
        }

        private void section_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            // Because section4 is the final box, reaching its limit never moves focus anywhere.
            if (!object.ReferenceEquals(textBox, this.section4))
            {
                // Both conditions must hold: the text length is at least MaxLength and the caret
                // is at or past it. With MaxLength 5, a caret placed mid-text in a full box keeps
                // focus.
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
                // A match needs exactly four groups of five from 0-9 and A-Z separated by single
                // hyphens. Each group is written to its own box, and the paste is not cancelled.
                Match match = Regex.Match(text, @"^(?<section1>[0-9A-Z]{5})-(?<section2>[0-9A-Z]{5})-(?<section3>[0-9A-Z]{5})-(?<section4>[0-9A-Z]{5})$");
                if (match.Success)
                {
                    this.section1.Text = match.Groups["section1"].Value;
                    this.section2.Text = match.Groups["section2"].Value;
                    this.section3.Text = match.Groups["section3"].Value;
                    this.section4.Text = match.Groups["section4"].Value;
                    return;
                }

                // This fallback accepts one to five allowed characters, for example "X9". Anything
                // longer, lower-case or containing a hyphen is cancelled. Non-string data is never
                // cancelled here.
                if (!Regex.IsMatch(text, @"^[0-9A-Z]{1,5}$"))
                {
                    e.CancelCommand();
                }
            }
        }
    }
}
