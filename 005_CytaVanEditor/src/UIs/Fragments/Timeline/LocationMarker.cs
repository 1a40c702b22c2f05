using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
	/// <summary>
	/// A mark on the ruler at Location (the repeat point, the dead end); LengthPerSecond × ScaleFactor
	/// pixels a second, drawn from HorizontalOffset. Dragging it moves Location (bound both ways).
	/// </summary>
	public sealed class LocationMarker : FrameworkElement
	{
		public static readonly DependencyProperty LocationProperty
			= DependencyProperty.Register("Location", typeof(TimeSpan), typeof(LocationMarker), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		public static readonly DependencyProperty ScaleFactorProperty
			= Ruler.ScaleFactorProperty.AddOwner(typeof(LocationMarker), new FrameworkPropertyMetadata(1D, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty LengthPerSecondProperty
			= Ruler.LengthPerSecondProperty.AddOwner(typeof(LocationMarker), new FrameworkPropertyMetadata(80D, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.Inherits));
		public static readonly DependencyProperty HorizontalOffsetProperty
			= Ruler.HorizontalOffsetProperty.AddOwner(typeof(LocationMarker), new FrameworkPropertyMetadata(0D, FrameworkPropertyMetadataOptions.AffectsRender));
		public static readonly DependencyProperty FillProperty
			= DependencyProperty.Register("Fill", typeof(Brush), typeof(LocationMarker), new FrameworkPropertyMetadata(Brushes.Orange, FrameworkPropertyMetadataOptions.AffectsRender));

		public TimeSpan Location
		{
			get { return (TimeSpan)GetValue(LocationProperty); }
			set { SetValue(LocationProperty, value); }
		}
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
		public double HorizontalOffset
		{
			get { return (double)GetValue(HorizontalOffsetProperty); }
			set { SetValue(HorizontalOffsetProperty, value); }
		}
		public Brush Fill
		{
			get { return (Brush)GetValue(FillProperty); }
			set { SetValue(FillProperty, value); }
		}

		private const double halfWidth = 5D;
		private bool isDragging;

		private double MarkX => Location.TotalSeconds * LengthPerSecond * ScaleFactor - HorizontalOffset;

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			var x = MarkX;
			var mark = new StreamGeometry();
			using (var context = mark.Open())
			{
				context.BeginFigure(new Point(x - halfWidth, 0D), true, true);
				context.LineTo(new Point(x + halfWidth, 0D), true, false);
				context.LineTo(new Point(x, halfWidth * 2D), true, false);
			}
			mark.Freeze();
			drawingContext.DrawGeometry(Fill, null, mark);
		}

		// Only the mark itself takes the mouse; the rest of the ruler stays clickable.
		protected override HitTestResult HitTestCore(PointHitTestParameters hitTestParameters)
		{
			var point = hitTestParameters.HitPoint;
			return Math.Abs(point.X - MarkX) <= halfWidth && point.Y >= 0D && point.Y <= halfWidth * 2D ? new PointHitTestResult(this, point) : null;
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonDown(e);
			isDragging = CaptureMouse();
			e.Handled = true;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (!isDragging) return;
			var pixelsPerSecond = LengthPerSecond * ScaleFactor;
			if (pixelsPerSecond > 0D)
				Location = TimeSpan.FromSeconds(Math.Max(0D, (e.GetPosition(this).X + HorizontalOffset) / pixelsPerSecond));
		}

		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
		{
			base.OnMouseLeftButtonUp(e);
			if (!isDragging) return;
			isDragging = false;
			ReleaseMouseCapture();
			e.Handled = true;
		}
	}
}
