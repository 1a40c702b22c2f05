/*
 * A lookless WPF window, drawn by a theme style keyed to its type, that works like a message box
 * for export completion and adds an Open Folder action. The constructor binds five routed commands
 * to one handler. That handler records a MessageBoxResult, sets DialogResult and closes the
 * window. If the window closes without a command having set a result, OnClosed picks a default
 * from ButtonLayout. When the handle exists, the system menu and icon are stripped through
 * ウインドウを都合よく操作するあれこれ.ReduceSysMenu.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// エクスポート完了Dialog.xaml の相互作用ロジック
    /// </summary>
    internal sealed class エクスポート完了メッセージ専用Dialog : Window
    {
        public static readonly DependencyProperty TextProperty
            = DependencyProperty.Register("Text", typeof(string), typeof(エクスポート完了メッセージ専用Dialog), new PropertyMetadata(String.Empty));

        public static readonly DependencyProperty ButtonLayoutProperty
            = DependencyProperty.Register("ButtonLayout", typeof(MessageBoxButton), typeof(エクスポート完了メッセージ専用Dialog), new PropertyMetadata(MessageBoxButton.OK));

        public static readonly DependencyProperty IconImageProperty
            = DependencyProperty.Register("IconImage", typeof(MessageBoxImage), typeof(エクスポート完了メッセージ専用Dialog), new PropertyMetadata(MessageBoxImage.None));

        public static readonly DependencyProperty ShowsThisProperty
            = DependencyProperty.Register("ShowsThis", typeof(bool), typeof(エクスポート完了メッセージ専用Dialog), new PropertyMetadata(true));


        /// <summary>
        /// command_Executed matches these commands by their Name strings ("OK", "Cancel", "Yes",
        /// "No", "OpenFolder"), so renaming a command here silently stops its case from running.
        /// </summary>
        public static readonly RoutedCommand OKCommand
            = new RoutedCommand("OK", typeof(エクスポート完了メッセージ専用Dialog));

        public static readonly RoutedCommand CancelCommand
            = new RoutedCommand("Cancel", typeof(エクスポート完了メッセージ専用Dialog));

        public static readonly RoutedCommand YesCommand
            = new RoutedCommand("Yes", typeof(エクスポート完了メッセージ専用Dialog));

        public static readonly RoutedCommand NoCommand
            = new RoutedCommand("No", typeof(エクスポート完了メッセージ専用Dialog));

        public static readonly RoutedCommand OpenFolderCommand
            = new RoutedCommand("OpenFolder", typeof(エクスポート完了メッセージ専用Dialog));

        /// <summary>
        /// These are shared by every instance. They are built once in the static constructor and
        /// frozen, so templates can bind to them from any dialog.
        /// </summary>
        public static readonly ImageSource InformationIcon;
        public static readonly ImageSource WarningIcon;
        public static readonly ImageSource ErrorIcon;


        public string Text
        {
            get { return GetValue(TextProperty) as String; }
            set { SetValue(TextProperty, value); }
        }

        public MessageBoxButton ButtonLayout
        {
            get { return (MessageBoxButton)GetValue(ButtonLayoutProperty); }
            set { SetValue(ButtonLayoutProperty, value); }
        }

        public MessageBoxImage IconImage
        {
            get { return (MessageBoxImage)GetValue(IconImageProperty); }
            set { SetValue(IconImageProperty, value); }
        }

        public bool ShowsThis
        {
            get { return (bool)GetValue(ShowsThisProperty); }
            set { SetValue(ShowsThisProperty, value); }
        }

        /// <summary>
        /// Stays MessageBoxResult.None until a command sets it or OnClosed fills in the default.
        /// </summary>
        public MessageBoxResult Result
        {
            get;
            private set;
        }

        /// <summary>
        /// May name a directory or a file, and command_Executed treats the two differently.
        /// </summary>
        public string FolderPath
        {
            get;
            set;
        }

        static エクスポート完了メッセージ専用Dialog()
        {
            // With no XAML of its own, this window gets all of its visuals from the style that WPF
            // finds under this type as the default style key.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(エクスポート完了メッセージ専用Dialog), new FrameworkPropertyMetadata(typeof(エクスポート完了メッセージ専用Dialog)));


            // Each system icon handle is converted to a WPF BitmapSource. Freezing it makes it
            // immutable and shareable across threads and instances.
            InformationIcon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            InformationIcon.Freeze();

            WarningIcon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Warning.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            WarningIcon.Freeze();

            ErrorIcon = Imaging.CreateBitmapSourceFromHIcon(System.Drawing.SystemIcons.Error.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            ErrorIcon.Freeze();
        }

        public エクスポート完了メッセージ専用Dialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            // All five commands go to the same handler, which tells them apart by name.
            foreach (var command in new[] { OKCommand, CancelCommand, YesCommand, NoCommand, OpenFolderCommand })
                CommandBindings.Add(new CommandBinding(command, command_Executed));
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            ウインドウを都合よく操作するあれこれ.ReduceSysMenu(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Covers a close that no command caused, such as the title-bar button or Alt+F4. For
            // example, an OK layout yields OK, OKCancel and YesNoCancel yield Cancel, and YesNo
            // yields Yes.
            if (Result == MessageBoxResult.None)
            {
                switch (ButtonLayout)
                {
                    case MessageBoxButton.OK:
                        this.Result = MessageBoxResult.OK;
                        break;

                    case MessageBoxButton.OKCancel:
                    case MessageBoxButton.YesNoCancel:
                        this.Result = MessageBoxResult.Cancel;
                        break;

                    case MessageBoxButton.YesNo:
                        this.Result = MessageBoxResult.Yes;
                        break;
                }
            }
        }

        /// <summary>
        /// DialogResult can only be set on a window opened with ShowDialog.
        /// </summary>
        private void command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            string path;

            switch ((e.Command as RoutedCommand).Name)
            {
                case "OK":
                    this.Result = MessageBoxResult.OK;
                    DialogResult = true;
                    break;

                case "Cancel":
                    this.Result = MessageBoxResult.Cancel;
                    DialogResult = false;
                    break;

                case "Yes":
                    this.Result = MessageBoxResult.Yes;
                    DialogResult = true;
                    break;

                case "No":
                    this.Result = MessageBoxResult.No;
                    DialogResult = true;
                    break;

                // OpenFolder never assigns Result, so the caller receives OnClosed's default for
                // the current ButtonLayout.
                case "OpenFolder":
                    DialogResult = true;
                    // The binding lives on the dialog's own CommandBindings, so sender is this
                    // dialog. When the path is null or empty, nothing is launched, but the window
                    // still closes.
                    path = (sender as エクスポート完了メッセージ専用Dialog).FolderPath;
                    if (String.IsNullOrEmpty(path)) break;

                    // An existing directory is opened directly. Any other path, including one that
                    // does not exist, goes to Explorer with /select, which opens the containing
                    // folder with that item highlighted.
                    if (System.IO.Directory.Exists(path))
                    {
                        // ディレクトリの場合
                        Process.Start(path);
                    }
                    else
                    {
                        // ファイルの場合
                        Process.Start("explorer.exe", String.Format("/select,\"{0}\"", path));
                    }
                    break;
            }
            this.Close();
        }
    }
}
