using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
  /// <summary>
  /// UpdateAnnounceDialog.xaml の相互作用ロジック
  /// </summary>
  public partial class UpdateAnnounceDialog : Window
  {
    public UpdateAnnounceDialog()
    {
      // browseButton is not the default or cancel button, so it acts only when clicked.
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
