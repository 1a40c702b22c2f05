/*
 * Builds a WPF window from its XAML markup; the constructor does nothing else.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// TrialNotice.xaml の相互作用ロジック
    /// </summary>
    public partial class TrialNotice : Window
    {
        public TrialNotice()
        {
            InitializeComponent();
        }
    }
}
