using CytaVan.Editor.UIs.Fragments;
using System;
using System.Windows;

namespace CytaVan.Editor.Utilities
{
  /// <summary>
  /// 通常のテキストを表示するダイアログボックスを表現するだけのクラスです。
  /// エラー・警告・情報・確認の各ダイアログボックスを提供しています。
  /// </summary>
  public static class Notice
  {
    /// <summary>
    /// アプリケーションの名前を表す文字列です。
    /// </summary>
    private static readonly string appName = "CytaVan CS7";
    /// <summary>
    /// エラー ダイアログ ボックスを表示します。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowError(string message, params object[] parameters)
    {
      // The message is always passed through string.Format, so a literal brace in it must be
      // doubled even when no parameters are given, or a FormatException is thrown.
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Hand);
    }
    /// <summary>
    /// エラー ダイアログ ボックスを表示します。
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
      Show(message, caption == null ? appName : caption, MessageBoxButton.OK, MessageBoxImage.Hand);
    }
    /// <summary>
    /// 警告 ダイアログ ボックスを表示します。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowWarning(string message, params object[] parameters)
    {
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Exclamation);
    }
    /// <summary>
    /// 情報 ダイアログ ボックスを表示します。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    public static void ShowInformation(string message, params object[] parameters)
    {
      Show(string.Format(message, parameters), appName, MessageBoxButton.OK, MessageBoxImage.Asterisk);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestion(string message, params object[] parameters)
    {
      // Only Yes or No can come back from this dialog, because the buttons are YesNo.
      return Show(string.Format(message, parameters), appName, MessageBoxButton.YesNo, MessageBoxImage.Question);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。
    /// </summary>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestionOrCancellation(string message, params object[] parameters)
    {
      // The YesNoCancel buttons let the caller tell an explicit No apart from Cancel or closing
      // the box.
      return Show(string.Format(message, parameters), appName, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
    }
    /// <summary>
    /// 確認 ダイアログ ボックスを表示し、実行するかどうかを確認するときに適用されます。
    /// </summary>
    /// <param name="caption">ダイアログ ボックスの表題バーに表示するテキストです。</param>
    /// <param name="message">表示したいメッセージを表す文字列です。必要に応じて Format パターンを含んでもかまいません。</param>
    /// <param name="parameters">Format パターンを使用している場合に適用されるパラメーターです。</param>
    /// <returns>OK/Yes/Cancel/No/None の何れかを返します。</returns>
    public static MessageBoxResult ShowQuestionOrCancellation(string caption, string message, params object[] parameters)
    {
      // Unlike the other overloads, the caption is used exactly as passed, with no fallback to the
      // application name.
      return Show(string.Format(message, parameters), caption, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
    }
    /// <summary>
    /// 表題とボタンを指定してメッセージを表示します（例：開始前の OK/キャンセル）。
    /// </summary>
    /// <param name="caption">ダイアログ ボックスの表題バーに表示するテキストです。</param>
    /// <param name="message">表示したいメッセージを表す文字列です。</param>
    /// <param name="button">表示するボタンです。</param>
    /// <returns>押されたボタンを返します。</returns>
    public static MessageBoxResult Show(string caption, string message, MessageBoxButton button)
    {
      return Show(message, caption, button, MessageBoxImage.Information);
    }
    /// <summary>
    /// DPI を考慮しつつメッセージボックスを表示します。
    /// </summary>
    private static MessageBoxResult Show(String message, String caption, MessageBoxButton button, MessageBoxImage icon)
    {
      //このメソッドはパラメーターのチェックをせずにそのまま MessageBox.Show に渡します

      System.Windows.Threading.Dispatcher dispatcher = Application.Current.Dispatcher;
      //スレッドアクセス権が有るか確認してから生成が一般的と思われます。
      if (dispatcher.CheckAccess())
      {
        // The owner is always the main window, even when another window is active.
        return ShowDialog(Application.Current.MainWindow, message, caption, button, icon);
      }
      else
      {
        // Invoke blocks the calling thread until the user closes the box, so the result can be
        // returned synchronously.
        return dispatcher.Invoke(() => ShowDialog(Application.Current.MainWindow, message, caption, button, icon));
      }
    }
    private static MessageBoxResult ShowDialog(Window owner, string message, string caption, MessageBoxButton button, MessageBoxImage icon)
    {
      // MainWindow is null before the first window is created or after it closes, so the box is
      // then shown without an owner.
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
