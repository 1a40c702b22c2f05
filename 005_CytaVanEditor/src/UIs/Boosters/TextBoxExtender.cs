/*
 * Exposes the caret position of a TextBox as a two-way bindable CaretIndex and can select all text
 * once loaded. Selection changes push the box's caret into CaretIndex, and outside changes to
 * CaretIndex move the box's caret; isUpdatingCaretIndex breaks the loop between the two.
 * SelectionChanged is subscribed on Loaded and removed on Unloaded, which also arms Loaded again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// A behavior extender.
    /// </summary>
    public sealed class TextBoxExtender
        : Behavior<TextBox>
    {
        /// <summary>
        /// True only while the selection handler writes CaretIndex, so the change callback does not
        /// write the same value back into the box.
        /// </summary>
        private bool isUpdatingCaretIndex;

        public static readonly DependencyProperty CaretIndexProperty =
            DependencyProperty.Register("CaretIndex", typeof(int), typeof(TextBoxExtender),
                                        new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDependencyPropertyChanged));

        public int CaretIndex
        {
            get => (int)GetValue(CaretIndexProperty);
            set => SetValue(CaretIndexProperty, value);
        }

        /// <value>
        /// 読み込み時に全テキストを選択状態にする場合は true。そうでない場合は false。
        /// </value>
        public bool InitialSelection { get; set; }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
            // Loaded removes itself and Unloaded adds it back, so InitialSelection applies on
            // every load.
            AssociatedObject.Loaded -= this.AssociatedObject_Loaded;

            if (InitialSelection)
            {
                // Queued through the dispatcher instead of called directly, so the select-all runs
                // after the current Loaded dispatch finishes.
                Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    AssociatedObject.SelectAll();
                }));
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
            AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_SelectionChanged(object sender, RoutedEventArgs e)
        {
            this.isUpdatingCaretIndex = true;
            CaretIndex = AssociatedObject.CaretIndex;
            this.isUpdatingCaretIndex = false;
        }

        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is TextBoxExtender host))
            {
                return;
            }

            if (e.Property == CaretIndexProperty)
            {
                if (host.isUpdatingCaretIndex == false)
                {
                    // A DependencyProperty callback fires only when the value differs, so binding
                    // the same index again does not move the caret.
                    host.AssociatedObject.CaretIndex = (int)e.NewValue;
                }
            }
        }
    }
}
