/*
 * Code-behind for the editor guide user control; the constructor only loads its XAML content,
 * adding no logic.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// EditorGuide.xaml の相互作用ロジック
    /// </summary>
    public partial class EditorGuide : UserControl
    {
        public EditorGuide()
        {
            InitializeComponent();
        }
    }
}
