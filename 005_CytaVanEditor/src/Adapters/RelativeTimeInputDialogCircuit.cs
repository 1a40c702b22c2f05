/*
 * Backs a dialog that takes a time as text under one of three methods: Time, Delta and Cursor.
 * Every text written to Input, or produced by switching Method or calling Reset, passes through
 * EvaluateInput. EvaluateInput parses the text, clamps it, sets Time, and returns reformatted
 * text, which is stored instead of what was typed. The initial time is the fallback when parsing
 * fails and, under the Time method, limits how far the result may reach.
 */
using System;
using System.Windows.Input;

namespace CytaVan.Editor.Adapters
{
    public sealed class RelativeTimeInputDialogCircuit : ViewModelBase
    {
        /// <summary>
        /// EvaluateInput clamps against this fixed 100-minute value, not against the UpperLimit
        /// passed to the constructor.
        /// </summary>
        private static readonly TimeSpan upperLimit = new TimeSpan(0, 100, 0);
        private string input;
        private RelativeTimeInputMethod method = RelativeTimeInputMethod.Time;
        private bool allowsInterruption;

        private TimeSpan initialTime;

        public string Input
        {
            get { return input; }

            set
            {
                // The comparison uses the raw text, but the stored text is the reformatted result,
                // so the two may differ after the assignment.
                if (input != value)
                {
                    input = EvaluateInput(value);

                    NotifyPropertyChanged("Input");
                }
            }
        }

        public RelativeTimeInputMethod Method
        {
            get { return method; }

            set
            {
                if (method != value)
                {
                    // The method is stored before EvaluateInput runs because the evaluation reads
                    // Method. Time restarts from the initial time; the other methods restart from
                    // zero.
                    method = value;

                    input = EvaluateInput(method == RelativeTimeInputMethod.Time ? CytaVan.Editor.Converters.TimeSpanToString.Format(initialTime, false) : CytaVan.Editor.Converters.TimeSpanToString.Format(TimeSpan.Zero, true));
                    NotifyPropertyChanged("Method", "Input");
                }
            }
        }

        public System.Collections.IEnumerable Methods { get; private set; }

        public bool AllowsInterruption
        {
            get { return allowsInterruption; }

            set
            {
                if (allowsInterruption != value)
                {
                    allowsInterruption = value;
                    NotifyPropertyChanged("AllowsInterruption");
                }
            }
        }

        public TimeSpan Time { get; private set; }
        public TimeSpan UpperLimit { get; private set; }

        public RelativeTimeInputDialogCircuit(TimeSpan upperLimit, TimeSpan initialTime)
        {
            this.UpperLimit = upperLimit;
            this.initialTime = initialTime;

            // The field still holds its default Time here, so the initial text is the formatted
            // initial time.
            input = EvaluateInput(method == RelativeTimeInputMethod.Time || method == RelativeTimeInputMethod.Cursor ? CytaVan.Editor.Converters.TimeSpanToString.Format(initialTime, false) : CytaVan.Editor.Converters.TimeSpanToString.Format(TimeSpan.Zero, true));

            Methods = new[] {
                new { Title = Properties.Resources.MoveUnitDialog_Method_Time_Title, Description = Properties.Resources.MoveUnitDialog_Method_Time_ToolTip, Method = RelativeTimeInputMethod.Time },
                new { Title = Properties.Resources.MoveUnitDialog_Method_Delta_Title, Description = Properties.Resources.MoveUnitDialog_Method_Delta_ToolTip, Method = RelativeTimeInputMethod.Delta },
                new { Title = Properties.Resources.MoveUnitDialog_Method_PositionCursor_Title, Description = Properties.Resources.MoveUnitDialog_Method_PositionCursor_ToolTip, Method = RelativeTimeInputMethod.Cursor } };
        }

        public void Reset(TimeSpan initialTime)
        {
            this.initialTime = initialTime;
            Input = Method == RelativeTimeInputMethod.Time || method == RelativeTimeInputMethod.Cursor ? CytaVan.Editor.Converters.TimeSpanToString.Format(initialTime, false) : CytaVan.Editor.Converters.TimeSpanToString.Format(TimeSpan.Zero, true);
        }

        private ICommand submitCommand;

        public ICommand SubmitCommand
        {
            // Executing does nothing; the command only reports whether Input holds non-blank text.
            get { return submitCommand ?? (submitCommand = DelegateCommand.Create(() => { }, () => !string.IsNullOrWhiteSpace(Input))); }
        }

        private string EvaluateInput(string value)
        {
            var time = Editor.Utilities.Utility.SecondsBasedStringToTimeSpan(value);

            // Unparsable text is replaced by the formatted initial time, and Time keeps its
            // previous value.
            if (!time.HasValue)
                value = CytaVan.Editor.Converters.TimeSpanToString.Format(initialTime, false);
            else if (time >= upperLimit)
            {
                // Worked case: a parsed 120 minutes with an initial time of 10 minutes gives 90
                // minutes under Time and 100 minutes under the other methods.
                Time  = (Method == RelativeTimeInputMethod.Time) ? upperLimit - initialTime : upperLimit;
                value = CytaVan.Editor.Converters.TimeSpanToString.Format(Time, false);
            }
            else
            {
                // Only the Time method raises a negative result to zero: -5 seconds becomes zero
                // there but stays -5 seconds under Delta or Cursor.
                Time  = Method == RelativeTimeInputMethod.Time && time.Value < TimeSpan.Zero ? TimeSpan.Zero : time.Value;
                value = Method == RelativeTimeInputMethod.Time ? CytaVan.Editor.Converters.TimeSpanToString.Format(Time, true) : CytaVan.Editor.Converters.TimeSpanToString.Format(Time, false);
            }

            return value;
        }
    }
}
