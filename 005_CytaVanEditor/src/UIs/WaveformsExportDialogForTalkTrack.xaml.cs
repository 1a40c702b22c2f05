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
        /// Only loads the XAML-declared controls; OK runs the circuit's SubmitCommand and closes
        /// (DialogResultBridge), Cancel closes.
        /// </summary>
        public WaveformsExportDialogForTalkTrack()
        {
            InitializeComponent();
        }
    }
}
