/*
 * Window whose content is defined wholly in XAML; the code here only builds the declared elements
 * on construction.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CytaVan.Talk.RemoteService;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// OuterLicenseViewer.xaml の相互作用ロジック
	/// </summary>
	public partial class OuterLicenseViewer : Window {
		public OuterLicenseViewer() {
			InitializeComponent();
		}
	}
}
