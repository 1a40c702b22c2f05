/*
 * Runs EditedCommand when the attached knob finishes an edit, passing an object array of the old
 * and new values. KnobControl.Edited is static, so each behavior hears every knob's edits and
 * filters by sender; it subscribes on Loaded and unsubscribes on Unloaded, so an unloaded knob's
 * behavior is not held by the static event.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Controls;
namespace CytaVan.Editor.UIs.Boosters {
	/// <summary>
	/// CytaVan.KnobControl.KnobControl に対する振る舞い（ビヘイビア）を提供するクラスです。
	/// 値の編集完了時の振る舞いを実装します。
	/// </summary>
	public sealed class KnobControlAdaptation : Behavior<CytaVan.KnobControl.KnobControl> {
		/// <summary>
		/// 値を編集したとき呼び出されるコマンドを表す ICommand 実装を取得または設定します。
		/// </summary>
		public static readonly DependencyProperty EditedCommandProperty = DependencyProperty.Register("EditedCommand", typeof(ICommand), typeof(KnobControlAdaptation), new FrameworkPropertyMetadata(null));

		/// <summary>
		/// 値を編集したとき呼び出されるコマンドを表す ICommand 実装を取得または設定します。
		/// </summary>
		public ICommand EditedCommand { get { return this.GetValue(EditedCommandProperty) as ICommand; } set { this.SetValue(EditedCommandProperty, value); } }

		protected override void OnAttached() {
			base.OnAttached();
			this.AssociatedObject.Loaded += AssociatedObject_Loaded;
			this.AssociatedObject.Unloaded += AssociatedObject_Unloaded;
		}

		protected override void OnDetaching() {
			base.OnDetaching();
		}

		private void AssociatedObject_Loaded(object sender, RoutedEventArgs e) {
			CytaVan.KnobControl.KnobControl.Edited += this.KnobControl_Edited;
			this.AssociatedObject.Loaded -= AssociatedObject_Loaded;
			// Removing before adding keeps exactly one Unloaded handler even though OnAttached
			// already added one.
			this.AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
			this.AssociatedObject.Unloaded += AssociatedObject_Unloaded;
		}

		private void AssociatedObject_Unloaded(object sender, RoutedEventArgs e) {
			CytaVan.KnobControl.KnobControl.Edited -= this.KnobControl_Edited;
			this.AssociatedObject.Unloaded -= AssociatedObject_Unloaded;
			// Loaded is hooked again here so the static subscription comes back if the knob is
			// reloaded.
			this.AssociatedObject.Loaded += AssociatedObject_Loaded;
		}

		private void KnobControl_Edited(object sender, EventArgs e) {
			// The array is ordered old value then new value, and the same array goes to both
			// CanExecute and Execute.
			if (sender == this.AssociatedObject)
				this.Execute(this.EditedCommand, new[] { this.AssociatedObject.OldValue, this.AssociatedObject.Value });
		}

		private void Execute(ICommand command, object parameter) {
			if (command != null && command.CanExecute(parameter)) {
				command.Execute(parameter);
			}
		}
	}
}
