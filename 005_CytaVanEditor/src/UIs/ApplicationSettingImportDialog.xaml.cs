/*
 * Code-behind for a window whose layout and behaviour come entirely from its XAML; the constructor
 * only builds that layout.
 */
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Security.Principal;
using System.ServiceProcess;
using CytaVan.Talk.RemoteService;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// ApplicationSettingImportDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class ApplicationSettingImportDialog : Window {
		public ApplicationSettingImportDialog() {
			// Creates the elements declared in the XAML, which must exist before anything reads
			// them.
			InitializeComponent();
		}
	}
}
