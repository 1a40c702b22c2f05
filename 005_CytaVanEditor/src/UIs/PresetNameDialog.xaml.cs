/*
 * Modal prompt for a preset name that binds to itself: Text holds the edited name, and one command
 * serves both buttons, telling them apart by its string parameter.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaVan.Editor.UIs {
	/// <summary>
	/// PresetNameDialog.xaml の相互作用ロジック
	/// </summary>
	public partial class PresetNameDialog : Window {
		public string Text { get; set; }
		public ICommand ClickCommand { get; private set; }

		public PresetNameDialog(string initialText, Func<string, bool> checkOverwrite) {
			InitializeComponent();
			this.DataContext = this;
			this.Owner = Application.Current.MainWindow;
			this.Text = initialText;

			// "OK" closes with true only when checkOverwrite returns false for Text, otherwise the
			// dialog stays open; any other parameter closes with false.
			this.ClickCommand = DelegateCommand.Create<string>(
				sender => {
					// CanExecute always allows a null parameter; a non-null one is enabled only
					// while Text is not empty or whitespace.
					if((string)sender == "OK") {
						if(!checkOverwrite(this.Text)) {
							this.DialogResult = true;
						}
					} else {
						this.DialogResult = false;
					}
				},
				sender => sender == null || !string.IsNullOrWhiteSpace(this.Text)
				);

			// Deferred to Loaded priority so the text box is shown before its initial text is
			// selected.
			this.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Loaded, new Action(() => {
				this.textBox.SelectAll();
			}));
		}
	}
}
