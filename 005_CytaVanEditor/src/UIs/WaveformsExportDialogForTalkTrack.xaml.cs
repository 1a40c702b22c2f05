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
        /// Only loads the XAML-declared controls; the folder path, the two name patterns and the OK
        /// and Cancel buttons get no handlers here.
        /// </summary>
        public WaveformsExportDialogForTalkTrack()
        {
            InitializeComponent();
        }
    }
}
