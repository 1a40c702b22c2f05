/*
 * Lets the user drag with a chosen mouse button to scroll a ScrollViewer, and can keep gliding
 * after release with a step that shrinks each frame. Setup waits for the element's Loaded event.
 * There it finds the ScrollViewer, clamps the inertia weight and subscribes the mouse handlers;
 * Unloaded removes them and arms Loaded again. A press records the start point in capturedPoint
 * and captures the mouse. Each move scrolls by the distance from that point and keeps it in
 * scrollingDelta, and release hands scrollingDelta to a per-frame Rendering handler that keeps
 * scrolling while shrinking it to zero.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using CytaVan.Editor.Utilities;
namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class MouseDragScrolling
        : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Shares the UIElement IsEnabled property; it is read only when the element loads, so
        /// later changes do not attach or detach the handlers.
        /// </summary>
        public static readonly DependencyProperty IsEnabledProperty
            = UIElement.IsEnabledProperty.AddOwner(typeof(MouseDragScrolling));

        /// <summary>
        /// Target viewer. When left null, Loaded fills it with what Utility.FindOwner returns for
        /// the element with a ScrollViewer test and forces Physical location mode; if nothing is
        /// found, no mouse handlers are added.
        /// </summary>
        public static readonly DependencyProperty ScrollableHostProperty
            = DependencyProperty.Register(nameof(ScrollableHost), typeof(ScrollViewer), typeof(MouseDragScrolling),
                                          new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Replaces an InertialWeight that is NaN, zero or negative at load, so the unset default
        /// of 0 becomes 0.1.
        /// </summary>
        private readonly double defaultInertialWeight = 0.1d;
        /// <summary>
        /// Smallest amount each axis of scrollingDelta shrinks per frame during inertia, so the
        /// glide ends after a bounded number of frames instead of only approaching zero.
        /// </summary>
        private readonly double brakingDeltaLimit = 0.2d;
        /// <summary>
        /// Pointer position at press, in element or content coordinates depending on LocationMode;
        /// null whenever no drag is in progress, which is how mouse up and move tell a real drag
        /// from a stray event.
        /// </summary>
        private Point? capturedPoint;
        /// <summary>
        /// Scroll amount applied by the latest move; after release it serves as the per-frame glide
        /// step.
        /// </summary>
        private Vector scrollingDelta;

        public bool IsEnabled
        {
            get => (bool)GetValue(IsEnabledProperty);
            set => SetValue(IsEnabledProperty, value);
        }

        public ScrollViewer ScrollableHost
        {
            get => GetValue(ScrollableHostProperty) as ScrollViewer;
            set => SetValue(ScrollableHostProperty, value);
        }

        /// <summary>
        /// Read as flags by the move and frame handlers; the press handler picks a cursor only for
        /// exactly Horizontal, Vertical or Both.
        /// </summary>
        public ScrollableDirection Direction { get; set; }

        /// <summary>
        /// Logical adds the viewer's current offsets to pointer positions so they are measured in
        /// content coordinates.
        /// </summary>
        public ScrollingLocationMode LocationMode { get; set; }

        /// <summary>
        /// Defaults to MouseButton.Left, the enum's zero value.
        /// </summary>
        public MouseButton Trigger { get; set; }

        public bool HasInertia { get; set; }

        /// <summary>
        /// Fraction of the remaining step removed on each inertia frame; clamped into (0, 1] at
        /// load.
        /// </summary>
        public double InertialWeight { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            // IsEnabled, ScrollableHost and InertialWeight are read in the Loaded handler, not
            // here.
            AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (IsEnabled)
                {
                    if (ScrollableHost == null)
                    {
                        ScrollableHost = Utility.FindOwner(AssociatedObject, (DependencyObject element) => element is ScrollViewer) as ScrollViewer;

                        if (ScrollableHost == null)
                        {
                            return;
                        }

                        LocationMode = ScrollingLocationMode.Physical;
                    }

                    // Example: 0.5 stays, 3 becomes 1, and -2 or NaN becomes 0.1.
                    if (double.IsNaN(InertialWeight) || InertialWeight <= 0)
                    {
                        InertialWeight = this.defaultInertialWeight;
                    }
                    else if (InertialWeight > 1)
                    {
                        InertialWeight = 1;
                    }

                    // Subscribed only after a ScrollViewer is known, so the mouse handlers use
                    // ScrollableHost without null checks.
                    AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
                    AssociatedObject.MouseDown += this.AssociatedObject_MouseDown;
                    // PreviewMouseUp is the tunneling event, so the release is seen even if a
                    // child marks the bubbling MouseUp as handled.
                    AssociatedObject.PreviewMouseUp += this.AssociatedObject_MouseUp;
                    AssociatedObject.MouseMove += this.AssociatedObject_MouseMove;
                }
            }
            finally
            {
                // Done in finally so setup runs once per load, even after an early return or an
                // exception.
                AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.MouseDown -= this.AssociatedObject_MouseDown;
            AssociatedObject.PreviewMouseUp -= this.AssociatedObject_MouseUp;
            AssociatedObject.MouseMove -= this.AssociatedObject_MouseMove;
            AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            // Arming Loaded again makes the whole setup, including the IsEnabled check and the
            // owner lookup, run again if the element is loaded again.
            AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == Trigger)
            {
                capturedPoint = e.GetPosition(AssociatedObject);

                if (LocationMode == ScrollingLocationMode.Logical)
                {
                    // Converting to content coordinates here lets each move measure only the
                    // motion since the previous scroll; see the example in the move handler.
                    this.capturedPoint += new Vector(ScrollableHost.HorizontalOffset, ScrollableHost.VerticalOffset);
                }

                // Clears any leftover glide step, so a click without movement produces no inertia.
                this.scrollingDelta = new Vector();

                // Capture keeps move and up events coming while the pointer leaves the element
                // mid-drag.
                AssociatedObject.CaptureMouse();
                if (Direction == ScrollableDirection.Horizontal)
                {
                    Mouse.OverrideCursor = Cursors.SizeWE;
                }
                else if (Direction == ScrollableDirection.Vertical)
                {
                    Mouse.OverrideCursor = Cursors.SizeNS;
                }
                else if (Direction == ScrollableDirection.Both)
                {
                    Mouse.OverrideCursor = Cursors.SizeAll;
                }

                if (HasInertia)
                {
                    // A new press stops a glide still running from the previous release.
                    System.Windows.Media.CompositionTarget.Rendering -= this.CompositionTarget_Rendering;
                }
            }
        }

        private void AssociatedObject_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The null check ignores releases of the trigger button that had no matching press on
            // this element.
            if (e.ChangedButton == Trigger && capturedPoint != null)
            {
                capturedPoint = null;

                AssociatedObject.ReleaseMouseCapture();
                Mouse.OverrideCursor = null;

                if (HasInertia)
                {
                    // Starts the glide with the delta of the last move; if that is zero, the frame
                    // handler unsubscribes on its first call.
                    System.Windows.Media.CompositionTarget.Rendering += this.CompositionTarget_Rendering;
                }
            }
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            MouseButtonState buttonState = MouseButtonState.Released;

            // Maps the trigger to the matching button state; any other value leaves Released, so
            // no scrolling happens.
            switch (Trigger)
            {
                case MouseButton.Left:
                    buttonState = e.LeftButton;
                    break;
                case MouseButton.Right:
                    buttonState = e.RightButton;
                    break;
                case MouseButton.Middle:
                    buttonState = e.MiddleButton;
                    break;
                case MouseButton.XButton1:
                    buttonState = e.XButton1;
                    break;
                case MouseButton.XButton2:
                    buttonState = e.XButton2;
                    break;
                default:
                    break;
            }

            if (buttonState == MouseButtonState.Pressed && capturedPoint != null)
            {
                Point point = e.GetPosition(AssociatedObject);

                if (LocationMode == ScrollingLocationMode.Logical)
                {
                    point += new Vector(ScrollableHost.HorizontalOffset, ScrollableHost.VerticalOffset);
                }

                // Logical mode example: a press at (100, 50) with offsets (0, 0) captures (100,
                // 50). Moving to (80, 50) gives delta (20, 0) and offset 20. Moving on to (70, 50)
                // gives point (90, 50), delta (10, 0) and offset 30. The content follows the
                // pointer, and dragging left scrolls right.
                this.scrollingDelta = capturedPoint.Value - point;

                if ((Direction & ScrollableDirection.Horizontal) == ScrollableDirection.Horizontal)
                {
                    ScrollableHost.ScrollToHorizontalOffset(ScrollableHost.HorizontalOffset + scrollingDelta.X);
                }

                if ((Direction & ScrollableDirection.Vertical) == ScrollableDirection.Vertical)
                {
                    ScrollableHost.ScrollToVerticalOffset(ScrollableHost.VerticalOffset + scrollingDelta.Y);
                }
            }
        }

        private void CompositionTarget_Rendering(object sender, System.EventArgs e)
        {
            // Length is never negative, so this runs once both axes have decayed to exactly zero,
            // and it removes the frame handler.
            if (scrollingDelta.Length <= 0)
            {
                System.Windows.Media.CompositionTarget.Rendering -= this.CompositionTarget_Rendering;
                return;
            }

            if ((Direction & ScrollableDirection.Horizontal) == ScrollableDirection.Horizontal)
            {
                ScrollableHost.ScrollToHorizontalOffset(ScrollableHost.HorizontalOffset + scrollingDelta.X);
            }

            if ((Direction & ScrollableDirection.Vertical) == ScrollableDirection.Vertical)
            {
                ScrollableHost.ScrollToVerticalOffset(ScrollableHost.VerticalOffset + scrollingDelta.Y);
            }

            // Each axis decays by max(|delta| * weight, 0.2). With weight 0.1, a step of 10 goes
            // 10, 9, 8.1 and so on until it drops below 2, then falls by 0.2 per frame.
            double decreasingDeltaX = Math.Abs(scrollingDelta.X) * InertialWeight;

            if (decreasingDeltaX < this.brakingDeltaLimit)
            {
                decreasingDeltaX = this.brakingDeltaLimit;
            }

            double decreasingDeltaY = Math.Abs(scrollingDelta.Y) * InertialWeight;

            if (decreasingDeltaY < this.brakingDeltaLimit)
            {
                decreasingDeltaY = this.brakingDeltaLimit;
            }

            if (scrollingDelta.X > 0)
            {
                scrollingDelta.X -= decreasingDeltaX;

                // Clamping at zero keeps the subtraction from overshooting and reversing the
                // glide.
                if (scrollingDelta.X < 0)
                {
                    scrollingDelta.X = 0;
                }
            }
            else if (scrollingDelta.X < 0)
            {
                scrollingDelta.X += decreasingDeltaX;

                if (scrollingDelta.X > 0)
                {
                    scrollingDelta.X = 0;
                }
            }

            if (scrollingDelta.Y > 0)
            {
                scrollingDelta.Y -= decreasingDeltaY;

                if (scrollingDelta.Y < 0)
                {
                    scrollingDelta.Y = 0;
                }
            }
            else if (scrollingDelta.Y < 0)
            {
                scrollingDelta.Y += decreasingDeltaY;

                if (scrollingDelta.Y > 0)
                {
                    scrollingDelta.Y = 0;
                }
            }
        }
    }
}
