/*
 * Window that, once loaded, hands control to its data context by running that context's
 * LoadedCommand; layout comes from XAML.
 */
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using CytaVan.Editor.Adapters;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// PortraitImageMappingDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class PortraitImageMappingDialog : Window {
		public PortraitImageMappingDialog() {
			InitializeComponent();
			this.Loaded += PortraitImageMappingDialog_Loaded;
		}

		/// <summary>
		/// Requires DataContext to be a PortraitImageMappingCircuit by the time Loaded fires; the
		/// command is run with a null parameter.
		/// </summary>
		private void PortraitImageMappingDialog_Loaded(object sender, RoutedEventArgs e) {
			(this.DataContext as PortraitImageMappingCircuit).LoadedCommand.Execute(null);
		}
	}
}
