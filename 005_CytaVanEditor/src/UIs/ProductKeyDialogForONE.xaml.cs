/*
 * Four-box product-key input, section1 to section4, that moves focus forward as each box fills and
 * splits a pasted full key of four hyphen-joined groups across the boxes.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CytaVan.Talk.RemoteService;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;
using System.Text.RegularExpressions;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// ProductKeyDialogForONE.xaml の相互作用ロジック
	/// </summary>
	public partial class ProductKeyDialogForONE : Window {
		public ProductKeyDialogForONE() {
			InitializeComponent();
		}

		void section_TextChanged(object sender, TextChangedEventArgs e) {
			var textBox = sender as TextBox;
			// Focus moves on only once the box reaches MaxLength with the caret at the end;
			// section4, the final box, keeps focus.
			if(textBox != section4 && textBox.Text.Length >= textBox.MaxLength && textBox.CaretIndex >= textBox.MaxLength) {
				textBox.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
			}
		}

		void section_Pasting(object sender, DataObjectPastingEventArgs e) {
			// A null result, meaning the clipboard holds no string, skips the checks and leaves
			// the paste alone.
			var text = e.DataObject.GetData(typeof(string)) as string;
			if(text != null) {
				// Each named group captures exactly five digits or uppercase letters and is
				// written to the box of the same name.
				var match = Regex.Match(text, @"^(?<section1>[0-9A-Z]{5})-(?<section2>[0-9A-Z]{5})-(?<section3>[0-9A-Z]{5})-(?<section4>[0-9A-Z]{5})$");
				if(match.Success) {
					this.section1.Text = match.Groups["section1"].Value;
					this.section2.Text = match.Groups["section2"].Value;
					this.section3.Text = match.Groups["section3"].Value;
					this.section4.Text = match.Groups["section4"].Value;
				} else if(!Regex.IsMatch(text, @"^[0-9A-Z]{1,5}$")) {
					e.CancelCommand();
				}
			}
		}
	}
}
