/*
 * Extends Slider so that drags, clicks on the track and mouse-wheel steps report value changes to
 * bound commands. A drag start passes the current value to DragStartedCommand. A drag end, or a
 * click outside the thumb, passes a two-element array of old and new value to
 * DragCompletedCommand. The wheel moves the value by a step taken from timelyDelta and clamped to
 * Minimum and Maximum. Ctrl-clicking the thumb resets the value to Default when CanRevertValue
 * allows it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CytaVan.Editor.UIs.Fragments.VoiceEditor
{
    public sealed class ParameterAdjuster : Slider
    {
        public static readonly DependencyProperty DragStartedCommandProperty = DependencyProperty.Register(
            "DragStartedCommand",
            typeof(ICommand),
            typeof(ParameterAdjuster),
            new PropertyMetadata(null));

        public static readonly DependencyProperty DragCompletedCommandProperty = DependencyProperty.Register(
           "DragCompletedCommand",
           typeof(ICommand),
           typeof(ParameterAdjuster),
           new PropertyMetadata(null));

        public static readonly DependencyProperty RoleProperty = DependencyProperty.Register(
            "Role",
            typeof(ParameterAdjusterRole),
            typeof(ParameterAdjuster),
            new PropertyMetadata(ParameterAdjusterRole.Unknown));

        /// <summary>
        /// Value restored by a Ctrl-click on the thumb; it is 0.0 unless set.
        /// </summary>
        public static readonly DependencyProperty DefaultProperty = DependencyProperty.Register(
            "Default",
            typeof(double),
            typeof(ParameterAdjuster),
            new FrameworkPropertyMetadata(0.0));

        /// <summary>
        /// When false, a Ctrl-click on the thumb leaves the value unchanged; it is true by default.
        /// </summary>
        public static readonly DependencyProperty CanRevertValueProperty = DependencyProperty.Register(
            "CanRevertValue",
            typeof(bool),
            typeof(ParameterAdjuster),
            new FrameworkPropertyMetadata(true));

        public ICommand DragStartedCommand
        {
            get
            {
                return GetValue(DragStartedCommandProperty) as ICommand;
            }

            set
            {
                SetValue(DragStartedCommandProperty, value);
            }
        }

        public ICommand DragCompletedCommand
        {
            get
            {
                return GetValue(DragCompletedCommandProperty) as ICommand;
            }

            set
            {
                SetValue(DragCompletedCommandProperty, value);
            }
        }

        public ParameterAdjusterRole Role
        {
            get
            {
                return (ParameterAdjusterRole)GetValue(RoleProperty);
            }

            set
            {
                SetValue(RoleProperty, value);
            }
        }

        public double Default
        {
            get
            {
                return (double)GetValue(DefaultProperty);
            }

            set
            {
                SetValue(DefaultProperty, value);
            }
        }

        public bool CanRevertValue
        {
            get
            {
                return (bool)GetValue(CanRevertValueProperty);
            }

            set
            {
                SetValue(CanRevertValueProperty, value);
            }
        }

        static ParameterAdjuster()
        {
            // Points the default style key at this type, so the theme style keyed by
            // ParameterAdjuster supplies the template instead of the Slider one.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ParameterAdjuster), new FrameworkPropertyMetadata(typeof(ParameterAdjuster)));
        }

        /// <summary>
        /// Value captured at drag start.
        /// </summary>
        private double startPoint;

        private readonly Utilities.TimelyDelta timelyDelta = new Utilities.TimelyDelta
        {
            LowerLimit = 1.0,
            UpperLimit = 3.0,
            IntervalFactor = .1,
            Inversely = true
        };

        public ParameterAdjuster()
        {
            // The Thumb drag events bubble up from the thumb inside the template, so they are
            // caught here with AddHandler.
            AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler((a, b) =>
            {
                this.startPoint = Value;
                Execute(DragStartedCommand, Value);
            }));

            AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler((a, b) =>
            {
                Execute(DragCompletedCommand, new double[] { startPoint, Value });
            }));
        }

        /// <summary>
        /// This flag is static, so every ParameterAdjuster shares it; it is true only during the
        /// Value assignment in OnMouseWheel, so code run synchronously by that change can tell a
        /// wheel step apart from other changes.
        /// </summary>
        public static bool NowWheeling { get; private set; }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            double p;

            // A negative delta steps down and a zero or positive delta steps up; with Value 0.5,
            // Minimum 0 and a step of 1, p becomes -0.5 and is clamped to 0.
            if (e.Delta < 0)
            {
                p = Value - timelyDelta.NextValue;

                if (p < Minimum)
                {
                    p = Minimum;
                }
            }
            else
            {
                p = Value + timelyDelta.NextValue;

                if (p > Maximum)
                {
                    p = Maximum;
                }
            }

            NowWheeling = true;
            Value = p;
            NowWheeling = false;

            e.Handled = true; // Disable parent scrolling due to mouse wheel.
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);

            // Clicks on the thumb may revert the value; any other click inside the slider reports
            // a completed change from the value before the click to the value after it.
            if ((e.OriginalSource as FrameworkElement).TemplatedParent is Thumb)
            {
                // Only a Ctrl-click reverts; a plain press on the thumb is left to the thumb's own
                // drag events.
                if (CanRevertValue && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    Value = Default;
                }
            }
            else
            {
                // Captured before the slider's own handling of this click moves Value.
                double start = Value;
                // Deferred through the dispatcher so Value is read after the click has been
                // processed; read here, both elements would hold the old value.
                Dispatcher.BeginInvoke(new Action(() => Execute(DragCompletedCommand, new double[] { start, Value })));
            }
        }

        private void Execute(ICommand command, object parameter = null)
        {
            // A null command, or one whose CanExecute rejects the parameter, is skipped silently.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }
    }
}
