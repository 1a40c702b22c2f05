using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// ApplicationSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ApplicationSettingDialog : Window {
        /// <summary>
        /// This is a shell for the XAML layout, with no code-behind logic.
        /// </summary>
        public ApplicationSettingDialog()
        {
            InitializeComponent();
        }
    }
}
