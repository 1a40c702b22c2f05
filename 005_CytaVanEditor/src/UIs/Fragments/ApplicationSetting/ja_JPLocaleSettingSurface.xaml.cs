/*
 * Code-behind for ja_JPLocaleSettingSurface; its constructor only builds the control from its XAML
 * markup via InitializeComponent.
 */
using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments.ApplicationSetting
{
    /// <summary>
    /// ja_JPLocaleSettingSurface.xaml の相互作用ロジック
    /// </summary>
    public partial class ja_JPLocaleSettingSurface : UserControl
    {
        public ja_JPLocaleSettingSurface()
        {
            InitializeComponent();
        }
    }
}
