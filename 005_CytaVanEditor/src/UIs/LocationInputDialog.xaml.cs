using CytaVan.Editor.UIs.Fragments;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// LocationInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LocationInputDialog : Window
    {
        /// <summary>
        /// Buttons are found through the okButton and cancelButton fields, which
        /// InitializeComponent creates from the XAML.
        /// </summary>
        public LocationInputDialog()
        {
            InitializeComponent();
        }
    }
}
