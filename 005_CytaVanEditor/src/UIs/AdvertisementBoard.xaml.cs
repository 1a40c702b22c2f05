using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    public partial class AdvertisementBoard : Window
    {
        /// <summary>
        /// The image opens the board's link through the command it is given; Close closes it.
        /// </summary>
        public AdvertisementBoard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The board is shown modeless, where IsCancel does not close it.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
