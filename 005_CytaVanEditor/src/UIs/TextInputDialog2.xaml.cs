using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
	/// <summary>
	/// TextInputDialog2.xaml の相互作用ロジック
	/// </summary>
	public partial class TextInputDialog2
	{
		/// <summary>
		/// Layout and behaviour are defined in the XAML.
		/// </summary>
		public TextInputDialog2()
		{
			InitializeComponent();
		}
	}
}
