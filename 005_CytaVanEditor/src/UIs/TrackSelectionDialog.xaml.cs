/*
 * Builds a WPF window from the XAML paired with it; no further logic runs in this code.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// TrackSelectionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TrackSelectionDialog : Window
    {
        public TrackSelectionDialog()
        {
            InitializeComponent();
        }
    }
}
