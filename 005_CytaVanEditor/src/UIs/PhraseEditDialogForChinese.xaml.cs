using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// PhraseEditDialogForChinese.xaml の相互作用ロジック
    /// </summary>
    public partial class PhraseEditDialogForChinese : Window
    {
        public PhraseEditDialogForChinese()
        {
            // Enter activates submitButton and Esc activates closeButton; both are assigned by
            // InitializeComponent.
            InitializeComponent();
        }
    }
}
