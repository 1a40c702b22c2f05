/*
 * Code-behind for the credential dialog window; its constructor loads the XAML layout and adds no
 * further logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// CredentialDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class CredentialDialog : Window {
        public CredentialDialog()
        {
            InitializeComponent();
        }
    }
}
