/*
 * Builds a WPF user control from its XAML markup; the constructor does nothing beyond that.
 */
using CytaVan.Editor.UIs.Fragments;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// UnitList.xaml の相互作用ロジック
    /// </summary>
    public partial class UnitList : UserControl
    {
        public UnitList()
        {
            InitializeComponent();
        }
    }
}
