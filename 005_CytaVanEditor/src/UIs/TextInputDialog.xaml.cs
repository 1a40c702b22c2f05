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
	}
}
