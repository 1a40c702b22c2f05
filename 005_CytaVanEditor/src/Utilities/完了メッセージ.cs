using System.Windows;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs.Fragments;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// 処理の完了を知らせるメッセージ（エクスポート完了メッセージ専用Dialog、上書き確認Dialog）を表示します。
    /// </summary>
    internal static class 完了メッセージ
    {
        public static MessageBoxResult Show(string message)
        {
            return ShowDialog(message, MessageBoxImage.Information, null);
        }

        /// <summary>
        /// Offers to open the exported file's folder; the "show this" check is kept as the
        /// NotifiesTaskCompletion setting. Each dialog here is shown on the UI thread: the song
        /// exports ask and report from worker threads (the export loop, the singing engine's end callback).
        /// </summary>
        public static MessageBoxResult Showエクスポート完了(string message, string exportedPath)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new エクスポート完了メッセージ専用Dialog { Owner = Application.Current.MainWindow, Text = message, IconImage = MessageBoxImage.Information, FolderPath = exportedPath, ShowsThis = ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion };
                dialog.ShowDialog();
                ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion = dialog.ShowsThis;
                return dialog.Result;
            });
        }

        public static 上書き確認Dialog.ResultCode Show上書き確認(string message)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new 上書き確認Dialog { Owner = Application.Current.MainWindow, Text = message };
                dialog.ShowDialog();
                return dialog.Result;
            });
        }

        internal static MessageBoxResult ShowDialog(string message, MessageBoxImage icon, string folderPath)
        {
            return Application.Current.Dispatcher.Invoke(() =>
            {
                var dialog = new エクスポート完了メッセージ専用Dialog { Owner = Application.Current.MainWindow, Text = message, IconImage = icon, FolderPath = folderPath };
                dialog.ShowDialog();
                return dialog.Result;
            });
        }
    }

    /// <summary>
    /// 処理の失敗を知らせるメッセージを表示します。
    /// </summary>
    internal static class 失敗メッセージ
    {
        public static MessageBoxResult Show(string message)
        {
            return 完了メッセージ.ShowDialog(message, MessageBoxImage.Warning, null);
        }
    }
}
