using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CytaVan.Talk.RemoteService;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// MixdownSettingDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class MixdownSettingDialog : Window {
		/// <summary>
		/// Only the generated layout is loaded; OK closes with true, Cancel with false.
		/// </summary>
		public MixdownSettingDialog() {
			InitializeComponent();
		}

		void okButton_Click(object sender, RoutedEventArgs e) {
			this.DialogResult = true;
		}
	}
}
