/*
 * Code-behind for the control panel user control; the constructor only loads its XAML-defined
 * content.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// ControlPanel.xaml の相互作用ロジック
    /// </summary>
    public partial class ControlPanel : UserControl {
        public ControlPanel()
        {
            InitializeComponent();
        }
    }
}
