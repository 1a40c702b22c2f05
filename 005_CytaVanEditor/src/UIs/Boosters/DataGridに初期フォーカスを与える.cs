/*
 * Once its DataGrid has loaded, this selects the first row if nothing is selected and then moves
 * keyboard focus into the first editable cell of the selected row. The work is queued on the
 * dispatcher from the Loaded handler, and that handler unhooks itself, so it runs once per
 * attachment.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Threading;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class DataGridに初期フォーカスを与える : Behavior<DataGrid>
    {
        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }


        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Queued so that row and cell containers are looked up after the Loaded processing
            // returns, not during it.
            this.Dispatcher.BeginInvoke(new Action(() => {
                if (this.AssociatedObject.SelectedItem == null)
                {
                    this.AssociatedObject.SelectedIndex = 0;
                }

                // If the selected row has no generated container, or holds no
                // DataGridCellsPresenter, nothing more happens.
                var presenter = Utility.FindFirstElement(this.AssociatedObject.ItemContainerGenerator.ContainerFromItem(this.AssociatedObject.SelectedItem) as DataGridRow, element => element is DataGridCellsPresenter) as DataGridCellsPresenter;
                if (presenter != null)
                {
                    // The first cell that takes typing: a read-only column (the talk list's cast) is passed over.
                    var cell = Enumerable.Range(0, this.AssociatedObject.Columns.Count).Select(index => presenter.ItemContainerGenerator.ContainerFromIndex(index) as DataGridCell).FirstOrDefault(item => item != null && !item.IsReadOnly);
                    if (cell != null)
                    {
                        // CurrentCell is set as well as focus, so keyboard navigation starts from
                        // that cell of the selected row.
                        this.AssociatedObject.CurrentCell = new DataGridCellInfo(cell);
                        cell.Focus();
                        Keyboard.Focus(cell);
                    }
                }
            }));
            // Removed once the work is queued, so a later reload does not move the focus again.
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
        }
    }
}
