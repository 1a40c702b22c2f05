/*
 * Maps a Slider's position onto the bound Value piecewise-linearly, so Center always sits at the
 * slider's midpoint, the lower half spans Minimum to Center and the upper half spans Center to
 * Maximum. ShowsEffectiveValue picks the slider scale: -1 to 1 with a two-decimal tooltip, or 0 to
 * 100 with a whole-number tooltip. Reset sets the slider position from Value, and the ValueChanged
 * handler writes Value back from the position. While the thumb is dragged, Value is left alone; it
 * is updated once when the drag ends.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using CytaVan.Editor.Converters;
using System;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// スライダーのツマミの位置に応じてツールチップの値を表示させるので、
    /// それに伴い、値の範囲をツマミの範囲に応じて見た目センターに一致する常にツマミの中央にある状態を保持出来る範囲で変化させています。
    /// 
    /// 使用中の百分率Sliderは格納する倍率に対するツマミの見た目センターが50%になるようにする。
    /// </summary>
    public sealed class 百分率Sliderにおけるツマミの見た目センター調整 : Behavior<Slider>
    {
        /// <summary>
        /// True between the thumb's DragStarted and DragCompleted; while it is set, neither Value
        /// nor the tooltip follows the slider.
        /// </summary>
        private bool isDragging;


        /// <summary>
        /// The Value placed at the slider's midpoint; each half of the slider is scaled on its own,
        /// so the two halves may cover ranges of different widths.
        /// </summary>
        public double Center
        {
            get
            {
                return (double)this.GetValue(CenterProperty);
            }
            set
            {
                this.SetValue(CenterProperty, value);
            }
        }

        public double Value
        {
            get
            {
                return (double)this.GetValue(ValueProperty);
            }
            set
            {
                this.SetValue(ValueProperty, value);
            }
        }

        public double Minimum
        {
            get
            {
                return (double)this.GetValue(MinimumProperty);
            }
            set
            {
                this.SetValue(MinimumProperty, value);
            }
        }

        public double Maximum
        {
            get
            {
                return (double)this.GetValue(MaximumProperty);
            }
            set
            {
                this.SetValue(MaximumProperty, value);
            }
        }

        public bool ShowsEffectiveValue
        {
            get
            {
                return (bool)this.GetValue(ShowsEffectiveValueProperty);
            }
            set
            {
                this.SetValue(ShowsEffectiveValueProperty, value);
            }
        }


        public static readonly DependencyProperty CenterProperty = DependencyProperty.Register("Center", typeof(double), typeof(百分率Sliderにおけるツマミの見た目センター調整), new FrameworkPropertyMetadata(0.0d));
        /// <summary>
        /// Shares RangeBase's Value property and binds two-way by default, so a binding writes the
        /// mapped value back without naming a mode.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = RangeBase.ValueProperty.AddOwner(typeof(百分率Sliderにおけるツマミの見た目センター調整), new FrameworkPropertyMetadata(0.0d, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault | FrameworkPropertyMetadataOptions.Journal));
        /// <summary>
        /// Minimum and Maximum bound Value, not the slider; Reset overwrites the slider's own
        /// range.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = RangeBase.MinimumProperty.AddOwner(typeof(百分率Sliderにおけるツマミの見た目センター調整));
        public static readonly DependencyProperty MaximumProperty = RangeBase.MaximumProperty.AddOwner(typeof(百分率Sliderにおけるツマミの見た目センター調整));

        /// <summary>
        /// Switching the scale works out the slider's range and position again from Value; before
        /// attachment nothing is done, and Loaded performs the first Reset.
        /// </summary>
        public static readonly DependencyProperty ShowsEffectiveValueProperty = DependencyProperty.Register("ShowsEffectiveValue", typeof(bool), typeof(百分率Sliderにおけるツマミの見た目センター調整), new FrameworkPropertyMetadata(false, (o, _) => {
            var behavior = o as 百分率Sliderにおけるツマミの見た目センター調整;
            if (behavior.AssociatedObject != null)
            {
                behavior.Reset();
            }
        }));


        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.ValueChanged += this.AssociatedObject_ValueChanged;
        }


        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.Reset();
            // Thumb events come from inside the slider's template, so they are caught as routed
            // events on the slider.
            this.AssociatedObject.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(this.AssociatedObject_DragStarted));
            this.AssociatedObject.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(this.AssociatedObject_DragCompleted));
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.RemoveHandler(Thumb.DragStartedEvent, new DragStartedEventHandler(this.AssociatedObject_DragStarted));
            this.AssociatedObject.RemoveHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler(this.AssociatedObject_DragCompleted));
            // Loaded is re-armed so a reload runs Reset again, and Reset also re-adds the
            // ValueChanged handler removed on the next line.
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.ValueChanged -= this.AssociatedObject_ValueChanged;
        }

        private void AssociatedObject_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!this.isDragging)
            {
                if (this.ShowsEffectiveValue)
                {
                    this.AssociatedObject.ToolTip = Math.Round(this.AssociatedObject.Value, 2).ToString("F2");

                    if (this.AssociatedObject.Value > 0)
                    {
                        // Effective-scale example with Minimum 0.5, Center 1 and Maximum 2: slider
                        // 0.5 gives 0.5 * (2 - 1) + 1 = 1.5, rounded to three decimals in decimal
                        // arithmetic.
                        this.Value = (double)Math.Round((decimal)this.AssociatedObject.Value * ((decimal)this.Maximum - (decimal)this.Center) + (decimal)this.Center, 3);
                    }
                    else if (this.AssociatedObject.Value < 0)
                    {
                        // Slider -0.5 gives (-0.5 + 1) * (1 - 0.5) + 0.5 = 0.75.
                        this.Value = (double)Math.Round(((decimal)this.AssociatedObject.Value + 1.0m) * ((decimal)this.Center - (decimal)this.Minimum) + (decimal)this.Minimum, 3);
                    }
                    else
                    {
                        this.Value = this.Center;
                    }
                }
                else
                {
                    this.AssociatedObject.ToolTip = (int)Math.Round(this.AssociatedObject.Value);

                    if (this.AssociatedObject.Value > 50)
                    {
                        // Percent-scale example with the same range: slider 75 gives (75 - 50) *
                        // (2 - 1) / 50 + 1 = 1.5.
                        this.Value = (double)Math.Round(((decimal)this.AssociatedObject.Value - 50.0m) * ((decimal)this.Maximum - (decimal)this.Center) / 50.0m + (decimal)this.Center, 3);
                    }
                    else if (this.AssociatedObject.Value < 50)
                    {
                        // Slider 25 gives 25 * (1 - 0.5) / 50 + 0.5 = 0.75.
                        this.Value = (double)Math.Round((decimal)this.AssociatedObject.Value * ((decimal)this.Center - (decimal)this.Minimum) / 50.0m + (decimal)this.Minimum, 3);
                    }
                    else
                    {
                        this.Value = this.Center;
                    }
                }
            }
        }

        private void AssociatedObject_DragStarted(object sender, System.Windows.Controls.Primitives.DragStartedEventArgs e)
        {
            this.isDragging = true;
        }

        private void AssociatedObject_DragCompleted(object sender, System.Windows.Controls.Primitives.DragCompletedEventArgs e)
        {
            this.isDragging = false;
            // Pushes the final position into Value once; the handler reads neither argument, so
            // nulls are passed.
            this.AssociatedObject_ValueChanged(null, null);
        }


        /// <summary>
        /// The inverse of the mapping above: sets the slider's range, tick spacing and position
        /// from Value. ValueChanged is unhooked the whole time, so these assignments do not write a
        /// rounded value back into Value.
        /// </summary>
        private void Reset()
        {
            this.AssociatedObject.ValueChanged -= this.AssociatedObject_ValueChanged;

            if (this.ShowsEffectiveValue)
            {
                this.AssociatedObject.Minimum = -1.0d;
                this.AssociatedObject.Maximum = 1.0d;
                this.AssociatedObject.TickFrequency = 0.5d;
                this.AssociatedObject.AutoToolTipPrecision = 2;

                if (this.Value > this.Center)
                {
                    // Maximum must differ from Center in this branch, and Minimum from Center in
                    // the next, because decimal division by zero throws.
                    this.AssociatedObject.Value = (double)(((decimal)this.Value - (decimal)this.Center) / ((decimal)this.Maximum - (decimal)this.Center));
                }
                else if (this.Value < this.Center)
                {
                    this.AssociatedObject.Value = (double)(((decimal)this.Value - (decimal)this.Minimum) / ((decimal)this.Center - (decimal)this.Minimum)) - 1.0d;
                }
                else
                {
                    this.AssociatedObject.Value = 0.0d;
                }

                // The tooltip is set here because the handler that normally updates it is
                // unhooked.
                this.AssociatedObject.ToolTip = Math.Round(this.AssociatedObject.Value, 2).ToString("F2");
            }
            else
            {
                this.AssociatedObject.Minimum = 0;
                this.AssociatedObject.Maximum = 100;
                this.AssociatedObject.TickFrequency = 25.0d;
                this.AssociatedObject.AutoToolTipPrecision = 0;

                if (this.Value > this.Center)
                {
                    // Example: Value 1.5 with Center 1 and Maximum 2 gives 0.5 / 1 * 50 + 50 = 75;
                    // Value 0.75 with Minimum 0.5 gives 0.25 / 0.5 * 50 = 25.
                    this.AssociatedObject.Value = (double)(((decimal)this.Value - (decimal)this.Center) / ((decimal)this.Maximum - (decimal)this.Center) * 50.0m) + 50.0d;
                }
                else if (this.Value < this.Center)
                {
                    this.AssociatedObject.Value = (double)(((decimal)this.Value - (decimal)this.Minimum) / ((decimal)this.Center - (decimal)this.Minimum) * 50.0m);
                }
                else
                {
                    this.AssociatedObject.Value = 50.0d;
                }

                this.AssociatedObject.ToolTip = (int)Math.Round(this.AssociatedObject.Value);
            }

            this.AssociatedObject.ValueChanged += this.AssociatedObject_ValueChanged;
        }
    }
}
