/*
 * Adorners that draw a child visual over an adorned element and shift it to a point given in
 * another element's coordinates, plus two small data types for the timeline. MobileAdorner holds
 * the location and passes size and opacity through to a Child that its subclasses set:
 * ImagedMobileAdorner uses a loaded image, and LocatorGhost uses semi-transparent snapshots of one
 * or more elements. Changing location or size asks the owning AdornerLayer to update, which makes
 * WPF query GetDesiredTransform again and move the child. ScaleChangedEventArgs carries an old and
 * new scale with their ratio, and ReceivedWalkerCommandParameter bundles the values of one
 * command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Image = System.Windows.Controls.Image;

namespace CytaVan.Editor.UIs.Fragments.Timeline
{
	/// <summary>
	/// 移動可能なアドーナーを提供します。
	/// </summary>
	public class MobileAdorner : Adorner
	{
		/// <summary>
		/// Element whose coordinate space location is expressed in; the constructor falls back to
		/// the adorned element when null is passed.
		/// </summary>
		readonly FrameworkElement frameOfReference;
		/// <summary>
		/// Kept in frameOfReference coordinates and converted only in GetDesiredTransform, so each
		/// update uses the elements' current relative placement.
		/// </summary>
		Point location;

		public double LocationX
		{
			get { return location.X; }
			set
			{
				// Skipping equal values avoids needless layer updates; Relocate, by contrast,
				// always redraws.
				if (location.X != value)
				{
					location.X = value;
					Redraw();
				}
			}
		}

		public double LocationY
		{
			get { return location.Y; }
			set
			{
				if (location.Y != value)
				{
					location.Y = value;
					Redraw();
				}
			}
		}

		/// <summary>
		/// Width, Height, Opacity and OpacityMask hide the adorner's inherited properties of the
		/// same names and read or write the child's instead.
		/// </summary>
		public double Width
		{
			get { return Child.Width; }
			set
			{
				if (Child.Width != value)
				{
					Child.Width = value;
					Redraw();
				}
			}
		}

		public double Height
		{
			get { return Child.Height; }
			set
			{
				if (Child.Height != value)
				{
					Child.Height = value;
					Redraw();
				}
			}
		}

		public double Opacity
		{
			get { return Child.Opacity; }
			// Not followed by Redraw: these change only how the child renders, not its position or
			// size.
			set { Child.Opacity = value; }
		}

		public Brush OpacityMask
		{
			get { return Child.OpacityMask; }
			set { Child.OpacityMask = value; }
		}

		protected override Int32 VisualChildrenCount
		{
			// Exactly one visual child, the Child, which GetVisualChild returns for any index.
			get { return 1; }
		}

		protected FrameworkElement Child { get; set; }

		/// <summary>
		/// オブジェクトを初期化します。
		/// </summary>
		/// <param name="adornedElement">アドーナーを適用する UI 要素です。</param>
		/// <param name="frameOfReference">LocationX, LocationY の親要素です。</param>
		public MobileAdorner(FrameworkElement adornedElement, FrameworkElement frameOfReference)
			: base(adornedElement)
		{
			this.SnapsToDevicePixels = true;
			this.frameOfReference = frameOfReference ?? adornedElement;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			// Measuring with infinite space lets the child report its natural or explicitly set
			// size whatever constraint the layer offers.
			Child.Measure(new Size(Double.PositiveInfinity, Double.PositiveInfinity));
			return Child.DesiredSize;
		}

		protected override Size ArrangeOverride(Size finalSize)
		{
			// The child fills the arranged area at the adorner's origin; its position comes from
			// the transform, not from arrangement.
			Child.Arrange(new Rect(finalSize));
			return finalSize;
		}

		protected override Visual GetVisualChild(Int32 index)
		{
			return Child;
		}

		public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
		{
			var result = new GeneralTransformGroup();
			// The base transform, if any, comes first so the translation below is applied on top
			// of it.
			if (transform != null) { result.Children.Add(base.GetDesiredTransform(transform)); }
			// Example: location (30, 10) in a frame where the adorned element's origin sits at
			// (100, 0) becomes (-70, 10), placing the child left of the element.
			var point = frameOfReference.TranslatePoint(location, AdornedElement);
			result.Children.Add(new TranslateTransform(point.X, point.Y));

			return result;
		}

		/// <summary>
		/// 演出相対座標系から位置を指定します。
		/// </summary>
		public void Relocate(Point point)
		{
			// Sets both coordinates with a single update.
			location = point;
			Redraw();
		}

		/// <summary>
		/// 演出相対座標系から位置を指定します。
		/// </summary>
		public void Relocate(Double locationX, Double locationY)
		{
			Relocate(new Point(locationX, locationY));
		}

		/// <summary>
		/// 大きさを指定します。
		/// </summary>
		public void Resize(Double width, Double height)
		{
			Child.Width = width;
			Child.Height = height;
			Redraw();
		}

		public void Resize(Size size)
		{
			Resize(size.Width, size.Height);
		}

		/// <summary>
		/// 元の要素とピッタリ重なるように大きさを指定します。
		/// </summary>
		public void Resize()
		{
			// Uses the adorned element's laid-out size, which is zero before layout; each setter
			// below updates separately when its value changes.
			var e = AdornedElement as FrameworkElement;
			Width = e.ActualWidth;
			Height = e.ActualHeight;
		}

		void Redraw()
		{
			// Until the adorner is added to a layer, Parent is not an AdornerLayer and this does
			// nothing; the stored values still apply once it is added.
			var parent = Parent as AdornerLayer;
			if (parent != null) { parent.Update(AdornedElement); }
		}
	}

	/// <summary>
	/// 画像が指定されているアドーナーを提供します。
	/// </summary>
	public class ImagedMobileAdorner : MobileAdorner
	{
		/// <summary>
		/// オブジェクトを初期化します。
		/// </summary>
		/// <param name="adornedElement">アドーナーを適用する UI 要素です。</param>
		/// <param name="frameOfReference">LocationX, LocationY の親要素です。</param>
		/// <param name="imagePath">アドーナーの画像が格納されたパスです。</param>
		public ImagedMobileAdorner(FrameworkElement adornedElement, FrameworkElement frameOfReference, Uri imagePath)
			: base(adornedElement, frameOfReference)
		{
			if (imagePath == null) { throw new ArgumentNullException("imagePath"); }
			var bi = new BitmapImage();
			bi.BeginInit();
			// OnLoad reads the whole image during EndInit so the source is not kept open
			// afterwards; Freeze then makes the bitmap immutable.
			bi.CacheOption = BitmapCacheOption.OnLoad;
			bi.UriSource = imagePath;
			bi.EndInit();
			bi.Freeze();
			// The image's size in device-independent units becomes the adorner's initial size.
			Child = new Image {Source = bi, Width = bi.Width, Height = bi.Height};
		}
	}

	/// <summary>
	/// ドラッグ中に表示する、ロケータの「残像」の役割を果たすアドーナーを提供します。
	/// </summary>
	public sealed class LocatorGhost : MobileAdorner
	{
		/// <summary>
		/// オブジェクトを初期化します。
		/// </summary>
		/// <param name="adornedElement">アドーナーを適用する UI 要素です。</param>
		/// <param name="frameOfReference">LocationX, LocationY の親要素です。</param>
		public LocatorGhost(FrameworkElement adornedElement, FrameworkElement frameOfReference)
			: base(adornedElement, frameOfReference)
		{
			// ActualWidth and ActualHeight are meaningful only after layout, so an unloaded
			// element defers sizing to its Loaded event.
			if (adornedElement.IsLoaded)
			{
				// A VisualBrush paints a live copy of the element, shown at 0.6 opacity as the
				// ghost.
				Child = new System.Windows.Shapes.Rectangle
				{
					Width = adornedElement.ActualWidth,
					Height = adornedElement.ActualHeight,
					Fill = new VisualBrush(adornedElement),
					Opacity = 0.6,
				};
			}
			else
			{
				var r = new System.Windows.Shapes.Rectangle();
				Child = r;
				// Declared null first so the lambda can refer to itself and unsubscribe after its
				// single run.
				RoutedEventHandler loaded = null;
				loaded = (_, __) =>
				{
					r.Width = adornedElement.ActualWidth;
					r.Height = adornedElement.ActualHeight;
					r.Fill = new VisualBrush(adornedElement);
					r.Opacity = 0.6;
					adornedElement.Loaded -= loaded;
				};
				adornedElement.Loaded += loaded;
			}
		}

		/// <summary>
		/// オブジェクトを初期化します。
		/// </summary>
		/// <param name="adornedElement">アドーナーを適用する先頭の UI 要素です。</param>
		/// <param name="frameOfReference">LocationX, LocationY の親要素です。</param>
		/// <param name="followingElements">アドーナーを適用する、<paramref name="adornedElement"/> に続く UI 要素群です。</param>
		public LocatorGhost(FrameworkElement adornedElement, FrameworkElement frameOfReference, IEnumerable<FrameworkElement> followingElements)
			: base(adornedElement, frameOfReference)
		{
			// Each element's origin in the adorned element's coordinates, of which only X is used;
			// an empty sequence makes Last() below throw. These offsets and wholeWidth are
			// computed here and reused by the deferred branch.
			var relativeLocations = followingElements.Select(item => item.TranslatePoint(default(Point), adornedElement)).ToArray();
			// Span from the first origin to the right edge of the last element. Example: origins
			// at X 10, 50 and 100 with a last width of 30 give 100 - 10 + 30 = 120.
			var wholeWidth = relativeLocations.Last().X - relativeLocations.First().X + followingElements.Last().ActualWidth;

			if (adornedElement.IsLoaded)
			{
				var c = new System.Windows.Controls.Canvas { Width = wholeWidth, Height = followingElements.First().ActualHeight, ClipToBounds = true };
				foreach (var item in followingElements.Zip((IEnumerable<Point>)relativeLocations, (a, b) => new { element = a, location = b.X }))
				{
					var r = new System.Windows.Shapes.Rectangle { Width = item.element.ActualWidth, Height = item.element.ActualHeight, Fill = new VisualBrush(item.element), Opacity = 0.6 };
					c.Children.Add(r);
					// Shifts each rectangle so the first lands at 0; with the example, at 0, 40
					// and 90. Top stays unset, so all sit at the top, and ClipToBounds cuts
					// anything beyond the canvas.
					System.Windows.Controls.Canvas.SetLeft(r, item.location - relativeLocations.First().X);
				}
				Child = c;
			}
			else
			{
				var c = new System.Windows.Controls.Canvas { ClipToBounds = true };
				Child = c;
				RoutedEventHandler loaded = null;
				loaded = (_, __) =>
				{
					foreach (var item in followingElements.Zip((IEnumerable<Point>)relativeLocations, (p, s) => new { element = p, location = s.X }))
					{
						var r = new System.Windows.Shapes.Rectangle { Width = item.element.ActualWidth, Height = item.element.ActualHeight, Fill = new VisualBrush(item.element), Opacity = 0.6 };
						c.Children.Add(r);
						System.Windows.Controls.Canvas.SetLeft(r, item.location - relativeLocations.First().X);
					}
					// wholeWidth was fixed at construction, while the height and each rectangle's
					// size are read when Loaded fires.
					c.Width = wholeWidth;
					c.Height = followingElements.First().ActualHeight;
					adornedElement.Loaded -= loaded;
				};
				adornedElement.Loaded += loaded;
			}
		}
	}

	/// <summary>
	/// 拡大率変更イベントに関するデータを提供します。
	/// </summary>
	public sealed class ScaleChangedEventArgs : EventArgs
	{
		/// <summary>
		/// 変更前の拡大率を取得します。
		/// </summary>
		public double OldValue { get; private set; }

		/// <summary>
		/// 変更後の拡大率を取得します。
		/// </summary>
		public double NewValue { get; private set; }

		/// <summary>
		/// 変更前の拡大率を分母として、OldValue と NewValue の比を取得します。
		/// </summary>
		public double Variation { get; private set; }

		/// <summary>
		/// オブジェクトを初期化します。
		/// </summary>
		/// <param name="oldValue">変更前の拡大率です。</param>
		/// <param name="newValue">変更後の拡大率です。</param>
		public ScaleChangedEventArgs(double oldValue, double newValue)
		{
			this.OldValue = oldValue;
			this.NewValue = newValue;
			// Example: 2 to 3 gives 1.5; an old value of 0 yields infinity, or NaN when the new
			// value is also 0, under double division.
			this.Variation = newValue / oldValue;
		}
	}

	/// <summary>
	/// 受け取ったウォーカーに対するコマンドのパラメタを提供します。
	/// </summary>
	public sealed class ReceivedWalkerCommandParameter
	{
		/// <summary>
		/// 対象のレーンを取得します。
		/// </summary>
		public object LaneData { get; private set; }

		/// <summary>
		/// ウォーカー群を取得します。
		/// </summary>
		public IEnumerable<object> WalkerData { get; private set; }

		/// <summary>
		/// 基準となるウォーカーのインデックスを取得します。
		/// </summary>
		public int BaseWalkerIndex { get; private set; }

		/// <summary>
		/// 位置を取得します。
		/// </summary>
		public double Location { get; private set; }

		/// <summary>
		/// オブジェクトを初期化します。
		/// </summary>
		/// <param name="laneData">対象のレーンです。</param>
		/// <param name="walkerData">ウォーカー群です。</param>
		/// <param name="baseWalkerIndex">基準となるウォーカーのインデックスです。</param>
		/// <param name="location">位置です。</param>
		public ReceivedWalkerCommandParameter(object laneData, IEnumerable<object> walkerData, int baseWalkerIndex, double location)
		{
			// Stores the arguments as given; WalkerData refers to the same sequence object that
			// was passed in.
			this.LaneData = laneData;
			this.WalkerData = walkerData;
			this.BaseWalkerIndex = baseWalkerIndex;
			this.Location = location;
		}
	}
}
