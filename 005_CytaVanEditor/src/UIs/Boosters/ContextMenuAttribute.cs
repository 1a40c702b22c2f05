/*
 * Mirrors whether the attached element's context menu is open into IsOpened, which binds two-way
 * by default so a bound view model sees the state. The behavior's attach and detach hooks
 * subscribe to the element's Loaded and Unloaded events, and those add and remove the
 * ContextMenuOpening and ContextMenuClosing handlers that flip the flag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class ContextMenuAttribute : Behavior<FrameworkElement>
    {
        /// <summary>
        /// Defaults to false, and since no menu handler runs until the element has loaded, it stays
        /// false until the first menu opens.
        /// </summary>
        public static readonly DependencyProperty IsOpenedProperty =
            DependencyProperty.Register("IsOpened", typeof(bool), typeof(ContextMenuAttribute), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public bool IsOpened {
            get { return (bool)this.GetValue(IsOpenedProperty); }
            set { this.SetValue(IsOpenedProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            // Menu handlers are attached on Loaded, not in OnAttached, and Loaded removes them
            // first, so they are never added twice.
            this.AssociatedObject.Loaded += AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += AssociatedObject_Unloaded;
        }

        protected override void OnDetaching()
        {
            this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
            // The menu handlers are removed here as well because detaching can happen while the
            // element is still loaded, when Unloaded has not yet taken them off.
            this.AssociatedObject.ContextMenuOpening -= AssociatedObject_ContextMenuOpening;
            this.AssociatedObject.ContextMenuClosing -= AssociatedObject_ContextMenuClosing;
            base.OnDetaching();
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.ContextMenuOpening -= AssociatedObject_ContextMenuOpening;
            this.AssociatedObject.ContextMenuClosing -= AssociatedObject_ContextMenuClosing;
            this.AssociatedObject.ContextMenuOpening += AssociatedObject_ContextMenuOpening;
            this.AssociatedObject.ContextMenuClosing += AssociatedObject_ContextMenuClosing;
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            // After Unloaded the menu handlers are gone until the next Loaded reattaches them.
            this.AssociatedObject.ContextMenuOpening -= AssociatedObject_ContextMenuOpening;
            this.AssociatedObject.ContextMenuClosing -= AssociatedObject_ContextMenuClosing;
        }

        private void AssociatedObject_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // Writing through the dependency property pushes true to any two-way binding source.
            this.IsOpened = true;
        }

        private void AssociatedObject_ContextMenuClosing(object sender, ContextMenuEventArgs e)
        {
            this.IsOpened = false;
        }
    }
}
