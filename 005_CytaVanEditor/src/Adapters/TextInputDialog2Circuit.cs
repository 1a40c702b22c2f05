/*
 * Backs a dialog that adds spoken text to the current scene with a chosen talk voice, start time
 * and auto-alignment flag. The start time comes from one of three methods: the last context-menu
 * click position, the playback cursor, or a value the user types. Choosing either of the first two
 * overwrites StartTime immediately. SubmitCommand sends the text to the scene's AddTextVocalsAt
 * with the group given to the constructor. If the text is not pronounceable, the command instead
 * strips the text down to its pronounceable characters and flags the dialog context as canceled.
 */
namespace CytaVan.Editor.Adapters {
  using CytaVan.Editor.Converters;
  using CytaVan.Editor.MissionAssistant;
  using CytaVan.Editor.Properties;
  using CytaVan.Editor.UIs.Boosters;
  using CytaVan.Editor.Utilities;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;

  /// <summary>
  /// テキスト入力ダイアログの操作を提供します。
  /// </summary>
  public sealed class TextInputDialog2Circuit : ViewModelBase {
    /// <summary>
    /// Title and value pairs for the start-time method selector, in the order the enum declares
    /// them.
    /// </summary>
    private readonly IEnumerable startTimeSpecifications = new[] {
      new KeyValuePair<string, StartTimeSpecificationMethod>(Resources.InputSentenceDialog_StartTime_Method_ClickPoint_Title, StartTimeSpecificationMethod.ClickPoint),
      new KeyValuePair<string, StartTimeSpecificationMethod>(Resources.InputSentenceDialog_StartTime_Method_PositionCursor_Title, StartTimeSpecificationMethod.PositionCursor),
      new KeyValuePair<string, StartTimeSpecificationMethod>(Resources.InputSentenceDialog_StartTime_Method_SpecifiedTime_Title, StartTimeSpecificationMethod.InputTime),
    };

    /// <summary>
    /// 登録されているトークのボイスのリストを取得します。
    /// </summary>
    public IEnumerable AvailableCasts => ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Select(item => {
      // Each read builds a new deferred query, so the list reflects the library's voices whenever
      // the view enumerates it.
      return new { Title = item.Name, Value = item.Id };
    });

    private string selectedCast;

    /// <summary>
    /// 選択されたキャストを取得または設定します。
    /// </summary>
    public string SelectedCast {
      get {
        return this.selectedCast;
      }
      set {
        if (this.selectedCast != value) {
          this.selectedCast = value;
          NotifyPropertyChanged(nameof(SelectedCast));
        }
      }
    }

    /// <summary>
    /// 開始時刻の指定方法のリストを取得します。
    /// </summary>
    public IEnumerable StartTimeSpecifications => this.startTimeSpecifications;

    private StartTimeSpecificationMethod selectedStartTimeSpecification;

    /// <summary>
    /// 開始時刻の指定方法を取得または設定します。
    /// </summary>
    public StartTimeSpecificationMethod SelectedStartTimeSpecification {
      get {
        return this.selectedStartTimeSpecification;
      }
      set {
        if (this.selectedStartTimeSpecification != value) {
          this.selectedStartTimeSpecification = value;
          // CanSpecifyTime is notified as well, because it depends on the method and decides
          // whether the typed time can be edited.
          NotifyPropertyChanged(nameof(SelectedStartTimeSpecification), nameof(CanSpecifyTime));
          switch (value) {
            case StartTimeSpecificationMethod.ClickPoint:
              // Converts the x pixel of the last context-menu position to seconds and rounds to 3
              // decimals (milliseconds). Example: 12.34567 s becomes 12.346 s.
              this.StartTime = TimeSpan.FromSeconds(Math.Round(App.Current.MainWindowCircuit.CurrentScene.PixelsToSeconds(UnitGroupCircuit.LastContextMenuPosition.X), 3));
              break;
            case StartTimeSpecificationMethod.PositionCursor:
              // InputTime has no case here, so the current StartTime is kept as the starting point
              // for typing.
              this.StartTime = App.Current.MainWindowCircuit.CurrentScene.PlaybackTime;
              break;
          }
        }
      }
    }

    /// <summary>
    /// 開始時刻を指定できると True、そうでないとき False が返ります。
    /// </summary>
    public bool CanSpecifyTime => this.SelectedStartTimeSpecification == StartTimeSpecificationMethod.InputTime;

    private TimeSpan? startTime = TimeSpan.Zero;

    /// <summary>
    /// 開始時刻を取得または設定します。
    /// </summary>
    public TimeSpan? StartTime {
      get {
        return this.startTime;
      }
      set {
        // A null time is rejected with a warning, and the previous time stays in place.
        if (!value.HasValue) {
          Notice.ShowWarning(Resources.Message_Warning_InvalidTimeFormat);
          return;
        }
        if (this.startTime != value) {
          this.startTime = value;
          NotifyPropertyChanged(nameof(StartTime));
        }
      }
    }

    private string text;

    /// <summary>
    /// テキストを取得または設定します。
    /// </summary>
    public string Text {
      get {
        return this.text;
      }
      set {
        if (this.text != value) {
          this.text = value;
          NotifyPropertyChanged(nameof(Text));
        }
      }
    }

    private bool appliesAutoAlignment = true;

    /// <summary>
    /// 自動ポジショニングを実行する場合は True、そうでないとき False を取得または設定します。
    /// </summary>
    public bool AppliesAutoAlignment {
      get {
        return this.appliesAutoAlignment;
      }
      set {
        if (this.appliesAutoAlignment != value) {
          this.appliesAutoAlignment = value;
          NotifyPropertyChanged(nameof(AppliesAutoAlignment));
        }
      }
    }

    private readonly UnitGroupCircuit entryGroup;

    /// <summary>
    /// <see cref="TextInputDialog2Circuit"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public TextInputDialog2Circuit(UnitGroupCircuit entryGroup) {
      // When no group is given, the first available talk voice is used; an empty voice list
      // leaves no voice selected.
      this.selectedCast = entryGroup.IfNotNull(item => item.CastId) ?? ObjectHolder.ProductLibrary.AvailableTalkVocalSources.FirstOrDefault()?.Id;
      // Uses the same click-point formula as the ClickPoint method. This matches the default
      // selection, ClickPoint, which the setter never applies because the value does not change.
      this.startTime = TimeSpan.FromSeconds(Math.Round(App.Current.MainWindowCircuit.CurrentScene.PixelsToSeconds(UnitGroupCircuit.LastContextMenuPosition.X), 3));
      this.entryGroup = entryGroup;
    }

    #region テキスト入力のコマンド

    private ICommand submitCommand;
    public ICommand SubmitCommand {
      get {
        return (this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(
          new Action<DialogResultSetterContext>(p => {
            // The group may be null; it is passed through unchanged. A null StartTime is not
            // expected because its setter rejects null, but zero is used as a fallback.
            if (this.Text.IsPronounceable()) {
              App.Current.MainWindowCircuit.CurrentScene.AddTextVocalsAt(this.Text, this.SelectedCast, this.StartTime ?? TimeSpan.Zero, this.entryGroup, this.AppliesAutoAlignment);
            } else {
              // On unpronounceable text the context is marked canceled, a warning shows the text,
              // and each character is then tested on its own, so only characters that pass alone
              // remain.
              p.Canceled = true;
              Notice2.ShowWarning(Resources.Message_Warning_NotPronounceableText, this.Text);
              this.Text = new String(this.Text.Where(item => item.ToString().IsPronounceable()).ToArray());
            }
          }),
          () => {
            // Requires non-blank text and a selected voice, which can be null when no talk voices
            // are available.
            return !String.IsNullOrWhiteSpace(this.Text) && this.SelectedCast != null;
          }
        )));
      }
    }
    #endregion

    /// <summary>
    /// ClickPoint is the default value 0 and therefore the initial selection, which the
    /// constructor's start time matches.
    /// </summary>
    public enum StartTimeSpecificationMethod {
      ClickPoint,
      PositionCursor,
      InputTime,
    }
  }
}
