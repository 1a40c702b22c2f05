/*
 * Code-behind for a notice dialog window; the constructor only loads its XAML-declared content.
 */
using CytaVan.Editor.Utilities;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// 音源の体験版通知Dialog.xaml の相互作用ロジック
    /// </summary>
    public partial class 音源の体験版通知Dialog : Window
    {
        public 音源の体験版通知Dialog()
        {
            InitializeComponent();
        }
    }
}
