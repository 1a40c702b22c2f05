/*
 * Draws the ruler from the Score and a horizontal offset that the panel keeps itself, and carries
 * mark and marker drags from start to commit. DragStart records the begin point in content
 * coordinates and the first clock. OnMouseMove snaps the pointer and writes NewClock or NewMeasure
 * onto the selected score elements. While IsDragging holds, OnRender draws those preview clocks
 * and stores each label's width back on its element. OnMouseLeftButtonUp clears IsDragging, then
 * sets a marker or calls the Score's matching Update*Location. Scrolling is horizontal only:
 * SetHorizontalOffset moves the view and widens the extent but never narrows it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CytaVan.SongEditorControl.Models;

namespace CytaVan.SongEditorControl {
	/// <summary>
	/// The ruler above the piano roll: measure numbers with the start/end markers in the top
	/// strip, then one 20 px row each for tempo, beat, key and dynamics marks (hidden rows take no
	/// room). It scrolls horizontally with the roll. SongEditorControl starts the drags; the panel
	/// previews them and applies them when the button is released.
	/// </summary>
	class PianoInfoPanel : Canvas, IScrollInfo {
		/// <summary>
		/// Scale and Scroll have no preview in OnMouseMove and no case at button-up, so this panel
		/// changes nothing for them.
		/// </summary>
		internal enum DragModeKind {
			StartMarker,
			EndMarker,
			Tempo,
			Beat,
			Key,
			Dynamics,
			Scale,
			Scroll,
		}

		#region 依存関係プロパティ

		/// <summary>
		/// Every property redraws the panel when it changes and binds two-way by default. T is
		/// inferred from the default, and the wrappers below cast to a fixed type, so the default's
		/// type must match: -1.0 rather than -1 keeps GuideCursorX a double.
		/// </summary>
		private static DependencyProperty Register<T>(string name, T defaultValue) {
			return DependencyProperty.Register(name, typeof(T), typeof(PianoInfoPanel),
				new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
		}

		/// <summary>
		/// With no Score, OnRender draws only the background and the drag handlers return early.
		/// </summary>
		public static readonly DependencyProperty ScoreProperty = Register<Score>("Score", null);
		public static readonly DependencyProperty MeterWidthProperty = Register("MeterWidth", Definition.DefaultMeterWidth);
		public static readonly DependencyProperty QuantizeProperty = Register("Quantize", Definition.PPQ);
		public static readonly DependencyProperty SongCursorProperty = Register("SongCursor", 0);
		public static readonly DependencyProperty StartMarkerProperty = Register("StartMarker", 0);
		public static readonly DependencyProperty EndMarkerProperty = Register("EndMarker", 0);
		public static readonly DependencyProperty IsStartMarkerEnableProperty = Register("IsStartMarkerEnable", false);
		public static readonly DependencyProperty IsEndMarkerEnableProperty = Register("IsEndMarkerEnable", false);
		public static readonly DependencyProperty IsTempoRulerCheckedProperty = Register("IsTempoRulerChecked", true);
		public static readonly DependencyProperty IsBeatRulerCheckedProperty = Register("IsBeatRulerChecked", true);
		public static readonly DependencyProperty IsKeyRulerCheckedProperty = Register("IsKeyRulerChecked", true);
		public static readonly DependencyProperty IsDynamicsRulerCheckedProperty = Register("IsDynamicsRulerChecked", true);
		/// <summary>
		/// Any negative value hides the guide line, because OnRender draws it only at 0 or above.
		/// </summary>
		public static readonly DependencyProperty GuideCursorXProperty = Register("GuideCursorX", -1.0);
		public static readonly DependencyProperty IsGuideCursorProperty = Register("IsGuideCursor", true);

		public Score Score { get { return (Score)GetValue(ScoreProperty); } set { SetValue(ScoreProperty, value); } }
		public double MeterWidth { get { return (double)GetValue(MeterWidthProperty); } set { SetValue(MeterWidthProperty, value); } }
		public int Quantize { get { return (int)GetValue(QuantizeProperty); } set { SetValue(QuantizeProperty, value); } }
		public int SongCursor { get { return (int)GetValue(SongCursorProperty); } set { SetValue(SongCursorProperty, value); } }
		public int StartMarker { get { return (int)GetValue(StartMarkerProperty); } set { SetValue(StartMarkerProperty, value); } }
		public int EndMarker { get { return (int)GetValue(EndMarkerProperty); } set { SetValue(EndMarkerProperty, value); } }
		public bool IsStartMarkerEnable { get { return (bool)GetValue(IsStartMarkerEnableProperty); } set { SetValue(IsStartMarkerEnableProperty, value); } }
		public bool IsEndMarkerEnable { get { return (bool)GetValue(IsEndMarkerEnableProperty); } set { SetValue(IsEndMarkerEnableProperty, value); } }
		public bool IsTempoRulerChecked { get { return (bool)GetValue(IsTempoRulerCheckedProperty); } set { SetValue(IsTempoRulerCheckedProperty, value); } }
		public bool IsBeatRulerChecked { get { return (bool)GetValue(IsBeatRulerCheckedProperty); } set { SetValue(IsBeatRulerCheckedProperty, value); } }
		public bool IsKeyRulerChecked { get { return (bool)GetValue(IsKeyRulerCheckedProperty); } set { SetValue(IsKeyRulerCheckedProperty, value); } }
		public bool IsDynamicsRulerChecked { get { return (bool)GetValue(IsDynamicsRulerCheckedProperty); } set { SetValue(IsDynamicsRulerCheckedProperty, value); } }
		public double GuideCursorX { get { return (double)GetValue(GuideCursorXProperty); } set { SetValue(GuideCursorXProperty, value); } }
		public bool IsGuideCursor { get { return (bool)GetValue(IsGuideCursorProperty); } set { SetValue(IsGuideCursorProperty, value); } }

		#endregion

		#region ドラッグ

		/// <summary>
		/// DragStart sets these fields, and OnMouseMove, OnRender and OnMouseLeftButtonUp read
		/// them. DragBeginX is compared with pointer x plus HorizontalOffset, so callers must pass
		/// it in content coordinates.
		/// </summary>
		internal DragModeKind DragMode;
		internal bool IsDragging;
		internal bool IsDragScrollX;
		internal double DragBeginX;
		internal double DragBeginY;
		internal double DragBeginHorizontalOffset;
		private ScoreElement dragElement;
		/// <summary>
		/// Snapped clock under the pointer while a marker or mark is dragged.
		/// </summary>
		private int dragClock;

		internal bool DragStart(double x, double y, DragModeKind dragMode) {
			return DragStart(x, y, dragMode, null);
		}

		/// <summary>
		/// Always returns true. The first dragClock is the marker's current clock for marker drags,
		/// or the element's clock, or 0. A render before the first move therefore shows the marker
		/// unmoved.
		/// </summary>
		internal bool DragStart(double x, double y, DragModeKind dragMode, ScoreElement element) {
			IsDragging = true;
			IsDragScrollX = false;
			DragBeginX = x;
			DragBeginY = y;
			DragBeginHorizontalOffset = HorizontalOffset;
			DragMode = dragMode;
			dragElement = element;
			dragClock = dragMode == DragModeKind.StartMarker ? StartMarker : dragMode == DragModeKind.EndMarker ? EndMarker : element != null ? element.Clock : 0;
			return true;
		}

		// x についてスクロールするか判定
		internal void CheckDragScroll(double x) {
			// Same 4 px dead zone as the roll, in content coordinates.
			if(!IsDragScrollX && Math.Abs(x + HorizontalOffset - DragBeginX) >= 4.0) {
				// Once set, the flag stays set until the next DragStart. For example, with a begin
				// x of 100 and an offset of 0, a pointer at 103 does not set it and one at 104
				// does.
				IsDragScrollX = true;
			}
		}

		/// <summary>
		/// Clock under a content x, floored to the quantize grid unless Alt is held.
		/// </summary>
		private int SnapClock(double x) {
			// A content x equal to MeterWidth is one PPQ, and negative x gives clock 0. A Quantize
			// of 0 or less, or a held Alt key, skips snapping. With Quantize 240, a raw clock of
			// 500 floors to 480.
			double clock = Math.Max(0, x * Definition.PPQ / MeterWidth);
			if((Keyboard.Modifiers & ModifierKeys.Alt) == 0 && Quantize > 0) {
				clock = Math.Floor(clock / Quantize) * Quantize;
			}
			// Without snapping, the cast drops the fractional part of the clock.
			return (int)clock;
		}

		private static int MeasureOf(int clock) {
			// Only the measure is kept; the beat, tick and time signature outputs are discarded.
			Score.GetLocation(clock, out int measure, out int beat, out int tick, out int beats, out int beatType);
			return measure;
		}

		/// <summary>
		/// Moves the previews: markers follow the pointer; selected tempo and dynamics marks move
		/// by the dragged clock distance, beat and key marks by whole measures.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			// Scale and Scroll drags, and any drag without a Score, leave the previews untouched.
			if(!IsDragging || Score == null || DragMode == DragModeKind.Scale || DragMode == DragModeKind.Scroll) {
				return;
			}
			double x = e.GetPosition(this).X + HorizontalOffset;
			dragClock = SnapClock(x);
			// Both ends are snapped, so the offset is a whole number of grid steps. For example, a
			// begin snapped to 480 and a pointer snapped to 1440 give a delta of 960, and a
			// selected tempo at 1000 previews at 1960.
			int delta = dragClock - SnapClock(DragBeginX);
			// Counts the measures crossed between the snapped begin and the pointer. Beat and key
			// marks move by this count instead of by delta.
			int measureDelta = MeasureOf(dragClock) - MeasureOf(SnapClock(DragBeginX));
			switch(DragMode) {
				case DragModeKind.Tempo:
					foreach(ScoreTempo tempo in Score.TempoList) {
						if(tempo.IsSelected) {
							// A mark dragged left past the start stops at clock 0.
							tempo.NewClock = Math.Max(0, tempo.Clock + delta);
						}
					}
					break;
				case DragModeKind.Beat:
					// Called before beat.Measure is read below.
					Score.SetBeatMeasureFromClock();
					foreach(ScoreBeat beat in Score.BeatList) {
						if(beat.IsSelected) {
							// The measure is clamped to 0..MeasureMax, and NewClock is that
							// measure's first clock, so beat marks always land on a barline.
							beat.NewMeasure = Math.Max(0, Math.Min(Definition.MeasureMax, beat.Measure + measureDelta));
							beat.NewClock = Score.GetClock(beat.NewMeasure, 0, 0);
						}
					}
					break;
				case DragModeKind.Key:
					foreach(ScoreElement element in Score.ElementList) {
						ScoreKey key = element as ScoreKey;
						if(key != null && key.IsSelected) {
							// A key's measure is recomputed from its clock on each move instead of
							// being read from a stored field.
							key.NewMeasure = Math.Max(0, Math.Min(Definition.MeasureMax, MeasureOf(key.Clock) + measureDelta));
							key.NewClock = Score.GetClock(key.NewMeasure, 0, 0);
						}
					}
					break;
				case DragModeKind.Dynamics:
					foreach(ScoreElement element in Score.ElementList) {
						ScoreDynamics dynamics = element as ScoreDynamics;
						if(dynamics != null && dynamics.IsSelected) {
							dynamics.NewClock = Math.Max(0, dynamics.Clock + delta);
						}
					}
					break;
			}
			// The redraw is what makes the New* clocks visible, because OnRender reads them only
			// while IsDragging holds.
			InvalidateVisual();
		}

		/// <summary>
		/// Applies the drag: markers take the clock under the pointer, marks move (Ctrl: are
		/// copied) through the Score's Update*Location, which also records the undo step.
		/// </summary>
		protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e) {
			base.OnMouseLeftButtonUp(e);
			if(!IsDragging) {
				return;
			}
			// Cleared before the commit, so the redraw below draws committed positions instead of
			// previews.
			IsDragging = false;
			if(IsMouseCaptured) {
				ReleaseMouseCapture();
			}
			// Ctrl is read at release, not at drag start, to choose between copying and moving.
			bool duplicate = (Keyboard.Modifiers & ModifierKeys.Control) != 0;
			// The same 4 px dead zone as CheckDragScroll. A click without real movement commits
			// nothing, and dragClock still holds the value from the last OnMouseMove.
			bool moved = Math.Abs(e.GetPosition(this).X + HorizontalOffset - DragBeginX) >= 4.0;
			if(Score != null && moved) {
				switch(DragMode) {
					case DragModeKind.StartMarker:
						// The start marker cannot pass an enabled end marker. For example, with
						// the end marker at 3840, dragging the start marker to 4800 stores 3840.
						// The end marker is likewise kept at or after an enabled start marker.
						StartMarker = Math.Min(dragClock, IsEndMarkerEnable ? EndMarker : int.MaxValue);
						break;
					case DragModeKind.EndMarker:
						EndMarker = Math.Max(dragClock, IsStartMarkerEnable ? StartMarker : 0);
						break;
					case DragModeKind.Tempo:
						Score.UpdateTempoLocation(duplicate);
						break;
					case DragModeKind.Beat:
						Score.UpdateBeatLocation(duplicate);
						break;
					case DragModeKind.Key:
						Score.UpdateKeyLocation(duplicate);
						break;
					case DragModeKind.Dynamics:
						Score.UpdateDynamicsLocation(duplicate);
						break;
				}
			}
			dragElement = null;
			InvalidateVisual();
		}

		#endregion

		#region 描画

		/// <summary>
		/// Indexed by Fifths + 7, so -7 maps to Cb or Abm, 0 to C or Am, and 7 to C# or A#m.
		/// </summary>
		private static readonly string[] majorKeyName = { "Cb", "Gb", "Db", "Ab", "Eb", "Bb", "F", "C", "G", "D", "A", "E", "B", "F#", "C#" };
		private static readonly string[] minorKeyName = { "Abm", "Ebm", "Bbm", "Fm", "Cm", "Gm", "Dm", "Am", "Em", "Bm", "F#m", "C#m", "G#m", "D#m", "A#m" };
		/// <summary>
		/// Entry 5 also serves as the fallback for dynamics values outside this table.
		/// </summary>
		private static readonly string[] dynamicsName = { "pppp", "ppp", "pp", "p", "mp", "n", "mf", "f", "ff", "fff", "ffff" };

		/// <summary>
		/// Frozen Freezables are immutable and can be shared by every instance and used from any
		/// thread.
		/// </summary>
		private static readonly Brush textBrush = Freeze(new SolidColorBrush(Color.FromRgb(220, 220, 220)));
		private static readonly Brush selectedBrush = Freeze(new SolidColorBrush(Color.FromRgb(255, 160, 64)));
		private static readonly Brush markerBrush = Freeze(new SolidColorBrush(Color.FromRgb(64, 160, 255)));
		private static readonly Pen measurePen = Freeze(new Pen(new SolidColorBrush(Color.FromRgb(128, 128, 128)), 1));
		private static readonly Pen rowPen = Freeze(new Pen(new SolidColorBrush(Color.FromRgb(64, 64, 64)), 1));
		private static readonly Pen cursorPen = Freeze(new Pen(Brushes.Red, 1));
		private static readonly Pen guidePen = Freeze(new Pen(new SolidColorBrush(Color.FromArgb(128, 255, 255, 255)), 1));

		private static T Freeze<T>(T freezable) where T : Freezable {
			freezable.Freeze();
			return freezable;
		}

		private FormattedText Text(string text, Brush brush) {
			// Uses the invariant culture and this visual's current DPI, so labels measure the same
			// way on every machine.
			return new FormattedText(text, CultureInfo.InvariantCulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 11, brush, VisualTreeHelper.GetDpi(this).PixelsPerDip);
		}

		/// <summary>
		/// Draws a mark's label at its clock (or at its drag preview clock) and stores the label
		/// width the Score's hit tests use.
		/// </summary>
		private double DrawLabel(DrawingContext dc, string text, int clock, bool selected, double top) {
			FormattedText formatted = Text(text, selected ? selectedBrush : textBrush);
			// Content x minus the horizontal offset gives the viewport x.
			double x = MeterWidth * clock / Definition.PPQ - offset.X;
			// Labels wholly outside the view are not drawn, but their width is still returned, so
			// the hit widths of off-screen marks stay current.
			if(x + formatted.Width >= 0 && x <= viewport.Width) {
				dc.DrawLine(measurePen, new Point(x + 0.5, top + 2), new Point(x + 0.5, top + Definition.InfoRowHeight - 2));
				dc.DrawText(formatted, new Point(x + 2, top + 3));
			}
			return formatted.Width;
		}

		protected override void OnRender(DrawingContext dc) {
			// Filling with Transparent rather than nothing keeps the whole panel hit-testable, so
			// it still receives mouse input.
			dc.DrawRectangle(Background ?? Brushes.Transparent, null, new Rect(0, 0, viewport.Width, viewport.Height));
			Score score = Score;
			if(score == null || Score.BeatList == null || Score.BeatList.Count == 0 || MeterWidth <= 0) {
				return;
			}
			// 小節番号
			int right = (int)((offset.X + viewport.Width) * Definition.PPQ / MeterWidth) + 1;
			for(int clock = 0, measure = 0; clock <= right && measure <= Definition.MeasureMax; measure++) {
				ScoreBeat beat = Score.GetBeatElement(clock);
				// Each measure's length comes from the time signature in force at its first clock.
				// For example, 3/4 gives 3840 / 4 * 3 = 2880 clocks, and 6/8 gives 480 * 6 = 2880.
				int length = 3840 / beat.BeatType * beat.Beats;
				double x = MeterWidth * clock / Definition.PPQ - offset.X;
				// Measures that end left of the view are stepped over without drawing.
				if(x + MeterWidth * length / Definition.PPQ >= 0) {
					dc.DrawLine(measurePen, new Point(x + 0.5, 0), new Point(x + 0.5, Definition.InfoMeasureHeight));
					dc.DrawText(Text(measure.ToString(CultureInfo.InvariantCulture), textBrush), new Point(x + Definition.InfoMeasureMargin, 8));
				}
				clock += length;
			}
			double top = Definition.InfoMeasureHeight;
			bool drag = IsDragging;
			if(IsTempoRulerChecked) {
				dc.DrawLine(rowPen, new Point(0, top + 0.5), new Point(viewport.Width, top + 0.5));
				foreach(ScoreTempo tempo in Score.TempoList) {
					// Only selected marks of the row being dragged show their preview clock.
					int clock = drag && DragMode == DragModeKind.Tempo && tempo.IsSelected ? tempo.NewClock : tempo.Clock;
					tempo.TextWidth = DrawLabel(dc, tempo.Tempo.ToString("F2", CultureInfo.InvariantCulture), clock, tempo.IsSelected, top);
				}
				top += Definition.InfoRowHeight;
			}
			if(IsBeatRulerChecked) {
				dc.DrawLine(rowPen, new Point(0, top + 0.5), new Point(viewport.Width, top + 0.5));
				foreach(ScoreBeat beat in Score.BeatList) {
					int clock = drag && DragMode == DragModeKind.Beat && beat.IsSelected ? beat.NewClock : beat.Clock;
					beat.TextWidth = DrawLabel(dc, beat.Beats + "/" + beat.BeatType, clock, beat.IsSelected, top);
				}
				top += Definition.InfoRowHeight;
			}
			if(IsKeyRulerChecked) {
				dc.DrawLine(rowPen, new Point(0, top + 0.5), new Point(viewport.Width, top + 0.5));
				foreach(ScoreElement element in score.ElementList) {
					ScoreKey key = element as ScoreKey;
					if(key != null) {
						// Clamps Fifths to -7..7 before indexing. Mode 0 picks the major name, and
						// any other mode picks the minor one.
						int fifths = Math.Max(-7, Math.Min(7, key.Fifths)) + 7;
						int clock = drag && DragMode == DragModeKind.Key && key.IsSelected ? key.NewClock : key.Clock;
						key.TextWidth = DrawLabel(dc, key.Mode == 0 ? majorKeyName[fifths] : minorKeyName[fifths], clock, key.IsSelected, top);
					}
				}
				top += Definition.InfoRowHeight;
			}
			if(IsDynamicsRulerChecked) {
				dc.DrawLine(rowPen, new Point(0, top + 0.5), new Point(viewport.Width, top + 0.5));
				foreach(ScoreElement element in score.ElementList) {
					ScoreDynamics dynamics = element as ScoreDynamics;
					if(dynamics != null) {
						string name = dynamics.Dynamics >= 0 && dynamics.Dynamics < dynamicsName.Length ? dynamicsName[dynamics.Dynamics] : dynamicsName[5];
						int clock = drag && DragMode == DragModeKind.Dynamics && dynamics.IsSelected ? dynamics.NewClock : dynamics.Clock;
						dynamics.TextWidth = DrawLabel(dc, name, clock, dynamics.IsSelected, top);
					}
				}
			}
			// マーカー: the start grip lies right of its clock, the end grip left of it.
			if(IsStartMarkerEnable) {
				int clock = drag && DragMode == DragModeKind.StartMarker ? dragClock : StartMarker;
				dc.DrawRectangle(markerBrush, null, new Rect(MeterWidth * clock / Definition.PPQ - offset.X, 0, 8, 10));
			}
			if(IsEndMarkerEnable) {
				int clock = drag && DragMode == DragModeKind.EndMarker ? dragClock : EndMarker;
				dc.DrawRectangle(markerBrush, null, new Rect(MeterWidth * clock / Definition.PPQ - offset.X - 8, 0, 8, 10));
			}
			// The song cursor is drawn even when it lies outside the view.
			double cursor = MeterWidth * SongCursor / Definition.PPQ - offset.X;
			dc.DrawLine(cursorPen, new Point(cursor + 0.5, 0), new Point(cursor + 0.5, viewport.Height));
			if(IsGuideCursor && GuideCursorX >= 0) {
				// GuideCursorX is already a viewport x, so no offset is subtracted.
				dc.DrawLine(guidePen, new Point(GuideCursorX, 0), new Point(GuideCursorX, viewport.Height));
			}
		}

		#endregion

		#region IScrollInfo

		/// <summary>
		/// The extent width only ever grows, and the vertical offset stays 0.
		/// </summary>
		private Size extent = new Size(0, 0);
		private Size viewport = new Size(0, 0);
		private Point offset;

		protected override Size MeasureOverride(Size availableSize) {
			// An infinite available size counts as 0. The panel asks for all the space it is
			// offered, and a changed viewport tells the ScrollOwner to re-read the scroll values.
			Size size = new Size(double.IsInfinity(availableSize.Width) ? 0 : availableSize.Width, double.IsInfinity(availableSize.Height) ? 0 : availableSize.Height);
			if(size != viewport) {
				viewport = size;
				ScrollOwner?.InvalidateScrollInfo();
			}
			// Children are still measured, but their desired size does not affect the returned
			// size.
			base.MeasureOverride(availableSize);
			return size;
		}

		public bool CanVerticallyScroll { get; set; }
		public bool CanHorizontallyScroll { get; set; }
		/// <summary>
		/// At least offset plus viewport width, so the reported offset never lies past the extent.
		/// </summary>
		public double ExtentWidth => Math.Max(extent.Width, offset.X + viewport.Width);
		/// <summary>
		/// The extent height equals the viewport height, so there is no vertical range; all
		/// vertical and wheel-up/down members do nothing.
		/// </summary>
		public double ExtentHeight => viewport.Height;
		public double ViewportWidth => viewport.Width;
		public double ViewportHeight => viewport.Height;
		public double HorizontalOffset => offset.X;
		public double VerticalOffset => 0;
		public ScrollViewer ScrollOwner { get; set; }

		public void LineUp() { }
		public void LineDown() { }
		/// <summary>
		/// One line step is one MeterWidth, and a page step is one viewport width.
		/// </summary>
		public void LineLeft() { SetHorizontalOffset(HorizontalOffset - MeterWidth); }
		public void LineRight() { SetHorizontalOffset(HorizontalOffset + MeterWidth); }
		public void PageUp() { }
		public void PageDown() { }
		public void PageLeft() { SetHorizontalOffset(HorizontalOffset - viewport.Width); }
		public void PageRight() { SetHorizontalOffset(HorizontalOffset + viewport.Width); }
		public void MouseWheelUp() { }
		public void MouseWheelDown() { }
		public void MouseWheelLeft() { LineLeft(); }
		public void MouseWheelRight() { LineRight(); }
		public void SetVerticalOffset(double offset) { }

		/// <summary>
		/// Follows the roll's horizontal offset, so the extent grows with it rather than clamping.
		/// </summary>
		public void SetHorizontalOffset(double offset) {
			// Negative offsets clamp to 0 and there is no upper clamp. For example, with an 800 px
			// viewport, an offset of 5000 grows the extent to at least 5800.
			offset = Math.Max(0, offset);
			// An unchanged offset skips both invalidations.
			if(offset != this.offset.X) {
				this.offset.X = offset;
				extent.Width = Math.Max(extent.Width, offset + viewport.Width);
				ScrollOwner?.InvalidateScrollInfo();
				InvalidateVisual();
			}
		}

		public Rect MakeVisible(Visual visual, Rect rectangle) {
			// Returns the rectangle unchanged and never scrolls to bring it into view.
			return rectangle;
		}

		#endregion
	}
}
