/*
 * Builds a WPF window from its XAML markup through the one constructor call.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// VersionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VersionDialog : Window
    {
        public VersionDialog()
        {
            InitializeComponent();
        }
    }
}
