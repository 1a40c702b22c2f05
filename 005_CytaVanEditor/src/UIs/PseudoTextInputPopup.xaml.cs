/*
 * Code-behind for a WPF window that only loads its XAML content and adds no behaviour.
 */
using System.Windows;
using System.Windows.Controls.Primitives;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// PseudoTextInputPopup.xaml の相互作用ロジック
    /// </summary>
    public partial class PseudoTextInputPopup : Window
    {
        public PseudoTextInputPopup()
        {
            InitializeComponent();
        }
    }
}
