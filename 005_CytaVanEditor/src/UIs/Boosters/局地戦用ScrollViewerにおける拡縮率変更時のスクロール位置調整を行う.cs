/*
 * Keeps a horizontal point in place when the zoom slider inside the 局地戦用ScrollViewer changes. Old
 * and new slider values are turned into scale factors, and the view scrolls so the anchor keeps
 * its distance from the viewport's left edge. The anchor is the mouse when it is over the content,
 * otherwise CenterPosition when it is in view, otherwise the middle of the viewport.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using CytaVan.Editor.Converters;
using CytaVan.Editor.UIs.Fragments;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class 局地戦用ScrollViewerにおける拡縮率変更時のスクロール位置調整を行う : Behavior<局地戦用ScrollViewer>
    {
        public double CenterPosition
        {
            get
            {
                return (double)this.GetValue(CenterPositionProperty);
            }
            set
            {
                this.SetValue(CenterPositionProperty, value);
            }
        }

        public static readonly DependencyProperty CenterPositionProperty = DependencyProperty.Register("CenterPosition", typeof(double), typeof(局地戦用ScrollViewerにおける拡縮率変更時のスクロール位置調整を行う), new FrameworkPropertyMetadata(0.0d));


        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Any RangeBase inside the viewer raises this event, so the handler filters on the
            // slider's name.
            this.AssociatedObject.AddHandler(RangeBase.ValueChangedEvent, new RoutedPropertyChangedEventHandler<double>(this.AssociatedObject_RangeBaseValueChanged));
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            // A new delegate still removes the handler, because delegates to the same method and
            // target compare equal.
            this.AssociatedObject.RemoveHandler(RangeBase.ValueChangedEvent, new RoutedPropertyChangedEventHandler<double>(this.AssociatedObject_RangeBaseValueChanged));
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_RangeBaseValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider values are truncated to int and treated as one-based before conversion.
            var newScale = タイムライン横ズーム用ScaleRateConverter.ConvertDirectly((int)e.NewValue - 1);
            var oldScale = タイムライン横ズーム用ScaleRateConverter.ConvertDirectly((int)e.OldValue - 1);

            if (e.OriginalSource is Slider slider && slider.Name == "PART_HorizontalSlider" && oldScale > 0)
            {
                var content = this.AssociatedObject.Content as FrameworkElement;
                var scaleRate = newScale / oldScale;
                if (content.IsMouseOver)
                {
                    var position = Mouse.GetPosition(content);
                    // Example: with the mouse at X 400 in the content, an offset of 100 and the
                    // scale doubled, the new offset is 400 * 2 - 300 = 500, so the point stays 300
                    // from the left edge.
                    this.AssociatedObject.ScrollToHorizontalOffset(position.X * scaleRate - (position.X - this.AssociatedObject.HorizontalOffset));
                }
                else
                {
                    // CenterPosition is taken in the new scale; dividing by the rate gives its
                    // position before the change, so 600 at rate 2 gives 300.
                    var viewportCenter = this.CenterPosition / scaleRate;

                    if (this.AssociatedObject.HorizontalOffset <= viewportCenter && viewportCenter < this.AssociatedObject.HorizontalOffset + this.AssociatedObject.ViewportWidth)
                    {
                        this.AssociatedObject.ScrollToHorizontalOffset(this.CenterPosition - (viewportCenter - this.AssociatedObject.HorizontalOffset));
                    }
                    else
                    {
                        // Example: an offset of 100 and a viewport 400 wide put the middle at 300;
                        // at rate 2 the offset becomes 600 - 200 = 400.
                        var viewportCenter2 = this.AssociatedObject.HorizontalOffset + this.AssociatedObject.ViewportWidth / 2;
                        this.AssociatedObject.ScrollToHorizontalOffset(viewportCenter2 * scaleRate - (viewportCenter2 - this.AssociatedObject.HorizontalOffset));
                    }
                }
            }
        }
    }
}
