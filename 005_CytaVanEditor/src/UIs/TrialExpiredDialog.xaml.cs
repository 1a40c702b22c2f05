using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// TrialExpiredDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TrialExpiredDialog : Window
    {
        public TrialExpiredDialog()
        {
            // The window sizes to its content and centers on its owner, so set Owner before
            // showing it.
            InitializeComponent();
        }

        /// <summary>
        /// OK closes with true (the caller then ends); Cancel closes with false.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
