/*
 * A DataGrid behavior that runs a bound command when the grid is double-clicked, with Command and
 * CommandParameter set from XAML. OnAttached subscribes the double-click, Unloaded and Loaded
 * handlers. Unloaded drops the first two and Loaded adds them back, so a grid that is unloaded and
 * shown again keeps working.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class 行というかダブルクリックされたのが外枠以外だった場合のコマンド設定 : Behavior<DataGrid>
    {
        public ICommand Command
        {
            get
            {
                return GetValue(CommandProperty) as ICommand;
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }

        /// <summary>
        /// AddOwner reuses the ButtonBase command properties, so the same property metadata and
        /// XAML binding style apply here.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = ButtonBase.CommandProperty.AddOwner(typeof(行というかダブルクリックされたのが外枠以外だった場合のコマンド設定));
        public static readonly DependencyProperty CommandParameterProperty = ButtonBase.CommandParameterProperty.AddOwner(typeof(行というかダブルクリックされたのが外枠以外だった場合のコマンド設定));


        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.MouseDoubleClick += this.AssociatedObject_MouseDoubleClick;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }


        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing before adding keeps one subscription. On the first Loaded after OnAttached
            // the handlers are already attached, so without the removal each double click would
            // run the command twice.
            this.AssociatedObject.MouseDoubleClick -= this.AssociatedObject_MouseDoubleClick;
            this.AssociatedObject.MouseDoubleClick += this.AssociatedObject_MouseDoubleClick;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }


        /// <summary>
        /// Only these two handlers are detached; the Loaded subscription stays, which is what lets
        /// a later reload attach them again.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.MouseDoubleClick -= this.AssociatedObject_MouseDoubleClick;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
        }

        /// <summary>
        /// The command runs only when the logical parent of the clicked element is a DataGridCell,
        /// so double clicks on headers, scroll bars or empty space do nothing.
        /// </summary>
        private void AssociatedObject_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var parent = LogicalTreeHelper.GetParent(e.OriginalSource as DependencyObject);
            // CanExecute is asked with the same CommandParameter that Execute receives, so a
            // command that rejects the current parameter is skipped instead of run.
            if (parent != null && parent is DataGridCell && Command != null && Command.CanExecute(CommandParameter))
            {
                Command.Execute(CommandParameter);
            }
        }
    }
}
