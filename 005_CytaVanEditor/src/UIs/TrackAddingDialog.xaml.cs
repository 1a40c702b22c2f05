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
        /// The chosen entry of the list: the kind of track and its cast.
        /// </summary>
        public Adapters.AddTrackDataList SelectedTrack => this.trackList.SelectedItem as Adapters.AddTrackDataList;

        /// <summary>
        /// Closes with true when an entry is chosen; the opener adds that track.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.SelectedTrack != null) this.DialogResult = true;
        }
    }
}
