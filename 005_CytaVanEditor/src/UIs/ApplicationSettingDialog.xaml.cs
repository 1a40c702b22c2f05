using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// ApplicationSettingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class ApplicationSettingDialog : Window {
        public ApplicationSettingDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before DialogResultBridge's handler: Enter presses OK with the focus left in a text
        /// box, whose value is taken only on focus loss (its binding, the undo steps box's
        /// NumericalLimitation, the pause length's range check), so the focus moves to OK first,
        /// as a mouse press on OK does.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.okButton.Focus();
        }
    }
}
