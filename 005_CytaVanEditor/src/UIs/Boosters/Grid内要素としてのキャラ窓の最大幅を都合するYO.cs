/*
 * Caps the width of a Grid's last column so it cannot grow past the main window content's width
 * minus the first column's minimum width and the second column's actual width. MaxWidth is worked
 * out afresh on each read. The column is bound to it at Loaded priority, and each drag step of the
 * grid's splitter raises PropertyChanged so the binding reads it again. For example, content 1000
 * wide, a minimum of 200 and a second column 5 wide give a cap of 795.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class Grid内要素としてのキャラ窓の最大幅を都合するYO : Behavior<Grid>, INotifyPropertyChanged
    {
        private GridSplitter splitter;


        public double MaxWidth
        {
            get
            {
                return (double)((Application.Current.MainWindow.Content as FrameworkElement).ActualWidth - (this.AssociatedObject.ColumnDefinitions[0].MinWidth + this.AssociatedObject.ColumnDefinitions[1].ActualWidth));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        protected override void OnAttached()
        {
            base.OnAttached();

            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => {
                this.AssociatedObject.ColumnDefinitions.Last().SetBinding(ColumnDefinition.MaxWidthProperty, new Binding("MaxWidth") { Source = this });
            }));

            // Only the first GridSplitter among the grid's direct children drives the updates.
            this.splitter = this.AssociatedObject.Children.OfType<GridSplitter>().FirstOrDefault();
            this.splitter.DragDelta += this.splitter_DragDelta;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }


        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.splitter.DragDelta -= this.splitter_DragDelta;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        private void splitter_DragDelta(object sender, System.Windows.Controls.Primitives.DragDeltaEventArgs e)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs("MaxWidth"));
        }
    }
}
