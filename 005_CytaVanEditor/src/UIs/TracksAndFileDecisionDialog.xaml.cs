/*
 * Builds a WPF window from its XAML markup with no other logic.
 */
using CytaVan.Editor.UIs.Fragments;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// TracksAndFileDecisionDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class TracksAndFileDecisionDialog : Window
    {
        public TracksAndFileDecisionDialog()
        {
            // Sets the fields of elements named in the XAML, which are null before it, so any code
            // using them must run after this call.
            InitializeComponent();
        }
    }
}
