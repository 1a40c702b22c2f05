/*
 * Trigger action that shows a save-file dialog and hands the chosen path to a bindable FilePath
 * and an optional SaveCommand. Title, filter and starting folder are set at construction from
 * resources and the runtime settings' export folder, and can be overridden as plain properties. A
 * non-empty FilePath takes precedence, supplying the starting folder and the prefilled file name.
 * After the user confirms, the folder becomes the new export folder, FilePath is updated, and
 * SaveCommand runs with the path if it can execute. Cancelling changes nothing.
 */
#region using

using CytaVan.Editor.MissionAssistant;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Xml.Serialization;

#endregion

namespace CytaVan.Editor.UIs.Boosters
{
  /// <summary>
  /// テキストファイル保存ダイアログを開くトリガー
  /// </summary>
  public sealed class ShowSaveFileDialog : TriggerAction<FrameworkElement>
  {
    /// <summary>
    /// Two-way by default so the chosen path flows back to the bound source; the empty default
    /// means the dialog starts in InitialDirectory.
    /// </summary>
    public static readonly DependencyProperty FilePathProperty =
      DependencyProperty.Register(nameof(FilePath), typeof(string), typeof(ShowSaveFileDialog),
      new FrameworkPropertyMetadata(
        string.Empty,
        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault)
        );

    /// <summary>
    /// ファイルパスの取得と設定を行います
    /// </summary>
    public string FilePath
    {
      get => GetValue(FilePathProperty) as string;
      set => SetValue(FilePathProperty, value);
    }

    /// <summary>
    /// Optional; when null, confirming only updates FilePath and the export folder.
    /// </summary>
    public static readonly DependencyProperty SaveCommandProperty =
      DependencyProperty.Register(nameof(SaveCommand), typeof(ICommand), typeof(ShowSaveFileDialog), new PropertyMetadata((PropertyChangedCallback)null));

    /// <summary>
    /// ファイル保存を実行するコマンドを取得と設定を行います
    /// </summary>
    public ICommand SaveCommand
    {
      get => GetValue(SaveCommandProperty) as ICommand;
      set => SetValue(SaveCommandProperty, value);
    }

    /// <summary>
    /// タイトルを取得と設定を行います
    /// </summary>
    public string Title { get; set; }

    /// <summary>
    /// ファイルフィルタを取得と設定を行います
    /// </summary>
    public string Filter { get; set; }

    /// <summary>
    /// 初期フォルダを取得と設定を行います
    /// </summary>
    public string InitialDirectory { get; set; }

    /// <summary>
    /// <see cref="ShowSaveFileDialog"/> クラスのインスタンスを初期化します
    /// </summary>
    public ShowSaveFileDialog()
    {
      // 基本項目
      this.Title = Properties.Resources.Dialog_GenericSave2_Title;
      // Read once per instance, so later invocations of the same trigger keep this folder even
      // after the export folder setting is updated below, unless FilePath is set.
      this.InitialDirectory = ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder();
      this.Filter = Properties.Resources.Dialog_FileFilter_AllFiles;
    }

    /// <summary>
    /// ファイル保存ダイアログを表示し、保存先ファイルのパスを通知します。
    /// </summary>
    /// <param name="parameter"></param>
    protected override void Invoke(object parameter)
    {
      // CheckPathExists makes the dialog refuse a path whose folder does not exist.
      var saveFileDialog = new Microsoft.Win32.SaveFileDialog()
      {
        Title = this.Title,
        CheckPathExists = true,
        InitialDirectory = InitialDirectory,
        Filter = Filter,
      };

      // ファイル保存時にフォルダやファイルを表示させるための処置
      if (!string.IsNullOrWhiteSpace(this.FilePath))
      {
        // A FilePath like "out\a.txt" opens the dialog in "out" with "a.txt" prefilled.
        saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(this.FilePath);
        saveFileDialog.FileName = System.IO.Path.GetFileName(this.FilePath);
      }

      // 保存操作を行った場合
      if (saveFileDialog.ShowDialog(Application.Current.MainWindow) == true)
      {
        ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = System.IO.Path.GetDirectoryName(saveFileDialog.FileName);
        this.FilePath = saveFileDialog.FileName;

        // CanExecute gets the same path as Execute, so the command may refuse a given name;
        // FilePath and the export folder are already updated even then.
        if (this.SaveCommand != null && this.SaveCommand.CanExecute(saveFileDialog.FileName))
        {
          this.SaveCommand.Execute(saveFileDialog.FileName);
        }
      }
    }
  }
}
