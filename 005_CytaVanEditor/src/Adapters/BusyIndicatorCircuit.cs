/*
 * Holds the state a busy indicator binds to: whether it is shown, its message, and either an
 * endless animation or a progress value counted up to an upper limit. Each setter raises a change
 * notification only when the value really changes. Callers start a job with Begin or BeginScope,
 * move it forward with Advance and finish with End. Because disposing calls End, the instance
 * returned by BeginScope can head a using block, so the indicator is turned off even when the job
 * throws.
 */
using System;
using System.Windows.Media;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// ビジー インジゲータについてのサーキットです。
    /// </summary>
    public sealed class BusyIndicatorCircuit : ViewModelBase, IDisposable
    {
        // 基本プロパティです。
        public bool IsBusy
        {
            get { return this.isBusy; }
            set
            {
                if (this.isBusy != value)
                {
                    this.isBusy = value;

                    this.NotifyPropertyChanged("IsBusy");
                }
            }
        }
        public Brush FieldBrush
        {
            get { return this.fieldBrush; }
            set
            {
                if (this.fieldBrush != value)
                {
                    this.fieldBrush = value;

                    this.NotifyPropertyChanged("FieldBrush");
                }
            }
        }
        public double FieldOpacity
        {
            get { return this.fieldOpacity; }
            set
            {
                if (this.fieldOpacity != value)
                {
                    this.fieldOpacity = value;

                    this.NotifyPropertyChanged("FieldOpacity");
                }
            }
        }
        public string Message
        {
            get { return this.message; }
            set
            {
                if (this.message != value)
                {
                    this.message = value;

                    this.NotifyPropertyChanged("Message");
                }
            }
        }
        public bool IsEndless
        {
            get { return this.isEndless; }
            set
            {
                if (this.isEndless != value)
                {
                    this.isEndless = value;

                    this.NotifyPropertyChanged("IsEndless");
                }
            }
        }
        public double UpperLimit
        {
            get { return this.upperLimit; }
            set
            {
                if (this.upperLimit != value)
                {
                    this.upperLimit = value;

                    this.NotifyPropertyChanged("UpperLimit");
                }
            }
        }
        public double ProgressValue
        {
            get { return this.progressValue; }
            set
            {
                if (this.progressValue != value)
                {
                    this.progressValue = value;

                    // Both names are raised because ProgressValueAsRate is computed from this
                    // value.
                    this.NotifyPropertyChanged("ProgressValue", "ProgressValueAsRate");
                }
            }
        }
        /// <summary>
        /// Progress as a fraction of UpperLimit, converted both ways: with UpperLimit 200, a
        /// ProgressValue of 50 reads as 0.25, and setting 0.5 stores a ProgressValue of 100.
        /// </summary>
        public double ProgressValueAsRate
        {
            get { return this.progressValue / this.UpperLimit; }
            set { this.ProgressValue = value * this.UpperLimit; }
        }
        public double IncrementCount
        {
            get { return this.incrementCount; }
            set
            {
                if (this.incrementCount != value)
                {
                    this.incrementCount = value;

                    this.NotifyPropertyChanged("IncrementCount");
                }
            }
        }

        /// <summary>
        /// What the job the indicator shows works on (e.g. the lines of a text to import).
        /// </summary>
        public object Attachment { get; set; }

        // インジケータの挙動を操作する規定のメソッドです。
        public void Begin(string initialMessage, bool isEndless = true, double upperLimit = 100.0, double incrementCount = 1.0)
        {
            // IsBusy is set last, so anything reacting to it already sees the new message, mode
            // and limit, and a progress value reset to 0.
            this.Message = initialMessage;
            this.IsEndless = isEndless;
            this.UpperLimit = upperLimit;
            this.IncrementCount = incrementCount;
            this.ProgressValue = 0.0;
            this.IsBusy = true;
        }
        public void End()
        {
            this.IsBusy = false;
        }
        /// <summary>
        /// Does the same as Begin but returns this instance, so the call can head a using statement
        /// whose end calls End through Dispose.
        /// </summary>
        public BusyIndicatorCircuit BeginScope(string initialMessage, bool isEndless, double upperLimit, double incrementCount)
        {
            this.Begin(initialMessage, isEndless, upperLimit, incrementCount);

            return this;
        }
        public void Advance(double count = 0.0)
        {
            // A positive count is added as given; zero (the default) or a negative count adds
            // IncrementCount instead, e.g. Advance() with IncrementCount 1 moves the value from 3
            // to 4. The sum is not limited to UpperLimit.
            this.ProgressValue += count > 0.0 ? count : this.IncrementCount;
        }

        // 以下はフィールドです。

        private bool isBusy;
        private string message;
        private double progressValue;

        private Brush fieldBrush = Brushes.Black;
        private double fieldOpacity = 0.3;

        private bool isEndless = true;
        private double upperLimit = 100.0;
        private double incrementCount = 1.0;

        // 以下は明示的インターフェースの実装です。

        void IDisposable.Dispose()
        {
            this.End();
        }
    }
}
