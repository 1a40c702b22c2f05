/*
 * Lets the Enter key on a ContextMenu close the menu and then run PressEnterCommand, passing the
 * menu's Tag as the parameter.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class タイムライン上の音声トラックのレーン側ContextMenu用 : Behavior<ContextMenu>
    {
        public ICommand PressEnterCommand
        {
            get
            {
                return this.GetValue(PressEnterCommandProperty) as ICommand;
            }
            set
            {
                this.SetValue(PressEnterCommandProperty, value);
            }
        }

        /// <summary>
        /// Registered as a dependency property so the command can be set by a binding.
        /// </summary>
        public static readonly DependencyProperty PressEnterCommandProperty = DependencyProperty.Register("PressEnterCommand", typeof(ICommand), typeof(タイムライン上の音声トラックのレーン側ContextMenu用), new PropertyMetadata(null));


        protected override void OnAttached()
        {
            base.OnAttached();

            this.AssociatedObject.KeyDown += this.AssociatedObject_KeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();

            this.AssociatedObject.KeyDown -= this.AssociatedObject_KeyDown;
        }


        private void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            // Key.Return and Key.Enter are the same value in WPF, so either name matches this key.
            if (e.Key == Key.Return)
            {
                // The menu closes before the command runs; when no command is set, Enter only
                // closes the menu.
                this.AssociatedObject.IsOpen = false;

                if (this.PressEnterCommand != null)
                {
                    this.PressEnterCommand.Execute(this.AssociatedObject.Tag);
                }
            }
        }
    }
}
