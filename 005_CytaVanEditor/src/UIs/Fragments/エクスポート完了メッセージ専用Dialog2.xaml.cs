/*
 * A XAML window, bound to itself as DataContext, that shows an export message and offers a command
 * for opening the saved location. The command opens a directory directly, or asks Explorer to
 * select a file. Unlike the lookless export dialog, running it neither closes the window nor
 * records a result.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;
using System.IO;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// エクスポート完了Dialog2.xaml の相互作用ロジック
    /// </summary>
    public partial class エクスポート完了メッセージ専用Dialog2 : Window
    {
        public string Text { get; set; }
        public string FolderPath { get; set; }
        public bool ShowsThis { get; set; }

        public ICommand OpenSavedFolderCommand { get; private set; }

        public エクスポート完了メッセージ専用Dialog2()
        {
            InitializeComponent();
            this.DataContext = this;
            // With a null or empty FolderPath the command does nothing. A path that is not an
            // existing directory, including a missing one, is passed to Explorer with /select.
            OpenSavedFolderCommand = DelegateCommand.Create( () =>
            {
                if (!String.IsNullOrEmpty(FolderPath))
                {
                    if (System.IO.Directory.Exists(FolderPath))
                    {
                        // ディレクトリの場合
                        Process.Start(FolderPath);
                    } 
                    else 
                    { 
                        // ファイルの場合
                        Process.Start("explorer.exe", String.Format("/select,\"{0}\"", FolderPath));
                    }
                }
            });
        }
    }
}
