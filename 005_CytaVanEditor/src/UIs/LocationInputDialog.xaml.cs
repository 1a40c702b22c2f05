using CytaVan.Editor.UIs.Fragments;
using System.Windows;
using System.Windows.Controls;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// LocationInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class LocationInputDialog : Window
    {
        /// <summary>
        /// Buttons are found through the okButton and cancelButton fields, which
        /// InitializeComponent creates from the XAML.
        /// </summary>
        public LocationInputDialog()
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
