/*
 * A user control that pairs a text element with a hint element. Text is a dependency property that
 * binds two-way by default and is synced to the text element, while HintText and HintColor read
 * and write the hint element directly. The hint's visibility is decided from Text when the Loaded
 * handler runs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace CytaVan.Editor.UIs.Fragments {
    /// <summary>
    /// カーソルが置かれていないときにユーザーに対して項目の名前を示す入力欄を表します。
    /// </summary>
    public partial class HintedTextBox : UserControl {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
            typeof(HintedTextBox), new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        /// <summary>
        /// 入力欄の値を取得または設定します。
        /// </summary>
        public string Text { get => GetValue(TextProperty) as string; set => SetValue(TextProperty, value); }
        /// <summary>
        /// メッセージ欄のテキストを取得または設定します。
        /// </summary>
        public string HintText { get => hint.Text; set => hint.Text = value; }
        /// <summary>
        /// メッセージ欄の前景色を取得または設定します。
        /// </summary>
        public Brush HintColor { get => hint.Foreground; set => hint.Foreground = value; }

        public HintedTextBox() {
            InitializeComponent();
            // UpdateSourceTrigger.PropertyChanged pushes every edit into Text at once, not only
            // when focus leaves.
            text.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
        }

        private void HintedTextBox_Loaded(object sender, RoutedEventArgs e) {
            // Null or empty text shows the hint; Hidden still keeps the hint's layout space.
            hint.Visibility = string.IsNullOrEmpty(Text) ? Visibility.Visible : Visibility.Hidden;
        }
    }
}
