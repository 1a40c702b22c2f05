using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Windows;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// Downloads one file while ProductDownloadDialog (its DataContext) shows the progress; closing
    /// the dialog cancels the download. The completion handler gets e.Cancelled or e.Error as the
    /// download ended; a file not completely received is deleted first.
    /// </summary>
    public sealed class ProductDownloadDriver : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Percentage received so far (0-100).
        /// </summary>
        public int ProgressPercentage { get; private set; }

        public void Download(string url, string destinationPath, AsyncCompletedEventHandler completed, object userToken)
        {
            var client = new WebClient();
            var dialog = new UIs.ProductDownloadDialog { Owner = Application.Current.MainWindow, DataContext = this };
            var finished = false;
            client.DownloadProgressChanged += (_, e) =>
            {
                this.ProgressPercentage = e.ProgressPercentage;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(this.ProgressPercentage)));
            };
            client.DownloadFileCompleted += (sender, e) =>
            {
                finished = true;
                client.Dispose();
                if ((e.Cancelled || e.Error != null) && File.Exists(destinationPath))
                {
                    File.Delete(destinationPath);
                }
                if (dialog.IsVisible)
                {
                    dialog.DialogResult = true;
                }
                completed?.Invoke(sender, e);
            };
            client.DownloadFileAsync(new Uri(url), destinationPath, userToken);
            // The dialog is modal; it returns when the download ends or the user closes it.
            dialog.ShowDialog();
            if (!finished)
            {
                client.CancelAsync();
            }
        }
    }
}
