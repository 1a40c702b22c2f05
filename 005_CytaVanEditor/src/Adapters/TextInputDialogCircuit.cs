namespace CytaVan.Editor.Adapters {
  using CytaVan.Editor.MissionAssistant;
  using CytaVan.Editor.Properties;
  using CytaVan.Editor.UIs.Boosters;
  using CytaVan.Editor.Utilities;
  using System;
  using System.Collections;
  using System.Linq;
  using System.Windows;
  using System.Windows.Input;

  /// <summary>
  /// テキスト入力ダイアログの操作を提供します。
  /// </summary>
  public sealed class TextInputDialogCircuit : ViewModelBase {


    #region プロパティ

    /// <summary>
    /// 登録されているトークのボイスのリストを取得します。
    /// </summary>
    public IEnumerable AvailableCasts => ObjectHolder.ProductLibrary.AvailableTalkVocalSources.Select(item => {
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

    private TimeSpan? startTime = TimeSpan.Zero;

    /// <summary>
    /// 開始時刻を取得または設定します。
    /// </summary>
    public TimeSpan? StartTime {
      get {
        return this.startTime;
      }
      set {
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
    #endregion


    private readonly TextVocalCircuit baseUnit;

    /// <summary>
    /// <see cref="TextInputDialogCircuit"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public TextInputDialogCircuit(TextVocalCircuit baseUnit) {
      if (baseUnit != null) {
        this.selectedCast = baseUnit.CastId;
        // An existing unit keeps its own start time; if it has none, the time comes from the
        // group's ExpectedNextLocation.
        this.startTime = baseUnit.StartTime ?? baseUnit.Group.ExpectedNextLocation;
        this.baseUnit = baseUnit;
      } else {
        // With no base unit, the start time keeps its initial value of zero and the first
        // available voice is chosen; an empty voice list leaves no voice selected.
        this.selectedCast = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.FirstOrDefault()?.Id;
      }
    }

    #region テキスト入力のコマンド

    private ICommand submitCommand;
    public ICommand SubmitCommand {
      get {
        return (this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(
          new Action<DialogResultSetterContext>(p => {
            if (this.Text.IsPronounceable()) {
              // baseUnit is null when the dialog was opened without a unit, and it is passed to
              // AddTextVocalsAt as it is.
              App.Current.MainWindowCircuit.CurrentScene.AddTextVocalsAt(this.Text, this.SelectedCast, this.StartTime ?? TimeSpan.Zero, this.baseUnit, this.AppliesAutoAlignment);
            } else {
              // The dialog stays open after the unpronounceable characters are removed, so the
              // user can check the text before submitting again.
              p.Canceled = true;
              Notice2.ShowWarning(Resources.Message_Warning_NotPronounceableText, this.Text);
              this.Text = new String(this.Text.Where(item => item.ToString().IsPronounceable()).ToArray());
            }
          }),
          () => {
            return !String.IsNullOrWhiteSpace(this.Text) && this.SelectedCast != null;
          }
        )));
      }
    }
    #endregion
  }
}
