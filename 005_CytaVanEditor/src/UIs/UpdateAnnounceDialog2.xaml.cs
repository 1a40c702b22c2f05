using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
  /// <summary>
  /// UpdateAnnounceDialog2.xaml の相互作用ロジック
  /// </summary>
  public partial class UpdateAnnounceDialog2 : Window
  {
    public UpdateAnnounceDialog2()
    {
      // updateButton and browseButton act only when clicked, while Enter goes to okButton.
      InitializeComponent();
    }
  }
}
