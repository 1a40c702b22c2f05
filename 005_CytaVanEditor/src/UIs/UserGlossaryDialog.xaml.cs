/*
 * Builds a WPF window through InitializeComponent, which creates the elements and bindings
 * declared in its XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// UserGlossaryDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class UserGlossaryDialog : Window
    {
        public UserGlossaryDialog()
        {
            InitializeComponent();
        }
    }
}
