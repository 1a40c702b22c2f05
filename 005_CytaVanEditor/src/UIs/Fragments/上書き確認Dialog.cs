/*
 * A lookless overwrite-confirmation window, drawn by a theme style keyed to its type, that returns
 * its answer as flags. Result combines an action bit (Overwrite, NotOverwrite or Cancel) with an
 * optional ApplyAll bit. The ApplyAll bit is toggled through AppliesToFollowings, and the command
 * handler ORs in the action before closing. OnClosed turns a still-empty result into Cancel.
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
    /// 上書き確認Dialog.xaml の相互作用ロジック
    /// </summary>
    internal sealed class 上書き確認Dialog : Window
    {
        public static readonly DependencyProperty TextProperty
            = DependencyProperty.Register("Text", typeof(string), typeof(上書き確認Dialog), new PropertyMetadata(String.Empty));

        public static readonly RoutedCommand OverwriteCommand
            = new RoutedCommand("Overwrite", typeof(上書き確認Dialog));

        public static readonly RoutedCommand OverwriteAllCommand
            = new RoutedCommand("OverwriteAll", typeof(上書き確認Dialog));

        public static readonly RoutedCommand NotOverwriteCommand
            = new RoutedCommand("NotOverwrite", typeof(上書き確認Dialog));

        public static readonly RoutedCommand NotOverwriteAllCommand
            = new RoutedCommand("NotOverwriteAll", typeof(上書き確認Dialog));

        public static readonly RoutedCommand CancelCommand
            = new RoutedCommand("Cancel", typeof(上書き確認Dialog));

        public static readonly ImageSource QuestionIcon;


        /// <summary>
        /// The bit values are Overwrite 0x1, NotOverwrite 0x2, Cancel 0x4 and ApplyAll 0x1000. This
        /// makes OverwriteAll 0x1001 and NotOverwriteAll 0x1002, which callers can compare against
        /// directly.
        /// </summary>
        [Flags]
        public enum ResultCode
        {
            None = 0,
            Overwrite = 0x1 << 0x0,
            NotOverwrite = 0x1 << 0x1,
            Cancel = 0x1 << 0x2,
            ApplyAll = 0x1 << 0xC,
            OverwriteAll = ApplyAll | Overwrite,
            NotOverwriteAll = ApplyAll | NotOverwrite,
        }

        public string Text
        {
            get { return GetValue(TextProperty) as String; }
            set { SetValue(TextProperty, value); }
        }

        public ResultCode Result
        {
            get;
            private set;
        }

        /// <summary>
        /// 「※これ以降へ適用する」をチェックしたか否かを表します。
        /// このプロパティに値を設定すると、内部で使用されるResultプロパティが更新されます。
        /// </summary>
        public bool AppliesToFollowings
        {
            get
            {
                // True for any result that carries the ApplyAll bit, whatever action bit
                // accompanies it.
                return (ResultCode.ApplyAll & this.Result) != 0;
            }
            set
            {
                if (value)
                {
                    // Only the ApplyAll bit changes here. For example, ticking the box on None
                    // gives 0x1000, and a later Overwrite command makes it 0x1001, which is
                    // OverwriteAll.
                    this.Result |= ResultCode.ApplyAll;
                }
                else
                {
                    // Clears only ApplyAll, so 0x1001 becomes 0x1 (Overwrite).
                    this.Result &= ~ResultCode.ApplyAll;
                }
            }
        }

        static 上書き確認Dialog()
        {
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(上書き確認Dialog),
                new FrameworkPropertyMetadata(typeof(上書き確認Dialog))
            );

            // Built once for all instances and frozen, so it is immutable and can be shared by
            // every dialog's template.
            QuestionIcon = Imaging.CreateBitmapSourceFromHIcon(
                System.Drawing.SystemIcons.Question.Handle,
                Int32Rect.Empty,
                BitmapSizeOptions.FromEmptyOptions()
            );
            QuestionIcon.Freeze();
        }

        /// <summary>
        /// The theme style gives these three commands buttons; OverwriteAll and NotOverwriteAll are the check box
        /// (AppliesToFollowings) OR-ed with Overwrite or NotOverwrite.
        /// </summary>
        public 上書き確認Dialog()
        {
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            foreach (var command in new[] { OverwriteCommand, NotOverwriteCommand, CancelCommand })
                CommandBindings.Add(new CommandBinding(command, command_Executed));
        }

        protected override void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);
            ダイアログスタイル調整用.AdjustWindowStyle(this);
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            // Covers a close that no command caused. A result of ApplyAll alone (box ticked,
            // window closed without a command) is not None, so it is left unchanged.
            if (Result == ResultCode.None)
            {
                this.Result = ResultCode.Cancel;
            }
        }

        private void command_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            switch ((e.Command as RoutedCommand).Name)
            {
                // The action bit is ORed in rather than assigned, so the ApplyAll bit set by the
                // check box survives.
                case "Overwrite":
                    this.Result |= ResultCode.Overwrite;
                    break;

                case "NotOverwrite":
                    this.Result |= ResultCode.NotOverwrite;
                    break;

                // Assigned outright, which drops any ApplyAll bit: 0x1000 becomes 0x4.
                case "Cancel":
                    this.Result = ResultCode.Cancel;
                    break;
            }
            // DialogResult is never set, so callers should read Result rather than the return
            // value of ShowDialog.
            this.Close();
        }
    }
}
