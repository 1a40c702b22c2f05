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
            // The presets and attributes are edited through bindings to the selected line.
            InitializeComponent();
        }
    }
}
