/*
 * Shows a Yes/No/Cancel confirmation window and reports the user's choice through Result as a
 * MessageBoxResult. The three routed commands share one handler, which stores the matching result
 * and closes the window. Closing by any other route leaves Result at None, which OnClosed turns
 * into Cancel. The look comes from the type's default style, and a frozen system question icon is
 * shared by every instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// セリフクリップ登録確認Dialog.xaml の相互作用ロジック
    /// </summary>
    internal sealed class セリフクリップ登録確認Dialog : Window
    {
        public static readonly RoutedCommand YesCommand
            = new RoutedCommand("Yes", typeof(セリフクリップ登録確認Dialog));

        public static readonly RoutedCommand NoCommand
            = new RoutedCommand("No", typeof(セリフクリップ登録確認Dialog));

        public static readonly RoutedCommand CancelCommand
            = new RoutedCommand("Cancel", typeof(セリフクリップ登録確認Dialog));

        public static readonly ImageSource QuestionIcon;


        /// <summary>
        /// Starts at None and is written only by command_Executed and OnClosed.
        /// </summary>
        public MessageBoxResult Result
        {
            get;
            private set;
        }

        static セリフクリップ登録確認Dialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(セリフクリップ登録確認Dialog),
                new FrameworkPropertyMetadata(typeof(セリフクリップ登録確認Dialog))
            );

            QuestionIcon = Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Question.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions()
            );
            // Freezing makes the shared static bitmap read-only, so any instance and any thread
            // can use it.
            QuestionIcon.Freeze();
        }

        public セリフクリップ登録確認Dialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // All three commands share one handler, and a command left out of this list could not
            // be executed in this window.
            foreach (var command in new[] { YesCommand, NoCommand, CancelCommand })
                CommandBindings.Add(new CommandBinding(command, command_Executed));
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            // Called here because the window handle exists only once the source is initialized.
            ウインドウを都合よく操作するあれこれ.ReduceSysMenu(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Closing without a command counts as Cancel.
            if (Result == MessageBoxResult.None)
            {
                this.Result = MessageBoxResult.Cancel;
            }
        }

        private void command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Case labels must match the Name strings of the RoutedCommands registered above.
            switch ((e.Command as RoutedCommand).Name)
            {
                case "Yes":
                    this.Result = MessageBoxResult.Yes;
                    break;

                case "No":
                    this.Result = MessageBoxResult.No;
                    break;

                case "Cancel":
                    this.Result = MessageBoxResult.Cancel;
                    break;
            }
            // Result is set before Close, so OnClosed keeps it. An unmatched name leaves Result at
            // None, which then becomes Cancel.
            this.Close();
        }
    }
}
