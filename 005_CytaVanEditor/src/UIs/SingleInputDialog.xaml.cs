/*
 * Dialog that edits a single string through Text. It selects the whole text when first loaded and
 * sets a true result when OK is clicked.
 */
using System.Windows;
using System.Windows.Controls;
using CytaVan;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// SingleInputDialog.xaml の相互作用ロジック
    /// </summary>
    public partial class SingleInputDialog : Window
    {
        /// <summary>
        /// Reads and writes textBox directly, so it reflects what the user typed.
        /// </summary>
        public string Text
        {
            get { return this.textBox.Text; }
            set { this.textBox.Text = value; }
        }

        public SingleInputDialog()
        {
            InitializeComponent();
            Loaded += SingleInputDialog_Loaded;
        }

        private void SingleInputDialog_Loaded(object sender, RoutedEventArgs e)
        {
            this.textBox.SelectAll();
            // Unhooked after the first run so any later Loaded event does not reselect the text.
            Loaded -= SingleInputDialog_Loaded;
        }

        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = true;
        }
    }
}
