/*
 * When a Popup opens, moves keyboard focus to the selected item of a ListBox that is its direct
 * child, then runs PopupOpenCommand if it can execute. The Opened subscription follows the popup's
 * load state: Loaded adds it, Unloaded removes it, and each of those two handlers re-arms the
 * other.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class トラックヘッダのキャスト選択ポップアップを開いたら選択項目にフォーカスを当てる : Behavior<Popup>
    {
        public ICommand PopupOpenCommand
        {
            get
            {
                return GetValue(PopupOpenCommandProperty) as ICommand;
            }
            set
            {
                SetValue(PopupOpenCommandProperty, value);
            }
        }

        /// <summary>
        /// A dependency property so the command can be bound; when it is null, opening the popup
        /// only moves focus.
        /// </summary>
        public static readonly DependencyProperty PopupOpenCommandProperty = DependencyProperty.Register("PopupOpenCommand", typeof(ICommand), typeof(トラックヘッダのキャスト選択ポップアップを開いたら選択項目にフォーカスを当てる), new PropertyMetadata(null));


        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }


        /// <summary>
        /// Opened is hooked on Loaded rather than in OnAttached, and unhooked on Unloaded; if the
        /// popup is loaded again, Opened is hooked again because the Unloaded handler re-hooks
        /// the Loaded handler.
        /// </summary>
        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Opened += this.AssociatedObject_Opened;
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Unloaded += this.AssociatedObject_Unloaded;
        }

        /// <summary>
        /// Loaded is removed before it is added, so it is never subscribed twice.
        /// </summary>
        private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            this.AssociatedObject.Opened -= this.AssociatedObject_Opened;
            this.AssociatedObject.Unloaded -= this.AssociatedObject_Unloaded;
            this.AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            this.AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        private void AssociatedObject_Opened(object sender, System.EventArgs e)
        {
            var items = this.AssociatedObject.Child as ListBox;
            if (items != null)
            {
                // Queued so the container lookup runs after the Opened handling returns; if there
                // is no selection or no generated container for it, focus stays where it is.
                this.Dispatcher.BeginInvoke(new Action(() => {
                    var item = items.ItemContainerGenerator.ContainerFromItem(items.SelectedItem) as ListBoxItem;
                    if (item != null)
                    {
                        item.Focus();
                        Keyboard.Focus(item);
                    }
                }));
            }

            // Runs whether or not the child is a ListBox, and runs synchronously, so it executes
            // before the queued focus step; null is passed to both CanExecute and Execute.
            if (PopupOpenCommand != null && PopupOpenCommand.CanExecute(null))
            {
                PopupOpenCommand.Execute(null);
            }
        }
    }
}
