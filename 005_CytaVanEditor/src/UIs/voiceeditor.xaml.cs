using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// VoiceEditor.xaml の相互作用ロジック
    /// </summary>
    public partial class VoiceEditor : UserControl
    {
        public VoiceEditor()
        {
            // The XAML holds only an empty grid, so there are no named fields.
            InitializeComponent();
        }
    }
}
