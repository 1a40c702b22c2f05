/*
 * Code-behind that only loads the XAML layout; anything the window does beyond that is declared in
 * the markup.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CytaVan.Editor.Adapters;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// PhraseClipCatalogueDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class PhraseClipCatalogueDialog : Window {
		public PhraseClipCatalogueDialog() {
			InitializeComponent();
		}
	}
}
