/*
 * Window built solely from its XAML markup; the constructor loads that layout and adds no
 * behaviour of its own.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CytaVan.Editor.Adapters;
using System.Windows.Threading;
using CytaVan.Talk.RemoteService;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// ProductDownloadDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class ProductDownloadDialog : Window {
		public ProductDownloadDialog() {
			InitializeComponent();
		}
	}
}
