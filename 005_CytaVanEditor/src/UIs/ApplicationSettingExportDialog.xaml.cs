/*
 * Code-behind for the settings export window; its constructor loads the XAML layout and adds no
 * logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// ApplicationSettingExportDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ApplicationSettingExportDialog : Window {
        public ApplicationSettingExportDialog()
        {
            InitializeComponent();
        }
    }
}
