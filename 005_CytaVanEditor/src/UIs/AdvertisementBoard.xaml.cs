using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    public partial class AdvertisementBoard : Window
    {
        /// <summary>
        /// This window is only XAML, with an empty grid.
        /// </summary>
        public AdvertisementBoard()
        {
            InitializeComponent();
        }
    }
}
