/*
 * Marks a mouse-up inside the Popup as handled unless it landed on or within a ListBoxItem, so
 * later handlers of that mouse-up, the list's included, do not act on it. Unloaded removes the
 * mouse-up and Unloaded handlers. The Loaded handler stays attached and restores both on each
 * reload.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// ListBoxを内包するPopup上の要素がクリックされた際に、クリックされた先が選択ListBoxItemだった場合にのみ選択処理が行われる様にする。
    /// Popup上にListBox以外の要素があって、それらをクリックしても選択解除されない様にする。
    /// </summary>
    public sealed class ListBoxを内包するポップアップにおいてListBoxItem以外のクリックを無視する : Behavior<Popup>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.PreviewMouseUp += this.AssociatedObject_PreviewMouseUp;
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Each handler is removed before it is added, so a repeated Loaded never subscribes it
            // twice.
            this.AssociatedObject.PreviewMouseUp -= this.AssociatedObject_PreviewMouseUp;
            this.AssociatedObject.PreviewMouseUp += this.AssociatedObject_PreviewMouseUp;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }


        private void AssociatedObject_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The type must be exactly ListBoxItem; a subclass does not count, and a click on any
            // other element leaves the event handled.
            if (Utility.FindOwner(e.OriginalSource as DependencyObject, element => element != null && element.GetType() == typeof(ListBoxItem)) == null)
            {
                e.Handled = true;
            }
        }

        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.PreviewMouseUp -= this.AssociatedObject_PreviewMouseUp;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }
    }
}
