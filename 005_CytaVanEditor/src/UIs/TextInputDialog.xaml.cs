using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
	/// <summary>
	/// TextInputDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class TextInputDialog
	{
		/// <summary>
		/// Layout and behaviour are defined in the XAML.
		/// </summary>
		public TextInputDialog()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs before DialogResultBridge's handler: Enter presses OK with the focus left in the
		/// start time box, whose binding updates only on focus loss, so its text is pushed first.
		/// </summary>
		private void okButton_Click(object sender, RoutedEventArgs e)
		{
			if (this.startTime.IsKeyboardFocused) this.startTime.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
		}
	}
}
