/*
 * Shows a window whose DataContext is the window itself, so the XAML bindings can read the Text
 * property that the caller sets.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// まとめて上書き確認Dialog2.xaml の相互作用ロジック
    /// </summary>
    public partial class まとめて上書き確認Dialog2 : Window
    {
        public string Text { get; set; }

        public まとめて上書き確認Dialog2()
        {
            InitializeComponent();
            this.DataContext = this;
        }
    }
}
