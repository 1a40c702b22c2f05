/*
 * Code-behind for the TrackHeader user control; the constructor only loads its XAML-defined
 * content.
 */
using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
    /// <summary>
    /// TrackHeader.xaml の相互作用ロジック
    /// </summary>
    public partial class TrackHeader : UserControl
    {
        public TrackHeader()
        {
            InitializeComponent();
        }
    }
}
