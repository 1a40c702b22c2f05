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
            // The XAML gives this dialog only an empty grid, so it has no named fields.
            InitializeComponent();
        }
    }
}
