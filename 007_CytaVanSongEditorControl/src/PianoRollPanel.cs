/*
 * Draws a scrollable piano-roll canvas for one Score. It paints background rows coloured per pitch
 * row and key, beat, measure and quantize grid lines, overlay bars for other scores, and the
 * score's notes with lyrics. On top it adds drag previews, range selection and the song cursor,
 * plus parameter curves and timing lines when AnalyzeMode is non-zero. Content x comes from clocks
 * at MeterWidth pixels per 960 clocks, and content y from pitch at NoteHeight pixels per row
 * counted down from pitch 103. The panel implements IScrollInfo itself through its offset, extent
 * and viewport fields, which every drawing step subtracts from. Internal members (DragStart, the
 * Drag* fields, the Extend* methods) carry drag and extent state that OnRender reads to draw
 * previews. During analysis-mode drags a bitmap of the static layers from RenderBackingStore
 * replaces most of the redraw.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CytaVan.ToolBarControl;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Properties;

namespace CytaVan.SongEditorControl {
	/// <summary>
	/// The panel never moves child elements to scroll; it keeps its own offset, extent and viewport
	/// and subtracts the offset inside every draw call. A ScrollViewer set as ScrollOwner reads the
	/// extent and viewport members and drives scrolling through the Line, Page and Set*Offset
	/// methods below.
	/// </summary>
	public class PianoRollPanel : Canvas, IScrollInfo {
		/// <summary>
		/// One-shot switch read by the MeterWidth change callback. When true, the zoom keeps the
		/// content under the mouse pointer at the same screen x; otherwise it anchors on the song
		/// cursor. The callback resets it to false after each handled zoom, so it must be set again
		/// before every MeterWidth change that should centre on the mouse.
		/// </summary>
		internal bool IsZoomCenterMouse { get; set; } = false;
		internal bool IsSubFocused { get; set; } = false;
		/// <summary>
		/// Text drawn 32 px below the mouse pointer by AnalyzeRender's main layer. Null hides it,
		/// and it is also hidden whenever the pointer lies outside the viewport.
		/// </summary>
		internal string NavigationNumeric { get; set; } = null;
		/// <summary>
		/// Request flag consumed by OnRender only while AnalyzeMode is non-zero and a drag is
		/// active. It triggers one RenderBackingStore call and is then cleared, so each request
		/// rebuilds the cached bitmap exactly once.
		/// </summary>
		internal bool IsForceRenderBackingStore { get; set; } = false;

		/// <summary>
		/// DrawingVisual with EdgeMode.Aliased, so its shapes are drawn without anti-aliasing.
		/// RenderBackingStore uses it only when DpiScale is exactly 1 and uses a plain
		/// DrawingVisual at any other scale.
		/// </summary>
		private class AliasedDrawingVisual : DrawingVisual {
			public AliasedDrawingVisual() {
				VisualEdgeMode = EdgeMode.Aliased;
			}
		}

		/// <summary>
		/// Typeface for status messages and NavigationNumeric text. The constructor takes it from
		/// the TextBlock default font family and falls back to lyricTypeface when that default is
		/// not a FontFamily.
		/// </summary>
		private Typeface systemTypeface;
		/// <summary>
		/// Typeface for lyrics, phonetics and timing phoneme labels. It is built once in the
		/// constructor and rebuilt by the LyricFontName change callback.
		/// </summary>
		private Typeface lyricTypeface;
		/// <summary>
		/// Frozen bitmap of the piano roll plus the analysis sub layer, rendered at device
		/// resolution by RenderBackingStore. OnRender draws it instead of redrawing those layers on
		/// every mouse move during analysis-mode drags.
		/// </summary>
		private RenderTargetBitmap backingStore;
		private DrawingVisual drawingVisual;
		/// <summary>
		/// Destination rectangle for backingStore in device-independent units, taken from the
		/// viewport size at rebuild time. This stretches the DPI-scaled bitmap back to logical
		/// size.
		/// </summary>
		private Rect backingStoreRect;

		/// <summary>
		/// Replacing the Score runs InitExtentWidth and redraws. Changes made inside the Score
		/// object are not observed through this property, so edits need an explicit redraw. The
		/// Extend* methods and the analysis helpers read members of Score directly and need it set.
		/// </summary>
		public Score Score {
			get { return (Score)GetValue(ScoreProperty); }
			set { SetValue(ScoreProperty, value); }
		}

		/// <summary>
		/// Other scores drawn as thin overlay bars when IsOverlayChecked is set and AnalyzeMode is
		/// 0. The entry holding the current Score and muted scores are not drawn. The property is
		/// registered without AffectsRender, so replacing the dictionary does not redraw by itself.
		/// </summary>
		public Dictionary<Guid, Score> ScoreDictionary {
			get { return (Dictionary<Guid, Score>)GetValue(ScoreDictionaryProperty); }
			set { SetValue(ScoreDictionaryProperty, value); }
		}

		/// <summary>
		/// Playback cursor position in clocks. It is drawn as a white 2 px line at MeterWidth *
		/// SongCursor / 960 - HorizontalOffset, and the MeterWidth callback uses it as the zoom
		/// anchor while it is on screen.
		/// </summary>
		public int SongCursor {
			get { return (int)GetValue(SongCursorProperty); }
			set { SetValue(SongCursorProperty, value); }
		}

		/// <summary>
		/// Snap step in clocks for note creation, note moves and the quantize grid, converted to
		/// pixels as MeterWidth * Quantize / 960. With the default 16 and a MeterWidth of 80 that
		/// is about 1.33 px, below the 8 px minimum, so no quantize lines are drawn.
		/// </summary>
		public int Quantize {
			get { return (int)GetValue(QuantizeProperty); }
			set { SetValue(QuantizeProperty, value); }
		}

		/// <summary>
		/// Horizontal zoom in pixels per 960 clocks. One measure spans MeterWidth * 4 / beatType *
		/// beats pixels, for example 320 px for 4/4 at 80. Changes rescale extent and offset in the
		/// change callback.
		/// </summary>
		public double MeterWidth {
			get { return (double)GetValue(MeterWidthProperty); }
			set { SetValue(MeterWidthProperty, value); }
		}

		/// <summary>
		/// Height in pixels of one pitch row. A note of pitch n = octave * 12 + step has its top at
		/// (103 - n) * NoteHeight - VerticalOffset.
		/// </summary>
		public double NoteHeight {
			get { return (double)GetValue(NoteHeightProperty); }
			set { SetValue(NoteHeightProperty, value); }
		}

		/// <summary>
		/// Selects the view. 0 is the plain piano roll. 1 to 6 draw the analysis layer for LogF0,
		/// C0, VibAmp, VibFrq, timing and alpha in that order, matching analyzeModeImage, which
		/// AnalyzeRender indexes with this value.
		/// </summary>
		public int AnalyzeMode {
			get { return (int)GetValue(AnalyzeModeProperty); }
			set { SetValue(AnalyzeModeProperty, value); }
		}

		/// <summary>
		/// Flags choosing which other parameters AnalyzeRender draws as faint reference curves
		/// behind the edited one. Each flag is skipped while it matches the current AnalyzeMode. In
		/// mode 1, with VibAmp or VibFrq set and vibrato on, the pitch curve with vibrato is added
		/// as a reference.
		/// </summary>
		public AnalyzeFlags AnalyzeRefer {
			get { return (AnalyzeFlags)GetValue(AnalyzeReferProperty); }
			set { SetValue(AnalyzeReferProperty, value); }
		}

		/// <summary>
		/// Enables overlay bars for the other scores in ScoreDictionary. It has no effect while
		/// AnalyzeMode is non-zero.
		/// </summary>
		public bool IsOverlayChecked {
			get { return (bool)GetValue(IsOverlayCheckedProperty); }
			set { SetValue(IsOverlayCheckedProperty, value); }
		}

		/// <summary>
		/// When true, rows whose pitch step equals the key's root step get the highlight tables,
		/// whose names contain L. The test is written as 11 - pitchClass == RootStep. It is not
		/// applied while AnalyzeMode is non-zero.
		/// </summary>
		public bool IsKeyHighlightChecked {
			get { return (bool)GetValue(IsKeyHighlightCheckedProperty); }
			set { SetValue(IsKeyHighlightCheckedProperty, value); }
		}

		/// <summary>
		/// Colour scheme for the plain view. DrawPianoRoll branches on 0 to 5, and OnRender indexes
		/// the six-entry penGuideLinePenTable with it. A value outside 0..5 makes that lookup
		/// throw, and OnRender catches the exception and traces it.
		/// </summary>
		public int PianoRollBG {
			get { return (int)GetValue(PianoRollBGProperty); }
			set { SetValue(PianoRollBGProperty, value); }
		}

		/// <summary>
		/// Analysis colour scheme. Only the value 4 is tested: it selects the dark variants, whose
		/// names end in B. Any other value gives the light variants.
		/// </summary>
		public int PianoRollAnalyzeBG {
			get { return (int)GetValue(PianoRollAnalyzeBGProperty); }
			set { SetValue(PianoRollAnalyzeBGProperty, value); }
		}

		/// <summary>
		/// Draws the beat lines inside each measure; measure lines are drawn regardless. While it
		/// is on, quantize lines that fall on a beat are left to the beat lines.
		/// </summary>
		public bool IsBeatGridChecked {
			get { return (bool)GetValue(IsBeatGridCheckedProperty); }
			set { SetValue(IsBeatGridCheckedProperty, value); }
		}

		/// <summary>
		/// Adds one line per quantize step, but only when the steps are at least 8 px apart.
		/// </summary>
		public bool IsQuantizeGridChecked {
			get { return (bool)GetValue(IsQuantizeGridCheckedProperty); }
			set { SetValue(IsQuantizeGridCheckedProperty, value); }
		}

		/// <summary>
		/// In analysis views the whole beat, measure and quantize grid is drawn only when this is
		/// set; in mode 0 the grid is always drawn.
		/// </summary>
		public bool IsAnalyzeGridChecked {
			get { return (bool)GetValue(IsAnalyzeGridCheckedProperty); }
			set { SetValue(IsAnalyzeGridCheckedProperty, value); }
		}

		/// <summary>
		/// Font family name for lyrics. Its callback casts NewValue to string and builds
		/// lyricTypeface from it.
		/// </summary>
		public string LyricFontName {
			get { return (string)GetValue(LyricFontNameProperty); }
			set { SetValue(LyricFontNameProperty, value); }
		}

		/// <summary>
		/// Lyric size in DIPs. It also sizes status messages and sets the height of the timing belt
		/// and the phoneme labels at the bottom of the timing view.
		/// </summary>
		public double LyricFontSize {
			get { return (double)GetValue(LyricFontSizeProperty); }
			set { SetValue(LyricFontSizeProperty, value); }
		}

		public int AnalyzeNavigationType {
			get { return (int)GetValue(AnalyzeNavigationTypeProperty); }
			set { SetValue(AnalyzeNavigationTypeProperty, value); }
		}

		/// <summary>
		/// Playback state. While true, AnalyzeRender does not show the calculating message. When
		/// timing data is missing, it shows the cannot-be-calculated message instead.
		/// </summary>
		public bool IsPlay {
			get { return (bool)GetValue(IsPlayProperty); }
			set { SetValue(IsPlayProperty, value); }
		}

		/// <summary>
		/// Shows each note's phonetic text in brackets instead of its lyric, falling back to
		/// BasePhonetic when Phonetic is empty.
		/// </summary>
		public bool IsInputPhoneme {
			get { return (bool)GetValue(IsInputPhonemeProperty); }
			set { SetValue(IsInputPhonemeProperty, value); }
		}

		/// <summary>
		/// Only affects the Create preview when the pointer has not moved far enough to size a
		/// note. When true the one-quantize-wide preview box is filled; otherwise only its outline
		/// is drawn.
		/// </summary>
		public bool IsClickNoteCreate {
			get { return (bool)GetValue(IsClickNoteCreateProperty); }
			set { SetValue(IsClickNoteCreateProperty, value); }
		}

		/// <summary>
		/// None hides the range. Bulk draws the range shifted by RangeSelectionAdjustClock as a
		/// dark box between two cyan lines, and lets a Move preview update that shift. Any other
		/// mode draws a light box at RangeSelectionClock.
		/// </summary>
		public SongEditorControl.RangeSelectionModeKind RangeSelectionMode {
			get { return (SongEditorControl.RangeSelectionModeKind)GetValue(RangeSelectionModeProperty); }
			set { SetValue(RangeSelectionModeProperty, value); }
		}

		/// <summary>
		/// Start clock of the selected range. Together with RangeSelectionDuration it also bounds
		/// the x span where a ParamMove drag shifts curve samples.
		/// </summary>
		public int RangeSelectionClock {
			get { return (int)GetValue(RangeSelectionClockProperty); }
			set { SetValue(RangeSelectionClockProperty, value); }
		}

		/// <summary>
		/// Clock shift of a Bulk range while a Move drag is previewed. OnRender writes it and
		/// clamps it so RangeSelectionClock plus the shift never goes below 0.
		/// </summary>
		public int RangeSelectionAdjustClock {
			get { return (int)GetValue(RangeSelectionAdjustClockProperty); }
			set { SetValue(RangeSelectionAdjustClockProperty, value); }
		}

		public int RangeSelectionDuration {
			get { return (int)GetValue(RangeSelectionDurationProperty); }
			set { SetValue(RangeSelectionDurationProperty, value); }
		}

		public bool IsGuideCursor {
			get { return (bool)GetValue(IsGuideCursorProperty); }
			set { SetValue(IsGuideCursorProperty, value); }
		}

		/// <summary>
		/// X in viewport pixels of a vertical guide line, drawn when no drag is active and
		/// IsGuideCursor is set. Negative values, including the default -1, hide it.
		/// </summary>
		public double GuideCursorX {
			get { return (double)GetValue(GuideCursorXProperty); }
			set { SetValue(GuideCursorXProperty, value); }
		}

		/// <summary>
		/// In analysis modes other than 5, replaces the mouse-driven split into base, edited and
		/// gap curves. Instead it draws the base curve plus Score.IntersectParameter in red.
		/// </summary>
		public bool IsIntersectMode {
			get { return (bool)GetValue(IsIntersectModeProperty); }
			set { SetValue(IsIntersectModeProperty, value); }
		}

		/// <summary>
		/// Pixels-per-DIP value passed to every FormattedText. RenderBackingStore also checks it to
		/// pick the aliased visual when it equals 1. The bitmap size itself comes from
		/// VisualTreeHelper.GetDpi, not from this property.
		/// </summary>
		public double DpiScale {
			get { return (double)GetValue(DpiScaleProperty); }
			set { SetValue(DpiScaleProperty, value); }
		}

		/// <summary>
		/// Appends the note's syllabic tag, (S), (B), (M) or (E), after its lyric. Syllabic must be
		/// 0 to 3 for that lookup.
		/// </summary>
		public bool IsDebug {
			get { return (bool)GetValue(IsDebugProperty); }
			set { SetValue(IsDebugProperty, value); }
		}

		// DependencyProparty
		public static readonly DependencyProperty ScoreProperty
			= DependencyProperty.Register("Score", typeof(Score), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender,
			  delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
				(d as PianoRollPanel).InitExtentWidth();
			  }));

		public static readonly DependencyProperty ScoreDictionaryProperty
			= DependencyProperty.Register("ScoreDictionary", typeof(Dictionary<Guid, Score>), typeof(PianoRollPanel));

		public static readonly DependencyProperty SongCursorProperty
			= DependencyProperty.Register("SongCursor", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty QuantizeProperty
			= DependencyProperty.Register("Quantize", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)16, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		/// <summary>
		/// Zoom callback. It scales extent.Width by MeterWidth / MeterWidth0, lets CheckExtentWidth
		/// grow the extent past the viewport, then moves the offset so an anchor point keeps its
		/// screen x. Nothing happens while Score is null, and MeterWidth0 is not updated then
		/// either, so the next zoom with a score scales from the older width.
		/// </summary>
		public static readonly DependencyProperty MeterWidthProperty =
			DependencyProperty.Register("MeterWidth", typeof(double), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(Definition.DefaultMeterWidth, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender,
			  delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
				PianoRollPanel pianoRollPanel = d as PianoRollPanel;
				if(pianoRollPanel != null && pianoRollPanel.Score != null) {
					// The extent is scaled before the offset so that SetHorizontalOffset clamps
					// against the new extent. For example, 8000 px at 80 becomes 16000 px at 160.
					pianoRollPanel.extent.Width = (pianoRollPanel.extent.Width * pianoRollPanel.MeterWidth / pianoRollPanel.MeterWidth0);
					pianoRollPanel.CheckExtentWidth();
					double offsetX;
					if(pianoRollPanel.IsZoomCenterMouse) {
						offsetX = Mouse.GetPosition(pianoRollPanel).X;
					} else {
						// Anchor on the song cursor's screen x under the old width. SongCursor
						// 1920 at MeterWidth0 80 with an offset of 100 gives 60. If that x falls
						// outside the viewport, the viewport centre is used instead.
						offsetX = pianoRollPanel.MeterWidth0 * pianoRollPanel.SongCursor / 960 - pianoRollPanel.HorizontalOffset;
						if(offsetX < 0.0f || offsetX >= pianoRollPanel.ViewportWidth) {
							offsetX = pianoRollPanel.ViewportWidth / 2;
						}
					}
					// Keeps the content point under the anchor fixed. With offset 400, anchor 200
					// and a zoom from 80 to 160, content x 600 becomes 1200. The new offset is
					// therefore 1000, and the anchor still shows at 200.
					double horizontalOffset = (pianoRollPanel.HorizontalOffset + offsetX) * pianoRollPanel.MeterWidth / pianoRollPanel.MeterWidth0 - offsetX;
					pianoRollPanel.SetHorizontalOffset(horizontalOffset);
					// Records the width that the extent and offset now correspond to. It must come
					// after both uses of the old value above.
					pianoRollPanel.MeterWidth0 = pianoRollPanel.MeterWidth;
					if(pianoRollPanel.ScrollOwner != null) {
						pianoRollPanel.ScrollOwner.InvalidateScrollInfo();
					}
					pianoRollPanel.IsZoomCenterMouse = false;
				}
			  }));
		/// <summary>
		/// MeterWidth that the current extent and offset were computed for. The zoom callback
		/// divides by it, so it must stay non-zero and match the last handled MeterWidth.
		/// </summary>
		private double MeterWidth0 = 80.0f;

		public static readonly DependencyProperty NoteHeightProperty =
			DependencyProperty.Register("NoteHeight", typeof(double), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(Definition.DefaultNoteHeight, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender,
			  delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
				PianoRollPanel pianoRollPanel = d as PianoRollPanel;
				if(pianoRollPanel != null && pianoRollPanel.Score != null) {
					pianoRollPanel.extent.Height = (pianoRollPanel.extent.Height * pianoRollPanel.NoteHeight / pianoRollPanel.NoteHeight0);
					// Vertical zoom keeps the viewport's centre fixed. With offset 300, viewport
					// height 400 and NoteHeight going from 14 to 28, centre 500 becomes 1000 and
					// the new offset is 800.
					double verticalOffset = (pianoRollPanel.VerticalOffset + pianoRollPanel.ViewportHeight / 2) * pianoRollPanel.NoteHeight / pianoRollPanel.NoteHeight0 - pianoRollPanel.ViewportHeight / 2;
					pianoRollPanel.SetVerticalOffset(verticalOffset);
					pianoRollPanel.NoteHeight0 = pianoRollPanel.NoteHeight;
					if(pianoRollPanel.ScrollOwner != null) {
						pianoRollPanel.ScrollOwner.InvalidateScrollInfo();
					}
				}
			  }));
		/// <summary>
		/// NoteHeight that extent.Height and the vertical offset currently correspond to; it is
		/// updated at the end of each handled change.
		/// </summary>
		private double NoteHeight0 = 14.0f;

		public static readonly DependencyProperty AnalyzeModeProperty
			= DependencyProperty.Register("AnalyzeMode", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty AnalyzeReferProperty
			= DependencyProperty.Register("AnalyzeRefer", typeof(AnalyzeFlags), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(AnalyzeFlags.None, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		/// <summary>
		/// Slots for the small reference icons, filled left to right by AnalyzeRender. Five slots
		/// suffice: there are six reference flags, and the one matching the current mode (1 to 6)
		/// is always skipped.
		/// </summary>
		private Rect[] analyzeSmallImagePoint = {
			new Rect(61, 9, 23, 9),
			new Rect(86, 9, 23, 9),
			new Rect(61, 20, 23, 9),
			new Rect(86, 20, 23, 9),
			new Rect(111, 9, 23, 9)
		};
		/// <summary>
		/// Large mode icon per AnalyzeMode. Index 0 is null because AnalyzeRender is only called
		/// with a non-zero mode.
		/// </summary>
		private readonly BitmapImage[] analyzeModeImage = { null, analyzePitImage, analyzeVolImage, analyzeViaImage, analyzeVifImage, analyzeTmgImage, analyzeAlpImage };

		/// <summary>
		/// Buffers filled by GetParameterPoint. [0] holds the base curve, [1] the edited curve, and
		/// [2] the base curve where the edited data is a gap, drawn with the white pen. In
		/// intersect mode [0] and [1] hold the base curve and IntersectParameter instead.
		/// </summary>
		private List<Point>[] linePoints = new List<Point>[3];
		/// <summary>
		/// Reference-curve buffers. AnalyzeRender fills and draws only element 0 of each, anew on
		/// every pass.
		/// </summary>
		private List<Point>[] linePointsC0 = new List<Point>[3];
		private List<Point>[] linePointsLogF0 = new List<Point>[3];
		private List<Point>[] linePointsVibAmp = new List<Point>[3];
		private List<Point>[] linePointsVibFrq = new List<Point>[3];
		private List<Point>[] linePointsLogF0WithVib = new List<Point>[3];
		private List<Point>[] linePointsAlpha = new List<Point>[3];

		public static readonly DependencyProperty IsOverlayCheckedProperty =
			DependencyProperty.Register("IsOverlayChecked", typeof(bool), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsKeyHighlightCheckedProperty =
			DependencyProperty.Register("IsKeyHighlightChecked", typeof(bool), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty PianoRollBGProperty =
			DependencyProperty.Register("PianoRollBG", typeof(int), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata((Int32)1, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty PianoRollAnalyzeBGProperty =
			DependencyProperty.Register("PianoRollAnalyzeBG", typeof(int), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata((Int32)5, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsBeatGridCheckedProperty =
			DependencyProperty.Register("IsBeatGridChecked", typeof(bool), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsQuantizeGridCheckedProperty =
			DependencyProperty.Register("IsQuantizeGridChecked", typeof(bool), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsAnalyzeGridCheckedProperty =
			DependencyProperty.Register("IsAnalyzeGridChecked", typeof(bool), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty LyricFontNameProperty
			= DependencyProperty.Register("LyricFontName", typeof(string), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata("Meiryo", FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender,
			  delegate(DependencyObject d, DependencyPropertyChangedEventArgs e) {
				(d as PianoRollPanel).lyricTypeface = new Typeface((string)e.NewValue);
			  }));

		public static readonly DependencyProperty LyricFontSizeProperty
			= DependencyProperty.Register("LyricFontSize", typeof(double), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(12.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty AnalyzeNavigationTypeProperty
			= DependencyProperty.Register("AnalyzeNavigationType", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)1));

		public static readonly DependencyProperty IsPlayProperty
			= DependencyProperty.Register("IsPlay", typeof(bool), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(false));

		public static readonly DependencyProperty IsInputPhonemeProperty
			= DependencyProperty.Register("IsInputPhoneme", typeof(bool), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsClickNoteCreateProperty
			= DependencyProperty.Register("IsClickNoteCreate", typeof(bool), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(false));

		public static readonly DependencyProperty RangeSelectionModeProperty
			= DependencyProperty.Register("RangeSelectionMode", typeof(SongEditorControl.RangeSelectionModeKind), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(SongEditorControl.RangeSelectionModeKind.None, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty RangeSelectionClockProperty
			= DependencyProperty.Register("RangeSelectionClock", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty RangeSelectionAdjustClockProperty
			= DependencyProperty.Register("RangeSelectionAdjustClock", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)0));

		public static readonly DependencyProperty RangeSelectionDurationProperty
			= DependencyProperty.Register("RangeSelectionDuration", typeof(int), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((Int32)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsGuideCursorProperty
			= DependencyProperty.Register("IsGuideCursor", typeof(bool), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty GuideCursorXProperty
			= DependencyProperty.Register("GuideCursorX", typeof(double), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata((double)(-1), FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsIntersectModeProperty
			= DependencyProperty.Register("IsIntersectMode", typeof(bool), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(false));

		public static readonly DependencyProperty DpiScaleProperty =
			DependencyProperty.Register("DpiScale", typeof(double), typeof(PianoRollPanel),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

		public static readonly DependencyProperty IsDebugProperty
			= DependencyProperty.Register("IsDebug", typeof(bool), typeof(PianoRollPanel),
			  new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Separator inserted into point lists to break a polyline. DrawLines skips the segments on
		/// both sides of it, so a real point at (-1, -1) would also be taken as a break.
		/// </summary>
		static Point pointNoData = new Point(-1, -1);

		/// <summary>
		/// Background brushes for the default scheme, used for PianoRollBG 0 and any value without
		/// its own branch. Names with L are the key-highlight variants.
		/// </summary>
		static Brush pitchBgBrush0 = new SolidColorBrush(Color.FromRgb(211, 202, 176));
		static Brush pitchBgBrush1 = new SolidColorBrush(Color.FromRgb(172, 174, 177));
		static Brush pitchBgBrush2 = new SolidColorBrush(Color.FromRgb(194, 204, 190));
		static Brush pitchBgBrush3 = new SolidColorBrush(Color.FromRgb(172, 174, 177));
		static Brush pitchBgBrush4 = new SolidColorBrush(Color.FromRgb(213, 189, 217));
		static Brush pitchBgBrush5 = new SolidColorBrush(Color.FromRgb(172, 174, 177));
		static Brush pitchBgBrushL0 = new SolidColorBrush(Color.FromRgb(230, 225, 202));
		static Brush pitchBgBrushL2 = new SolidColorBrush(Color.FromRgb(215, 225, 211));
		static Brush pitchBgBrushL4 = new SolidColorBrush(Color.FromRgb(232, 211, 232));
		static Brush pitchBgBrush6 = new SolidColorBrush(Color.FromRgb(102, 102, 102));
		static Brush pitchBgBrush7 = new SolidColorBrush(Color.FromRgb(88, 88, 88));
		/// <summary>
		/// Row tables are indexed by pitchClass = (row + 4) % 12. Row r holds pitch 103 - r, so
		/// index i is pitch step 11 - i, and the second brush lands on steps 10, 8, 6, 3 and 1.
		/// Table 0 serves oct 3 to 5, table 1 oct 2 and 6, and table 2 the rest, where oct = (row +
		/// 4) / 12 counts from the top row.
		/// </summary>
		static Brush[] pitchBgBrushTable0 = {
			pitchBgBrush0,
			pitchBgBrush1,
			pitchBgBrush0,
			pitchBgBrush1,
			pitchBgBrush0,
			pitchBgBrush1,
			pitchBgBrush0,
			pitchBgBrush0,
			pitchBgBrush1,
			pitchBgBrush0,
			pitchBgBrush1,
			pitchBgBrush0
		};
		static Brush[] pitchBgBrushTable1 = {
			pitchBgBrush2,
			pitchBgBrush3,
			pitchBgBrush2,
			pitchBgBrush3,
			pitchBgBrush2,
			pitchBgBrush3,
			pitchBgBrush2,
			pitchBgBrush2,
			pitchBgBrush3,
			pitchBgBrush2,
			pitchBgBrush3,
			pitchBgBrush2
		};
		static Brush[] pitchBgBrushTable2 = {
			pitchBgBrush4,
			pitchBgBrush5,
			pitchBgBrush4,
			pitchBgBrush5,
			pitchBgBrush4,
			pitchBgBrush5,
			pitchBgBrush4,
			pitchBgBrush4,
			pitchBgBrush5,
			pitchBgBrush4,
			pitchBgBrush5,
			pitchBgBrush4
		};
		/// <summary>
		/// Darker range brushes. They are drawn left of the first-measure boundary in the plain
		/// view and right of the score's end in analysis views.
		/// </summary>
		static Brush[] pitchBgBrushTable3 = {
			pitchBgBrush6,
			pitchBgBrush7,
			pitchBgBrush6,
			pitchBgBrush7,
			pitchBgBrush6,
			pitchBgBrush7,
			pitchBgBrush6,
			pitchBgBrush6,
			pitchBgBrush7,
			pitchBgBrush6,
			pitchBgBrush7,
			pitchBgBrush6
		};
		/// <summary>
		/// L1 is shared by L3 and L5, so the three highlight tables use one colour for steps 10, 8,
		/// 6, 3 and 1 and differ only on the other steps.
		/// </summary>
		static Brush pitchBgBrushL1 = new SolidColorBrush(Color.FromRgb(189, 191, 193));
		static Brush pitchBgBrushL3 = pitchBgBrushL1;
		static Brush pitchBgBrushL5 = pitchBgBrushL1;
		static Brush pitchBgBrushL6 = new SolidColorBrush(Color.FromRgb(116, 116, 116));
		static Brush pitchBgBrushL7 = new SolidColorBrush(Color.FromRgb(97, 97, 97));
		static Brush[] pitchBgBrushTableL0 = {
			pitchBgBrushL0,
			pitchBgBrushL1,
			pitchBgBrushL0,
			pitchBgBrushL1,
			pitchBgBrushL0,
			pitchBgBrushL1,
			pitchBgBrushL0,
			pitchBgBrushL0,
			pitchBgBrushL1,
			pitchBgBrushL0,
			pitchBgBrushL1,
			pitchBgBrushL0
		};
		static Brush[] pitchBgBrushTableL1 = {
			pitchBgBrushL2,
			pitchBgBrushL3,
			pitchBgBrushL2,
			pitchBgBrushL3,
			pitchBgBrushL2,
			pitchBgBrushL3,
			pitchBgBrushL2,
			pitchBgBrushL2,
			pitchBgBrushL3,
			pitchBgBrushL2,
			pitchBgBrushL3,
			pitchBgBrushL2
		};
		static Brush[] pitchBgBrushTableL2 = {
			pitchBgBrushL4,
			pitchBgBrushL5,
			pitchBgBrushL4,
			pitchBgBrushL5,
			pitchBgBrushL4,
			pitchBgBrushL5,
			pitchBgBrushL4,
			pitchBgBrushL4,
			pitchBgBrushL5,
			pitchBgBrushL4,
			pitchBgBrushL5,
			pitchBgBrushL4
		};
		/// <summary>
		/// Range brushes used for highlighted rows in place of pitchBgBrushTable3.
		/// </summary>
		static Brush[] pitchBgBrushTableL3 = {
			pitchBgBrushL6,
			pitchBgBrushL7,
			pitchBgBrushL6,
			pitchBgBrushL7,
			pitchBgBrushL6,
			pitchBgBrushL7,
			pitchBgBrushL6,
			pitchBgBrushL6,
			pitchBgBrushL7,
			pitchBgBrushL6,
			pitchBgBrushL7,
			pitchBgBrushL6
		};
		static Pen pitchLinePen1 = new Pen(new SolidColorBrush(Color.FromRgb(142, 145, 147)), 1.0);
		static Pen meterLinePen0 = new Pen(new SolidColorBrush(Color.FromRgb(123, 123, 123)), 1.0);
		static Pen meterLinePen1 = new Pen(new SolidColorBrush(Color.FromRgb(92, 92, 92)), 1.0);
		static Pen meterLinePen2 = new Pen(new SolidColorBrush(Color.FromRgb(153, 153, 153)), 1.0);
		static Pen meterLinePen3 = new Pen(new SolidColorBrush(Color.FromRgb(72, 72, 72)), 1.0);
		static Pen meterLinePen4 = new Pen(new SolidColorBrush(Color.FromRgb(67, 67, 67)), 1.0);
		static Pen meterLinePen5 = new Pen(new SolidColorBrush(Color.FromRgb(84, 84, 84)), 1.0);
		/// <summary>
		/// Row-separator pens per pitch-class index. Only indexes 6 and 11 (pitch steps 5 and 0)
		/// are non-null. All separator tables share this null pattern, and DrawPianoRoll skips a
		/// row whenever the chosen pen is null, so lines appear only under rows of those two steps.
		/// </summary>
		static Pen[] pitchLineColorTable = {
			null, null, null, null, null, null,
			meterLinePen0,
			null, null, null, null,
			meterLinePen1
		};
		/// <summary>
		/// Separator pens for the range area, drawn left of the first-measure boundary in the plain
		/// view.
		/// </summary>
		static Pen[] pitchLineColorTable0 = {
			null, null, null, null, null, null,
			meterLinePen3,
			null, null, null, null,
			meterLinePen4
		};
		static Pen noteLinePen0 = new Pen(new SolidColorBrush(Color.FromRgb(128, 128, 58)), 1.0);
		static Pen noteLinePen1 = new Pen(new SolidColorBrush(Color.FromRgb(0, 51, 102)), 1.0);
		static Brush noteBrush0 = new SolidColorBrush(Color.FromRgb(255, 255, 115));
		static Brush noteBrush1 = new SolidColorBrush(Color.FromRgb(0, 255, 255));
		/// <summary>
		/// Fill colours for overlay scores, picked by the entry's position in ScoreDictionary.
		/// DrawPianoRoll stops after eight entries, which keeps the index inside this table.
		/// </summary>
		static Brush[] overlayNoteBrushTable = {
			Brushes.DarkOrange,
			Brushes.LawnGreen,
			Brushes.Violet,
			Brushes.Turquoise,
			Brushes.DeepPink,
			Brushes.DodgerBlue,
			Brushes.LightPink,
			Brushes.Khaki
		};
		static Brush lyricBrush0 = new SolidColorBrush(Color.FromRgb(51, 51, 51));
		static Brush lyricBrush1 = new SolidColorBrush(Color.FromRgb(160, 160, 160));
		static Brush lyricBrush2 = Brushes.Red;
		static Brush areaBrushL = new SolidColorBrush(Color.FromArgb(64, 0, 0, 0));
		static Brush areaBrushD = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));

		static Brush pitchBgBrushR0 = new SolidColorBrush(Color.FromRgb(93, 93, 93));
		static Brush pitchBgBrushR1 = new SolidColorBrush(Color.FromRgb(180, 101, 98));
		static Brush pitchBgBrushR2 = new SolidColorBrush(Color.FromRgb(179, 137, 99));
		static Brush pitchBgBrushR3 = new SolidColorBrush(Color.FromRgb(175, 168, 101));
		static Brush pitchBgBrushR4 = new SolidColorBrush(Color.FromRgb(121, 150, 114));
		static Brush pitchBgBrushR5 = new SolidColorBrush(Color.FromRgb(101, 141, 191));
		static Brush pitchBgBrushR6 = new SolidColorBrush(Color.FromRgb(98, 109, 170));
		static Brush pitchBgBrushR7 = new SolidColorBrush(Color.FromRgb(128, 102, 148));
		/// <summary>
		/// Colours for schemes 1 and 2, indexed by degree = (pitchClass, plus 3 when the key's Mode
		/// is non-zero, plus RootStep) % 12. Rows are thus coloured relative to the key, not by
		/// absolute pitch. Indexes 1, 3, 5, 8 and 10 share the grey R0.
		/// </summary>
		static Brush[] pitchBgBrushTableR = {
			pitchBgBrushR7,
			pitchBgBrushR0,
			pitchBgBrushR6,
			pitchBgBrushR0,
			pitchBgBrushR5,
			pitchBgBrushR0,
			pitchBgBrushR4,
			pitchBgBrushR3,
			pitchBgBrushR0,
			pitchBgBrushR2,
			pitchBgBrushR0,
			pitchBgBrushR1
		};
		static Brush pitchBgBrushRL1 = new SolidColorBrush(Color.FromRgb(204, 142, 139));
		static Brush pitchBgBrushRL6 = new SolidColorBrush(Color.FromRgb(144, 158, 221));
		/// <summary>
		/// Key-highlight variant of the table above; it differs only at indexes 2 and 11.
		/// </summary>
		static Brush[] pitchBgBrushTableRL = {
			pitchBgBrushR7,
			pitchBgBrushR0,
			pitchBgBrushRL6,
			pitchBgBrushR0,
			pitchBgBrushR5,
			pitchBgBrushR0,
			pitchBgBrushR4,
			pitchBgBrushR3,
			pitchBgBrushR0,
			pitchBgBrushR2,
			pitchBgBrushR0,
			pitchBgBrushRL1
		};
		static Pen meterLinePenR0 = new Pen(new SolidColorBrush(Color.FromRgb(66, 66, 66)), 1.0);
		static Pen meterLinePenR1 = new Pen(new SolidColorBrush(Color.FromRgb(35, 35, 35)), 1.0);
		static Pen meterLinePenR2 = new Pen(new SolidColorBrush(Color.FromRgb(86, 86, 86)), 1.0);
		/// <summary>
		/// Separator pens for scheme 1. The row choice still comes from pitchLineColorTable0, so
		/// only the colour comes from here.
		/// </summary>
		static Pen[] pitchLineColorTableR = {
			null, null, null, null, null, null,
			meterLinePenR0,
			null, null, null, null,
			meterLinePenR0
		};
		/// <summary>
		/// Vertical gradients from the lighter top colour to the darker bottom colour, filling
		/// unselected and selected notes in scheme 1.
		/// </summary>
		static LinearGradientBrush noteBrushR0 = new LinearGradientBrush(Color.FromRgb(255, 255, 178), Color.FromRgb(247, 240, 10), new Point(0.0, 0.0), new Point(0.0, 1.0));
		static LinearGradientBrush noteBrushR1 = new LinearGradientBrush(Color.FromRgb(171, 225, 255), Color.FromRgb(27, 172, 248), new Point(0.0, 0.0), new Point(0.0, 1.0));
		static Pen noteLinePenR0 = new Pen(new SolidColorBrush(Color.FromRgb(160, 145, 35)), 1.0);
		static Brush lyricBrushR0 = new SolidColorBrush(Color.FromRgb(93, 87, 92));

		static Brush pitchBgBrushP0 = new SolidColorBrush(Color.FromRgb(182, 184, 188));
		static Brush pitchBgBrushP1 = new SolidColorBrush(Color.FromRgb(240, 212, 212));
		static Brush pitchBgBrushP2 = new SolidColorBrush(Color.FromRgb(235, 219, 199));
		static Brush pitchBgBrushP3 = new SolidColorBrush(Color.FromRgb(228, 228, 198));
		static Brush pitchBgBrushP4 = new SolidColorBrush(Color.FromRgb(214, 225, 213));
		static Brush pitchBgBrushP5 = new SolidColorBrush(Color.FromRgb(219, 232, 241));
		static Brush pitchBgBrushP6 = new SolidColorBrush(Color.FromRgb(205, 210, 232));
		static Brush pitchBgBrushP7 = new SolidColorBrush(Color.FromRgb(223, 216, 230));
		/// <summary>
		/// Pale scheme 2 counterpart of pitchBgBrushTableR, indexed by the same key-relative
		/// degree.
		/// </summary>
		static Brush[] pitchBgBrushTableP = {
			pitchBgBrushP7,
			pitchBgBrushP0,
			pitchBgBrushP6,
			pitchBgBrushP0,
			pitchBgBrushP5,
			pitchBgBrushP0,
			pitchBgBrushP4,
			pitchBgBrushP3,
			pitchBgBrushP0,
			pitchBgBrushP2,
			pitchBgBrushP0,
			pitchBgBrushP1
		};
		static Brush pitchBgBrushPL1 = new SolidColorBrush(Color.FromRgb(255, 204, 207));
		static Brush pitchBgBrushPL6 = new SolidColorBrush(Color.FromRgb(184, 194, 244));
		static Brush[] pitchBgBrushTablePL = {
			pitchBgBrushP7,
			pitchBgBrushP0,
			pitchBgBrushPL6,
			pitchBgBrushP0,
			pitchBgBrushP5,
			pitchBgBrushP0,
			pitchBgBrushP4,
			pitchBgBrushP3,
			pitchBgBrushP0,
			pitchBgBrushP2,
			pitchBgBrushP0,
			pitchBgBrushPL1
		};
		static Pen meterLinePenP0 = new Pen(new SolidColorBrush(Color.FromRgb(153, 153, 153)), 1.0);
		static Pen meterLinePenP1 = new Pen(new SolidColorBrush(Color.FromRgb(109, 109, 109)), 1.0);
		static Pen meterLinePenP2 = new Pen(new SolidColorBrush(Color.FromRgb(174, 176, 179)), 1.0);
		static Pen[] pitchLineColorTableP = {
			null, null, null, null, null, null,
			meterLinePenP0,
			null, null, null, null,
			meterLinePenP0
		};
		static LinearGradientBrush noteBrushP0 = new LinearGradientBrush(Color.FromRgb(255, 255, 115), Color.FromRgb(209, 204, 5), new Point(0.0, 0.0), new Point(0.0, 1.0));
		static Pen noteLinePenP0 = new Pen(new SolidColorBrush(Color.FromRgb(160, 145, 35)), 1.0);

		static Brush pitchBgBrushM0 = new SolidColorBrush(Color.FromRgb(190, 205, 221));
		static Brush pitchBgBrushM1 = new SolidColorBrush(Color.FromRgb(213, 223, 232));
		/// <summary>
		/// Two-tone tables for scheme 3 and, with A, for scheme 5 and the light analysis view. They
		/// are indexed by pitch class only, with no key shift.
		/// </summary>
		static Brush[] pitchBgBrushTableM = {
			pitchBgBrushM1,
			pitchBgBrushM0,
			pitchBgBrushM1,
			pitchBgBrushM0,
			pitchBgBrushM1,
			pitchBgBrushM0,
			pitchBgBrushM1,
			pitchBgBrushM1,
			pitchBgBrushM0,
			pitchBgBrushM1,
			pitchBgBrushM0,
			pitchBgBrushM1
		};
		static Brush pitchBgBrushML0 = new SolidColorBrush(Color.FromRgb(203, 216, 229));
		static Brush pitchBgBrushML1 = new SolidColorBrush(Color.FromRgb(229, 236, 241));
		static Pen meterLinePenM0 = new Pen(new SolidColorBrush(Color.FromRgb(153, 153, 153)), 1.0);
		static Pen meterLinePenM1 = new Pen(new SolidColorBrush(Color.FromRgb(109, 109, 109)), 1.0);
		static Pen meterLinePenM2 = new Pen(new SolidColorBrush(Color.FromRgb(180, 192, 204)), 1.0);
		static Pen[] pitchLineColorTableM = {
			null, null, null, null, null, null,
			meterLinePenM0,
			null, null, null, null,
			meterLinePenM1
		};
		static Brush[] pitchBgBrushTableML = {
			pitchBgBrushM1,
			pitchBgBrushML0,
			pitchBgBrushML1,
			pitchBgBrushML0,
			pitchBgBrushML1,
			pitchBgBrushML0,
			pitchBgBrushML1,
			pitchBgBrushML1,
			pitchBgBrushML0,
			pitchBgBrushML1,
			pitchBgBrushML0,
			pitchBgBrushML1
		};

		static Brush pitchBgBrushA0 = new SolidColorBrush(Color.FromRgb(179, 179, 179));
		static Brush pitchBgBrushA1 = new SolidColorBrush(Color.FromRgb(194, 194, 194));
		static Brush[] pitchBgBrushTableA = {
			pitchBgBrushA1,
			pitchBgBrushA0,
			pitchBgBrushA1,
			pitchBgBrushA0,
			pitchBgBrushA1,
			pitchBgBrushA0,
			pitchBgBrushA1,
			pitchBgBrushA1,
			pitchBgBrushA0,
			pitchBgBrushA1,
			pitchBgBrushA0,
			pitchBgBrushA1
		};
		static Brush pitchBgBrushAL0 = new SolidColorBrush(Color.FromRgb(187, 187, 187));
		static Brush pitchBgBrushAL1 = new SolidColorBrush(Color.FromRgb(208, 208, 208));
		static Brush[] pitchBgBrushTableAL = {
			pitchBgBrushAL1,
			pitchBgBrushAL0,
			pitchBgBrushAL1,
			pitchBgBrushAL0,
			pitchBgBrushAL1,
			pitchBgBrushAL0,
			pitchBgBrushAL1,
			pitchBgBrushAL1,
			pitchBgBrushAL0,
			pitchBgBrushAL1,
			pitchBgBrushAL0,
			pitchBgBrushAL1
		};
		static Brush noteBrushA3 = new SolidColorBrush(Color.FromRgb(233, 233, 233));
		static Pen noteLinePenA3 = new Pen(new SolidColorBrush(Color.FromRgb(154, 154, 154)), 1.0);
		static Pen meterLinePenA0 = new Pen(new SolidColorBrush(Color.FromRgb(135, 135, 135)), 1.0);
		static Pen meterLinePenA1 = new Pen(new SolidColorBrush(Color.FromRgb(122, 122, 122)), 1.0);
		static Pen meterLinePenA2 = new Pen(new SolidColorBrush(Color.FromRgb(172, 172, 172)), 1.0);
		static Pen[] pitchLineColorTableA = {
			null, null, null, null, null, null,
			meterLinePenA0,
			null, null, null, null,
			meterLinePenA1
		};

		static Brush pitchBgBrushB0 = new SolidColorBrush(Color.FromRgb(39, 39, 39));
		static Brush pitchBgBrushB1 = new SolidColorBrush(Color.FromRgb(53, 53, 53));
		/// <summary>
		/// Dark tables for scheme 4 and for the analysis view when PianoRollAnalyzeBG is 4. B0
		/// fills normal rows and B3 the range area; the L tables are the highlight versions.
		/// </summary>
		static Brush[] pitchBgBrushTableB0 = {
			pitchBgBrushB1,
			pitchBgBrushB0,
			pitchBgBrushB1,
			pitchBgBrushB0,
			pitchBgBrushB1,
			pitchBgBrushB0,
			pitchBgBrushB1,
			pitchBgBrushB1,
			pitchBgBrushB0,
			pitchBgBrushB1,
			pitchBgBrushB0,
			pitchBgBrushB1
		};
		static Brush pitchBgBrushB2 = new SolidColorBrush(Color.FromRgb(26, 26, 26));
		static Brush pitchBgBrushB3 = new SolidColorBrush(Color.FromRgb(36, 36, 36));
		static Brush[] pitchBgBrushTableB3 = {
			pitchBgBrushB3,
			pitchBgBrushB2,
			pitchBgBrushB3,
			pitchBgBrushB2,
			pitchBgBrushB3,
			pitchBgBrushB2,
			pitchBgBrushB3,
			pitchBgBrushB3,
			pitchBgBrushB2,
			pitchBgBrushB3,
			pitchBgBrushB2,
			pitchBgBrushB3
		};
		static Brush pitchBgBrushBL0 = new SolidColorBrush(Color.FromRgb(47, 47, 47));
		static Brush pitchBgBrushBL1 = new SolidColorBrush(Color.FromRgb(70, 70, 70));
		static Brush[] pitchBgBrushTableB0L = {
			pitchBgBrushBL1,
			pitchBgBrushBL0,
			pitchBgBrushBL1,
			pitchBgBrushBL0,
			pitchBgBrushBL1,
			pitchBgBrushBL0,
			pitchBgBrushBL1,
			pitchBgBrushBL1,
			pitchBgBrushBL0,
			pitchBgBrushBL1,
			pitchBgBrushBL0,
			pitchBgBrushBL1
		};
		static Brush pitchBgBrushBL2 = new SolidColorBrush(Color.FromRgb(31, 31, 31));
		static Brush pitchBgBrushBL3 = new SolidColorBrush(Color.FromRgb(48, 48, 48));
		static Brush[] pitchBgBrushTableB3L = {
			pitchBgBrushBL3,
			pitchBgBrushBL2,
			pitchBgBrushBL3,
			pitchBgBrushBL2,
			pitchBgBrushBL3,
			pitchBgBrushBL2,
			pitchBgBrushBL3,
			pitchBgBrushBL3,
			pitchBgBrushBL2,
			pitchBgBrushBL3,
			pitchBgBrushBL2,
			pitchBgBrushBL3
		};
		static Pen meterLinePenB0 = new Pen(new SolidColorBrush(Color.FromRgb(23, 23, 23)), 1.0);
		static Pen meterLinePenB1 = new Pen(new SolidColorBrush(Color.FromRgb(10, 10, 10)), 1.0);
		static Pen meterLinePenB2 = new Pen(new SolidColorBrush(Color.FromRgb(33, 33, 33)), 1.0);
		static Pen meterLinePenB3 = new Pen(new SolidColorBrush(Color.FromRgb(20, 20, 20)), 1.0);
		static Pen meterLinePenB4 = new Pen(new SolidColorBrush(Color.FromRgb(0, 0, 0)), 1.0);
		static Pen meterLinePenB5 = new Pen(new SolidColorBrush(Color.FromRgb(23, 23, 23)), 1.0);
		/// <summary>
		/// Dark separator pens. The B table serves the normal area; the B0 table serves the range
		/// area beyond the score end in analysis and the normal rows of scheme 4.
		/// </summary>
		static Pen[] pitchLineColorTableB = {
			null, null, null, null, null, null,
			meterLinePenB0,
			null, null, null, null,
			meterLinePenB1
		};
		static Pen[] pitchLineColorTableB0 = {
			null, null, null, null, null, null,
			meterLinePenB3,
			null, null, null, null,
			meterLinePenB4
		};
		static LinearGradientBrush noteBrushB0 = new LinearGradientBrush(Color.FromRgb(220, 211, 78), Color.FromRgb(190, 171, 0), new Point(0.0, 0.0), new Point(0.0, 1.0));
		static LinearGradientBrush noteBrushB1 = new LinearGradientBrush(Color.FromRgb(146, 184, 214), Color.FromRgb(66, 141, 214), new Point(0.0, 0.0), new Point(0.0, 1.0));
		static Brush noteBrushB3 = new SolidColorBrush(Color.FromRgb(100, 100, 100));
		static Pen noteLinePenB0 = new Pen(new SolidColorBrush(Color.FromRgb(131, 106, 15)), 1.0);
		static Pen noteLinePenB1 = new Pen(new SolidColorBrush(Color.FromRgb(52, 100, 197)), 1.0);
		static Pen noteLinePenB3 = new Pen(new SolidColorBrush(Color.FromRgb(14, 14, 14)), 1.0);
		static Brush lyricBrushB3 = new SolidColorBrush(Color.FromRgb(0, 0, 0));
		static Brush areaBrushBL = new SolidColorBrush(Color.FromArgb(64, 128, 128, 128));
		static Brush areaBrushBD = new SolidColorBrush(Color.FromArgb(128, 128, 128, 128));

		/// <summary>
		/// Pens and brushes for overlays drawn above the roll: the song cursor, the cyan drag
		/// guides, the selection box and the thumbnail.
		/// </summary>
		static Pen songCursorPen = new Pen(Brushes.White, 2f);
		static Pen dragGuideLinePen = new Pen(Brushes.Cyan, 2f);
		static Pen dragGuideNoteLinePen = new Pen(Brushes.Cyan, 1f);
		static Brush dragGuideBrush = new SolidColorBrush(Color.FromArgb(192, 255, 255, 115));
		static Pen selectLinePen = new Pen(Brushes.Black, 1f);
		static Brush thumbnailNoteBrush = new SolidColorBrush(Color.FromRgb(255, 255, 115));
		static Brush thumbnailAreaBrush = new SolidColorBrush(Color.FromArgb(72, 255, 255, 255));
		static Pen thumbnailAreaPen = new Pen(Brushes.White, 1f);
		static Pen penGuideLinePen = new Pen(new SolidColorBrush(Color.FromRgb(108, 108, 108)), 2f);
		static Pen penGuideLinePenR = new Pen(new SolidColorBrush(Color.FromRgb(35, 35, 35)), 2f);
		static Pen penGuideLinePenP = new Pen(new SolidColorBrush(Color.FromRgb(131, 131, 131)), 2f);
		static Pen penGuideLinePenM = new Pen(new SolidColorBrush(Color.FromRgb(131, 131, 131)), 2f);
		static Pen penGuideLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(128, 128, 128)), 2f);
		static Pen penGuideLinePenA = new Pen(new SolidColorBrush(Color.FromRgb(122, 122, 122)), 2f);
		/// <summary>
		/// Guide-cursor pen for each PianoRollBG value, in order 0 to 5.
		/// </summary>
		static Pen[] penGuideLinePenTable = { penGuideLinePen, penGuideLinePenR, penGuideLinePenP, penGuideLinePenM, penGuideLinePenB, penGuideLinePenA };
		static Pen analyzeHorizontalLinePen = new Pen(Brushes.White, 1f);
		/// <summary>
		/// Curve pens come in families per parameter. The main pen draws the unedited curve, New
		/// the edited part, No the part where the edit is a gap, and Ref or RefB the reference
		/// curves on light or dark analysis backgrounds.
		/// </summary>
		static Pen logF0LinePen = new Pen(new SolidColorBrush(Color.FromRgb(35, 188, 0)), 2f);
		static Pen logF0NewLinePen = new Pen(Brushes.Orange, 2f);
		static Pen logF0NoLinePen = new Pen(Brushes.White, 2f);
		static Pen logF0RefLinePen = new Pen(new SolidColorBrush(Color.FromRgb(143, 191, 133)), 2f);
		static Pen logF0RefLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(57, 99, 50)), 2f);
		static Pen c0LinePen = new Pen(new SolidColorBrush(Color.FromRgb(80, 116, 255)), 2.0);
		static Pen c0NewLinePen = new Pen(Brushes.Orange, 2.0);
		static Pen c0RefLinePen = new Pen(new SolidColorBrush(Color.FromRgb(152, 166, 227)), 2.0);
		static Pen c0RefLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(56, 65, 120)), 2.0);
		static Pen vibAmpLinePen = new Pen(new SolidColorBrush(Color.FromRgb(9, 150, 255)), 2f);
		static Pen vibAmpNewLinePen = new Pen(Brushes.Orange, 2f);
		static Pen vibAmpNoLinePen = new Pen(Brushes.White, 2f);
		static Pen vibAmpRefLinePen = new Pen(new SolidColorBrush(Color.FromRgb(136, 179, 213)), 2f);
		static Pen vibAmpRefLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(53, 83, 111)), 2f);
		static Pen vibFrqLinePen = new Pen(new SolidColorBrush(Color.FromRgb(0, 172, 151)), 2f);
		static Pen vibFrqNewLinePen = new Pen(Brushes.Orange, 2f);
		static Pen vibFrqNoLinePen = new Pen(Brushes.White, 2f);
		static Pen vibFrqRefLinePen = new Pen(new SolidColorBrush(Color.FromRgb(133, 186, 180)), 2f);
		static Pen vibFrqRefLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(49, 86, 82)), 2f);
		static Pen alphaLinePen = new Pen(new SolidColorBrush(Color.FromRgb(237, 102, 0)), 2f);
		static Pen alphaNewLinePen = new Pen(Brushes.Orange, 2f);
		static Pen alphaRefLinePen = new Pen(new SolidColorBrush(Color.FromRgb(212, 161, 130)), 2f);
		static Pen alphaRefLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(118, 64, 23)), 2f);
		static Pen timingLinePen = new Pen(Brushes.MediumPurple, 1f);
		static Pen timingLinePen5 = new Pen(Brushes.Magenta, 1f);
		static Pen timingNewLinePen = new Pen(Brushes.Orange, 1f);
		static Pen timingNewLinePen5 = new Pen(Brushes.Gold, 1f);
		static Pen timingRefLinePen = new Pen(new SolidColorBrush(Color.FromRgb(178, 167, 201)), 1f);
		static Pen timingRefLinePen5 = new Pen(new SolidColorBrush(Color.FromRgb(205, 157, 205)), 1f);
		static Pen timingRefLinePenB = new Pen(new SolidColorBrush(Color.FromRgb(70, 59, 99)), 1f);
		static Pen timingRefLinePen5B = new Pen(new SolidColorBrush(Color.FromRgb(102, 48, 102)), 1f);
		static Pen timingHorizontalLinePen = new Pen(new SolidColorBrush(Color.FromRgb(224, 224, 224)), 1f);
		/// <summary>
		/// Translucent belts behind the phoneme labels of the timing view; the L version is used
		/// when drawing as a reference.
		/// </summary>
		static Brush timingBeltBgBrush = new SolidColorBrush(Color.FromArgb(160, 0, 0, 0));
		static Brush timingBeltBgBrushL = new SolidColorBrush(Color.FromArgb(112, 0, 0, 0));
		static Brush notFocusBrush = new SolidColorBrush(Color.FromArgb(128, 0, 0, 0));
		static Pen IntersectPen = new Pen(Brushes.Red, 2f);

		/// <summary>
		/// Images loaded through pack URIs from this assembly's Resources folder while the type is
		/// initialized. A failure there surfaces as a TypeInitializationException on first use of
		/// PianoRollPanel.
		/// </summary>
		static BitmapImage breathMarkImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/breath_mark.png", UriKind.Absolute));
		static BitmapImage analyzeTmgImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_tmg.png", UriKind.Absolute));
		static BitmapImage analyzePitImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_pit.png", UriKind.Absolute));
		static BitmapImage analyzeVolImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_vol.png", UriKind.Absolute));
		static BitmapImage analyzeViaImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_via.png", UriKind.Absolute));
		static BitmapImage analyzeVifImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_vif.png", UriKind.Absolute));
		static BitmapImage analyzeAlpImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_alp.png", UriKind.Absolute));
		static BitmapImage analyzeTmgSmallImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_tmg_s.png", UriKind.Absolute));
		static BitmapImage analyzePitSmallImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_pit_s.png", UriKind.Absolute));
		static BitmapImage analyzeVolSmallImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_vol_s.png", UriKind.Absolute));
		static BitmapImage analyzeViaSmallImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_via_s.png", UriKind.Absolute));
		static BitmapImage analyzeVifSmallImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_vif_s.png", UriKind.Absolute));
		static BitmapImage analyzeAlpSmallImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/analyze_alp_s.png", UriKind.Absolute));

		/// <summary>
		/// Freezes the shared brushes, pens and images so one instance can serve every panel.
		/// Frozen objects are read-only, so any later attempt to change a colour or thickness on
		/// one of these throws.
		/// </summary>
		static PianoRollPanel() {
			pitchBgBrush0.Freeze();
			pitchBgBrush1.Freeze();
			pitchBgBrush2.Freeze();
			pitchBgBrush3.Freeze();
			pitchBgBrush4.Freeze();
			pitchBgBrush5.Freeze();
			pitchBgBrush6.Freeze();
			pitchBgBrush7.Freeze();
			pitchBgBrushL0.Freeze();
			pitchBgBrushL1.Freeze();
			pitchBgBrushL2.Freeze();
			pitchBgBrushL3.Freeze();
			pitchBgBrushL4.Freeze();
			pitchBgBrushL5.Freeze();
			pitchBgBrushL6.Freeze();
			pitchBgBrushL7.Freeze();
			pitchLinePen1.Freeze();
			meterLinePen0.Freeze();
			meterLinePen1.Freeze();
			meterLinePen2.Freeze();
			meterLinePen3.Freeze();
			meterLinePen4.Freeze();
			meterLinePen5.Freeze();
			noteLinePen0.Freeze();
			noteLinePen1.Freeze();
			noteBrush0.Freeze();
			noteBrush1.Freeze();
			lyricBrush0.Freeze();
			lyricBrush1.Freeze();
			lyricBrush2.Freeze();
			areaBrushL.Freeze();
			areaBrushD.Freeze();

			pitchBgBrushR0.Freeze();
			pitchBgBrushR1.Freeze();
			pitchBgBrushR2.Freeze();
			pitchBgBrushR3.Freeze();
			pitchBgBrushR4.Freeze();
			pitchBgBrushR5.Freeze();
			pitchBgBrushR6.Freeze();
			pitchBgBrushR7.Freeze();
			pitchBgBrushRL1.Freeze();
			pitchBgBrushRL6.Freeze();
			meterLinePenR0.Freeze();
			meterLinePenR1.Freeze();
			meterLinePenR2.Freeze();
			noteBrushR0.Freeze();
			noteBrushR1.Freeze();
			noteLinePenR0.Freeze();
			lyricBrushR0.Freeze();

			pitchBgBrushP0.Freeze();
			pitchBgBrushP1.Freeze();
			pitchBgBrushP2.Freeze();
			pitchBgBrushP3.Freeze();
			pitchBgBrushP4.Freeze();
			pitchBgBrushP5.Freeze();
			pitchBgBrushP6.Freeze();
			pitchBgBrushP7.Freeze();
			pitchBgBrushPL1.Freeze();
			pitchBgBrushPL6.Freeze();
			meterLinePenP0.Freeze();
			meterLinePenP1.Freeze();
			meterLinePenP2.Freeze();
			noteBrushP0.Freeze();
			noteLinePenP0.Freeze();

			pitchBgBrushB0.Freeze();
			pitchBgBrushB1.Freeze();
			pitchBgBrushB2.Freeze();
			pitchBgBrushB3.Freeze();
			pitchBgBrushBL0.Freeze();
			pitchBgBrushBL1.Freeze();
			pitchBgBrushBL2.Freeze();
			pitchBgBrushBL3.Freeze();
			meterLinePenB0.Freeze();
			meterLinePenB1.Freeze();
			meterLinePenB2.Freeze();
			meterLinePenB3.Freeze();
			meterLinePenB4.Freeze();
			meterLinePenB5.Freeze();
			noteBrushB0.Freeze();
			noteBrushB1.Freeze();
			noteBrushB3.Freeze();
			noteLinePenB0.Freeze();
			noteLinePenB1.Freeze();
			noteLinePenB3.Freeze();
			lyricBrushB3.Freeze();
			areaBrushBL.Freeze();
			areaBrushBD.Freeze();

			pitchBgBrushM0.Freeze();
			pitchBgBrushM1.Freeze();
			pitchBgBrushML0.Freeze();
			pitchBgBrushML1.Freeze();
			meterLinePenM0.Freeze();
			meterLinePenM1.Freeze();
			meterLinePenM2.Freeze();

			pitchBgBrushA0.Freeze();
			pitchBgBrushA1.Freeze();
			pitchBgBrushAL0.Freeze();
			pitchBgBrushAL1.Freeze();
			noteBrushA3.Freeze();
			noteLinePenA3.Freeze();
			meterLinePenA0.Freeze();
			meterLinePenA1.Freeze();
			meterLinePenA2.Freeze();

			songCursorPen.Freeze();
			dragGuideLinePen.Freeze();
			dragGuideNoteLinePen.Freeze();
			dragGuideBrush.Freeze();
			selectLinePen.Freeze();
			thumbnailNoteBrush.Freeze();
			thumbnailAreaBrush.Freeze();
			thumbnailAreaPen.Freeze();
			penGuideLinePen.Freeze();
			penGuideLinePenR.Freeze();
			penGuideLinePenP.Freeze();
			penGuideLinePenM.Freeze();
			penGuideLinePenB.Freeze();
			penGuideLinePenA.Freeze();
			analyzeHorizontalLinePen.Freeze();
			logF0LinePen.Freeze();
			logF0NewLinePen.Freeze();
			logF0NoLinePen.Freeze();
			logF0RefLinePen.Freeze();
			logF0RefLinePenB.Freeze();
			c0LinePen.Freeze();
			c0NewLinePen.Freeze();
			c0RefLinePen.Freeze();
			c0RefLinePenB.Freeze();
			vibAmpLinePen.Freeze();
			vibAmpNewLinePen.Freeze();
			vibAmpNoLinePen.Freeze();
			vibAmpRefLinePen.Freeze();
			vibAmpRefLinePenB.Freeze();
			vibFrqLinePen.Freeze();
			vibFrqNewLinePen.Freeze();
			vibFrqNoLinePen.Freeze();
			vibFrqRefLinePen.Freeze();
			vibFrqRefLinePenB.Freeze();
			timingLinePen.Freeze();
			timingLinePen5.Freeze();
			timingNewLinePen.Freeze();
			timingNewLinePen5.Freeze();
			timingRefLinePen.Freeze();
			timingRefLinePen5.Freeze();
			timingRefLinePenB.Freeze();
			timingRefLinePen5B.Freeze();
			timingHorizontalLinePen.Freeze();
			timingBeltBgBrush.Freeze();
			timingBeltBgBrushL.Freeze();
			notFocusBrush.Freeze();
			IntersectPen.Freeze();

			breathMarkImage.Freeze();
			analyzeTmgImage.Freeze();
			analyzePitImage.Freeze();
			analyzeVolImage.Freeze();
			analyzeViaImage.Freeze();
			analyzeVifImage.Freeze();
			analyzeAlpImage.Freeze();
			analyzeTmgSmallImage.Freeze();
			analyzePitSmallImage.Freeze();
			analyzeVolSmallImage.Freeze();
			analyzeViaSmallImage.Freeze();
			analyzeVifSmallImage.Freeze();
			analyzeAlpSmallImage.Freeze();
		}

		/// <summary>
		/// Runs before any property values are applied, so the extent is built from the default
		/// MeterWidth and NoteHeight; later changes to those properties rescale it. The 104 rows
		/// cover pitches 103 down to 0.
		/// </summary>
		public PianoRollPanel() {
			InitExtentWidth();
			extent.Height = NoteHeight * 104;
			GuideCursorX = -1;
			lyricTypeface = new Typeface(LyricFontName);
			// The TextBlock font default gives status text the system font independent of the
			// lyric font setting.
			FontFamily systemFontFamily = (System.Windows.Controls.TextBlock.FontFamilyProperty.DefaultMetadata.DefaultValue) as FontFamily;
			systemTypeface = systemFontFamily != null ? new Typeface(systemFontFamily.Source) : lyricTypeface;
		}

		/// <summary>
		/// The extent is one measure longer than the 既定の小節数 setting, measured with the meter from
		/// 既定の拍子分子 and 既定の拍子分母, and widened to cover Score.MaxLength clocks. For example 32, 4/4
		/// and MeterWidth 80 give 33 × 320 = 10560 px. Scroll info is refreshed only when the width
		/// actually changes.
		/// </summary>
		internal void InitExtentWidth() {
			double extentWidth = (Settings.Default.既定の小節数 + 1) * MeterWidth * 4 / Settings.Default.既定の拍子分母 * Settings.Default.既定の拍子分子;
			if(Score != null && extentWidth < MeterWidth * Score.MaxLength / 960) {
				extentWidth = MeterWidth * Score.MaxLength / 960;
			}
			if(extent.Width != extentWidth) {
				extent.Width = extentWidth;
				if(ScrollOwner != null) {
					ScrollOwner.InvalidateScrollInfo();
				}
			}
		}

		/// <summary>
		/// Ensures the content is strictly wider than the viewport by adding whole measures, so the
		/// right end stays scrollable after zooming out.
		/// </summary>
		internal void CheckExtentWidth() {
			if(extent.Width <= viewport.Width) {
				ExtendExtentWidth(true, 1);
			}
		}

		/// <summary>
		/// Appends measures using the meter in force at the extent's last clock, never past
		/// Definition.MeasureMax. With adjustViewport it adds just enough measures to pass the
		/// viewport and does not refresh scroll info; length then only matters when the cap leaves
		/// it at 0. Otherwise it adds length measures and refreshes scroll info. Score must be set.
		/// </summary>
		internal void ExtendExtentWidth(bool adjustViewport, int length) {
			int measure, beat, tatum, beats, beatType;
			// Last clock inside the extent. For example, 10560 px at MeterWidth 80 is 126720
			// clocks, so 126719 is looked up.
			Score.GetLocation((int)(ExtentWidth * 960 / MeterWidth) - 1, out measure, out beat, out tatum, out beats, out beatType);
			if(measure + length >= Definition.MeasureMax) {
				length = Definition.MeasureMax - measure;
			}
			if(length > 0) {
				double width = MeterWidth * 4 / beatType * beats;
				if(adjustViewport) {
					// Smallest number of measures that makes the extent exceed the viewport. With
					// viewport 1000, extent 900 and 320 px measures, floor(100 / 320) + 1 = 1, so
					// the extent becomes 1220.
					double n = Math.Floor((viewport.Width - extent.Width) / width) + 1;
					extent.Width += width * n;
				} else {
					extent.Width += width * length;
					if(ScrollOwner != null) {
						ScrollOwner.InvalidateScrollInfo();
					}
				}
			}
		}

		/// <summary>
		/// Grows the extent by the number of measures between the current end and the measure
		/// holding clock, all at the meter found at the end. It also raises Score.MaxLength to the
		/// start of the measure after clock. A clock in or before the last measure adds no width
		/// but can still raise MaxLength.
		/// </summary>
		internal void ExtendExtentWidthByCLock(int clock) {
			int measure, beat, tatum, beats, beatType;
			Score.GetLocation((int)(ExtentWidth * 960 / MeterWidth) - 1, out measure, out beat, out tatum, out beats, out beatType);
			int measure2, beat2, tatum2, beats2, beatType2;
			Score.GetLocation(clock, out measure2, out beat2, out tatum2, out beats2, out beatType2);
			int length = measure2 - measure;
			if(length > 0) {
				double width = MeterWidth * 4 / beatType * beats;
				extent.Width += width * length;
				if(ScrollOwner != null) {
					ScrollOwner.InvalidateScrollInfo();
				}
			}
			int clock2 = Score.GetClock(measure2 + 1, 0, 0);
			if(clock2 > Score.MaxLength) {
				Score.MaxLength = clock2;
			}
		}

		/// <summary>
		/// Appends duration clocks of width (duration * MeterWidth / 960 px) and raises
		/// Score.MaxLength to the old end clock plus duration. A duration of 0 or less adds no
		/// width.
		/// </summary>
		internal void ExtendExtentWidthByDuration(int duration) {
			int clock = (int)(ExtentWidth * 960 / MeterWidth);
			int measure, beat, tatum, beats, beatType;
			Score.GetLocation(clock - 1, out measure, out beat, out tatum, out beats, out beatType);
			if(duration > 0) {
				double width = duration * MeterWidth / 960;
				extent.Width += width;
				if(ScrollOwner != null) {
					ScrollOwner.InvalidateScrollInfo();
				}
			}
			int addClock = clock + duration;
			if(addClock > Score.MaxLength) {
				Score.MaxLength = addClock;
			}
		}

		/// <summary>
		/// Starts a note drag only when x is at or beyond -offset.X plus one measure of the first
		/// BeatList meter. This is the boundary DrawPianoRoll calls pathBefore; for smaller x
		/// nothing changes and false is returned. DragNoteDuration is reset here and later set by
		/// the Create preview in OnRender.
		/// </summary>
		internal bool NoteDragStart(double x, double y, DragModeKind dragMode, ScoreNote note = null) {
			int beats, beatType;
			if(Score != null) {
				// BeatList must hold at least one entry whenever a Score is set.
				beats = Score.BeatList[0].Beats;
				beatType = Score.BeatList[0].BeatType;
			} else {
				beats = Settings.Default.既定の拍子分子;
				beatType = Settings.Default.既定の拍子分母;
			}
			double width = -offset.X + MeterWidth * 4 / beatType * beats;
			if(x >= width) {
				DragNote = note;
				DragNoteX = x;
				DragNoteDuration = 0;
				return DragStart(x, y, dragMode);
			}
			return false;
		}

		// ドラッグのスタート
		internal bool DragStart(double x, double y, DragModeKind dragMode) {
			IsDragging = true;
			IsDragScrollX = IsDragScrollY = false;
			DragBeginX = x;
			DragBeginY = y;
			DragBeginHorizontalOffset = HorizontalOffset;
			DragBeginVerticalOffset = VerticalOffset;
			DragMode = dragMode;
			// Free leaves both axes unlocked in the Move preview, whose locking only starts from
			// None.
			DragNoteDirection = DragDirection.Free;
			return true;
		}

		// x, y についてスクロールするか判定
		internal void CheckDragScroll(double x, double y) {
			if(!IsDragScrollX && Math.Abs(x + HorizontalOffset - DragBeginX) >= 4.0f) {
				IsDragScrollX = true;
			}
			if(!IsDragScrollY && Math.Abs(y + VerticalOffset - DragBeginY) >= 4.0f) {
				IsDragScrollY = true;
			}
		}

		/// <summary>
		/// Horizontal-only version of CheckDragScroll, with the same 4 px threshold and latch.
		/// </summary>
		internal void CheckDragScrollX(double x) {
			if(!IsDragScrollX && Math.Abs(x + HorizontalOffset - DragBeginX) >= 4.0f) {
				IsDragScrollX = true;
			}
		}

		/// <summary>
		/// Draws every note of score as a bar dipFactor px high in a miniature. Its x axis is
		/// playback seconds × 80 × horizontalScale, so tempo changes stretch or squeeze it. When
		/// pianoRollPanel is given, it also draws a translucent box marking the panel's visible
		/// clock and pitch range. Only notes overlapping horizontalOffset..horizontalOffset +
		/// viewportWidth are drawn.
		/// </summary>
		internal static void PianoThumbnailRender(Score score, DrawingContext drawingContext, double viewportWidth, double viewportHeight, double horizontalOffset, double horizontalScale, PianoRollPanel pianoRollPanel) {
			if(drawingContext != null && viewportWidth > 0 && viewportHeight > 0) {
				double height = viewportHeight;
				double dipFactor = 1;
				// Row height grows with the thumbnail: 3 px above 114 px of height, 2 px above 76
				// px, otherwise 1 px.
				if(height > 114) {
					dipFactor = 3;
				} else if(height > 76) {
					dipFactor = 2;
				}
				// Centres row 46 vertically. For height 120 with dipFactor 3, rectTop is 138 + 1.5
				// - 60 = 79.5, so pitch 57 (row 46) lands at 58.5.
				double rectTop = 46 * dipFactor + dipFactor / 2 - height / 2;
				int c = 0;
				int r = 0;
				double width = 0;
				long lastClock = 0;
				long c1;
				double tempo = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Settings.Default.既定のテンポ;
				double c1Clock = 0;
				double c2Clock = 0;
				double? c1Width = null;
				double? c2Width = null;
				if(pianoRollPanel != null) {
					// The panel's visible clock range. Their thumbnail x values are computed
					// inside whichever tempo segment contains them.
					c1Clock = pianoRollPanel.offset.X * 960 / pianoRollPanel.MeterWidth;
					c2Clock = (pianoRollPanel.offset.X + pianoRollPanel.ViewportWidth) * 960 / pianoRollPanel.MeterWidth;
				}
				// Each pass covers one tempo segment from lastClock to c1, the next clock where
				// the tempo changes. Entries repeating the current tempo are skipped, and with
				// none left c1 is a large end clock. Seconds are clocks * 60 / tempo / 960, so 960
				// clocks at tempo 120 add 0.5 s, which is 40 px at scale 1.
				do {
					double segmentTempo = tempo;
					c1 = 982056960L;
					while(r < Score.TempoList.Count) {
						ScoreTempo scoreTempo = Score.TempoList[r++];
						if(segmentTempo != scoreTempo.Tempo) {
							c1 = scoreTempo.Clock;
							tempo = scoreTempo.Tempo;
							break;
						}
					}
					if(pianoRollPanel != null) {
						if(c1Clock < c1 && !c1Width.HasValue) {
							// Thumbnail x of the panel's left and right edges, each taken in the
							// first segment that ends after it.
							c1Width = (width + (double)(c1Clock - lastClock) * 60 / segmentTempo / 960) * 80 * horizontalScale;
						}
						if(c2Clock < c1 && !c2Width.HasValue) {
							c2Width = (width + (double)(c2Clock - lastClock) * 60 / segmentTempo / 960) * 80 * horizontalScale;
						}
					}
					while(c < score.ElementList.Count) {
						if(score.ElementList[c].Type == ScoreElementType.Note) {
							ScoreNote note = (ScoreNote)score.ElementList[c];
							// Notes are expected in clock order. The first note at or after c1
							// ends this segment's pass and is handled with the next segment's
							// tempo.
							if(note.Clock >= c1) {
								break;
							}
							if(note.PitchStep >= 0) {
								double noteX = (width + (note.Clock - lastClock) * 60 / segmentTempo / 960) * 80 * horizontalScale;
								double noteWidth;
								long endClock = note.Clock + note.Duration;
								// A note crossing c1 has its width summed segment by segment over
								// the following tempo changes, up to the segment that holds its
								// end clock.
								if(endClock > c1) {
									int t2 = r;
									double secondWidth = width + (c1 - lastClock) * 60 / segmentTempo / 960;
									long clock2 = c1;
									double tempo2 = tempo;
									while(true) {
										double tt = tempo2;
										long tc = 982056960L;
										while(t2 < Score.TempoList.Count) {
											ScoreTempo scoreTempo = Score.TempoList[t2++];
											if(tt != scoreTempo.Tempo) {
												tc = scoreTempo.Clock;
												tempo2 = scoreTempo.Tempo;
												break;
											}
										}
										if(tc >= endClock) {
											noteWidth = (secondWidth + (endClock - clock2) * 60 / tt / 960) * 80 * horizontalScale - noteX;
											break;
										}
										secondWidth = secondWidth + (tc - clock2) * 60 / tt / 960;
										clock2 = tc;
									}
								} else {
									// A note inside one segment converts its duration at that
									// segment's tempo alone.
									noteWidth = note.Duration * 60 / segmentTempo / 960 * 80 * horizontalScale;
								}
								// Top relative to the centred window. Notes above or below it are
								// pinned to the top or bottom row rather than dropped.
								double noteTop = (103L - (note.PitchOctave * 12 + note.PitchStep)) * dipFactor - rectTop;
								// Since notes are ordered, the first one starting past the visible
								// range ends the note walk by moving c to the end.
								if(noteX >= horizontalOffset + viewportWidth) {
									c = score.ElementList.Count;
									break;
								} else if(noteX + noteWidth >= horizontalOffset) {
									if((noteTop + dipFactor) < dipFactor) {
										drawingContext.DrawRectangle(thumbnailNoteBrush, null, new Rect(noteX, 0, noteWidth, dipFactor));
									} else if(noteTop >= viewportHeight - dipFactor) {
										drawingContext.DrawRectangle(thumbnailNoteBrush, null, new Rect(noteX, viewportHeight - dipFactor, noteWidth, dipFactor));
									} else {
										drawingContext.DrawRectangle(thumbnailNoteBrush, null, new Rect(noteX, noteTop, noteWidth, dipFactor));
									}
								}
							}
						}
						c++;
					}
					// Adds this segment's seconds so the next segment's x values continue from its
					// end.
					width += (c1 - lastClock) * 60 / segmentTempo / 960;
					lastClock = c1;
				} while(c < score.ElementList.Count || (pianoRollPanel != null && !c2Width.HasValue));
				if(pianoRollPanel != null && c1Width.HasValue && c2Width.HasValue) {
					// Vertical span of the panel's viewport in thumbnail rows: offset.Y /
					// NoteHeight scaled by dipFactor, minus rectTop. It is then clipped to
					// 0..height, and nothing is drawn when the clipped height is not positive.
					double rectY = pianoRollPanel.offset.Y * dipFactor / pianoRollPanel.NoteHeight - rectTop;
					double rectH = pianoRollPanel.ViewportHeight * dipFactor / pianoRollPanel.NoteHeight;
					if(rectY < 0) {
						rectH = rectH + rectY;
						rectY = 0;
					}
					if(rectY + rectH > height) {
						rectH = height - rectY;
					}
					if(rectH > 0) {
						drawingContext.DrawRectangle(thumbnailAreaBrush, null, new Rect(c1Width.Value, rectY, (c2Width - c1Width).Value, rectH));
					}
				}
			}
		}

		/// <summary>
		/// Draws the analysis overlay in two layers. The sub layer (reference curves, axis lines,
		/// status messages) depends only on the score and view; the main layer (the edited curve
		/// with mouse splits, drag offsets and NavigationNumeric) follows the mouse.
		/// RenderBackingStore bakes in the sub layer, and OnRender draws the main layer every frame
		/// and the sub layer only outside drags. The icons are drawn on every call.
		/// </summary>
		void AnalyzeRender(DrawingContext drawingContext, bool isDrawMain, bool isDrawSub) {
			double topPos = 33;
			if(Score != null && !Score.IsLoadError) {
				Point mousePoint = Mouse.GetPosition(this);
				// Curves other than LogF0 share the band from y 8 to viewport height - 8, bounded
				// by the white lines drawn at 7.5 and vibAmpBottom + 0.5.
				double vibAmpHeight = viewport.Height - 8.0f - 8;
				double vibAmpBottom = viewport.Height - 8.0f;
				// LogF0 curves use the piano-row scale. Value LogF0Min sits at the centre of row
				// PitchRawBottom (logF0Pos), and LogF0Min + LogF0Range at the centre of row 0.
				// These are the two lines drawn in mode 1.
				double logF0Bottom = NoteHeight * Definition.PitchRawBottom;
				double logF0Pos = logF0Bottom - offset.Y + (NoteHeight / 2) + 0.5;

				// Without BaseTiming no curves are drawn; the sub layer then shows a single status
				// message.
				if(Score.BaseTiming != null) {
					if(isDrawSub) {
						if(AnalyzeMode != 5 && (AnalyzeRefer & AnalyzeFlags.Timing) != 0) {
							DrawTimingPoint(drawingContext, mousePoint, true);
						}
						// Vibrato reference curves are drawn only when Score.IsVibrato is set.
						if(Score.IsVibrato) {
							if(AnalyzeMode == 1 && (AnalyzeRefer & (AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq)) != 0) {
								linePointsLogF0WithVib[0] = GetParameterPoint2(logF0Bottom, logF0Pos, Definition.LogF0Min, Definition.LogF0Range, Score.LogF0WithVib, null);
								DrawLines(drawingContext, (PianoRollAnalyzeBG == 4 ? logF0RefLinePenB : logF0RefLinePen), linePointsLogF0WithVib[0]);
							}
							if(AnalyzeMode != 4 && (AnalyzeRefer & AnalyzeFlags.VibFrq) != 0) {
								linePointsVibFrq[0] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, 2, 8, Score.BaseVibFrq, Score.NewVibFrq);
								DrawLines(drawingContext, (PianoRollAnalyzeBG == 4 ? vibFrqRefLinePenB : vibFrqRefLinePen), linePointsVibFrq[0]);
							}
							if(AnalyzeMode != 3 && (AnalyzeRefer & AnalyzeFlags.VibAmp) != 0) {
								linePointsVibAmp[0] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, 0, 200, Score.BaseVibAmp, Score.NewVibAmp);
								DrawLines(drawingContext, (PianoRollAnalyzeBG == 4 ? vibAmpRefLinePenB : vibAmpRefLinePen), linePointsVibAmp[0]);
							}
						}
						if(AnalyzeMode != 2 && (AnalyzeRefer & AnalyzeFlags.C0) != 0) {
							linePointsC0[0] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, Definition.C0Min, Definition.C0Range, Score.BaseC0, Score.NewC0);
							DrawLinesFast(drawingContext, (PianoRollAnalyzeBG == 4 ? c0RefLinePenB : c0RefLinePen), linePointsC0[0]);
						}
						if(AnalyzeMode != 1 && (AnalyzeRefer & AnalyzeFlags.LogF0) != 0) {
							// With vibrato on, the reference pitch curve is the one with vibrato
							// applied; otherwise it is the base curve, overridden where an edit
							// exists.
							if(Score.IsVibrato && Score.LogF0WithVib != null) {
								linePointsLogF0WithVib[0] = GetParameterPoint2(logF0Bottom, logF0Pos, Definition.LogF0Min, Definition.LogF0Range, Score.LogF0WithVib, null);
								DrawLines(drawingContext, (PianoRollAnalyzeBG == 4 ? logF0RefLinePenB : logF0RefLinePen), linePointsLogF0WithVib[0]);
							} else {
								linePointsLogF0[0] = GetParameterPoint2(logF0Bottom, logF0Pos, Definition.LogF0Min, Definition.LogF0Range, Score.BaseLogF0, Score.NewLogF0);
								DrawLines(drawingContext, (PianoRollAnalyzeBG == 4 ? logF0RefLinePenB : logF0RefLinePen), linePointsLogF0[0]);
							}
						}
						if(AnalyzeMode != 6 && (AnalyzeRefer & AnalyzeFlags.Alpha) != 0) {
							linePointsAlpha[0] = GetAlphaParameterPoint2(vibAmpHeight, vibAmpBottom, Definition.AlphaMin, Definition.AlphaRange, Score.CS7EngineAlpha, Score.NewAlpha);
							DrawLinesFast(drawingContext, (PianoRollAnalyzeBG == 4 ? alphaRefLinePenB : alphaRefLinePen), linePointsAlpha[0]);
						}
					}
					// Timing mode draws its lines as the main layer; the other modes draw axis
					// lines in the sub layer and the curve in the main layer.
					if(AnalyzeMode == 5) {
						if(isDrawMain) {
							DrawTimingPoint(drawingContext, mousePoint, false);
						}
					} else if(AnalyzeMode == 1) {
						if(isDrawSub) {
							double y = NoteHeight / 2 - offset.Y;
							if(y >= 0) {
								drawingContext.DrawLine(analyzeHorizontalLinePen, new Point(0, y), new Point(viewport.Width, y));
							}
							if(logF0Pos < viewport.Height) {
								drawingContext.DrawLine(analyzeHorizontalLinePen, new Point(0, logF0Pos), new Point(viewport.Width, logF0Pos));
							}
						}
						if(isDrawMain) {
							// Intersect mode shows the full base curve and the intersect
							// parameter, ignoring the mouse and drags.
							if(IsIntersectMode) {
								linePoints[0] = GetParameterPoint2(logF0Bottom, logF0Pos, Definition.LogF0Min, Definition.LogF0Range, Score.BaseLogF0, Score.NewLogF0);
								DrawLines(drawingContext, logF0LinePen, linePoints[0]);
								linePoints[1] = GetParameterPoint2(logF0Bottom, logF0Pos, Definition.LogF0Min, Definition.LogF0Range, Score.IntersectParameter, null);
								DrawLines(drawingContext, IntersectPen, linePoints[1]);
							} else {
								// Otherwise the curve is split into base, edited and gap lists,
								// with the mouse and any ParamMove drag applied.
								GetParameterPoint(mousePoint, logF0Bottom, logF0Pos, Definition.LogF0Min, Definition.LogF0Range, Score.BaseLogF0, Score.NewLogF0, ref linePoints);
								DrawLines(drawingContext, logF0LinePen, linePoints[0]);
								DrawLines(drawingContext, logF0NewLinePen, linePoints[1]);
								DrawLines(drawingContext, logF0NoLinePen, linePoints[2]);
							}
						}
					} else {
						if(isDrawSub) {
							drawingContext.DrawLine(analyzeHorizontalLinePen, new Point(0, 7.5), new Point(viewport.Width, 7.5));
							drawingContext.DrawLine(analyzeHorizontalLinePen, new Point(0, vibAmpBottom + 0.5), new Point(viewport.Width, vibAmpBottom + 0.5));
						}
						if(isDrawMain) {
							if(AnalyzeMode == 2) {
								if(IsIntersectMode) {
									linePoints[0] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, Definition.C0Min, Definition.C0Range, Score.BaseC0, Score.NewC0);
									DrawLinesFast(drawingContext, c0LinePen, linePoints[0]);
									linePoints[1] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, Definition.C0Min, Definition.C0Range, Score.IntersectParameter, null);
									DrawLines(drawingContext, IntersectPen, linePoints[1]);
								} else {
									GetParameterPoint(mousePoint, vibAmpHeight, vibAmpBottom, Definition.C0Min, Definition.C0Range, Score.BaseC0, Score.NewC0, ref linePoints);
									DrawLinesFast(drawingContext, c0LinePen, linePoints[0]);
									DrawLines(drawingContext, c0NewLinePen, linePoints[1]);
								}
							} else if(AnalyzeMode == 3) {
								if(IsIntersectMode) {
									linePoints[0] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, 0, 200, Score.BaseVibAmp, Score.NewVibAmp);
									DrawLines(drawingContext, vibAmpLinePen, linePoints[0]);
									linePoints[1] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, 0, 200, Score.IntersectParameter, null);
									DrawLines(drawingContext, IntersectPen, linePoints[1]);
								} else {
									GetParameterPoint(mousePoint, vibAmpHeight, vibAmpBottom, 0, 200, Score.BaseVibAmp, Score.NewVibAmp, ref linePoints);
									DrawLines(drawingContext, vibAmpLinePen, linePoints[0]);
									DrawLines(drawingContext, vibAmpNewLinePen, linePoints[1]);
									DrawLines(drawingContext, vibAmpNoLinePen, linePoints[2]);
								}
							} else if(AnalyzeMode == 4) {
								if(IsIntersectMode) {
									linePoints[0] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, 2, 8, Score.BaseVibFrq, Score.NewVibFrq);
									DrawLines(drawingContext, vibFrqLinePen, linePoints[0]);
									linePoints[1] = GetParameterPoint2(vibAmpHeight, vibAmpBottom, 2, 8, Score.IntersectParameter, null);
									DrawLines(drawingContext, IntersectPen, linePoints[1]);
								} else {
									GetParameterPoint(mousePoint, vibAmpHeight, vibAmpBottom, 2, 8, Score.BaseVibFrq, Score.NewVibFrq, ref linePoints);
									DrawLines(drawingContext, vibFrqLinePen, linePoints[0]);
									DrawLines(drawingContext, vibFrqNewLinePen, linePoints[1]);
									DrawLines(drawingContext, vibFrqNoLinePen, linePoints[2]);
								}
							} else if(AnalyzeMode == 6) {
								if(IsIntersectMode) {
									linePoints[0] = GetAlphaParameterPoint2(vibAmpHeight, vibAmpBottom, Definition.AlphaMin, Definition.AlphaRange, Score.CS7EngineAlpha, Score.NewAlpha);
									DrawLinesFast(drawingContext, alphaLinePen, linePoints[0]);
									linePoints[1] = GetAlphaParameterPoint2(vibAmpHeight, vibAmpBottom, Definition.AlphaMin, Definition.AlphaRange, Score.CS7EngineAlpha, Score.IntersectParameter);
									DrawLines(drawingContext, IntersectPen, linePoints[1]);
								} else {
									GetAlphaParameterPoint(mousePoint, vibAmpHeight, vibAmpBottom, Definition.AlphaMin, Definition.AlphaRange, Score.CS7EngineAlpha, Score.NewAlpha, ref linePoints);
									DrawLinesFast(drawingContext, alphaLinePen, linePoints[0]);
									DrawLines(drawingContext, alphaNewLinePen, linePoints[1]);
								}
							}
						}
					}
					if(isDrawSub) {
						// Status messages stack downward from topPos, each advancing it by its
						// text height.
						if(!Score.IsVibrato && (AnalyzeRefer & (AnalyzeFlags.LogF0 | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | (AnalyzeFlags)32)) != 0) {
							FormattedText text = new FormattedText(Properties.Resources.VibratoDisabled, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, systemTypeface, LyricFontSize, Brushes.Red, DpiScale);
							drawingContext.DrawText(text, new Point(11, topPos));
							topPos += text.Height;
						}
						if(Score.isBusy && Score.AnalyzingFlag && !IsPlay) {
							FormattedText text = new FormattedText(Properties.Resources.CalculatingParameters, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, systemTypeface, LyricFontSize, Brushes.Red, DpiScale);
							drawingContext.DrawText(text, new Point(11, topPos));
						} else if(AnalyzeMode != 5 && ((int)Score.AnalyzedFlag & 30) == 0) {
							FormattedText text = new FormattedText(Properties.Resources.ParametersCannotBeCalculated, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, systemTypeface, LyricFontSize, Brushes.Red, DpiScale);
							drawingContext.DrawText(text, new Point(11, topPos));
						}
					}
					// NavigationNumeric is drawn only while the pointer is inside the viewport.
					if(isDrawMain && NavigationNumeric != null && mousePoint.X >= 0 && mousePoint.X < viewport.Width && mousePoint.Y >= 0 && mousePoint.Y < viewport.Height) {
						FormattedText text = new FormattedText(NavigationNumeric, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, systemTypeface, 12, Brushes.White, DpiScale);
						double posX = mousePoint.X;
						double posY = mousePoint.Y + 32;
						drawingContext.DrawText(text, new Point(posX, posY));
					}
				} else if(isDrawSub) {
					// Without timing data the message depends on playback: cannot-be-calculated
					// while playing, calculating otherwise.
					FormattedText text = new FormattedText(Score.isPlay || IsPlay ? Properties.Resources.ParametersCannotBeCalculated : Properties.Resources.CalculatingParameters, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, systemTypeface, LyricFontSize, Brushes.Red, DpiScale);
					drawingContext.DrawText(text, new Point(11, topPos));
				}
			} else if(isDrawSub) {
				FormattedText text = new FormattedText(Properties.Resources.InvalidVoice, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, systemTypeface, LyricFontSize, Brushes.Red, DpiScale);
				drawingContext.DrawText(text, new Point(11, topPos));
			}

			// Icons take slots in a fixed order and skip the current mode, so their positions
			// shift with the mode and flags.
			int p = 0;
			if(AnalyzeMode != 5 && (AnalyzeRefer & AnalyzeFlags.Timing) != 0) {
				drawingContext.DrawImage(analyzeTmgSmallImage, analyzeSmallImagePoint[p++]);
			}
			if(AnalyzeMode != 2 && (AnalyzeRefer & AnalyzeFlags.C0) != 0) {
				drawingContext.DrawImage(analyzeVolSmallImage, analyzeSmallImagePoint[p++]);
			}
			if(AnalyzeMode != 1 && (AnalyzeRefer & AnalyzeFlags.LogF0) != 0) {
				drawingContext.DrawImage(analyzePitSmallImage, analyzeSmallImagePoint[p++]);
			}
			if(AnalyzeMode != 3 && (AnalyzeRefer & AnalyzeFlags.VibAmp) != 0) {
				drawingContext.DrawImage(analyzeViaSmallImage, analyzeSmallImagePoint[p++]);
			}
			if(AnalyzeMode != 4 && (AnalyzeRefer & AnalyzeFlags.VibFrq) != 0) {
				drawingContext.DrawImage(analyzeVifSmallImage, analyzeSmallImagePoint[p++]);
			}
			if(AnalyzeMode != 6 && (AnalyzeRefer & AnalyzeFlags.Alpha) != 0) {
				drawingContext.DrawImage(analyzeAlpSmallImage, analyzeSmallImagePoint[p]);
			}

			// Mode icon at a fixed spot; AnalyzeMode must be 1 to 6 here.
			drawingContext.DrawImage(analyzeModeImage[AnalyzeMode], new Rect(11, 9, 48, 20));
		}

		// マウスで指して場所の値を返す
		int GetParameterPoint(Point mousePoint, double height, double bottom, double min, double range, double[] baseData, double[] newData, ref List<Point>[] points) {
			int pos = -1;
			// ドラッグ時のグラフの移動
			double dragMinX = RangeSelectionClock * MeterWidth / 960;
			double dragMaxX = (RangeSelectionClock + RangeSelectionDuration) * MeterWidth / 960;
			int clock = 0;
			double clockX = 0.0f;
			double posX = 0.0f;
			double keepTempo = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Settings.Default.既定のテンポ;
			points[0] = new List<Point>();
			points[1] = new List<Point>();
			points[2] = new List<Point>();
			Point prevPoint0 = pointNoData;
			Point prevPoint1 = pointNoData;
			// Vertical pointer travel since the drag start in content pixels. It is added to
			// samples inside the range so the preview follows the pointer before any value
			// changes.
			double dragY = (IsDragging && DragMode == DragModeKind.ParamMove) ? mousePoint.Y + offset.Y - DragBeginY : 0;
			double pntX = 0;
			double pntPosX = 0;
			while(true) {
				double segmentTempo = keepTempo;
				double tick = 982056960;
				while(clock < Score.TempoList.Count) {
					ScoreTempo scoreTempo = Score.TempoList[clock++];
					if(segmentTempo != scoreTempo.Tempo) {
						tick = scoreTempo.Clock;
						keepTempo = scoreTempo.Tempo;
						break;
					}
				}
				// Segment length in milliseconds is clocks * 60000 / tempo / 960, and wid is
				// pixels per 5 ms sample. At tempo 120 and MeterWidth 80, wid is 0.8 px, so wid2
				// steps 1 px and some samples are skipped; at MeterWidth 160 it is 1.6 px and
				// every sample gets a point.
				double widvalue = (tick - posX) * 60000 / segmentTempo / 960;
				double wid = MeterWidth * segmentTempo * 5 / 60000;
				double wid2 = wid < 1 ? 1 : wid;
				// Segments that end left of the viewport only advance the running counters at the
				// bottom of the loop.
				if(pntPosX + widvalue / 5 * wid > offset.X) { // point(interval-default:1pixel)毎に処理
					// 画面左部の計算
					if(pntPosX < offset.X) {
						// Moves the start to between wid2 and 0 px left of the viewport edge, so
						// the first segment enters from off screen.
						double mod = (offset.X - pntPosX) % wid2;
						pntPosX = mod != 0 ? (offset.X + mod) - wid2 : offset.X;
					}
					int ptIndex;
					// Sample index for this x: milliseconds before the segment / 5 plus pixels
					// into the segment / wid. The loop ends once the index passes the segment's
					// end.
					while((ptIndex = (int)(clockX / 5 + (pntPosX - pntX) / wid)) * 5 < clockX + widvalue) {
						if(pntPosX - offset.X >= viewport.Width + wid2 || ptIndex >= baseData.Length || ptIndex >= newData.Length) {
							return pos;
						}
						// The previous base point, kept so an edited run can start from it and
						// join the base line.
						Point lastPrevPoint1 = prevPoint0;
						if(baseData[ptIndex] == -1E+10 || newData[ptIndex] == -1E+10) {
							// Base present but the edit is a gap: the base value goes to list 2.
							// It also goes to list 0 when the previous step was a valid base
							// point, so the normal line ends where the white one starts.
							if(baseData[ptIndex] != -1E+10 && newData[ptIndex] == -1E+10) {
								double linePosY = Math.Floor(bottom - ((baseData[ptIndex] - min) * height / range));
								// Collapses runs of equal y to their two ends. When the last two
								// points already share this y, the last is replaced, so a flat run
								// of 100 samples keeps only its first and final points.
								if(points[2].Count >= 2) {
									if(points[2][points[2].Count - 1].Y == linePosY) {
										if(points[2][points[2].Count - 2].Y == linePosY) {
											points[2].RemoveAt(points[2].Count - 1);
										}
									}
								}
								Point point2 = new Point(pntPosX - offset.X, linePosY);
								points[2].Add(point2);
								if(lastPrevPoint1 != pointNoData) {
									points[0].Add(point2);
								}
							} else if(points[2].Count >= 1 && points[2][points[2].Count - 1] != pointNoData) {
								points[2].Add(pointNoData);
							}
							// A gap in either array breaks list 0 and forgets the previous base
							// point.
							prevPoint0 = pointNoData;
							if(points[0].Count >= 1 && points[0][points[0].Count - 1] != pointNoData) {
								points[0].Add(pointNoData);
							}
						} else {
							double linePosY = Math.Floor(bottom - ((baseData[ptIndex] - min) * height / range));
							if(points[0].Count >= 2) {
								if(points[0][points[0].Count - 1].Y == linePosY) {
									if(points[0][points[0].Count - 2].Y == linePosY) {
										points[0].RemoveAt(points[0].Count - 1);
									}
								}
							}
							prevPoint0 = new Point(pntPosX - offset.X, linePosY);
							points[0].Add(prevPoint0);
							// Coming out of an edit gap, list 2 is closed at this base point and
							// then broken.
							if(points[2].Count >= 1 && points[2][points[2].Count - 1] != pointNoData) {
								if(prevPoint0 != pointNoData) {
									points[2].Add(prevPoint0);
								}
								points[2].Add(pointNoData);
							}
						}
						// The edited curve takes a point where newData holds a value. During a
						// ParamMove drag inside the range it also takes one where only the base
						// value exists, so the dragged preview covers unedited samples too.
						if((newData[ptIndex] != -2E+10 && newData[ptIndex] != -1E+10) || ((IsDragging && DragMode == DragModeKind.ParamMove && pntPosX >= dragMinX && pntPosX <= dragMaxX) && newData[ptIndex] == -2E+10 && baseData[ptIndex] != -1E+10)) {
							// A new edited run starts from the previous base point, so it joins
							// the base line without a jump.
							if(prevPoint1 == pointNoData && lastPrevPoint1 != pointNoData) {
								points[1].Add(lastPrevPoint1);
							}
							// Unedited samples reached through the drag branch use the base value.
							double val = newData[ptIndex] == -2E+10 ? baseData[ptIndex] : newData[ptIndex];
							double linePosY = Math.Floor(bottom - ((val - min) * height / range));
							if(IsDragging && DragMode == DragModeKind.ParamMove && pntPosX >= dragMinX && pntPosX <= dragMaxX) {
								linePosY += dragY;
							}
							if(points[1].Count >= 2) {
								if(points[1][points[1].Count - 1].Y == linePosY) {
									if(points[1][points[1].Count - 2].Y == linePosY) {
										points[1].RemoveAt(points[1].Count - 1);
									}
								}
							}
							prevPoint1 = new Point(pntPosX - offset.X, linePosY);
							points[1].Add(prevPoint1);
						} else {
							// Leaving an edited run ends it at the current base point and adds a
							// break.
							if(newData[ptIndex] == -2E+10 || newData[ptIndex] == -1E+10) {
								if(prevPoint1 != pointNoData) {
									if(prevPoint0 != pointNoData) {
										points[1].Add(prevPoint0);
									}
									points[1].Add(pointNoData);
								}
								prevPoint1 = pointNoData;
							}
						}
						// At the first step at or right of the mouse, the index is recomputed from
						// the exact mouse x rather than this step's x.
						if (pos < 0 && (pntPosX >= mousePoint.X + offset.X)) {
							double distanceIntoSegment = mousePoint.X + offset.X - pntX;
							pos = (int)(clockX / 5 + distanceIntoSegment / wid);
						}
						pntPosX += wid2;
					}
				}
				// The next segment starts where this one ends in pixels. pntX and clockX hold that
				// start in pixels and milliseconds.
				pntPosX = pntX + wid * widvalue / 5;
				pntX = pntPosX;
				clockX += widvalue;
				posX = tick;
			}
		}

		/// <summary>
		/// Same tempo-segment walk as GetParameterPoint, producing one list: the edited value where
		/// newData holds one (newData may be null), a break on -1E+10 in either array, and the base
		/// value otherwise. It serves reference curves and intersect mode, so it ignores the mouse
		/// and drags.
		/// </summary>
		List<Point> GetParameterPoint2(double height, double bottom, double min, double range, double[] baseData, double[] newData) {
			int count = 0;
			double clockX = 0;
			double posX = 0;
			double now = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Settings.Default.既定のテンポ;
			List<Point> points = new List<Point>();
			double linePntX = 0;
			double linePosX = 0;
			while(true) {
				double segmentTempo = now;
				double tick = 982056960;
				while(count < Score.TempoList.Count) {
					ScoreTempo scoreTempo = Score.TempoList[count++];
					if(segmentTempo != scoreTempo.Tempo) {
						tick = scoreTempo.Clock;
						now = scoreTempo.Tempo;
						break;
					}
				}
				double widvalue = (tick - posX) * 60000 / segmentTempo / 960;
				double wid = MeterWidth * segmentTempo * 5 / 60000;
				double wid2 = wid < 1 ? 1 : wid;
				if(linePosX + widvalue / 5 * wid > offset.X) { // point(interval-default:1pixel)毎に処理
					// 画面左部の計算
					if(linePosX < offset.X) {
						double mod = (offset.X - linePosX) % wid2;
						linePosX = mod != 0 ? (offset.X + mod) - wid2 : offset.X;
					}
					int ptIndex;
					while((ptIndex = (int)(clockX / 5 + (linePosX - linePntX) / wid)) * 5 < clockX + widvalue) {
						if(linePosX - offset.X >= viewport.Width + wid2 || ptIndex >= baseData.Length) {
							return points;
						}
						// With null newData every sample falls through to the gap check or the
						// base value.
						if(newData != null && newData[ptIndex] != -2E+10 && newData[ptIndex] != -1E+10) {
							double val = newData[ptIndex] == -2E+10 ? baseData[ptIndex] : newData[ptIndex];
							double linePosY = Math.Floor(bottom - ((val - min) * height / range));
							if(points.Count >= 2) {
								if(points[points.Count - 1].Y == linePosY) {
									if(points[points.Count - 2].Y == linePosY) {
										points.RemoveAt(points.Count - 1);
									}
								}
							}
							points.Add(new Point(linePosX - offset.X, linePosY));
						} else if(baseData[ptIndex] == -1E+10 || (newData != null && newData[ptIndex] == -1E+10)) {
							if(points.Count >= 1 && points[points.Count - 1] != pointNoData) {
								points.Add(pointNoData);
							}
						} else {
							double linePosY = Math.Floor(bottom - ((baseData[ptIndex] - min) * height / range));
							if(points.Count >= 2) {
								if(points[points.Count - 1].Y == linePosY) {
									if(points[points.Count - 2].Y == linePosY) {
										points.RemoveAt(points.Count - 1);
									}
								}
							}
							points.Add(new Point(linePosX - offset.X, linePosY));
						}
						linePosX += wid2;
					}
				}
				linePosX = linePntX + wid * widvalue / 5;
				linePntX = linePosX;
				clockX += widvalue;
				posX = tick;
			}
		}

		/// <summary>
		/// Alpha variant where the base is a single number. List 0 is a flat line at the base level
		/// from x 0 to one step before the walk ends. newData holds offsets added to the base and
		/// clamped to AlphaMin..AlphaMax, with 0 marking an unedited sample; list 2 stays empty.
		/// </summary>
		void GetAlphaParameterPoint(Point mousePoint, double height, double bottom, double min, double range, double baseData, double[] newData, ref List<Point>[] points) {
			// ドラッグ時のグラフの移動
			double dragMinX = RangeSelectionClock * MeterWidth / 960;
			double dragMaxX = (RangeSelectionClock + RangeSelectionDuration) * MeterWidth / 960;
			double linePosY = Math.Floor(bottom - (((baseData) - min) * height / range));
			points[0] = new List<Point>();
			points[0].Add(new Point(0, linePosY));
			int count = 0;
			double clockX = 0.0f;
			double posX = 0.0f;
			double keepTempo = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Settings.Default.既定のテンポ;
			points[1] = new List<Point>();
			points[2] = new List<Point>();
			Point prevPoint0 = pointNoData;
			Point prevPoint1 = pointNoData;
			double dragY = (IsDragging && DragMode == DragModeKind.ParamMove) ? mousePoint.Y + offset.Y - DragBeginY : 0;
			double pntX = 0;
			double pntPosX = 0;
			while(true) {
				double segmentTempo = keepTempo;
				double tick = 982056960;
				while(count < Score.TempoList.Count) {
					ScoreTempo scoreTempo = Score.TempoList[count++];
					if(segmentTempo != scoreTempo.Tempo) {
						tick = scoreTempo.Clock;
						keepTempo = scoreTempo.Tempo;
						break;
					}
				}
				double widvalue = (tick - posX) * 60000 / segmentTempo / 960;
				double wid = MeterWidth * segmentTempo * 5 / 60000;
				double wid2 = wid < 1 ? 1 : wid;
				if(pntPosX + widvalue / 5 * wid > offset.X) { // point(interval-default:1pixel)毎に処理
					// 画面左部の計算
					if(pntPosX < offset.X) {
						double mod = (offset.X - pntPosX) % wid2;
						pntPosX = mod != 0 ? (offset.X + mod) - wid2 : offset.X;
					}
					int ptIndex;
					while((ptIndex = (int)(clockX / 5 + (pntPosX - pntX) / wid)) * 5 < clockX + widvalue) {
						if(pntPosX - offset.X >= viewport.Width + wid2 || ptIndex >= newData.Length) {
							// Closes the flat base line at the last emitted x before returning.
							points[0].Add(new Point(pntPosX - offset.X - wid2, linePosY));
							return;
						}
						Point lastPrevPoint1 = prevPoint0;
						prevPoint0 = new Point(pntPosX - offset.X, linePosY);
						// Unlike the other walks there is no gap marker here. Every non-zero
						// offset, or any sample inside the range during a ParamMove drag, joins
						// the edited curve.
						if(newData[ptIndex] != 0 || ((IsDragging && DragMode == DragModeKind.ParamMove && pntPosX >= dragMinX && pntPosX <= dragMaxX))) {
							if(prevPoint1 == pointNoData && lastPrevPoint1 != pointNoData) {
								points[1].Add(lastPrevPoint1);
							}
							// Min/Maxチェック
							double val = newData[ptIndex] + baseData;
							if(val > Definition.AlphaMax) {
								val = Definition.AlphaMax;
							} else if(val < Definition.AlphaMin) {
								val = Definition.AlphaMin;
							}
							double valPosY = Math.Floor(bottom - ((val - min) * height / range));
							if(IsDragging && DragMode == DragModeKind.ParamMove && pntPosX >= dragMinX && pntPosX <= dragMaxX) {
								valPosY += dragY;
							}
							if(points[1].Count >= 2) {
								if(points[1][points[1].Count - 1].Y == valPosY) {
									if(points[1][points[1].Count - 2].Y == valPosY) {
										points[1].RemoveAt(points[1].Count - 1);
									}
								}
							}
							prevPoint1 = new Point(pntPosX - offset.X, valPosY);
							points[1].Add(prevPoint1);
						} else {
							if(newData[ptIndex] == 0) {
								if(prevPoint1 != pointNoData) {
									if(prevPoint0 != pointNoData) {
										points[1].Add(prevPoint0);
									}
									points[1].Add(pointNoData);
								}
								prevPoint1 = pointNoData;
							}
						}
						pntPosX += wid2;
					}
				}
				pntPosX = pntX + wid * widvalue / 5;
				pntX = pntPosX;
				clockX += widvalue;
				posX = tick;
			}
		}

		/// <summary>
		/// Reference and intersect alpha list: base plus offset, clamped, where newData is
		/// non-zero; a break on -1E+10; otherwise the flat base level.
		/// </summary>
		List<Point> GetAlphaParameterPoint2(double height, double bottom, double min, double range, double baseData, double[] newData) {
			int count = 0;
			double clockX = 0;
			double posX = 0;
			double now = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Settings.Default.既定のテンポ;
			List<Point> points = new List<Point>();
			double linePntX = 0;
			double linePosX = 0;
			while(true) {
				double segmentTempo = now;
				double tick = 982056960;
				while(count < Score.TempoList.Count) {
					ScoreTempo scoreTempo = Score.TempoList[count++];
					if(segmentTempo != scoreTempo.Tempo) {
						tick = scoreTempo.Clock;
						now = scoreTempo.Tempo;
						break;
					}
				}
				double widvalue = (tick - posX) * 60000 / segmentTempo / 960;
				double wid = MeterWidth * segmentTempo * 5 / 60000;
				double wid2 = wid < 1 ? 1 : wid;
				if(linePosX + widvalue / 5 * wid > offset.X) { // point(interval-default:1pixel)毎に処理
					// 画面左部の計算
					if(linePosX < offset.X) {
						double mod = (offset.X - linePosX) % wid2;
						linePosX = mod != 0 ? (offset.X + mod) - wid2 : offset.X;
					}
					int ptIndex;
					while((ptIndex = (int)(clockX / 5 + (linePosX - linePntX) / wid)) * 5 < clockX + widvalue) {
						if(linePosX - offset.X >= viewport.Width + wid2 || ptIndex >= newData.Length) {
							return points;
						}
						if(newData != null && newData[ptIndex] != 0 && newData[ptIndex] != -1E+10) {
							// Min/Maxチェック
							double val = newData[ptIndex] + baseData;
							if(val > Definition.AlphaMax) {
								val = Definition.AlphaMax;
							} else if(val < Definition.AlphaMin) {
								val = Definition.AlphaMin;
							}
							double linePosY = Math.Floor(bottom - ((val - min) * height / range));
							if(points.Count >= 2) {
								if(points[points.Count - 1].Y == linePosY) {
									if(points[points.Count - 2].Y == linePosY) {
										points.RemoveAt(points.Count - 1);
									}
								}
							}
							points.Add(new Point(linePosX - offset.X, linePosY));
						} else if(newData != null && newData[ptIndex] == -1E+10) {
							if(points.Count >= 1 && points[points.Count - 1] != pointNoData) {
								points.Add(pointNoData);
							}
						} else {
							double linePosY = Math.Floor(bottom - ((baseData - min) * height / range));
							if(points.Count >= 2) {
								if(points[points.Count - 1].Y == linePosY) {
									if(points[points.Count - 2].Y == linePosY) {
										points.RemoveAt(points.Count - 1);
									}
								}
							}
							points.Add(new Point(linePosX - offset.X, linePosY));
						}
						linePosX += wid2;
					}
				}
				linePosX = linePntX + wid * widvalue / 5;
				linePntX = linePosX;
				clockX += widvalue;
				posX = tick;
			}
		}

		/// <summary>
		/// Connects every consecutive pair without checking for pointNoData; used for the C0 and
		/// alpha curves.
		/// </summary>
		static void DrawLinesFast(DrawingContext drawingContext, Pen pen, List<Point> points) {
			for(int i = 0; i < points.Count - 1; i++) {
				drawingContext.DrawLine(pen, points[i], points[i + 1]);
			}
		}

		/// <summary>
		/// Breaks the polyline at each pointNoData. When the next point is the separator, i++ skips
		/// both the segment into it and the one out of it, so points A, B, break, C, D draw A–B and
		/// C–D.
		/// </summary>
		static void DrawLines(DrawingContext drawingContext, Pen pen, List<Point> points) {
			for(int i = 0; i < points.Count - 1; i++) {
				if(points[i + 1] != pointNoData) {
					drawingContext.DrawLine(pen, points[i], points[i + 1]);
				} else {
					i++;
				}
			}
		}

		/// <summary>
		/// Draws one vertical line per timing entry. BaseTiming and NewTiming values are turned
		/// into x through the tempo segments at tempo * 960 / 60 clocks per unit, which is seconds
		/// for a tempo in beats per minute. Lines bend from the base to the edited position where
		/// they differ, and every fifth entry's span gets a phoneme label on a dark belt. refer
		/// picks the faint reference pens. Any exception is traced and ends the drawing for this
		/// frame.
		/// </summary>
		void DrawTimingPoint(DrawingContext drawingContext, Point mousePoint, bool refer) {
			try {
				int count = 0;
				double posX = 0;
				double clockX = 0;
				double now = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Settings.Default.既定のテンポ;
				int p = 0;
				int q = 0;
				double oldStr = 0;

				// Pending x positions: base lines in the first queue, edited lines in the second,
				// dequeued in pairs to draw one line each.
				Queue<double> lyricQueue = new Queue<double>();
				Queue<double> lyricQueue2 = new Queue<double>();
				string lastPhoneme = null;

				Pen linePen5, linePen5New, linePen, lineNew;
				if(refer) {
					if(PianoRollAnalyzeBG == 4) {
						linePen5 = timingRefLinePen5B;
						linePen5New = timingRefLinePen5B;
						linePen = timingRefLinePenB;
						lineNew = timingRefLinePenB;
					} else {
						linePen5 = timingRefLinePen5;
						linePen5New = timingRefLinePen5;
						linePen = timingRefLinePen;
						lineNew = timingRefLinePen;
					}
				} else {
					linePen5 = timingLinePen5;
					linePen5New = timingNewLinePen5;
					linePen = timingLinePen;
					lineNew = timingNewLinePen;
				}
				string phoneme = null;
				while(true) {
					double segmentTempo = now;
					double tick = 982056960;
					while(count < Score.TempoList.Count) {
						ScoreTempo scoreTempo = Score.TempoList[count++];
						if(segmentTempo != scoreTempo.Tempo) {
							tick = scoreTempo.Clock;
							now = scoreTempo.Tempo;
							break;
						}
					}
					// Segment length in the timing unit: clocks * 60 / tempo / 960.
					double widvalue = (tick - clockX) * 60 / segmentTempo / 960;
					double chosei2 = -1;
					while(true) {
						Pen linePenWork, lineNewWork;
						// Pens and phoneme follow the smaller of the two indexes. Entries 4, 9, 14
						// and on (every fifth) use the emphasised pens and take
						// PhonemeSequence[pIdx / 5 + 1], so pIdx 9 gives phoneme 2.
						int pIdx = p < q ? p : q;
						if((pIdx + 1) % 5 == 0) {
							linePenWork = linePen5;
							lineNewWork = linePen5New;
							int phonemeIndex = (pIdx / 5) + 1;
							if(phonemeIndex < Score.PhonemeSequence.Length) {
								phoneme = Score.PhonemeSequence[phonemeIndex];
							}
						} else {
							linePenWork = linePen;
							lineNewWork = lineNew;
						}
						// When both next timings lie past this tempo segment, the walk moves on to
						// the next segment.
						if(Score.BaseTiming[p] >= posX + widvalue && (Score.NewTiming[q] == -2E+10 || Score.NewTiming[q] >= posX + widvalue)) {
							break;
						}

						bool isNext = false;
						if(Score.BaseTiming[p] < posX + widvalue) {
							double x = ((segmentTempo * 960 * (Score.BaseTiming[p] - posX)) / 60.0f + clockX) * MeterWidth / 960 - offset.X;
							// An unedited entry (-2E+10) is queued for both positions only while p
							// and q are in step, which draws a straight line. An edited entry
							// queues only its base x, and the edited x is queued by the block
							// below.
							if(Score.NewTiming[p] == -2E+10) {
								if(p == q) {
									lyricQueue.Enqueue(x);
									lyricQueue2.Enqueue(x);
									if(p < Score.BaseTiming.Length - 1) {
										p++;
									}
									if(q < Score.NewTiming.Length - 1) {
										q++;
									}
									isNext = true;
								}
							} else {
								lyricQueue.Enqueue(x);
								if(p < Score.BaseTiming.Length - 1) {
									p++;
								}
							}
						}
						// isNext stops the same entry from also being queued as edited.
						if(!isNext && Score.NewTiming[q] != -2E+10 && Score.NewTiming[q] < posX + widvalue) {
							double x = (segmentTempo * 960 * (Score.NewTiming[q] - posX)) / 60.0f + clockX;
							lyricQueue2.Enqueue(x * MeterWidth / 960 - offset.X);
							if(q < Score.NewTiming.Length - 1) {
								q++;
							}
						}
						if(lyricQueue.Count != 0) {
							if(lyricQueue2.Count != 0) {
								double ruby0, ruby1;
								ruby0 = lyricQueue.Dequeue();
								ruby1 = lyricQueue2.Dequeue();
								// Equal positions draw one straight line. It is skipped when less
								// than 1 px right of the previous line, so dense timings do not
								// pile up.
								if(ruby0 == ruby1) {
									if(ruby0 >= 0 && ruby0 <= viewport.Width) {
										if(ruby1 - chosei2 >= 1) {
											drawingContext.DrawLine(linePenWork, new Point(ruby0, 0), new Point(ruby0, viewport.Height));
											chosei2 = ruby1;
										}
									}
								} else {
									// Differing positions draw a bent line: the base x for the top
									// eighth of the height above the belt, a slant to the edited x
									// by the quarter mark, then the edited x down to the bottom.
									// It is drawn whenever any part can cross the viewport.
									if((ruby0 >= 0 && ruby0 <= viewport.Width) || (ruby1 >= 0 && ruby1 <= viewport.Width) ||
										(ruby0 < ruby1 && ruby0 < 0 && ruby1 > viewport.Width) ||
										(ruby0 > ruby1 && ruby1 < 0 && ruby0 > viewport.Width)) {
										// 表示範囲内にかかる場合
										double sikiiti = viewport.Height - (16.0f + LyricFontSize + 16.0f);
										double sikiiti1_3 = sikiiti / 8.0f;
										double sikiiti2_3 = sikiiti / 4.0f;
										drawingContext.DrawLine(linePenWork, new Point(ruby0, 0), new Point(ruby0, sikiiti1_3));
										drawingContext.DrawLine(linePenWork, new Point(ruby0, sikiiti1_3), new Point(ruby1, sikiiti2_3));
										drawingContext.DrawLine(lineNewWork, new Point(ruby1, sikiiti2_3), new Point(ruby1, viewport.Height));
										chosei2 = ruby1;
									}
								}

								// A phoneme picked at this entry closes the previous phoneme's
								// span. The belt runs from oldStr to just before this line, and
								// the previous label is drawn at the span's start.
								if(phoneme != null) {
									if(lastPhoneme != null && lastPhoneme != "") {
										double sx = oldStr + 0.5;
										if(sx < 0) {
											sx = 0;
										}
										double ex = ruby1 - sx - 2.5;
										if(sx + ex > viewport.Width) {
											ex = viewport.Width - sx;
										}
										if(ex >= 1) {
											// The belt sits above the labels at the bottom, 12 px
											// higher than the label area and LyricFontSize + 26 px
											// tall.
											double beltTop = viewport.Height - (LyricFontSize + 16 + 4) - 12;
											Brush brush = refer ? timingBeltBgBrushL : timingBeltBgBrush;
											drawingContext.DrawRectangle(brush, null, new Rect(sx, beltTop, ex, LyricFontSize + 24 + 2));
										}
										if(oldStr + LyricFontSize >= 0 && oldStr <= viewport.Width) {
											FormattedText text = new FormattedText(lastPhoneme, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, lyricTypeface, LyricFontSize, Brushes.White, DpiScale);
											drawingContext.DrawText(text, new Point(oldStr + 2, viewport.Height - (LyricFontSize + 16)));
										}
									}
									// Lines further right cannot be visible, so drawing stops at
									// the first phoneme boundary at or past the right edge.
									if(ruby1 >= viewport.Width) {
										return;
									}
									oldStr = ruby1;
									lastPhoneme = phoneme;
									phoneme = null;
								}
								// Indexes stop at the last element of each array, so this is the
								// end of both sequences.
								if(p >= Score.BaseTiming.Length - 1 && q >= Score.NewTiming.Length - 1) {
									return;
								}
							}
						}
					}
					posX += widvalue;
					clockX = tick;
				}
			} catch(Exception e) {
				Trace.WriteLine(e);
			}
		}

		/// <summary>
		/// Renders DrawPianoRoll and the analysis sub layer into a new frozen bitmap at device
		/// resolution. An 800 × 400 viewport at 150 % DPI becomes 1200 × 600 pixels, drawn back
		/// into an 800 × 400 rectangle. The bitmap only matches the offset, zoom and viewport in
		/// effect at this call.
		/// </summary>
		internal void RenderBackingStore() {
			DpiScale dpiScale = VisualTreeHelper.GetDpi(this);
			int width = (int)(viewport.Width * dpiScale.DpiScaleX);
			int height = (int)(viewport.Height * dpiScale.DpiScaleY);
			backingStore = new RenderTargetBitmap(width, height, dpiScale.PixelsPerInchX, dpiScale.PixelsPerInchY, PixelFormats.Default);
			backingStoreRect = new Rect(0, 0, viewport.Width, viewport.Height);
			// Aliased edges are used only at a DpiScale of exactly 1.
			drawingVisual = DpiScale == 1 ? new AliasedDrawingVisual() : new DrawingVisual();
			DrawingContext drawingContext = drawingVisual.RenderOpen();
			DrawPianoRoll(drawingContext);
			if(AnalyzeMode != 0) {
				AnalyzeRender(drawingContext, false, true);
			}
			drawingContext.Close();
			backingStore.Render(drawingVisual);
			// Frozen so OnRender can draw it every frame without change tracking.
			backingStore.Freeze();
		}

		/// <summary>
		/// Draws in layers, each on top of the last: the piano roll (or the cached bitmap during
		/// analysis drags), the drag preview or guide cursor, the analysis main layer, the range
		/// selection, and finally the song cursor. Exceptions from any layer are traced and leave
		/// the rest of the frame undrawn.
		/// </summary>
		protected override void OnRender(DrawingContext drawingContext) {
			try {
				if(viewport.Width > 0 && viewport.Height > 0) {
					// During an analysis drag only the main analysis layer changes, so the bitmap
					// stands in for DrawPianoRoll and the sub layer. OnRender rebuilds it only
					// when IsForceRenderBackingStore is set.
					if(AnalyzeMode != 0 && IsDragging) {
						if(IsForceRenderBackingStore) {
							IsForceRenderBackingStore = false;
							RenderBackingStore();
						}
						drawingContext.DrawImage(backingStore, backingStoreRect);
					} else {
						DrawPianoRoll(drawingContext);
					}

					// ドラッグ中のマウスポインタ
					if(IsDragging) {
						// Previews for the note-editing drags; Erase, Param, ParamMove, Area and
						// Scroll drags draw nothing here.
						if(DragMode == DragModeKind.Create || DragMode == DragModeKind.SizeW || DragMode == DragModeKind.SizeE || DragMode == DragModeKind.Move || DragMode == DragModeKind.Select) {
							Point mPoint = Mouse.GetPosition(this);
							double noteQuantize = MeterWidth * Quantize / 960;
							double dragBeginX, dragInterval;
							double dragY = Math.Floor(DragBeginY / NoteHeight) * NoteHeight - offset.Y;
							double guideLineWidthHalf = MeterWidth * 120 / 960 / 2;
							// noteQuantize snaps positions and mgn snaps lengths: 1/8 of
							// MeterWidth (120 clocks) while Alt is held, else Quantize clocks.
							// guideLineWidthHalf is 60 clocks of travel (5 px at MeterWidth 80),
							// below which a drag counts as a click.
							double mgn = (Keyboard.Modifiers & ModifierKeys.Alt) != 0 ? MeterWidth * 4 / 32 : MeterWidth * Quantize / 960;
							switch(DragMode) {
							case DragModeKind.Create:
								// Create snaps the start down to the quantize grid and rounds the
								// length to the nearest mgn. With MeterWidth 80 and Quantize 240
								// (20 px), a start at 100 and pointer at 147 give floor(57 / 20) *
								// 20 = 40 px, so DragNoteDuration becomes 480.
								dragBeginX = Math.Floor(DragBeginX / noteQuantize) * noteQuantize;
								dragInterval = Math.Floor((mPoint.X + offset.X - dragBeginX + mgn / 2) / mgn) * mgn;
								double width = mPoint.X + offset.X - DragBeginX;
								// A leftward drag draws the box from the new end back to the
								// start.
								if(width < 0 && -width >= guideLineWidthHalf && -dragInterval >= mgn) {
									Brush dragActiveColor = dragGuideBrush;
									double dragEndX = dragBeginX + dragInterval - offset.X;
									double dragBeginXout = dragBeginX - offset.X;
									drawingContext.DrawLine(dragGuideLinePen, new Point(dragEndX, 0), new Point(dragEndX, viewport.Height));
									drawingContext.DrawRectangle(dragActiveColor, noteLinePen0, new Rect(dragEndX, dragY, dragBeginXout - dragEndX, NoteHeight));
								} else if(width >= guideLineWidthHalf && dragInterval >= mgn) {
									Brush dragActiveColor = dragGuideBrush;
									double dragEndX = dragBeginX + dragInterval - offset.X;
									double dragBeginXout = dragBeginX - offset.X;
									drawingContext.DrawLine(dragGuideLinePen, new Point(dragEndX, 0), new Point(dragEndX, viewport.Height));
									drawingContext.DrawRectangle(dragActiveColor, noteLinePen0, new Rect(dragBeginXout, dragY, dragEndX - dragBeginXout, NoteHeight));
								} else {
									// With too little travel: a one-quantize-wide box at the
									// start, and DragNoteDuration 0.
									Brush dragActiveColor = IsClickNoteCreate ? dragGuideBrush : null;
									dragInterval = 0;
									double dragEndX = dragBeginX + noteQuantize - offset.X;
									double dragBeginXout = dragBeginX - offset.X;
									drawingContext.DrawLine(dragGuideLinePen, new Point(dragBeginXout, 0), new Point(dragBeginXout, viewport.Height));
									drawingContext.DrawRectangle(dragActiveColor, noteLinePen0, new Rect(dragBeginXout, dragY, dragEndX - dragBeginXout, NoteHeight));
								}
								// DragNoteX and DragNoteDuration are produced by drawing, so they
								// hold the values of the last rendered frame.
								DragNoteX = dragBeginX;
								DragNoteDuration = (int)Math.Floor(960 * dragInterval / MeterWidth);
								break;
							// Resize from the left. The right edge stays at the note's end, and
							// the length snaps to mgn with mgn as its minimum. Inside the click
							// threshold the original length is kept. The clock and duration deltas
							// go to every selected note through DrawSelectedNote.
							case DragModeKind.SizeW:
								double dragWidthRightX = MeterWidth * (DragNote.Clock + DragNote.Duration) / 960;
								width = mPoint.X + offset.X - DragBeginX;
								if(width >= guideLineWidthHalf || width <= -guideLineWidthHalf) {
									dragInterval = Math.Floor((dragWidthRightX - (mPoint.X + offset.X) + mgn / 2) / mgn) * mgn;
									if(dragInterval < mgn) {
										dragInterval = mgn;
									}
								} else {
									dragInterval = MeterWidth * DragNote.Duration / 960;
								}
								double dragWidthLeftX = dragWidthRightX - dragInterval;
								double dragWidthLeftXout = dragWidthLeftX - offset.X;
								drawingContext.DrawLine(dragGuideLinePen, new Point(dragWidthLeftXout, 0), new Point(dragWidthLeftXout, viewport.Height));
								int dragWidthLeft = (int)Math.Floor(960 * dragWidthLeftX / MeterWidth);
								int dragWidth = (int)Math.Floor(960 * dragInterval / MeterWidth);
								DrawSelectedNote(drawingContext, dragWidthLeft - DragNote.Clock, dragWidth - (int)DragNote.Duration, 0, false);
								break;
							// Resize from the right: the left edge stays at the note's start and
							// the length snaps the same way.
							case DragModeKind.SizeE:
								dragWidthLeftX = MeterWidth * DragNote.Clock / 960;
								width = mPoint.X + offset.X - DragBeginX;
								if(width >= guideLineWidthHalf || width <= -guideLineWidthHalf) {
									dragInterval = Math.Floor(((mPoint.X + offset.X) - dragWidthLeftX + mgn / 2) / mgn) * mgn;
									if(dragInterval < mgn) {
										dragInterval = mgn;
									}
								} else {
									dragInterval = MeterWidth * DragNote.Duration / 960;
								}
								dragWidthRightX = dragWidthLeftX - offset.X + dragInterval;
								drawingContext.DrawLine(dragGuideLinePen, new Point(dragWidthRightX, 0), new Point(dragWidthRightX, viewport.Height));
								dragWidth = (int)Math.Floor(960 * dragInterval / MeterWidth);
								DrawSelectedNote(drawingContext, 0, dragWidth - (int)DragNote.Duration, 0, false);
								break;
							// Move. While the direction is None and neither axis has moved more
							// than 8 px it stays None, and the first axis past 8 px locks the
							// other. The left edge snaps to the nearest quantize step and the row
							// follows the pointer. dragPitch is the new pitch PitchRawBottom -
							// rowIndex minus the note's pitch.
							case DragModeKind.Move:
								width = mPoint.X + offset.X - DragBeginX;
								double height = mPoint.Y + offset.Y;
								double heightDiff = height - DragBeginY;
								if(DragNoteDirection == DragDirection.None) {
									if(width < -8 || width > 8) {
										DragNoteDirection = DragDirection.Horizontal;
									} else if(heightDiff < -8 || heightDiff > 8) {
										DragNoteDirection = DragDirection.Vertical;
									}
								}
								if(DragNoteDirection == DragDirection.Horizontal) {
									height = DragBeginY;
								} else if(DragNoteDirection == DragDirection.Vertical) {
									width = 0;
								}
								dragWidthLeftX = MeterWidth * DragNote.Clock / 960;
								if(width >= guideLineWidthHalf || width <= -guideLineWidthHalf) {
									dragWidthLeftX = Math.Floor((dragWidthLeftX + width + (noteQuantize / 2)) / noteQuantize) * noteQuantize;
								}
								dragWidthLeftXout = dragWidthLeftX - offset.X;
								dragInterval = MeterWidth * DragNote.Duration / 960;
								int rowIndex = (int)Math.Floor(height / NoteHeight);
								dragY = rowIndex * NoteHeight - offset.Y;
								int dragX = (int)Math.Floor(960 * dragWidthLeftX / MeterWidth);
								// In Bulk mode the clock shift goes to RangeSelectionAdjustClock.
								// If it would move the range start below clock 0, it is clamped
								// and dragX recomputed to match, and no guide lines are drawn.
								if(RangeSelectionMode == SongEditorControl.RangeSelectionModeKind.Bulk) {
									RangeSelectionAdjustClock = dragX - DragNote.Clock;
									if(RangeSelectionClock + RangeSelectionAdjustClock < 0) {
										RangeSelectionAdjustClock = -RangeSelectionClock;
										dragX = DragNote.Clock - RangeSelectionClock;
									}
								}
								int dragPitch = Definition.PitchRawBottom - ((int)DragNote.PitchOctave * 12 + DragNote.PitchStep) - rowIndex;
								DrawSelectedNote(drawingContext, dragX - DragNote.Clock, 0, dragPitch, !(RangeSelectionMode == SongEditorControl.RangeSelectionModeKind.Bulk));
								break;
							// Rubber band: the corners are sorted so x1 and y1 become the
							// top-left, and x2 and y2 a non-negative width and height.
							case DragModeKind.Select:
								double selectX1 = DragBeginX - offset.X;
								double selectY1 = DragBeginY - offset.Y;
								double selectX2, selectY2;
								if(selectX1 > mPoint.X) {
									selectX2 = selectX1 - mPoint.X;
									selectX1 = mPoint.X;
								} else {
									selectX2 = mPoint.X - selectX1;
								}
								if(selectY1 > mPoint.Y) {
									selectY2 = selectY1 - mPoint.Y;
									selectY1 = mPoint.Y;
								} else {
									selectY2 = mPoint.Y - selectY1;
								}
								drawingContext.DrawRectangle(areaBrushL, selectLinePen, new Rect(selectX1 + 0.5, selectY1 + 0.5, selectX2, selectY2));
								break;
							}
						}
					} else if(GuideCursorX >= 0 && IsGuideCursor) {
						drawingContext.DrawLine(penGuideLinePenTable[PianoRollBG], new Point(GuideCursorX, 0), new Point(GuideCursorX, viewport.Height));
					}
					if(AnalyzeMode != 0) {
						// The main layer is drawn always; the sub layer only when not dragging,
						// since during drags it is already in the bitmap.
						AnalyzeRender(drawingContext, true, !IsDragging);
					}
					if(RangeSelectionMode != SongEditorControl.RangeSelectionModeKind.None && RangeSelectionDuration > 0) {
						double rangeSelectionWidth = RangeSelectionDuration * MeterWidth / 960;
						// In Bulk mode, +2 and -3 keep the box between the two 2 px cyan lines;
						// ranges 4 px wide or less show only the lines.
						if(RangeSelectionMode == SongEditorControl.RangeSelectionModeKind.Bulk) {
							double rangeSelectionX = (RangeSelectionClock + RangeSelectionAdjustClock) * MeterWidth / 960;
							if(rangeSelectionWidth > 4) {
								drawingContext.DrawRectangle(areaBrushD, null, new Rect(rangeSelectionX - offset.X + 2, 0, rangeSelectionWidth - 3, viewport.Height));
							}
							drawingContext.DrawLine(dragGuideLinePen, new Point(rangeSelectionX - offset.X + 1, 0), new Point(rangeSelectionX - offset.X + 1, viewport.Height));
							drawingContext.DrawLine(dragGuideLinePen, new Point(rangeSelectionX + rangeSelectionWidth - offset.X, 0), new Point(rangeSelectionX + rangeSelectionWidth - offset.X, viewport.Height));
						} else {
							double rangeSelectionX = RangeSelectionClock * MeterWidth / 960;
							drawingContext.DrawRectangle(areaBrushL, selectLinePen, new Rect(rangeSelectionX - offset.X + 0.5, -0.5, rangeSelectionWidth, viewport.Height + 1));
						}
					}
					// The song cursor is drawn last, so it stays visible above every other layer.
					double songCurX = MeterWidth * SongCursor / 960 - offset.X;
					if(songCurX >= 0 && songCurX <= viewport.Width) {
						drawingContext.DrawLine(songCursorPen, new Point(songCurX, 0), new Point(songCurX, viewport.Height));
					}
				}
			} catch(Exception e) {
				Trace.WriteLine(e);
			}
		}

		/// <summary>
		/// Draws the background rows per key region, the row separators, the beat, measure and
		/// quantize grid, the overlay bars, and the score's notes with lyrics and breath marks. Two
		/// x boundaries split the background: pathBefore, the end of the first measure, in the
		/// plain view, and analyzeX, the end of Score.TotalLength, in analysis views. Range brushes
		/// and Out pens lie on the outer side. Score.TotalLength is read before the null checks, so
		/// a Score is needed.
		/// </summary>
		void DrawPianoRoll(DrawingContext drawingContext) {
			int beats, beatType;
			if(Score != null) {
				beats = Score.BeatList[0].Beats;
				beatType = Score.BeatList[0].BeatType;
			} else {
				beats = Settings.Default.既定の拍子分子;
				beatType = Settings.Default.既定の拍子分母;
			}
			// Screen x where the first measure ends, clamped to 0; with MeterWidth 80, 4/4 and
			// offset 100 it is 220.
			double width = -offset.X + MeterWidth * 4 / beatType * beats;
			if(width < 0) {
				width = 0;
			}
			double pathBefore = width;
			double analyzeX = MeterWidth * Score.TotalLength / 960 - offset.X;
			// First visible row and its y: offset.Y 100 with NoteHeight 14 gives row 7 starting at
			// y -2. posX holds that vertical start, and posY is reused below as an x in the grid
			// loop.
			int row = (int)(offset.Y / NoteHeight);
			double posX = -offset.Y % NoteHeight;
			double posY;

			if(Score != null) {
				// キー
				double right = -1;
				// Keys are walked from last to first. Each fills from its clock, clamped to 0, to
				// right: the start of the later key, or the viewport edge for the last one. Once a
				// key starting left of the viewport has been drawn, right is 0 and all earlier
				// keys would be hidden, so the loop stops. Without key elements no rows are
				// filled.
				for(int count = Score.ElementList.Count - 1; count >= 0; count--) {
					if(Score.ElementList[count].Type == ScoreElementType.Key) {
						ScoreKey k = (ScoreKey)Score.ElementList[count];
						int fifths = k.Fifths + 7;
						// Fifths outside -7..7 are skipped because fifths + 7 indexes RootStep.
						if(fifths >= 0 && fifths <= 14) {
							double pos = MeterWidth * k.Clock / 960 - offset.X;
							if(pos < 0) {
								if(right == 0) { // すべて枠外
									break;
								}
								pos = 0;
							}
							double wid = right < 0 ? viewport.Width - pos : right - pos;
							if(wid > 0) {
								posY = posX;
								row = (int)(offset.Y / NoteHeight);
								while(posY < viewport.Height) {
									int oct = (row + 4) / 12;
									int pitchClass = (row + 4) % 12;
									Brush rowBrush, range;
									// Analysis views ignore the key and use the two-tone tables.
									if(AnalyzeMode != 0) {
										if(PianoRollAnalyzeBG == 4) {
											rowBrush = pitchBgBrushTableB0[pitchClass];
											range = pitchBgBrushTableB3[pitchClass];
										} else {
											rowBrush = pitchBgBrushTableA[pitchClass];
											range = pitchBgBrushTable3[pitchClass];
										}
									} else if(PianoRollBG == 1 || PianoRollBG == 2) {
										// Schemes 1 and 2 colour by scale degree: pitchClass, plus
										// 3 for a non-zero Mode, plus the key's RootStep, mod 12.
										int degree = k.Mode != 0 ? pitchClass + 3 : pitchClass;
										degree = (degree + ScoreKey.RootStep[k.Mode][fifths]) % 12;
										if(IsKeyHighlightChecked && (11 - pitchClass) == ScoreKey.RootStep[k.Mode][fifths]) {
											rowBrush = PianoRollBG == 1 ? pitchBgBrushTableRL[degree] : pitchBgBrushTablePL[degree];
											range = pitchBgBrushTableL3[degree];
										} else {
											rowBrush = PianoRollBG == 1 ? pitchBgBrushTableR[degree] : pitchBgBrushTableP[degree];
											range = pitchBgBrushTable3[degree];
										}
									} else if(PianoRollBG == 3) {
										if(IsKeyHighlightChecked && (11 - pitchClass) == ScoreKey.RootStep[k.Mode][fifths]) {
											rowBrush = pitchBgBrushTableML[pitchClass];
											range = pitchBgBrushTableL3[pitchClass];
										} else {
											rowBrush = pitchBgBrushTableM[pitchClass];
											range = pitchBgBrushTable3[pitchClass];
										}
									} else if(PianoRollBG == 4) {
										if(IsKeyHighlightChecked && (11 - pitchClass) == ScoreKey.RootStep[k.Mode][fifths]) {
											rowBrush = pitchBgBrushTableB0L[pitchClass];
											range = pitchBgBrushTableB3L[pitchClass];
										} else {
											rowBrush = pitchBgBrushTableB0[pitchClass];
											range = pitchBgBrushTableB3[pitchClass];
										}
									} else if(PianoRollBG == 5) {
										if(IsKeyHighlightChecked && (11 - pitchClass) == ScoreKey.RootStep[k.Mode][fifths]) {
											rowBrush = pitchBgBrushTableAL[pitchClass];
											range = pitchBgBrushTableL3[pitchClass];
										} else {
											rowBrush = pitchBgBrushTableA[pitchClass];
											range = pitchBgBrushTable3[pitchClass];
										}
									} else {
										// The default scheme also shades by oct counted from the
										// top row, with lighter tables for oct 3 to 5.
										bool isOuterOctave = (oct < 2 || oct > 6);
										bool isNextToOuterOctave = (oct == 2 || oct == 6);
										if(IsKeyHighlightChecked && (11 - pitchClass) == ScoreKey.RootStep[k.Mode][fifths]) {
											rowBrush = isOuterOctave ? pitchBgBrushTableL2[pitchClass] : (isNextToOuterOctave ? pitchBgBrushTableL1[pitchClass] : pitchBgBrushTableL0[pitchClass]);
											range = pitchBgBrushTableL3[pitchClass];
										} else {
											rowBrush = isOuterOctave ? pitchBgBrushTable2[pitchClass] : (isNextToOuterOctave ? pitchBgBrushTable1[pitchClass] : pitchBgBrushTable0[pitchClass]);
											range = pitchBgBrushTable3[pitchClass];
										}
									}
									// In analysis views the part past analyzeX gets the range
									// brush.
									if(AnalyzeMode != 0 && (pos + wid) > analyzeX) {
										double width2 = ((pos + wid) - (viewport.Width - analyzeX));
										if(width2 > 0) {
											drawingContext.DrawRectangle(rowBrush, null, new Rect(pos, posY, width2, NoteHeight));
										}
										drawingContext.DrawRectangle(range, null, new Rect(analyzeX < 0 ? 0 : analyzeX, posY, viewport.Width, NoteHeight));
									} else if(AnalyzeMode == 0 && pos <= pathBefore) {
										double width2 =
											right > 0 ? right - pathBefore : wid;
										if(width2 > 0) {
											drawingContext.DrawRectangle(rowBrush, null, new Rect(pathBefore, posY, width2, NoteHeight));
										}
										drawingContext.DrawRectangle(range, null, new Rect(0, posY, pathBefore, NoteHeight));
									} else {
										drawingContext.DrawRectangle(rowBrush, null, new Rect(pos, posY, wid, NoteHeight));
									}
									posY += NoteHeight;
									row++;
								}

								// Separators run along each row's bottom edge, offset by 0.5 so
								// the 1 px line centres on a pixel row.
								posY = posX + NoteHeight + 0.5;
								row = (int)(offset.Y / NoteHeight);
								while(posY < viewport.Height) {
									int pitchClass = (row + 4) % 12;
									// pen comes from the range table and decides whether the row
									// gets a line at all; analyzeMeterPen is used in the normal
									// area.
									Pen pen = pitchLineColorTable0[pitchClass];
									Pen analyzeMeterPen;
									if(AnalyzeMode != 0) {
										if(PianoRollAnalyzeBG == 4) {
											pen = pitchLineColorTableB0[pitchClass];
											analyzeMeterPen = pitchLineColorTableB[pitchClass];
										} else {
											analyzeMeterPen = pitchLineColorTableA[pitchClass];
										}
									} else if(PianoRollBG == 1 || PianoRollBG == 2) {
										if(k.Mode != 0) {
											pitchClass += 3;
										}
										pitchClass = (pitchClass + ScoreKey.RootStep[k.Mode][fifths]) % 12;
										pen = pitchLineColorTable0[pitchClass];
										if(PianoRollBG == 1) {
											analyzeMeterPen = pitchLineColorTableR[pitchClass];
										} else {
											analyzeMeterPen = pitchLineColorTableP[pitchClass];
										}
									} else if(PianoRollBG == 3) {
										analyzeMeterPen = pitchLineColorTableM[pitchClass];
									} else if(PianoRollBG == 4) {
										pen = pitchLineColorTableB0[pitchClass];
										analyzeMeterPen = pitchLineColorTableB[pitchClass];
									} else if(PianoRollBG == 5) {
										analyzeMeterPen = pitchLineColorTableA[pitchClass];
									} else {
										analyzeMeterPen = pitchLineColorTable[pitchClass];
									}
									if(pen != null) {
										if(AnalyzeMode != 0) {
											if(pos <= analyzeX && (pos + wid) > analyzeX) {
												drawingContext.DrawLine(analyzeMeterPen, new Point(pos, posY), new Point(analyzeX, posY));
												drawingContext.DrawLine(pen, new Point(analyzeX, posY), new Point(pos + wid, posY));
											} else {
												drawingContext.DrawLine(analyzeMeterPen, new Point(pos, posY), new Point(pos + wid, posY));
											}
										} else if(pos <= pathBefore && (pos + wid) > pathBefore) {
											drawingContext.DrawLine(pen, new Point(pos, posY), new Point(pathBefore, posY));
											drawingContext.DrawLine(analyzeMeterPen, new Point(pathBefore, posY), new Point(pos + wid, posY));
										} else {
											drawingContext.DrawLine(analyzeMeterPen, new Point(pos, posY), new Point(pos + wid, posY));
										}
									}
									posY += NoteHeight;
									row++;
								}
								// This key's start becomes the right edge for the next, earlier
								// key.
								right = pos;
							}
						}
					}
				}
			}

			Pen beatPen, measurePen, quantizePen;
			Pen beatPenOut = meterLinePen3;
			Pen measurePenOut = meterLinePen4;
			Pen quantizePenOut = meterLinePen5;
			// Pens for the grid. The Out variants apply beyond the score end in analysis views and
			// before pathBefore in the plain view; only the dark schemes replace them.
			if(AnalyzeMode != 0) {
				if(PianoRollAnalyzeBG == 4) {
					beatPen = meterLinePenB0;
					measurePen = meterLinePenB1;
					quantizePen = meterLinePenB2;
					beatPenOut = meterLinePenB3;
					measurePenOut = meterLinePenB4;
					quantizePenOut = meterLinePenB5;
				} else {
					beatPen = meterLinePenA0;
					measurePen = meterLinePenA1;
					quantizePen = meterLinePenA2;
				}
			} else if(PianoRollBG == 0) {
				beatPen = meterLinePen0;
				measurePen = meterLinePen1;
				quantizePen = meterLinePen2;
			} else if(PianoRollBG == 1) {
				beatPen = meterLinePenR0;
				measurePen = meterLinePenR1;
				quantizePen = meterLinePenR2;
			} else if(PianoRollBG == 3) {
				beatPen = meterLinePenM0;
				measurePen = meterLinePenM1;
				quantizePen = meterLinePenM2;
			} else if(PianoRollBG == 4) {
				beatPen = meterLinePenB0;
				measurePen = meterLinePenB1;
				quantizePen = meterLinePenB2;
				beatPenOut = meterLinePenB3;
				measurePenOut = meterLinePenB4;
				quantizePenOut = meterLinePenB5;
			} else if(PianoRollBG == 5) {
				beatPen = meterLinePenA0;
				measurePen = meterLinePenA1;
				quantizePen = meterLinePenA2;
			} else {
				beatPen = meterLinePenP0;
				measurePen = meterLinePenP1;
				quantizePen = meterLinePenP2;
			}

			if(AnalyzeMode == 0 || IsAnalyzeGridChecked) { // ビートの罫線

				int measure = 0;
				int clockNext = 0;
				int measureNext1 = Int32.MaxValue;
				int n1 = beats;
				int n2 = beatType;
				int bidx = 0;
				// Here posY is an x coordinate: the screen x of clock 0 plus 0.5 for crisp 1 px
				// lines.
				posY = -offset.X + 0.5;

				do {
					beats = n1;
					beatType = n2;
					measureNext1 = Int32.MaxValue;
					if(Score != null) {
						while(bidx < Score.BeatList.Count) {
							ScoreBeat scoreBeat = Score.BeatList[bidx++];
							if((beats != scoreBeat.Beats || beatType != scoreBeat.BeatType)) {
								// Measure index where the next meter starts. A 4/4 run from clock
								// 0 with a change at 15360 gives 15360 / 3840 = measure 4.
								// BeatList entries repeating the current meter are skipped.
								measureNext1 = (scoreBeat.Clock - clockNext) / (3840 / beatType * beats) + measure;
								clockNext = scoreBeat.Clock;
								n1 = scoreBeat.Beats;
								n2 = scoreBeat.BeatType;
								break;
							}
						}
					}

					// 拍子毎の罫線
					double widthSlash = MeterWidth * 4 / beatType;
					double widthMeasure1 = widthSlash * beats;
					double before = posY;
					// Skips whole measures left of the viewport in one step, but never past the
					// next meter change.
					if(posY < 0) {
						int i = (int)Math.Floor(-posY / widthMeasure1);
						if(measure + i > measureNext1) {
							i = measureNext1 - measure;
						}
						measure += i;
						posY += i * widthMeasure1;
					}

					// The plain view draws measure lines in one pen and beat lines in the Out pen
					// up to pathBefore. Analysis views switch both to Out pens past the score end.
					if(AnalyzeMode == 0) {
						// 全体パネル
						while(measure < measureNext1 && posY < viewport.Width) {
							for(int s = 1; s <= beats; s++) {
								posY += widthSlash;
								if(posY >= 0 && posY <= viewport.Width) {
									if(s == beats) {
										drawingContext.DrawLine(measurePen, new Point(posY, 0), new Point(posY, viewport.Height));
									} else if(IsBeatGridChecked) {
										drawingContext.DrawLine(posY <= pathBefore ? beatPenOut : beatPen, new Point(posY, 0), new Point(posY, viewport.Height));
									}
								}
							}
							measure++;
						}
					} else {
						// 分析パネル
						while(measure < measureNext1 && posY < viewport.Width) {
							for(int s = 1; s <= beats; s++) {
								posY += widthSlash;
								if(posY >= 0 && posY <= viewport.Width) {
									if(s == beats) {
										drawingContext.DrawLine(posY > analyzeX ? measurePenOut : measurePen, new Point(posY, 0), new Point(posY, viewport.Height));
									} else if(IsBeatGridChecked) {
										drawingContext.DrawLine(posY > analyzeX ? beatPenOut : beatPen, new Point(posY, 0), new Point(posY, viewport.Height));
									}
								}
							}
							measure++;
						}
					}

					if((AnalyzeMode == 0 || IsAnalyzeGridChecked) && IsQuantizeGridChecked) {
						// クォンタイズ指定分の罫線
						double noteQuantize = MeterWidth * Quantize / 960;
						// Lines closer than 8 px are not drawn. With the beat grid on, lines on a
						// beat (noteQuantizeX a multiple of widthSlash) are left to the beat
						// lines.
						if(noteQuantize >= 8) {
							// First quantize step from the segment start that lies right of x 0. A
							// start at -50 with 20 px steps gives floor(50 / 20) * 20 + 20 = 60,
							// that is x 10.
							double noteQuantizeX = before >= 0 ? noteQuantize : Math.Floor(-before / noteQuantize) * noteQuantize + noteQuantize;
							double tick;
							while((tick = before + noteQuantizeX) < posY) {
								if(tick >= 0) {
									if(!IsBeatGridChecked || (noteQuantizeX % widthSlash) != 0) {
										Pen pen = AnalyzeMode == 0 ? (tick <= pathBefore ? quantizePenOut : quantizePen) : (tick > analyzeX ? quantizePenOut : quantizePen);
										drawingContext.DrawLine(pen, new Point(tick, 0), new Point(tick, viewport.Height));
									}
								}
								noteQuantizeX += noteQuantize;
							}
						}
					}
				} while(posY < viewport.Width);
			}

			// オーバーレイ
			if(ScoreDictionary != null && IsOverlayChecked && AnalyzeMode == 0) {
				int overlayCount = 0;
				foreach(KeyValuePair<Guid, Score> elem in ScoreDictionary) {
					if(elem.Value != Score && !elem.Value.IsMute) {
						foreach(ScoreElement scoreElement in elem.Value.ElementList) {
							if(scoreElement.Type == ScoreElementType.Note) {
								ScoreNote note = (ScoreNote)scoreElement;
								if(note.PitchStep >= 0) {
									double noteX = MeterWidth * note.Clock / 960 - offset.X + 0.5;
									double noteWidth = MeterWidth * note.Duration / 960;
									double noteTop = (103L - (note.PitchOctave * 12 + note.PitchStep)) * NoteHeight - offset.Y +
										   (NoteHeight - 3) / 2 + 0.5;
									if(noteX + noteWidth >= 0 && noteX < viewport.Width &&
									   noteTop + 2 >= 0 && noteTop < viewport.Height) {
										drawingContext.DrawRectangle(
											overlayNoteBrushTable[overlayCount], noteLinePen0,
											new Rect(noteX, noteTop, noteWidth, 3));
									}
								}
							}
						}
					}
					if((++overlayCount) >= 8) { break; }
				}
			}

			if(Score != null) {
				// Two passes: bodies and lyrics first, then breath marks, so a mark never ends up
				// under a later note's body.
				for(int count = 0; count < 2; count++) {
					foreach(ScoreElement scoreElement in Score.ElementList) {
						if(scoreElement.Type == ScoreElementType.Note) {
							ScoreNote note = (ScoreNote)scoreElement;
							// Notes with a negative PitchStep are not drawn.
							if(note.PitchStep >= 0) {
								double noteX = MeterWidth * note.Clock / 960 - offset.X;
								double noteWidth = MeterWidth * note.Duration / 960;
								double noteTop = (103L - (note.PitchOctave * 12 + note.PitchStep)) * NoteHeight - offset.Y;
								if(noteX + noteWidth >= 0 && noteX < viewport.Width &&
								   noteTop + NoteHeight >= 0 && noteTop < viewport.Height) {
									if(count == 0) {
										Brush normalNoteFillBrush;
										Pen normalNotePen;
										if(AnalyzeMode != 0) {
											if(PianoRollAnalyzeBG == 4) {
												normalNoteFillBrush = noteBrushB3;
												normalNotePen = noteLinePenB3;
											} else {
												normalNoteFillBrush = noteBrushA3;
												normalNotePen = noteLinePenA3;
											}
										} else if(PianoRollBG == 0) {
											if(note.IsSelected) {
												normalNoteFillBrush = noteBrush1;
												normalNotePen = noteLinePen1;
											} else {
												normalNoteFillBrush = noteBrush0;
												normalNotePen = noteLinePen0;
											}
										} else if(PianoRollBG == 1) {
											if(note.IsSelected) {
												normalNoteFillBrush = noteBrushR1;
												normalNotePen = noteLinePen1;
											} else {
												normalNoteFillBrush = noteBrushR0;
												normalNotePen = noteLinePenR0;
											}
										} else if(PianoRollBG == 4) {
											if(note.IsSelected) {
												normalNoteFillBrush = noteBrushB1;
												normalNotePen = noteLinePenB1;
											} else {
												normalNoteFillBrush = noteBrushB0;
												normalNotePen = noteLinePenB0;
											}
										} else {
											if(note.IsSelected) {
												normalNoteFillBrush = noteBrushR1;
												normalNotePen = noteLinePen1;
											} else {
												normalNoteFillBrush = noteBrushP0;
												normalNotePen = noteLinePenP0;
											}
										}
										// The half-pixel shift keeps the 1 px outline on whole
										// pixels.
										drawingContext.DrawRectangle(normalNoteFillBrush, normalNotePen, new Rect(noteX + 0.5, noteTop + 0.5, noteWidth, NoteHeight));


										if(note.Lyric != null) {
											if(AnalyzeMode != 0) {
												normalNoteFillBrush = PianoRollAnalyzeBG == 4 ? lyricBrushB3 : lyricBrush0;
											} else {
												normalNoteFillBrush = lyricBrush0;
											}
											double x = noteX + 3;
											double y = noteTop + 1;
											FormattedText text;
											// Phonetic text is drawn in the error brush when
											// PhoneticError is set, and lyrics likewise when
											// LyricError is set.
											if(IsInputPhoneme) {
												if(!String.IsNullOrEmpty(note.Phonetic)) {
													text = new FormattedText("[" + note.Phonetic + "]", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, lyricTypeface, LyricFontSize, note.PhoneticError ? lyricBrush2 : normalNoteFillBrush, DpiScale);
												} else {
													text = new FormattedText("[" + note.BasePhonetic + "]", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, lyricTypeface, LyricFontSize, normalNoteFillBrush, DpiScale);
												}
												drawingContext.DrawText(text, new Point(x, y + (NoteHeight - text.Height) / 2));
												x += text.Width + 4;
											} else {
												text = new FormattedText(note.Lyric, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, lyricTypeface, LyricFontSize, note.LyricError ? lyricBrush2 : normalNoteFillBrush, DpiScale);
												drawingContext.DrawText(text, new Point(x, y + (NoteHeight - text.Height) / 2));
												x += text.Width + 4;
												if(!String.IsNullOrEmpty(note.Phonetic)) {
													text = new FormattedText("[" + note.Phonetic + "]", CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, lyricTypeface, LyricFontSize, note.PhoneticError ? lyricBrush2 : normalNoteFillBrush, DpiScale);
													drawingContext.DrawText(text, new Point(x, y + (NoteHeight - text.Height) / 2));
													x += text.Width + 4;
												}
											}
											if(IsDebug) {
												String[] syllabic = { "(S)", "(B)", "(M)", "(E)" };
												text = new FormattedText(syllabic[note.Syllabic], CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, lyricTypeface, LyricFontSize, Brushes.Lime, DpiScale);
												drawingContext.DrawText(text, new Point(x, y + (NoteHeight - text.Height) / 2));
											}
										}
									} else {
										// The breath mark sits at the note's right end, 11 px
										// above its top.
										if(note.Breath) {
											drawingContext.DrawImage(breathMarkImage, new Rect(noteX + noteWidth - 5, noteTop - 11, 11, 11));
										}
									}
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Applies the drag deltas to every selected note, stores the results in NewClock,
		/// NewDuration, NewPitchStep and NewPitchOctave, and outlines each note at its new place.
		/// It writes to the notes on every preview frame. With isDrawLine, cyan lines mark the
		/// leftmost start and rightmost end of all outlines.
		/// </summary>
		void DrawSelectedNote(DrawingContext drawingContext, int clockAdjust, int durationAdjust, int pitchAdjust, bool isDrawLine) {
			double posXMin = double.MaxValue;
			double posXMax = 0;
			foreach(ScoreElement scoreElement in Score.ElementList) {
				if(scoreElement.Type == ScoreElementType.Note) {
					ScoreNote note = (ScoreNote)scoreElement;
					if(note.IsSelected) {
						note.NewClock = note.Clock + clockAdjust;
						note.NewDuration = (int)note.Duration + durationAdjust;
						// Durations are held at a minimum of 120 clocks.
						if(note.NewDuration < 120) {
							note.NewDuration = 120;
						}
						note.NewPitchStep = note.PitchStep + pitchAdjust;
						note.NewPitchOctave = (int)note.PitchOctave;
						// Wraps the step into 0..11. Step 2 moved by -5 gives -3, so the step
						// becomes 9 and the octave drops by one; step 10 moved by +5 gives 15, so
						// the octave rises by one and the step is 3.
						while(note.NewPitchStep < 0) {
							note.NewPitchStep += 12;
							note.NewPitchOctave--;
						}
						if(note.NewPitchStep >= 12) {
							note.NewPitchOctave = (int)note.PitchOctave + note.NewPitchStep / 12;
							note.NewPitchStep %= 12;
						}
						double noteX = MeterWidth * note.NewClock / 960 - offset.X;
						double noteWidth = MeterWidth * note.NewDuration / 960;
						// Here the top row is PitchRawBottom, where DrawPianoRoll uses 103.
						double noteTop = (Definition.PitchRawBottom - (note.NewPitchOctave * 12 + note.NewPitchStep)) * NoteHeight - offset.Y;
						drawingContext.DrawRectangle(null, dragGuideNoteLinePen, new Rect(noteX + 0.5, noteTop + 0.5, noteWidth, NoteHeight - 1));

						if(posXMin > noteX) {
							posXMin = noteX;
						}
						if(posXMax < noteX + noteWidth) {
							posXMax = noteX + noteWidth;
						}
					}
				}
			}
			if(isDrawLine) {
				drawingContext.DrawLine(dragGuideLinePen, new Point(posXMin, 0), new Point(posXMin, viewport.Height));
				drawingContext.DrawLine(dragGuideLinePen, new Point(posXMax, 0), new Point(posXMax, viewport.Height));
			}
		}

		// measure
		protected override Size MeasureOverride(Size availableSize) {
			if(double.IsInfinity(availableSize.Width)) {
				availableSize.Width = ExtentWidth;
			}
			if(double.IsInfinity(availableSize.Height)) {
				availableSize.Height = ExtentHeight;
			}
			if(availableSize != viewport) {
				viewport = availableSize;
				if(scrollOwner != null) {
					scrollOwner.InvalidateScrollInfo();
				}
			}
			return availableSize;
		}

		#region IScrolInfo

		private bool canHorizontallyScroll = true;

		private bool canVerticallyScroll = true;

		/// <summary>
		/// Content position of the viewport's top-left corner in pixels; every draw subtracts it.
		/// </summary>
		private Point offset = new Point(0.0f, 0.0f);

		/// <summary>
		/// Total scrollable content size. Width comes from the Extend* methods and zoom; height is
		/// 104 rows scaled by NoteHeight.
		/// </summary>
		private Size extent = new Size(0.0f, 0.0f);

		/// <summary>
		/// Visible size, set only by MeasureOverride.
		/// </summary>
		private Size viewport = new Size(0.0f, 0.0f);

		private ScrollViewer scrollOwner = null;

		/// <summary>
		/// Line scrolling moves one pitch row vertically and 40 px horizontally.
		/// </summary>
		public void LineUp() {
			SetVerticalOffset(VerticalOffset - NoteHeight);
		}

		public void LineDown() {
			SetVerticalOffset(VerticalOffset + NoteHeight);
		}

		public void LineLeft() {
			SetHorizontalOffset(HorizontalOffset - 40.0f);
		}

		/// <summary>
		/// At the right end the extent first grows by one measure, so line scrolling can keep going
		/// right until Definition.MeasureMax.
		/// </summary>
		public void LineRight() {
			if(HorizontalOffset >= (ExtentWidth - ViewportWidth)) {
				ExtendExtentWidth(false, 1);
			}
			SetHorizontalOffset(HorizontalOffset + 40.0f);
		}

		public void PageUp() {
			SetVerticalOffset(VerticalOffset - ViewportHeight);
		}

		public void PageDown() {
			SetVerticalOffset(VerticalOffset + ViewportHeight);
		}

		public void PageLeft() {
			SetHorizontalOffset(HorizontalOffset - ViewportWidth);
		}

		public void PageRight() {
			SetHorizontalOffset(HorizontalOffset + ViewportWidth);
		}

		public void MouseWheelUp() {
		}

		public void MouseWheelDown() {
		}

		public void MouseWheelLeft() {
		}

		public void MouseWheelRight() {
		}

		/// <summary>
		/// Clamps to 0..extent - viewport, using 0 when the content fits. Extent 2000, viewport 800
		/// and a request of 1500 give 1200. A change invalidates measure and visual; the scroll
		/// owner is not notified here.
		/// </summary>
		public void SetHorizontalOffset(double offset) {
			if(offset < 0.0f || viewport.Width >= extent.Width) {
				offset = 0.0f;
			} else {
				if((offset + viewport.Width) >= extent.Width) {
					offset = extent.Width - viewport.Width;
				}
			}
			if(this.offset.X != offset) {
				this.offset.X = offset;
				InvalidateMeasure();
				InvalidateVisual();
			}
		}

		/// <summary>
		/// Same clamping vertically against extent.Height.
		/// </summary>
		public void SetVerticalOffset(double offset) {
			if(offset < 0.0f || viewport.Height >= extent.Height) {
				offset = 0.0f;
			} else {
				if((offset + viewport.Height) >= extent.Height) {
					offset = extent.Height - viewport.Height;
				}
			}
			if(this.offset.Y != offset) {
				this.offset.Y = offset;
				InvalidateMeasure();
				InvalidateVisual();
			}
		}

		public Rect MakeVisible(Visual visual, Rect rectangle) {
			return new Rect();
		}

		public ScrollViewer ScrollOwner {
			get { return scrollOwner; }
			set { scrollOwner = value; }
		}

		public bool CanHorizontallyScroll {
			get { return canHorizontallyScroll; }
			set { canHorizontallyScroll = value; }
		}

		public bool CanVerticallyScroll {
			get { return canVerticallyScroll; }
			set { canVerticallyScroll = value; }
		}

		public double HorizontalOffset {
			get { return offset.X; }
		}

		public double VerticalOffset {
			get { return offset.Y; }
		}

		public double ExtentWidth {
			get { return extent.Width; }
		}

		public double ExtentHeight {
			get { return extent.Height; }
		}

		public double ViewportWidth {
			get { return viewport.Width; }
		}

		public double ViewportHeight {
			get { return viewport.Height; }
		}

		/// <summary>
		/// OnRender previews Create, Move, SizeW, SizeE and Select; GetParameterPoint and its alpha
		/// variant react to ParamMove.
		/// </summary>
		internal enum DragModeKind : int {
			Create,
			Move,
			SizeW,
			SizeE,
			Select,
			Erase,
			Param,
			ParamMove,
			Area,
			Scroll,
		}

		/// <summary>
		/// The Move preview locks an axis only when starting from None; Free leaves both axes
		/// following the pointer.
		/// </summary>
		internal enum DragDirection : int {
			None,
			Horizontal,
			Vertical,
			Free,
		}

		internal DragModeKind DragMode;

		/// <summary>
		/// Set by DragStart. It switches OnRender to drag previews and, in analysis views, to the
		/// cached bitmap.
		/// </summary>
		internal bool IsDragging;

		internal bool IsDragScrollX;

		internal bool IsDragScrollY;

		/// <summary>
		/// Content coordinates of the drag start, compared with pointer position plus offset.
		/// </summary>
		internal double DragBeginX;

		internal double DragBeginY;

		internal double DragBeginHorizontalOffset;

		internal double DragBeginVerticalOffset;

		/// <summary>
		/// Set to x by NoteDragStart and replaced by the snapped start x in the Create preview.
		/// </summary>
		internal double DragNoteX;

		/// <summary>
		/// Clock length from the Create preview; 0 when the drag has not yet sized a note.
		/// </summary>
		internal int DragNoteDuration;

		/// <summary>
		/// Note whose start and duration the SizeW, SizeE and Move previews read; it must be
		/// non-null in those modes.
		/// </summary>
		internal ScoreNote DragNote;

		internal DragDirection DragNoteDirection;

		/// <summary>
		/// Scrolls by the least amount that brings the content rectangle into view, preferring its
		/// left or top edge when it is larger than the viewport. With offset 0, viewport 800, x 900
		/// and w 100, the offset becomes 200.
		/// </summary>
		public void MakeVisible(double x, double y, double w, double h) {
			if(x < HorizontalOffset) {
				SetHorizontalOffset(x);
			} else if((x + w) > (HorizontalOffset + ViewportWidth)) {
				SetHorizontalOffset(HorizontalOffset + (x + w) - HorizontalOffset - ViewportWidth);
			}
			if(y < VerticalOffset) {
				SetVerticalOffset(y);
			} else if((y + h) > (VerticalOffset + ViewportHeight)) {
				SetVerticalOffset(VerticalOffset + (y + h) - VerticalOffset - ViewportHeight);
			}
		}

		#endregion
	}
}
