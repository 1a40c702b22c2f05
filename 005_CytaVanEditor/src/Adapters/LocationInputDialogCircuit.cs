/*
 * Turns text typed into a cursor-position dialog into a TimeSpan, either as a time or as a
 * bar/beat/tick location chosen by TimeBase. Every route into EvaluateInput (setting Input,
 * switching TimeBase, or running SubmitCommand) parses the text, stores the result in Time and
 * returns the text to show. Text that cannot be parsed is replaced by the initial position, and
 * Time keeps its last value. TimeBase must already hold the new base before EvaluateInput runs,
 * because EvaluateInput chooses its parser from it.
 */
namespace CytaVan.Editor.Adapters {
  using CytaVan.Editor.Converters;
  using CytaVan.Editor.MissionAssistant;
  using CytaVan.Editor.Properties;
  using CytaVan.Editor.UIs.Boosters;
  using CytaVan.Editor.Utilities;
  using CytaVan.SongEditorControl;
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Windows;
  using System.Windows.Input;

  /// <summary>
  /// 位置入力ダイアログの操作を提供します。
  /// </summary>
  public sealed class LocationInputDialogCircuit : ViewModelBase {
    /// <summary>
    /// Cap for time input: 1000 minutes. A valid time at or above it becomes 1000 minutes minus 1
    /// ms, but only when UpperLimit also reaches it.
    /// </summary>
    private static readonly TimeSpan thousandMinutes = new TimeSpan(0, 1000, 0);

    private string input;

    /// <summary>
    /// 選択された時間軸に応じて入力テキストを取得または設定します。
    /// </summary>
    public String Input {
      get {
        return this.input;
      }
      set {
        // The check compares the raw text, but the stored text is the normalized result of
        // EvaluateInput, so the notification pushes the corrected text back to the view.
        if (this.input != value) {
          this.input = this.EvaluateInput(value);
          NotifyPropertyChanged(nameof(Input));
        }
      }
    }

    /// <summary>
    /// 入力に適したツールヒントを取得します。
    /// </summary>
    public String InputToolTip {
      get {
        // Any TimeBase other than these two has no tooltip.
        switch (this.TimeBase) {
          case TimeBase.Time:
            return Resources.MoveCursorDialog_Destination_ByTime_ToolTip;
          case TimeBase.Bars:
            return Resources.MoveCursorDialog_Destination_ByMeasureNumber_ToolTip;
          default:
            return null;
        }
      }
    }

    private TimeBase timeBase;

    /// <summary>
    /// 位置の表現を取得または設定します。
    /// </summary>
    public TimeBase TimeBase {
      get {
        return this.timeBase;
      }
      set {
        if (this.timeBase != value) {
          this.timeBase = value;
          // The field is assigned first so that EvaluateInput parses with the new base. Switching
          // discards the typed text and starts again from the initial position in the new
          // representation, which also recomputes Time.
          this.input = this.EvaluateInput(value == TimeBase.Bars ? this.initialMeasure.ToString() : TimeSpanToString.Format(this.initialTime));
          NotifyPropertyChanged(nameof(TimeBase), nameof(InputToolTip), nameof(Input));
        }
      }
    }

    /// <summary>
    /// 時間軸に対応する選択肢のリストを取得します。
    /// </summary>
    public IEnumerable TimeBases { get; private set; }

    /// <summary>
    /// 時間を取得します。
    /// </summary>
    public TimeSpan Time { get; private set; }

    /// <summary>
    /// 上限値を取得します。
    /// </summary>
    public TimeSpan UpperLimit { get; private set; }

    private readonly TimeSpan initialTime;
    private readonly Measure initialMeasure;

    /// <summary>
    /// <see cref="LocationInputDialogCircuit"/> クラスの新しいインスタンスを初期化します。
    /// </summary>
    public LocationInputDialogCircuit(TimeBase timeBase, TimeSpan upperLimit, TimeSpan initialTime, Measure initialMeasure) {
      this.UpperLimit = upperLimit;
      this.initialTime = initialTime;
      this.initialMeasure = initialMeasure;
      this.timeBase = timeBase;
      // The initial text is not run through EvaluateInput, so Time stays TimeSpan.Zero until Input
      // is set, TimeBase changes or the command runs.
      this.input = timeBase == TimeBase.Bars ? initialMeasure.ToString() : TimeSpanToString.Format(initialTime);
      // Display title and value pairs for the base selector. The time title has UpperLimit
      // formatted into it.
      this.TimeBases = new[] {
        new KeyValuePair<string, TimeBase>(String.Format(Resources.MoveCursorDialog_Method_Time_Title, upperLimit), TimeBase.Time),
        new KeyValuePair<string, TimeBase>(Resources.MoveCursorDialog_Method_MeasureNumber_Title, TimeBase.Bars),
      };
    }

    #region 位置入力のコマンド

    private ICommand submitCommand;
    public ICommand SubmitCommand {
      get {
        return (this.submitCommand ?? (this.submitCommand = DelegateCommand.Create(
          () => {
            // Called only to refresh Time from the current text. The normalized text it returns is
            // discarded.
            this.EvaluateInput(this.Input);
          },
          () => {
            // Submitting is possible only with non-blank text.
            return !String.IsNullOrWhiteSpace(this.Input);
          }
        )));
      }
    }

    private String EvaluateInput(String value) {
      switch (this.TimeBase) {
        case TimeBase.Time: {
            var time = value.SecondsBasedStringToTimeSpan();
            if (!time.HasValue) {
              value = TimeSpanToString.Format(this.initialTime);
            } else {
              // Example: with UpperLimit 1100 min and a parsed time of 1200 min, Time becomes 999
              // min 59.999 s rather than 1100 min.
              if (this.UpperLimit >= LocationInputDialogCircuit.thousandMinutes && time >= LocationInputDialogCircuit.thousandMinutes) {
                this.Time = LocationInputDialogCircuit.thousandMinutes - TimeSpan.FromMilliseconds(1);
              } else {
                // Otherwise clamped to zero..UpperLimit. Example: a parsed time of 3 h with
                // UpperLimit 2 h gives 2 h, and a negative time gives zero.
                this.Time = (time.Value < TimeSpan.Zero) ? TimeSpan.Zero : (time.Value > this.UpperLimit) ? this.UpperLimit : time.Value;
              }
              value = TimeSpanToString.Format(this.Time);
            }
            break;
          }
        case TimeBase.Bars: {
            var measure = value.StringToMeasure();
            if (!measure.HasValue) {
              value = this.initialMeasure.ToString();
            } else {
              // Beats are passed to GetTime zero-based: beat 1 becomes 0, and a beat of 0 or less
              // is also sent as 0. The result is read as milliseconds.
              var time = SongEditorControl.GetTime(measure.Value.Bars, measure.Value.Beats > 0 ? measure.Value.Beats - 1 : 0, measure.Value.Ticks);
              this.Time = TimeSpan.FromMilliseconds(time);
            }
            break;
          }
      }
      return value;
    }
    #endregion
  }
}
