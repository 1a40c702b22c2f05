/*
 * Code-behind whose constructor only loads the window's XAML layout.
 */
using System.Windows;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// ★VCRT限定メッセージボックス用コードサイド。
    /// </summary>
    public partial class MessageDialogForVCRT : Window
    {
        public MessageDialogForVCRT() => InitializeComponent();
    }
}
