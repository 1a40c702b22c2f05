/*
 * Builds a WPF window from its XAML in the constructor; the aliases tie the DataGrid names to the
 * WPF types in System.Windows.Controls.
 */
using System.Windows;
using System.Windows.Controls;
using DataGridCell = System.Windows.Controls.DataGridCell;
using DataGridColumn = System.Windows.Controls.DataGridColumn;
using DataGrid = System.Windows.Controls.DataGrid;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// VocalSourceSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class VocalSourceSettingDialog : Window
    {
        public VocalSourceSettingDialog()
        {
            InitializeComponent();
        }
    }
}
