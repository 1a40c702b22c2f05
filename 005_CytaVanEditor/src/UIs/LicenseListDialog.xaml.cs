/*
 * Code-behind for a WPF window that only loads its XAML-defined content and has no logic of its
 * own.
 */
using System.Windows;
using System.Windows.Controls;
using CytaVan;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// LicenseListDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LicenseListDialog : Window
    {
        public LicenseListDialog()
        {
            InitializeComponent();
        }
    }
}
