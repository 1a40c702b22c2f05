/*
 * Code-behind for a notice dialog window; the constructor only loads its XAML-declared content.
 */
using CytaVan.Editor.Utilities;
using System.Windows;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// 一部機能認証済みでの体験版通知Dialog.xaml の相互作用ロジック
    /// </summary>
    public partial class 一部機能認証済みでの体験版通知Dialog : Window
    {
        public 一部機能認証済みでの体験版通知Dialog()
        {
            InitializeComponent();
        }
    }
}
