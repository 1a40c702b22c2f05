/*
 * Builds a dialog window from its paired XAML markup; the code here adds nothing beyond that call.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// PhraseEditDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class PhraseEditDialog : Window
    {
        public PhraseEditDialog()
        {
            InitializeComponent();
        }
    }
}
