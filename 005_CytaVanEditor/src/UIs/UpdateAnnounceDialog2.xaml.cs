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

    /// <summary>
    /// The dialog may be shown modeless, where IsCancel does not close it.
    /// </summary>
    private void okButton_Click(object sender, RoutedEventArgs e)
    {
      this.Close();
    }
  }
}
