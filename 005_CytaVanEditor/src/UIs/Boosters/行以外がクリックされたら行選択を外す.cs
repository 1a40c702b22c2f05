/*
 * Clears a DataGrid's selection when a mouse-down comes from a ScrollViewer itself rather than
 * from anything inside it. Both handlers are removed on Unloaded, and nothing adds them again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// DataGridの行以外がクリックされた際に選択を外す動作を追加する
    /// </summary>
    public sealed class 行以外がクリックされたら行選択を外す : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.MouseDown += this.AssociatedObject_MouseDown;
        }


        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.MouseDown -= this.AssociatedObject_MouseDown;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void AssociatedObject_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // OriginalSource is the innermost element hit, and the match is by exact type, so only
            // a click landing directly on the ScrollViewer clears the selection.
            if (e.OriginalSource.GetType() == typeof(ScrollViewer))
            {
                this.AssociatedObject.UnselectAll();
            }
        }
    }
}
