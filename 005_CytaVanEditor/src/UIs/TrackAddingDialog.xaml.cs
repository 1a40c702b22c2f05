using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// TrackAddingDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TrackAddingDialog : Window
    {
        public TrackAddingDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The button's command adds the chosen kind of track; the dialog then closes with true.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
