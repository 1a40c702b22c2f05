/*
 * A window bound to itself as DataContext, so its XAML can show the Text property that the caller
 * sets.
 */
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// 上書き確認Dialog2.xaml の相互作用ロジック
    /// </summary>
    public partial class 上書き確認Dialog2 : Window
    {
        public string Text { get; set; }

        public 上書き確認Dialog2()
        {
            InitializeComponent();
            this.DataContext = this;
        }
    }
}
