using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor {
  public static partial class Definitions {
    /// <summary>
    /// The choice made in the save dialog for one waveform: the file, and whether its LAB and
    /// text files go beside it.
    /// </summary>
    public sealed class DialogResultFor単体Wave出力 {
      public string OutputPath { get; set; }
      public bool RequiresLAB { get; set; }
      public bool RequiresText { get; set; }
    }

    /// <summary>
    /// Asks where to save one waveform; null when cancelled. With offersAppendices the LAB and
    /// text files follow the talk editor's settings (timing data, text data), otherwise none.
    /// </summary>
    public static DialogResultFor単体Wave出力 ShowSaveFileDialogFor単体Wave出力( string folderPath, string fileName, bool offersAppendices = true ) {
      var dialog = new Microsoft.Win32.SaveFileDialog {
        Title = Properties.Resources.Dialog_Export_WaveformForEachText_Title,
        Filter = Properties.Resources.Dialog_FileFilter_WaveFile,
        DefaultExt = "wav",
        InitialDirectory = folderPath,
        FileName = fileName,
        OverwritePrompt = true
      };
      if( dialog.ShowDialog( System.Windows.Application.Current.MainWindow ) != true ) {
        return null;
      }
      var setting = ObjectHolder.RuntimeSettings.TalkEditor;
      return new DialogResultFor単体Wave出力 {
        OutputPath = dialog.FileName,
        RequiresLAB = offersAppendices && setting.ProvidesTimingData,
        RequiresText = offersAppendices && setting.ProvidesTextData
      };
    }
  }
}
