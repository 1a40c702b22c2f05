using CytaVan.Editor.Utilities;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// WaveformsExportDialogForTalkTrack.xaml の相互作用ロジック
    /// </summary>
    public partial class WaveformsExportDialogForTalkTrack : Window
    {
        /// <summary>
        /// Only loads the XAML-declared controls; OK closes with true, Cancel with false.
        /// </summary>
        public WaveformsExportDialogForTalkTrack()
        {
            InitializeComponent();
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
