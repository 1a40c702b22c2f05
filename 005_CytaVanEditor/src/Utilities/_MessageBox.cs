using CytaVan.Editor.UIs.Fragments;
using System;
using System.Windows;


namespace CytaVan.Editor.Utilities
{
  /// <summary>
  /// このシステムに固有のメッセージボックスの雛形を定義しているクラスです。
  /// </summary>
  public static class _MessageBox
  {
    /// <summary>
    /// メッセージボックスを表示します。
    /// </summary>
    /// <param name="owner">所有者である Window オブジェクト。所有権を持たせない場合は、null を指定します。</param>
    /// <param name="text">メッセージテキスト。</param>
    /// <param name="caption">テキストボックスのキャプション。省略時は、空文字列が適用されます。</param>
    /// <param name="button">ボタンの構成を指定する MessageBoxButton 値。デフォルト値は MessageBoxButton.OK です。</param>
    /// <param name="icon">表示するアイコンを指定する MessageBoxImage 値。デフォルト値は MessageBoxImage.None です。</param>
    /// <returns>メッセージボックスが閉じられるときに Button から返される MessageBoxResult 値です。
    /// このメソッドで異常が発生した場合は、MessageBoxResult.None 値が返されます。</returns>
    public static MessageBoxResult Show(Window owner, string text, string caption = null, MessageBoxButton button = MessageBoxButton.OK, MessageBoxImage icon = MessageBoxImage.None)
    {
      // Any failure while building or showing the dialog is logged and reported as None, never
      // rethrown.
      try
      {
        MessageDialog dialog = new MessageDialog { Owner = owner };
        // A null text or caption becomes an empty string, so the dialog never receives null.
        dialog.Text = text ?? string.Empty;
        dialog.Title = caption ?? string.Empty;
        dialog.ButtonLayout = button;
        dialog.IconImage = icon;
        // Without an owner the dialog is centred on the screen, because CenterOwner needs an
        // owner.
        dialog.WindowStartupLocation = owner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
        dialog.ShowDialog();
        // Result is read only after ShowDialog returns, so it holds the button the user pressed.
        return dialog.Result;
      }
      catch (Exception ex)
      {
        Logger.WriteErrorLog(ex); //なぜエラーになったのかを書いておく
      }

      return MessageBoxResult.None;
    }
  }
}
