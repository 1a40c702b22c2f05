using System;
using System.Linq;
using System.Windows;

namespace CytaVan.Editor.Utilities
{
  /// <summary>
  /// 通常のテキストを表示するダイアログボックスを表現するだけのクラスです。
  /// エラー・警告・情報・確認の各ダイアログボックスを提供しています。
  /// </summary>
  public static class Notice2
  {
    /// <summary>
    /// アプリケーションの名前を表す文字列です。
    /// </summary>
    private static readonly string appName = "CytaVan CS7";
    /// <summary>
    /// エラー ダイアログ ボックスを表示します。このメッセージボックスの親はアクティブなウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowError(string message, params object[] parameters)
    {
      // Passing true makes the active window the owner, so the box appears over whatever dialog
      // currently has focus.
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Hand, true);
    }
    /// <summary>
    /// エラー ダイアログ ボックスを表示します。このメッセージボックスの親はメインウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowErrorOnRoot(string message, params object[] parameters)
    {
      // Passing false always makes the main window the owner, whatever window is active.
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Hand, false);
    }
    /// <summary>
    /// エラー ダイアログ ボックスを表示します。このメッセージボックスの親はアクティブなウィンドウです。
    /// </summary>
    /// <param name="exception">発生した例外を表す例外のインスタンスです。</param>
    /// <param name="caption">エラーを表示しているダイアログ ボックスの表題バーに表示するテキストです。
    /// null の場合は、アプリケーションの名前がタイトルバーに表示されます。</param>
    /// <param name="message">メッセージを表す文字列です。null の場合は、例外インスタンスが表す例外メッセージが表示されます。</param>
    public static void ShowError(Exception exception, string caption = null, string message = null)
    {
      // When a message is given it is placed first, followed by a blank line, the collected
      // exception messages and the stack trace.
      message = message == null ? 
        $"{Utility.CollectExceptionMessages(exception, true)}\r\n\r\n[Stack Trace]\r\n{exception.StackTrace}" : 
        $"{message}\r\n\r\n{Utility.CollectExceptionMessages(exception, true)}\r\n\r\n[Stack Trace]\r\n{exception.StackTrace}";
      // A null caption falls back to the application name; an empty caption is kept as it is.
      Show(message, caption == null ? appName : caption, MessageBoxButton.OK, MessageBoxImage.Hand, true);
    }
    /// <summary>
    /// エラー ダイアログ ボックスを表示します。このメッセージボックスの親はメインウィンドウです。
    /// </summary>
    /// <param name="exception">発生した例外を表す例外のインスタンスです。</param>
    /// <param name="caption">エラーを表示しているダイアログ ボックスの表題バーに表示するテキストです。
    /// null の場合は、アプリケーションの名前がタイトルバーに表示されます。</param>
    /// <param name="message">メッセージを表す文字列です。null の場合は、例外インスタンスが表す例外メッセージが表示されます。</param>
    public static void ShowErrorOnRoot(Exception exception, string caption = null, string message = null)
    {
      // The same text is built as in ShowError; only the choice of owner differs.
      message = message == null ? 
        $"{Utility.CollectExceptionMessages(exception, true)}\r\n\r\n[Stack Trace]\r\n{exception.StackTrace}" : 
        $"{message}\r\n\r\n{Utility.CollectExceptionMessages(exception, true)}\r\n\r\n[Stack Trace]\r\n{exception.StackTrace}";
      Show(message, caption == null ? appName : caption, MessageBoxButton.OK, MessageBoxImage.Hand, false);
    }
    /// <summary>
    /// 警告 ダイアログ ボックスを表示します。このメッセージボックスの親はアクティブなウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowWarning(string message, params object[] parameters)
    {
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Exclamation, true);
    }
    /// <summary>
    /// 警告 ダイアログ ボックスを表示します。このメッセージボックスの親はメインウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowWarningOnRoot(string message, params object[] parameters)
    {
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Exclamation, false);
    }
    /// <summary>
    /// 情報 ダイアログ ボックスを表示します。このメッセージボックスの親はアクティブなウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowInformation(string message, params object[] parameters)
    {
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Asterisk, true);
    }
    /// <summary>
    /// 情報 ダイアログ ボックスを表示します。このメッセージボックスの親はメインウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowInformationOnRoot(string message, params object[] parameters)
    {
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Asterisk, false);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。このメッセージボックスの親はアクティブなウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestion(string message, params object[] parameters)
    {
      // Only Yes or No can come back from this dialog, because the buttons are YesNo.
      return Show(string.Format(message, parameters), appName, MessageBoxButton.YesNo, MessageBoxImage.Question, true);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。このメッセージボックスの親はメインウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestionOnRoot(string message, params object[] parameters)
    {
      return Show(string.Format(message, parameters), appName, MessageBoxButton.YesNo, MessageBoxImage.Question, false);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。このメッセージボックスの親はアクティブなウィンドウです。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestionOrCancellation(string message, params object[] parameters)
    {
      // The YesNoCancel buttons let the caller tell an explicit No apart from Cancel or closing
      // the box.
      return Show(string.Format(message, parameters), appName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, true);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。このメッセージボックスの親はメインウィンドウです。
    /// </summary>
    /// <param name="caption">ダイアログ ボックスの表題バーに表示するテキストです。</param>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestionOrCancellationOnRoot(string caption, string message, params object[] parameters)
    {
      // The caption is used exactly as passed, with no fallback to the application name.
      return Show(string.Format(message, parameters), caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, false);
    }
    /// <summary>
    /// DPI を考慮しつつメッセージボックスを表示します。
    /// </summary>
    private static MessageBoxResult Show(String message, String caption, MessageBoxButton button, MessageBoxImage icon, bool ownerIsActiveWindow)
    {
      // Application.Windows is read on the UI thread when the owner is chosen. SingleOrDefault
      // throws if more than one window reports IsActive. When no window is active, the main window
      // is used instead.
      Func<Window> getOwner = () => !ownerIsActiveWindow ? Application.Current.MainWindow : Application.Current.Windows.Cast<Window>().SingleOrDefault(window => window.IsActive) ?? Application.Current.MainWindow;

      System.Windows.Threading.Dispatcher dispatcher = Application.Current.Dispatcher;
      //スレッドアクセス権が有るか確認してから生成が一般的と思われます。
      if (dispatcher.CheckAccess())
      {
        return ShowDialog(getOwner(), message, caption, button, icon);
      }
      else
      {
        // The owner is chosen inside the lambda, so it is read on the UI thread.
        return dispatcher.Invoke(() => ShowDialog(getOwner(), message, caption, button, icon));
      }
    }
    private static MessageBoxResult ShowDialog(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
      // The owner can still be null when no main window exists; the box is then shown without an
      // owner.
      if (owner == null)
      {
        return MessageBox.Show(message, caption, button, icon);
      }
      else
      {
        return MessageBox.Show(owner, message, caption, button, icon);
      }
    }
  }
}
