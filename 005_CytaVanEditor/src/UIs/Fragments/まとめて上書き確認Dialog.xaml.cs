/*
 * Shows a confirmation window with a Text message and OK and Cancel routed commands, recording the
 * user's choice in Result. Both commands go to command_Executed, which sets Result and closes the
 * window. Closing by any other route leaves Result at None, which OnClosed changes to Cancel.
 * OnSourceInitialized removes the icon, resize frame and sizing menu entries once the native
 * handle exists.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Window = System.Windows.Window;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// 「まとめて上書き確認ダイアログ」。親ウィンドウを必要とせずに表示できる。
    /// </summary>
    internal sealed partial class まとめて上書き確認Dialog : Window
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
            nameof(Text), typeof(string), typeof(まとめて上書き確認Dialog), new(string.Empty));

        public static readonly RoutedCommand OKCommand = new("OK", typeof(まとめて上書き確認Dialog));
        public static readonly RoutedCommand CancelCommand = new("Cancel", typeof(まとめて上書き確認Dialog));

        /// <summary>
        /// The system information and question icons are converted once and frozen, so every
        /// instance can share the same bitmaps across threads.
        /// </summary>
        public static readonly ImageSource InformationIcon;
        public static readonly ImageSource QuestionIcon;

        static まとめて上書き確認Dialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(まとめて上書き確認Dialog),
                new FrameworkPropertyMetadata(typeof(まとめて上書き確認Dialog)));

            InformationIcon = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Information.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            InformationIcon.Freeze();
            QuestionIcon = Imaging.CreateBitmapSourceFromHIcon(SystemIcons.Question.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            QuestionIcon.Freeze();
        }

        public まとめて上書き確認Dialog()
        {
            InitializeComponent();
        }

        public string Text
        {
            get { return GetValue(TextProperty) as string; }
            set { SetValue(TextProperty, value); }
        }

        public MessageBoxResult Result { get; private set; }

        /// <summary>
        /// ダイアログ用のウィンドウスタイルに調整する。
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // This runs here because the native window handle exists by this point, and
            // AdjustWindowStyle needs it.
            ダイアログスタイル調整用.AdjustWindowStyle(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            if (Result == MessageBoxResult.None)
            {
                Result = MessageBoxResult.Cancel;
            }
        }

        private void command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // Dispatches on the command name; any other command closes the window without setting
            // Result, so OnClosed reports Cancel.
            switch ((e.Command as RoutedCommand).Name)
            {
                case "OK":
                    Result = MessageBoxResult.OK;
                    break;

                case "Cancel":
                    Result = MessageBoxResult.Cancel;
                    break;

                default:
                    break;
            }
            this.Close();
        }
    }
}
