/*
 * Implements a knob user control that maps a 0 to 1 Percent, changed by mouse drag, wheel or typed
 * entry, to a Value in caller units. The mapping is either linear from Minimum to Maximum or, when
 * IsVolume is set, a piecewise linear and logarithmic volume scale. Property callbacks call
 * ConvertValue and ConvertPercent, which share the isConvertValue flag so each change converts
 * once instead of bouncing between the two properties. The visual knob is built when Size changes
 * and binds one way to this control through the DataContext set in the constructor. Each gesture
 * saves OldValue at its start and raises the static Edited event at its end only if Value changed.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CytaVan.KnobControl
{
	public partial class KnobControl : UserControl
	{
		#region 依存関係プロパティ

		/// <summary>
		/// Because the event is static, it is raised for edits on every instance. The sender is the
		/// control that changed and the args are always null. The empty delegate lets it be invoked
		/// with no subscribers.
		/// </summary>
		public static event EventHandler Edited = delegate { };

		/// <summary>
		/// A Percent change is turned into Value by ConvertValue, unless the change itself came
		/// from ConvertPercent, in which case the guard skips it.
		/// </summary>
		public static readonly DependencyProperty PercentProperty =
			DependencyProperty.Register("Percent", typeof(double), typeof(KnobControl), new FrameworkPropertyMetadata((double)0, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				KnobControl control = d as KnobControl;
				control.ConvertValue();
			}));
		public double Percent
		{
			get { return (double)this.GetValue(PercentProperty); }
			set { this.SetValue(PercentProperty, value); }
		}

		/// <summary>
		/// A Value change recomputes Percent. It always refreshes the tooltip text, even when the
		/// guard skips conversion, so the tooltip follows drags and typed entry alike.
		/// </summary>
		public static readonly DependencyProperty ValueProperty =
			DependencyProperty.Register("Value", typeof(double), typeof(KnobControl), new FrameworkPropertyMetadata((double)0, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				KnobControl control = d as KnobControl;
				control.ConvertPercent();
				control.SetToolTip();
			}));
		public double Value
		{
			get { return (double)this.GetValue(ValueProperty); }
			set { this.SetValue(ValueProperty, value); }
		}

		public static readonly DependencyProperty DefaultValueProperty =
			DependencyProperty.Register("DefaultValue", typeof(double), typeof(KnobControl), new FrameworkPropertyMetadata((double)0));
		public double DefaultValue
		{
			get { return (double)this.GetValue(DefaultValueProperty); }
			set { this.SetValue(DefaultValueProperty, value); }
		}

		/// <summary>
		/// Holds Value as it was when a drag, wheel burst or text entry began. It is compared at
		/// the end to decide whether to raise Edited.
		/// </summary>
		public static readonly DependencyProperty OldValueProperty =
			DependencyProperty.Register("OldValue", typeof(double), typeof(KnobControl), new FrameworkPropertyMetadata((double)0));
		public double OldValue
		{
			get { return (double)this.GetValue(OldValueProperty); }
			set { this.SetValue(OldValueProperty, value); }
		}

		/// <summary>
		/// Changing the range re-derives Percent from the current Value, so Value stays fixed and
		/// the knob position moves.
		/// </summary>
		public static readonly DependencyProperty MinimumProperty =
			DependencyProperty.Register("Minimum", typeof(double), typeof(KnobControl), new FrameworkPropertyMetadata((double)0, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				KnobControl control = d as KnobControl;
				control.ConvertPercent();
			}));
		public double Minimum
		{
			get { return (double)this.GetValue(MinimumProperty); }
			set { this.SetValue(MinimumProperty, value); }
		}

		public static readonly DependencyProperty MaximumProperty =
			DependencyProperty.Register("Maximum", typeof(double), typeof(KnobControl), new FrameworkPropertyMetadata((double)1, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				KnobControl control = d as KnobControl;
				control.ConvertPercent();
			}));
		public double Maximum
		{
			get { return (double)this.GetValue(MaximumProperty); }
			set { this.SetValue(MaximumProperty, value); }
		}

		public static readonly DependencyProperty IsVolumeProperty =
			DependencyProperty.Register("IsVolume", typeof(bool), typeof(KnobControl), new FrameworkPropertyMetadata((bool)false, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				KnobControl control = d as KnobControl;
				control.ConvertPercent();
			}));
		public bool IsVolume
		{
			get { return (bool)this.GetValue(IsVolumeProperty); }
			set { this.SetValue(IsVolumeProperty, value); }
		}

		public static readonly DependencyProperty IsActiveProperty =
			DependencyProperty.Register("IsActive", typeof(bool), typeof(KnobControl), new FrameworkPropertyMetadata((bool)false));
		public bool IsActive
		{
			get { return (bool)this.GetValue(IsActiveProperty); }
			set { this.SetValue(IsActiveProperty, value); }
		}

		/// <summary>
		/// Size 1 selects Knob1, Size 2 selects Knob2, and any other value selects Knob3. The
		/// callback fires only on a change, so until Size is set away from its default 0 the knob
		/// body stays null, which is why the handlers check for null.
		/// </summary>
		public static readonly DependencyProperty SizeProperty =
			DependencyProperty.Register("Size", typeof(int), typeof(KnobControl), new FrameworkPropertyMetadata((int)0, delegate(DependencyObject d, DependencyPropertyChangedEventArgs e)
			{
				KnobControl control = d as KnobControl;
				control.KnobInitialize();
			}));
		public int Size
		{
			get { return (int)this.GetValue(SizeProperty); }
			set { this.SetValue(SizeProperty, value); }
		}

		#endregion

		/// <summary>
		/// On the volume scale, Percent 0.75 is Value 0. From 0.75 to 1 the scale runs linearly
		/// from 0 to Maximum, and from 0.5 to 0.75 it runs linearly from -Maximum to 0. Below 0.5
		/// it is logarithmic, running from -100 at Percent 0 toward -10.
		/// </summary>
		private const double VolumePlusPercent = 25 / 100d;
		private const double VolumeZeroPercent = 75 / 100d;
		private const double VolumeNonLinearPercent = 50 / 100d;

		private Canvas knobBody;
		private ToolTip controlToolTip = new ToolTip();
		private ToolTip valueToolTip = new ToolTip();
		private Popup popup = new Popup();
		private TextBox textBox = new TextBox();
		private bool isDragging;
		private double dragBeginX;
		private double dragBeginY;
		private double dragBeginPercent;
		private bool isShiftDrag;
		/// <summary>
		/// Set while one conversion writes the other property, so the callback that write triggers
		/// does not convert back.
		/// </summary>
		private bool isConvertValue;
		private DispatcherTimer wheelDispatcherTimer;

		public KnobControl()
		{
			InitializeComponent();
			// The knob body is added under baseContainer, so its relative bindings resolve against
			// this control's properties.
			baseContainer.DataContext = this;
		}

		private void KnobInitialize()
		{
			// The guard builds the knob body, popup and tooltips only once, even if Size changes
			// again later.
			if (this.knobBody == null)
			{
				if (this.Size == 1)
				{
					var knobBody = new CytaVan.KnobControl.Knob1.KnobBody();
					knobBody.SetValue(Canvas.WidthProperty, 21.0);
					knobBody.SetValue(Canvas.HeightProperty, 21.0);
					// The binding paths have no source, so they use the DataContext inherited from
					// baseContainer.
					var percentBinding = new System.Windows.Data.Binding("Percent") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob1.KnobBody.PercentProperty, percentBinding);
					var isActiveBinding = new System.Windows.Data.Binding("IsActive") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob1.KnobBody.IsActiveProperty, isActiveBinding);
					var isVolumeBinding = new System.Windows.Data.Binding("IsVolume") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob1.KnobBody.IsVolumeProperty, isVolumeBinding);
					this.baseContainer.Children.Add(knobBody);
					this.knobBody = knobBody;

					// These offsets place the value tooltip and the text entry popup above the
					// knob for this size.
					this.valueToolTip.VerticalOffset = -25;
					this.popup.HorizontalOffset = -12;
					this.popup.VerticalOffset = -43;
				}
				else if (this.Size == 2)
				{
					var knobBody = new CytaVan.KnobControl.Knob2.KnobBody();
					knobBody.SetValue(Canvas.WidthProperty, 39.0);
					knobBody.SetValue(Canvas.HeightProperty, 39.0);
					var percentBinding = new System.Windows.Data.Binding("Percent") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob2.KnobBody.PercentProperty, percentBinding);
					var isActiveBinding = new System.Windows.Data.Binding("IsActive") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob2.KnobBody.IsActiveProperty, isActiveBinding);
					this.baseContainer.Children.Add(knobBody);
					this.knobBody = knobBody;

					this.valueToolTip.VerticalOffset = -33;
					this.popup.HorizontalOffset = -3;
					this.popup.VerticalOffset = -61;
				}
				else
				{
					var knobBody = new CytaVan.KnobControl.Knob3.KnobBody();
					knobBody.SetValue(Canvas.WidthProperty, 45.0);
					knobBody.SetValue(Canvas.HeightProperty, 45.0);
					var percentBinding = new System.Windows.Data.Binding("Percent") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob3.KnobBody.PercentProperty, percentBinding);
					var isActiveBinding = new System.Windows.Data.Binding("IsActive") { Mode = System.Windows.Data.BindingMode.OneWay };
					knobBody.SetBinding(CytaVan.KnobControl.Knob3.KnobBody.IsActiveProperty, isActiveBinding);
					this.baseContainer.Children.Add(knobBody);
					this.knobBody = knobBody;

					this.valueToolTip.VerticalOffset = -36;
					this.popup.HorizontalOffset = 0;
					this.popup.VerticalOffset = -66;
				}

				this.popup.PlacementTarget = this.knobBody;
				this.textBox.Width = 45;
				this.textBox.Height = 21;
				this.textBox.FontSize = 10;
				this.textBox.FontWeight = FontWeights.Bold;
				this.textBox.TextAlignment = TextAlignment.Center;
				this.popup.Child = this.textBox;

				// The descriptive tooltip covers the whole container and stays visible for up to
				// 10 seconds.
				ToolTipService.SetToolTip(this.baseContainer, this.controlToolTip);
				ToolTipService.SetShowDuration(this.baseContainer, 10000);
				
				this.valueToolTip.PlacementTarget = this.knobBody;
				this.valueToolTip.HorizontalOffset = 2;
				this.valueToolTip.Placement = PlacementMode.Center;

				// The timer's Interval is set on each wheel notch, before every Start.
				wheelDispatcherTimer = new DispatcherTimer(DispatcherPriority.Input);
				this.wheelDispatcherTimer.Tick += this.wheelDispatcherTimer_Tick;
			}
		}

		private void ConvertValue()
		{
			if (!this.isConvertValue)
			{
				this.isConvertValue = true;

				if (this.IsVolume)
				{
					if (this.Percent == VolumeZeroPercent)
					{
						this.Value = 0;
					}
					else if (this.Percent >= VolumeNonLinearPercent)
					{
						// Example with Maximum 6: Percent 1 gives 6 and Percent 0.5 gives -6.
						this.Value = this.Maximum * (this.Percent - VolumeZeroPercent) / VolumePlusPercent;
					}
					else
					{
						// Example: Percent 0.25 gives an exponent of 0.5, and 10^0.5 times 10 is
						// about 31.62, so Value is about -31.62. Percent 0 gives -100.
						var value = 1 - (this.Percent / VolumeNonLinearPercent);
						value = Math.Pow(10, value) * 10;
						this.Value = -value;
					}
				}
				else
				{
					// Linear example: with Minimum -1, Maximum 1 and Percent 0.5, Value is 0.
					this.Value = (this.Percent * (this.Maximum - this.Minimum)) + this.Minimum;
				}

				// The flag is cleared afterwards so a later, independent change converts again.
				this.isConvertValue = false;
			}
		}

		private void ConvertPercent()
		{
			if (!this.isConvertValue)
			{
				this.isConvertValue = true;

				if (this.IsVolume)
				{
					if (this.Value == 0)
					{
						this.Percent = VolumeZeroPercent;
					}
					else if (this.Value > -this.Maximum)
					{
						// This inverts the linear volume band. With Maximum 6, Value -3 gives 0.75
						// - 0.125 = 0.625.
						this.Percent = VolumeZeroPercent + (this.Value / this.Maximum * VolumePlusPercent);
					}
					else
					{
						// This inverts the logarithmic band. Value -31.62 has a log of 1.5, giving
						// Percent 0.25, and Value -100 gives 0. Value exactly -Maximum also lands
						// here.
						double value = -this.Value;
						value = Math.Log(value, 10);
						this.Percent = 1 - (value * VolumeNonLinearPercent);
					}
				}
				else
				{
					// Requires Maximum to differ from Minimum. With equal bounds the double
					// division yields NaN or infinity rather than throwing.
					this.Percent = (this.Value - this.Minimum) / (this.Maximum - this.Minimum);
				}

				this.isConvertValue = false;
			}
		}

		private void SetToolTip()
		{
			string valueToolTip;
			var intValue = 0;

			if (this.IsVolume)
			{
				// For volume, any Value at or below Minimum shows minus infinity. Other values
				// show two decimals with a dB suffix, and positive values get an explicit plus.
				if (this.Value <= this.Minimum)
				{
					valueToolTip = "-∞";
				}
				else if (this.Value == 0)
				{
					valueToolTip = "+0 dB";
				}
				else if (this.Value < 0)
				{
					valueToolTip = this.Value.ToString("0.00 dB");
				}
				else
				{
					valueToolTip = this.Value.ToString("+0.00 dB");
				}

				this.valueToolTip.Content = valueToolTip;
				this.controlToolTip.Content = Properties.Resources.ToolTipVolume + " " + valueToolTip;
			}
			else
			{
				if (this.Value == 0)
				{
					valueToolTip = Properties.Resources.ToolTipCenter;
				}
				else
				{
					// Pan is shown as rounded hundredths: -0.354 shows "-35" and 0.2 shows "+20".
					// A Value of exactly 0 shows the centre text resource instead.
					intValue = (int)Math.Round(this.Value * 100);

					if (this.Value < 0)
					{
						valueToolTip = intValue.ToString();
					}
					else
					{
						valueToolTip = "+" + intValue.ToString();
					}
				}

				this.valueToolTip.Content = valueToolTip;
				this.controlToolTip.Content = Properties.Resources.ToolTipPan + " " + valueToolTip;
			}
		}

		private void controlLoaded(object sender, RoutedEventArgs e)
		{
			// The design-mode check reads the default of the IsInDesignMode metadata, so the
			// window lookup is skipped inside a designer.
			if (!(bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
			{
				var compositionTarget = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget;
				var matrix = compositionTarget.TransformToDevice;
				// When the main window's device transform has unit scale, nearest neighbour
				// scaling keeps the bitmaps from being smoothed. At other scales the default
				// scaling stays.
				if (matrix.M11 == 1 && matrix.M22 == 1)
				{
					RenderOptions.SetBitmapScalingMode(this.baseContainer, BitmapScalingMode.NearestNeighbor);
				}
			}

			this.SetToolTip();
		}

		private void knobBody_PreviewMouseMove(object sender, MouseEventArgs e)
		{
			try
			{
				if (this.isDragging && (this.knobBody != null))
				{
					var point = e.GetPosition(this.knobBody);
					// Moving right and moving up both increase the value. For example, 50 px right
					// and 30 px up gives 80 px. At 200 px per full range that adds 0.4 to the
					// starting Percent, and with Shift, at 2000 px, it adds 0.04.
					var moveX = point.X - this.dragBeginX;
					var moveY = this.dragBeginY - point.Y;
					var moveValue = moveX + moveY;

					var magnification = this.isShiftDrag ? (double)2000 : 200;

					// Pressing or releasing Shift mid-drag rebases the start point and starting
					// Percent to the current position, so later movement is measured at the new
					// rate from there.
					if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && !this.isShiftDrag)
					{
						this.dragBeginX = point.X;
						this.dragBeginY = point.Y;
						this.dragBeginPercent = this.Percent;
						this.isShiftDrag = true;
					}
					else if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && this.isShiftDrag)
					{
						this.dragBeginX = point.X;
						this.dragBeginY = point.Y;
						this.dragBeginPercent = this.Percent;
						this.isShiftDrag = false;
					}

					// The result is clamped to the range 0 to 1.
					this.Percent = Math.Min(1f, Math.Max(0, this.dragBeginPercent + (moveValue / magnification)));
				}
			}
			catch (Exception ex)
			{
				Trace.WriteLine(ex);
			}
		}

		private void knobBody_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			if (this.knobBody != null)
			{
				// Clicking the knob while the text popup is open commits the typed text and starts
				// no drag.
				if (this.popup.IsOpen && e.Source != this.textBox)
				{
					this.textBoxEnd(true);
					return;
				}

				this.OldValue = this.Value;

				// Ctrl-click resets to DefaultValue. The drag baseline is then taken from the
				// resulting Percent, so a continued drag starts from the default.
				if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
				{
					this.Value = this.DefaultValue;
					var point = e.GetPosition(this.knobBody);
					this.dragBeginX = point.X;
					this.dragBeginY = point.Y;
					this.dragBeginPercent = this.Percent;
					e.Handled = true;
				}
				else
				{
					var point = e.GetPosition(this.knobBody);
					this.dragBeginX = point.X;
					this.dragBeginY = point.Y;
					this.dragBeginPercent = this.Percent;
				}

				this.isDragging = true;
				// Capturing the mouse keeps move and release events arriving even after the
				// pointer leaves the knob.
				Mouse.Capture(this.knobBody);
				this.valueToolTip.IsOpen = true;
			}
		}

		private void knobBody_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			this.DragEnd();
		}

		/// <summary>
		/// A right-button press also ends any drag in progress.
		/// </summary>
		private void baseContainer_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
		{
			this.DragEnd();
		}

		private void DragEnd()
		{
			if (this.isDragging)
			{
				this.isDragging = false;
				Mouse.Capture(null);
				this.valueToolTip.IsOpen = false;

				// Edited is raised only when the drag actually changed Value.
				if (this.Value != this.OldValue)
				{
					Edited(this, null);
				}
			}
		}

		private void knobBody_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
		{
			// The first notch of a burst snapshots OldValue. Later notches within 500 ms stop and
			// restart the timer, so a whole burst raises at most one Edited.
			if (!this.wheelDispatcherTimer.IsEnabled)
			{
				this.OldValue = this.Value;
			}
			else
			{
				this.wheelDispatcherTimer.Stop();
			}

			// Each notch moves Percent by 0.01, clamped to the range 0 to 1. In the upper volume
			// band with Maximum 6, that is 6 * 0.01 / 0.25 = 0.24 per notch.
			if (e.Delta > 0)
			{
				this.Percent = Math.Min(1, this.Percent += 0.01);
			}
			else
			{
				this.Percent = Math.Max(0, this.Percent -= 0.01);
			}

			this.controlToolTip.IsOpen = false;
			this.valueToolTip.IsOpen = true;

			this.wheelDispatcherTimer.Tag = true;
			this.wheelDispatcherTimer.Interval = TimeSpan.FromMilliseconds(500);
			this.wheelDispatcherTimer.Start();

			e.Handled = true;
		}

		/// <summary>
		/// Runs 500 ms after the last notch. It hides the value tooltip and raises Edited if the
		/// burst changed Value.
		/// </summary>
		private void wheelDispatcherTimer_Tick(object sender, EventArgs args)
		{
			this.wheelDispatcherTimer.Stop();
			this.valueToolTip.IsOpen = false;

			if ((bool)this.wheelDispatcherTimer.Tag)
			{
				if (this.Value != this.OldValue)
				{
					Edited(this, null);
				}
			}
		}

		private void knobBody_MouseEnter(object sender, MouseEventArgs e)
		{
			if (this.knobBody != null)
			{
				this.IsActive = true;
				// The cursor hints the drag direction: vertical for volume, horizontal for pan.
				this.knobBody.Cursor = this.IsVolume ? Cursors.SizeNS : Cursors.SizeWE;
			}
		}

		private void knobBody_MouseLeave(object sender, MouseEventArgs e)
		{
			if (this.knobBody != null)
			{
				this.IsActive = false;
				this.knobBody.Cursor = null;
			}
		}

		private void doubleClick(object sender, MouseButtonEventArgs e)
		{
			if (this.knobBody != null)
			{
				// Drag state is cleared directly instead of through DragEnd, so no Edited is
				// raised here. OldValue from the preceding mouse down stays the baseline for
				// textBoxEnd.
				this.isDragging = false;
				Mouse.Capture(null);
				this.valueToolTip.IsOpen = false;

				if (this.IsVolume)
				{
					// For volume at or below Minimum the box starts empty. Pan is shown in whole
					// hundredths, matching the tooltip.
					this.textBox.Text = this.Value <= this.Minimum ? null : this.Value.ToString("F2");
				}
				else
				{
					this.textBox.Text = ((int)Math.Round(this.Value * 100)).ToString();
				}

				this.popup.IsOpen = true;
				this.textBox.SelectAll();
				// Removing the handlers before adding them ensures repeated double-clicks leave
				// exactly one subscription each.
				this.textBox.PreviewKeyDown -= this.textBox_KeyDown;
				this.textBox.LostKeyboardFocus -= this.textBox_LostKeyboardFocus;
				this.textBox.PreviewKeyDown += this.textBox_KeyDown;
				this.textBox.LostKeyboardFocus += this.textBox_LostKeyboardFocus;
				// The popup content is laid out before keyboard focus moves into the text box.
				this.textBox.UpdateLayout();
				Keyboard.Focus(this.textBox);
				e.Handled = true;
			}
		}

		private void textBoxEnd(bool enter)
		{
			if (this.knobBody != null)
			{
				try
				{
					if (enter)
					{
						// Parsing uses the current culture. Non-numeric text throws and is caught
						// below, which leaves Value unchanged and still closes the popup.
						double value = double.Parse(this.textBox.Text);

						if (!this.IsVolume)
						{
							// Pan is typed in hundredths, so "35" becomes 0.35.
							value /= 100;
						}

						// Typed input is clamped to the range Minimum to Maximum.
						this.Value = Math.Min(this.Maximum, Math.Max(this.Minimum, value));

						if (this.Value != this.OldValue)
						{
							Edited(this, null);
						}
					}
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex);
				}

				// The popup is closed both on commit and on cancel.
				this.popup.IsOpen = false;
			}
		}

		private void textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Return || e.Key == Key.Enter)
			{
				this.textBoxEnd(true);
			}
			else if (e.Key == Key.Escape)
			{
				// Escape closes the popup without applying the text.
				this.textBoxEnd(false);
			}
		}

		private void textBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// After Enter has already closed the popup, the resulting focus loss finds it closed
			// and does not commit a second time.
			if (this.popup.IsOpen)
			{
				this.textBoxEnd(true);
			}
		}
	}
}
