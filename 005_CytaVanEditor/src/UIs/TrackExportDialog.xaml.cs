/*
 * Builds a WPF window from its XAML markup and adds no other behavior.
 */
using System.Windows;
using System.Windows.Controls;
using CytaVan.Editor.UIs.Fragments;

namespace CytaVan.Editor.UIs
{
  public partial class TrackExportDialog : Window
  {
    public TrackExportDialog()
    {
      InitializeComponent();
    }
  }
}
