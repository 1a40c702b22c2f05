/*
 * Builds a WPF window from its paired XAML markup; this code adds no handlers or other logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// UserGlossaryDialogForChinese.xaml の相互作用ロジック
    /// </summary>
    public partial class UserGlossaryDialogForChinese : Window
    {
        public UserGlossaryDialogForChinese()
        {
            InitializeComponent();
        }
    }
}
