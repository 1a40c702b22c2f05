/*
 * Asks whether to overwrite, with the window as its own DataContext for binding, and leaves the
 * answer as flags in Result for the caller to read after closing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace CytaVan.Editor.UIs.Fragments
{
	/// <summary>
	///連続上書き確認Dialog2.xaml の相互作用ロジック
	/// </summary>
	public partial class 連続上書き確認Dialog2 : Window
	{
		public 連続上書き確認Dialog2()
		{
			InitializeComponent();
			DataContext = this;

			SubmitCommand = DelegateCommand.Create<string>(kind =>
			{
				if (kind != null)
				{
					// Yes and No OR in their flag, which keeps ApplyAll from AppliesToFollowings.
					// Cancel replaces Result and drops ApplyAll. Any other parameter just closes.
					switch (kind)
					{
						case "Yes":
							Result |= 上書き確認Dialog.ResultCode.Overwrite;
							break;

						case "No":
							Result |= 上書き確認Dialog.ResultCode.NotOverwrite;
							break;

						case "Cancel":
							Result = 上書き確認Dialog.ResultCode.Cancel;
							break;
					}
				}

				Close();
			});
		}

		public string Text { get; set; }
		internal 上書き確認Dialog.ResultCode Result { get; private set; }
		public bool AppliesToFollowings
		{
			get
			{
				return (Result & 上書き確認Dialog.ResultCode.ApplyAll) != 0;
			}
			set
			{
				if (value)
				{
					Result |= 上書き確認Dialog.ResultCode.ApplyAll;
				}
				else
				{
					Result &= ~上書き確認Dialog.ResultCode.ApplyAll;
				}
			}
		}

		public ICommand SubmitCommand
		{
			get;
			private set;
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			// Closing without an answer, such as from the title bar, counts as Cancel. ApplyAll
			// alone is not None, so it stays.
			if (Result == 上書き確認Dialog.ResultCode.None)
			{
				Result = 上書き確認Dialog.ResultCode.Cancel;
			}
		}
	}
}
