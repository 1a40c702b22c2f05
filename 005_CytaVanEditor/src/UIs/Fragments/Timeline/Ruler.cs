using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
	/// <summary>
	/// The timeline's ruler: ticks and labels in seconds (TimeBase.Time) or in the song's bars (TimeBase.Bars,
	/// from Meter), LengthPerSecond × ScaleFactor pixels a second. A click gives the seconds
	/// under the pointer to ClickCommand, a double click to DoubleClickCommand.
	/// </summary>
	public sealed class Ruler : FrameworkElement
	{
		public static readonly DependencyProperty ScaleFactorProperty
			= DependencyProperty.Register("ScaleFactor", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(1D, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty LengthPerSecondProperty
			= DependencyProperty.Register("LengthPerSecond", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(80D, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty TimeBaseProperty
			= DependencyProperty.Register("TimeBase", typeof(TimeBase), typeof(Ruler), new FrameworkPropertyMetadata(TimeBase.Time, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty MeterProperty
			= DependencyProperty.Register("Meter", typeof(SongMeter), typeof(Ruler), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty HorizontalOffsetProperty
			= DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(Ruler), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty ForegroundProperty
			= DependencyProperty.Register("Foreground", typeof(Brush), typeof(Ruler), new FrameworkPropertyMetadata(Brushes.Gray, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty ClickCommandProperty
			= DependencyProperty.Register("ClickCommand", typeof(ICommand), typeof(Ruler), new PropertyMetadata(null));
		public static readonly DependencyProperty DoubleClickCommandProperty
			= DependencyProperty.Register("DoubleClickCommand", typeof(ICommand), typeof(Ruler), new PropertyMetadata(null));

		public double ScaleFactor
		{
			get { return (double)GetValue(ScaleFactorProperty); }
			set { SetValue(ScaleFactorProperty, value); }
		}
		public double LengthPerSecond
		{
			get { return (double)GetValue(LengthPerSecondProperty); }
			set { SetValue(LengthPerSecondProperty, value); }
		}
		public TimeBase TimeBase
		{
			get { return (TimeBase)GetValue(TimeBaseProperty); }
			set { SetValue(TimeBaseProperty, value); }
		}
		/// <summary>The song's tempo and bars.</summary>
		public SongMeter Meter
		{
			get { return GetValue(MeterProperty) as SongMeter; }
			set { SetValue(MeterProperty, value); }
		}
		/// <summary>How far the timeline is scrolled; the ruler draws from there.</summary>
		public double HorizontalOffset
		{
			get { return (double)GetValue(HorizontalOffsetProperty); }
			set { SetValue(HorizontalOffsetProperty, value); }
		}
		public Brush Foreground
		{
			get { return (Brush)GetValue(ForegroundProperty); }
			set { SetValue(ForegroundProperty, value); }
		}
		public ICommand ClickCommand
		{
			get { return GetValue(ClickCommandProperty) as ICommand; }
			set { SetValue(ClickCommandProperty, value); }
		}
		public ICommand DoubleClickCommand
		{
			get { return GetValue(DoubleClickCommandProperty) as ICommand; }
			set { SetValue(DoubleClickCommandProperty, value); }
		}

		/// <summary>Pixels a second at the present scale.</summary>
		public double PixelsPerSecond => LengthPerSecond * ScaleFactor;

		/// <summary>
		/// Where the bar lines stand (in timeline pixels, from 0) while the ruler counts bars, up to the
		/// end of the shown range; null while it counts time.
		/// </summary>
		public IList<double> PrimaryIndicationOffsets { get; private set; }

		static Ruler()
		{
			HeightProperty.OverrideMetadata(typeof(Ruler), new FrameworkPropertyMetadata(24D));
		}

		public double SecondsAt(double x) => Math.Max(0D, (x + HorizontalOffset) / PixelsPerSecond);

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			var seconds = SecondsAt(e.GetPosition(this).X);
			if (ClickCommand != null && ClickCommand.CanExecute(seconds)) ClickCommand.Execute(seconds);
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);
			if (e.ChangedButton != MouseButton.Left || e.ClickCount != 2) return;
			var seconds = SecondsAt(e.GetPosition(this).X);
			if (DoubleClickCommand != null && DoubleClickCommand.CanExecute(seconds)) DoubleClickCommand.Execute(seconds);
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			// The whole ruler takes the clicks and its menu, not only its ticks.
			drawingContext.DrawRectangle(Brushes.Transparent, null, new Rect(RenderSize));
			var pixelsPerSecond = PixelsPerSecond;
			if (pixelsPerSecond <= 0 || ActualWidth <= 0) return;

			var pen = new Pen(Foreground, 1D);
			pen.Freeze();
			var height = ActualHeight;
			var end = HorizontalOffset + ActualWidth;

			if (TimeBase == TimeBase.Bars && Meter != null)
			{
				// A line and its number (from 0, as the toolbar counts) at each bar of the song, and a short line at
				// each beat where beats stand 4 pixels apart or more: at 120 and 4/4 a bar lasts 2 seconds.
				var beats = Meter.BeatsUntil(end / pixelsPerSecond).ToArray();
				PrimaryIndicationOffsets = beats.Where(item => item.Beat == 0).Select(item => item.Seconds * pixelsPerSecond).ToList();
				var previous = double.NegativeInfinity;
				foreach (var item in beats)
				{
					var x = item.Seconds * pixelsPerSecond - HorizontalOffset;
					if (item.Beat == 0)
					{
						drawingContext.DrawLine(pen, new Point(x, 0), new Point(x, height));
						DrawLabel(drawingContext, item.Bar.ToString(CultureInfo.InvariantCulture), x);
					}
					else if (x - previous >= 4D)
						drawingContext.DrawLine(pen, new Point(x, height * 0.66), new Point(x, height));
					previous = x;
				}
				return;
			}

			PrimaryIndicationOffsets = null;
			// A labelled tick every 1, 5, 10, 30 or 60 seconds, whichever leaves 60 pixels between labels.
			var step = new[] { 1D, 5D, 10D, 30D, 60D }.FirstOrDefault(item => item * pixelsPerSecond >= 60D);
			if (step == 0D) step = Math.Ceiling(60D / pixelsPerSecond / 60D) * 60D;
			var minor = step / 5D;
			for (var seconds = Math.Floor(HorizontalOffset / pixelsPerSecond / minor) * minor; seconds * pixelsPerSecond <= end; seconds += minor)
			{
				var x = seconds * pixelsPerSecond - HorizontalOffset;
				var isMajor = Math.Abs(Math.IEEERemainder(seconds, step)) < minor / 2D;
				drawingContext.DrawLine(pen, new Point(x, isMajor ? 0D : height * 0.66), new Point(x, height));
				if (isMajor)
					DrawLabel(drawingContext, TimeSpan.FromSeconds(Math.Round(seconds)).ToString(@"m\:ss", CultureInfo.InvariantCulture), x);
			}
		}

		private void DrawLabel(DrawingContext drawingContext, string text, double x)
		{
			var label = new FormattedText(text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 10D, Foreground, VisualTreeHelper.GetDpi(this).PixelsPerDip);
			drawingContext.DrawText(label, new Point(x + 2D, 0D));
		}
	}
}
