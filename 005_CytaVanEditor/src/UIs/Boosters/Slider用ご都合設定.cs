/*
 * Attaches to a Slider and forwards its interactions to bindable commands. Thumb drag start and
 * end run DragStartedCommand and DragCompletedCommand, while a value change that follows a mouse
 * press runs DirectMoveCommand with the new value. The isClicked flag links the PreviewMouseDown
 * and ValueChanged handlers registered in OnAttached.
 */
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace CytaVan.Editor.UIs.Boosters
{
	/// <summary>
	/// Sliderの移動を補助します。
	/// </summary>
	public sealed class Slider用ご都合設定 : Behavior<Slider>
	{
		public static readonly DependencyProperty DragStartedCommandProperty
			=DependencyProperty.Register("DragStartedCommand", typeof(ICommand), typeof(Slider用ご都合設定), new PropertyMetadata(null));

		/// <summary>
		/// ドラッグが開始した時に実行されるコマンドです。
		/// </summary>
		public ICommand DragStartedCommand
		{
			get { return base.GetValue(DragStartedCommandProperty) as ICommand; }
			set { base.SetValue(DragStartedCommandProperty, value); }
		}

		public static readonly DependencyProperty DragCompletedCommandProperty
			= DependencyProperty.Register("DragCompletedCommand", typeof(ICommand), typeof(Slider用ご都合設定), new PropertyMetadata(null));

		/// <summary>
		/// ドラッグが完了した時に実行されるコマンドです。
		/// </summary>
		public ICommand DragCompletedCommand
		{
			get { return base.GetValue(DragCompletedCommandProperty) as ICommand; }
			set { base.SetValue(DragCompletedCommandProperty, value); }
		}

		public static readonly DependencyProperty DirectMoveCommandProperty
			= DependencyProperty.Register("DirectMoveCommand", typeof(DelegateCommand<double>), typeof(Slider用ご都合設定), new PropertyMetadata(null));

		/// <summary>
		/// ドラッグ以外で値が変更された場合、に実行されるコマンドです。
		/// </summary>
		public DelegateCommand<double> DirectMoveCommand
		{
			get { return base.GetValue(DirectMoveCommandProperty) as DelegateCommand<double>; }
			set { base.SetValue(DirectMoveCommandProperty, value); }
		}

		protected override void OnAttached()
		{
			base.OnAttached();

			// Thumb drag events bubble up from the Slider's thumb, so they are handled on the
			// Slider itself.
			this.AssociatedObject.AddHandler(Thumb.DragStartedEvent, new DragStartedEventHandler((b, e) =>
			{
				Execute(DragStartedCommand);
			}));

			this.AssociatedObject.AddHandler(Thumb.DragCompletedEvent, new DragCompletedEventHandler((b, e) =>
			{
				Execute(DragCompletedCommand);
			}));

			this.AssociatedObject.PreviewMouseDown += (b, e) =>
			{
				this.isClicked = true;
			};

			// Only the first value change after a press runs DirectMoveCommand, and then the flag
			// clears. For example, a track click that sets the value to 40 passes 40, while
			// changes with no press before them, such as from a binding, run nothing.
			this.AssociatedObject.ValueChanged += (_, e) =>
			{
				if(this.isClicked)
				{
					Execute(DirectMoveCommand, e.NewValue);
					this.isClicked = false;
				}
			};
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
		}

		private void Execute(ICommand command, object parameter = null)
		{
			// A null command, or one whose CanExecute returns false, is skipped without running.
			if(command != null && command.CanExecute(parameter))
			{
				command.Execute(parameter);
			}
		}

		private bool isClicked = false;
	}
}
