/*
 * Caps the height of a Grid's middle row at the main window content's height minus the actual
 * heights of rows 0 and 2, minus the main menu's height plus 2. MaxHeight is worked out on each
 * read, bound to row 1 at Loaded priority, and read again whenever the main window's height
 * changes. For example, content 800 high, rows of 100 and 50 and a menu 20 high give 800 - (100 +
 * 50 + 22) = 628.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interactivity;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class Grid内要素としてのタイムラインの最大丈を都合するYO : Behavior<Grid>, INotifyPropertyChanged
    {
        private double extraSize;


        public double MaxHeight
        {
            get
            {
                return (double)((Application.Current.MainWindow.Content as FrameworkElement).ActualHeight - (this.AssociatedObject.RowDefinitions[0].ActualHeight + this.AssociatedObject.RowDefinitions[2].ActualHeight + this.extraSize));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;


        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            Application.Current.MainWindow.SizeChanged += this.MainWindow_SizeChanged;

            var menu = LogicalTreeHelper.FindLogicalNode(Application.Current.MainWindow, "mainMenu") as FrameworkElement;
            // The menu height is read once, at attach time, so a later change to it does not reach
            // MaxHeight.
            this.extraSize = menu.ActualHeight + 2;

            this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => {
                this.AssociatedObject.RowDefinitions[1].SetBinding(RowDefinition.MaxHeightProperty, new Binding("MaxHeight") { Source = this });
            }));
        }


        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            // The main window holds this handler, so it is removed when the grid unloads.
            Application.Current.MainWindow.SizeChanged -= this.MainWindow_SizeChanged;
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.HeightChanged)
            {
                // Nothing is raised until the binding above has subscribed.
                var handler = this.PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("MaxHeight"));
                }
            }
        }
    }
}
