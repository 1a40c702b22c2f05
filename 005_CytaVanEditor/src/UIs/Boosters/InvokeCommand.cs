/*
 * Links a WPF interaction trigger to an ICommand. Each time the trigger fires, Invoke wraps the
 * attached element, the trigger's event argument and the bound CommandParameter in a single
 * Parameter object, and gives that same object to CanExecute and then to Execute.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// A trigger action that runs a command with the element, the trigger's argument (e.g. the
    /// KeyEventArgs) and the bound parameter together.
    /// </summary>
    public sealed class InvokeCommand : TriggerAction<DependencyObject>
    {
        public sealed class Parameter
        {
            public DependencyObject Source { get; set; }

            public object TriggerParameter { get; set; }

            public object CommandParameter { get; set; }
        }

        public static readonly DependencyProperty CommandProperty
            = DependencyProperty.Register("Command", typeof(ICommand), typeof(InvokeCommand));

        public ICommand Command
        {
            get => (ICommand)this.GetValue(CommandProperty);
            set => this.SetValue(CommandProperty, value);
        }

        public static readonly DependencyProperty CommandParameterProperty
            = DependencyProperty.Register("CommandParameter", typeof(object), typeof(InvokeCommand));

        public object CommandParameter
        {
            get => this.GetValue(CommandParameterProperty);
            set => this.SetValue(CommandParameterProperty, value);
        }

        protected override void Invoke(object parameter)
        {
            // A new wrapper is built each time the trigger fires, so no state carries over from
            // one invocation to the next.
            var argument = new Parameter { Source = this.AssociatedObject, TriggerParameter = parameter, CommandParameter = this.CommandParameter };
            // With no Command bound, the trigger does nothing. A command must unpack the Parameter
            // wrapper, because it never receives the raw CommandParameter.
            if (this.Command != null && this.Command.CanExecute(argument))
            {
                this.Command.Execute(argument);
            }
        }
    }
}
