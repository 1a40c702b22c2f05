using System.Windows;
using System.Windows.Controls;
using CytaVan;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// RelativeTimeInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RelativeTimeInputDialog : Window
    {
        public RelativeTimeInputDialog()
        {
            InitializeComponent();
        }
    }
}
