using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace CytaVan.Editor.UIs.Boosters
{
    /// <summary>
    /// IDialogResultAccessible 関連の宣言を提供します。
    /// </summary>
    public sealed class DialogResultSetterContext
    {
        /// <summary>
        /// DialogResult を Cancel 扱いで設定するか、OK 扱いで設定するかを示す値を取得または設定します。
        /// </summary>
        public bool Canceled { get; set; }
    }

    /// <summary>
    /// Relays Commit and Cancel to subscribers; the empty default handlers let both events be
    /// raised with no subscriber attached.
    /// </summary>
    public sealed class DialogResultCommunicator
    {
        public void Commit() { this.Commited(); }
        public void Cancel() { this.Canceled(); }
        /// <summary>
        /// Initialised to no-op delegates so invoking them never throws a NullReferenceException.
        /// </summary>
        public event Action
                Commited = ()=> { },
                Canceled = ()=> { };
    }

    /// <summary>
    /// Sets Window.DialogResult from the view model. SubmitCommand (on a button): a click runs the
    /// command with a fresh <see cref="DialogResultSetterContext"/>, and unless the command set
    /// Canceled the window closes with true. Communicator (on the window): Commit closes it with
    /// true, Cancel with false.
    /// </summary>
    public static class DialogResultBridge
    {
        public static readonly DependencyProperty SubmitCommandProperty =
            DependencyProperty.RegisterAttached("SubmitCommand", typeof(ICommand), typeof(DialogResultBridge), new PropertyMetadata(null, OnSubmitCommandChanged));

        public static ICommand GetSubmitCommand(DependencyObject target) => (ICommand)target.GetValue(SubmitCommandProperty);
        public static void SetSubmitCommand(DependencyObject target, ICommand value) => target.SetValue(SubmitCommandProperty, value);

        public static readonly DependencyProperty CommunicatorProperty =
            DependencyProperty.RegisterAttached("Communicator", typeof(DialogResultCommunicator), typeof(DialogResultBridge), new PropertyMetadata(null, OnCommunicatorChanged));

        public static DialogResultCommunicator GetCommunicator(DependencyObject target) => (DialogResultCommunicator)target.GetValue(CommunicatorProperty);
        public static void SetCommunicator(DependencyObject target, DialogResultCommunicator value) => target.SetValue(CommunicatorProperty, value);

        private static void OnSubmitCommandChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (o is ButtonBase button)
            {
                button.Click -= Submit;
                if (e.NewValue != null) button.Click += Submit;
            }
        }

        private static void Submit(object sender, RoutedEventArgs e)
        {
            var button = (ButtonBase)sender;
            var command = GetSubmitCommand(button);
            var context = new DialogResultSetterContext();
            if (command == null || !command.CanExecute(context)) return;
            command.Execute(context);
            if (!context.Canceled)
            {
                Window.GetWindow(button).DialogResult = true;
            }
        }

        private static void OnCommunicatorChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            if (!(o is Window window)) return;
            Action commit = () => window.DialogResult = true;
            Action cancel = () => window.DialogResult = false;
            if (e.NewValue is DialogResultCommunicator communicator)
            {
                communicator.Commited += commit;
                communicator.Canceled += cancel;
                // The window is done with the view model once closed; later calls must not reach it.
                window.Closed += (_, __) => { communicator.Commited -= commit; communicator.Canceled -= cancel; };
            }
        }
    }
}
