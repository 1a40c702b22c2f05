using System.Windows;
using System.Windows.Controls;
using CytaVan;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// RelativeTimeInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class RelativeTimeInputDialog : Window
    {
        public RelativeTimeInputDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs before DialogResultBridge's handler (it is hooked up first, in InitializeComponent):
        /// the text is pushed to Input here, because a press of Enter leaves the focus in the box and
        /// its binding would otherwise not update before SubmitCommand reads Input.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.text.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        }
    }
}
