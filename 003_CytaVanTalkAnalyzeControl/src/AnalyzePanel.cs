/*
 * Draws an editor view of per-phoneme speech parameters in OnRender: tone, volume and speed bars,
 * accent boxes, labels and timing lines. It implements IScrollInfo so an owning ScrollViewer can
 * scroll that drawing. Dependency properties carry the base and edited phoneme arrays, their
 * metadata, the accent arrays and the tagged text. Setting either phoneme array or HorizontalZoom
 * recomputes the extent width; setting VerticalZoom recomputes the extent height and keeps the
 * vertical centre in place. MeasureOverride and ArrangeOverride store the laid-out size as the
 * viewport, and the offset setters clamp against extent and viewport before invalidating, which
 * leads to a new render pass. Drag and wheel state is set through DragStart, CheckDragScroll and
 * several properties, and OnRender reads it to highlight labels and draw preview lines.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.Primitives.TSTalker2Assistance;
using CytaVan.TalkAnalyzeControl.Models;

namespace CytaVan.TalkAnalyzeControl
{
    /// <summary>
    /// No child elements are created in this class. Everything visible is drawn in OnRender, and
    /// the IScrollInfo members at the end report offset, extent and viewport to ScrollOwner so the
    /// scroll bars track the drawing.
    /// </summary>
    public class AnalyzePanel : System.Windows.Controls.VirtualizingPanel, System.Windows.Controls.Primitives.IScrollInfo
    {
        /// <summary>
        /// Brushes and pens shared by every instance. Most are frozen in the static constructor,
        /// which makes them read-only so render passes can reuse them without change tracking.
        /// </summary>
        private static readonly Brush textBrush = Brushes.White;
        private static readonly Pen linePen = new Pen(new SolidColorBrush(Color.FromRgb(0x45, 0x45, 0x45)), 1.0);
        private static readonly Brush bgBrush = Brushes.Black;
        /// <summary>
        /// Each parameter has three bar shades. The plain brush fills the part of a bar shared by
        /// the base and new values, the P brush fills the amount the new value rises above the
        /// base, and the M brush fills the amount it falls below. See DrawGraph and the bar code in
        /// OnRender.
        /// </summary>
        private static readonly Brush volumeBarBrush = new SolidColorBrush(Color.FromRgb(0x31, 0x8f, 0xef));
        private static readonly Brush volumeBarBrushP = new SolidColorBrush(Color.FromRgb(0x7f, 0xb9, 0xf5));
        private static readonly Brush volumeBarBrushM = new SolidColorBrush(Color.FromRgb(0x25, 0x6b, 0xb3));
        /// <summary>
        /// Six fills for the non-legacy volume background, drawn from 0 at the top to 5 at the
        /// bottom between band edges that OnRender computes from Definition.VolumeMaxDB.
        /// </summary>
        private static readonly Brush volumeBgBrush0 = new SolidColorBrush(Color.FromRgb(0x10, 0x1a, 0x26));
        private static readonly Brush volumeBgBrush1 = new SolidColorBrush(Color.FromRgb(0x13, 0x20, 0x2f));
        private static readonly Brush volumeBgBrush2 = new SolidColorBrush(Color.FromRgb(0x16, 0x26, 0x38));
        private static readonly Brush volumeBgBrush3 = new SolidColorBrush(Color.FromRgb(0x1a, 0x2d, 0x41));
        private static readonly Brush volumeBgBrush4 = new SolidColorBrush(Color.FromRgb(0x1d, 0x33, 0x4a));
        private static readonly Brush volumeBgBrush5 = new SolidColorBrush(Color.FromRgb(0x20, 0x39, 0x53));
        /// <summary>
        /// With IsLegacy, volume mode uses only two fills: this vertical gradient above the rounded
        /// middle guide line and legacyVolumeBgBrush1 below it.
        /// </summary>
        private static readonly LinearGradientBrush legacyVolumeBgBrush0 = new LinearGradientBrush(Color.FromRgb(0x10, 0x1a, 0x26), Color.FromRgb(0x14, 0x27, 0x3b), new Point(0, 0), new Point(0, 1));
        private static readonly Brush legacyVolumeBgBrush1 = new SolidColorBrush(Color.FromRgb(0x20, 0x39, 0x53));
        private static readonly Brush speedBarBrush = new SolidColorBrush(Color.FromRgb(0x1d, 0xcb, 0xbd));
        private static readonly Brush speedBarBrushP = new SolidColorBrush(Color.FromRgb(0x72, 0xdf, 0xd6));
        private static readonly Brush speedBarBrushM = new SolidColorBrush(Color.FromRgb(0x16, 0x98, 0x8d));
        private static readonly Brush toneBarBrush = new SolidColorBrush(Color.FromRgb(0x7f, 0xcb, 0x1d));
        private static readonly Brush toneBarBrushP = new SolidColorBrush(Color.FromRgb(0xaf, 0xdf, 0x72));
        private static readonly Brush toneBarBrushM = new SolidColorBrush(Color.FromRgb(0x5f, 0x98, 0x16));
        /// <summary>
        /// Six fills for the non-legacy tone background, drawn from 0 at the top to 5 at the bottom
        /// between the logB band edges.
        /// </summary>
        private static readonly Brush toneBgBrush0 = new SolidColorBrush(Color.FromRgb(0x13, 0x1b, 0x08));
        private static readonly Brush toneBgBrush1 = new SolidColorBrush(Color.FromRgb(0x18, 0x23, 0x0a));
        private static readonly Brush toneBgBrush2 = new SolidColorBrush(Color.FromRgb(0x1d, 0x2b, 0x0c));
        private static readonly Brush toneBgBrush3 = new SolidColorBrush(Color.FromRgb(0x22, 0x32, 0x0d));
        private static readonly Brush toneBgBrush4 = new SolidColorBrush(Color.FromRgb(0x27, 0x3a, 0x0f));
        private static readonly Brush toneBgBrush5 = new SolidColorBrush(Color.FromRgb(0x2c, 0x42, 0x11));
        /// <summary>
        /// With IsLegacy, tone mode splits the background at the rounded guide line: this gradient
        /// goes above it and legacyToneBgBrush1 below it.
        /// </summary>
        private static readonly LinearGradientBrush legacyToneBgBrush0 = new LinearGradientBrush(Color.FromRgb(0x13, 0x1b, 0x08), Color.FromRgb(0x1e, 0x2d, 0x0b), new Point(0, 0), new Point(0, 1));
        private static readonly Brush legacyToneBgBrush1 = new SolidColorBrush(Color.FromRgb(0x2c, 0x42, 0x11));
        /// <summary>
        /// timingLinePen marks a phoneme boundary whose speed is unchanged; timingNewLinePen marks
        /// a boundary whose new speed differs from the metadata speed.
        /// </summary>
        private static readonly Pen timingLinePen = new Pen(new SolidColorBrush(Color.FromRgb(0xd0, 0xd0, 0xd0)), 1.0);
        private static readonly Pen timingNewLinePen = new Pen(Brushes.Orange, 1);
        /// <summary>
        /// The accent rectangle brush fills every mora box. accentLinePen joins two neighbouring
        /// moras when both still match BaseAccentState; accentNewLinePen is used when either one
        /// differs.
        /// </summary>
        private static readonly Brush accentRectangleBrush = new SolidColorBrush(Color.FromRgb(0x1e, 0xd4, 0xc5));
        private static readonly Pen accentLinePen = new Pen(new SolidColorBrush(Color.FromRgb(0x1e, 0xd4, 0xc5)), 2);
        private static readonly Brush accentNewRectangleBrush = Brushes.Orange;
        private static readonly Pen accentNewLinePen = new Pen(Brushes.Orange, 2);
        private static readonly Pen accentGuideLinePen = new Pen(new SolidColorBrush(Color.FromRgb(0x80, 0x80, 0x80)), 2);
        private static readonly Brush accentTextBrush = Brushes.Black;
        /// <summary>
        /// Background for Speed and Accent modes: the gradient goes above the rounded guide line
        /// and the solid fill below it.
        /// </summary>
        private static readonly LinearGradientBrush accentBgBrush0 = new LinearGradientBrush(Color.FromRgb(0x08, 0x1b, 0x18), Color.FromRgb(0x0b, 0x2d, 0x28), new Point(0, 0), new Point(0, 1));
        private static readonly Brush accentBgBrush1 = new SolidColorBrush(Color.FromRgb(0x13, 0x40, 0x39));
        /// <summary>
        /// Draws word and phrase dividers down through the body area, below the header strip.
        /// </summary>
        private static readonly Pen accentVerticalLinePen = new Pen(Brushes.Black, 1.0);

        /// <summary>
        /// Drag kind that DragStart records in DragMode.
        /// </summary>
        internal enum DragModeKind
        {
            Param,
            Scroll
        }

        /// <summary>
        /// Drag state written by DragStart and CheckDragScroll. OnRender reads IsDragging,
        /// DragBeginX and DragBeginY for the accent drag preview. CheckDragScroll compares
        /// DragBeginX and DragBeginY with pointer positions plus the current offsets, so they act
        /// as content-space coordinates.
        /// </summary>
        internal DragModeKind DragMode = DragModeKind.Param;
        internal bool IsDragging = false;
        internal bool IsDragScrollX = false;
        internal bool IsDragScrollY = false;
        internal double DragBeginX = 0.0;
        internal double DragBeginY = 0.0;
        internal double DragBeginHorizontalOffset = 0.0;
        internal double DragBeginVerticalOffset = 0.0;

        /// <summary>
        /// Regular typeface for word, phoneme and kana labels; bold typeface for the mora text
        /// inside accent boxes.
        /// </summary>
        private static readonly System.Windows.Media.Typeface tfMeiryo = new System.Windows.Media.Typeface("Meiryo");
        private static readonly System.Windows.Media.Typeface tfMeiryoBold = new System.Windows.Media.Typeface(new System.Windows.Media.FontFamily("Meiryo"), System.Windows.FontStyles.Normal, System.Windows.FontWeights.Bold, System.Windows.FontStretches.Normal);

        /// <summary>
        /// Band edges for the non-legacy tone background. Each is the natural log of a fixed value
        /// minus 3.9, the same offset the tone bars subtract. Both use the 3.1 range, so a band
        /// edge sits at the height a bar reaches when Tone equals that log. The values fall from
        /// logB5, the highest edge, to logB1, the lowest.
        /// </summary>
        private static readonly double logB5 = Math.Log(987.767) - 3.9;
        private static readonly double logB4 = Math.Log(493.883) - 3.9;
        private static readonly double logB3 = Math.Log(246.942) - 3.9;
        private static readonly double logB2 = Math.Log(123.471) - 3.9;
        private static readonly double logB1 = Math.Log(61.735) - 3.9;

        /// <summary>
        /// Set by the EditMode change callback to the mode being left, with Accent recorded as
        /// Tone.
        /// </summary>
        public EditMode overlapEditMode = EditMode.Tone;

        /// <summary>
        /// Source of the phrases, words and moras drawn in Accent mode. AffectsRender redraws when
        /// a new object is assigned; SubPropertiesDoNotAffectRender means changes made inside the
        /// current object do not redraw by themselves.
        /// </summary>
        public static readonly DependencyProperty TaggedTextWrapperProperty =
            DependencyProperty.Register(nameof(TaggedTextWrapper), typeof(TaggedTextWrapper), typeof(AnalyzePanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public TaggedTextWrapper TaggedTextWrapper
        {
            get { return (TaggedTextWrapper)GetValue(TaggedTextWrapperProperty); }
            set { SetValue(TaggedTextWrapperProperty, value); }
        }

        /// <summary>
        /// Indexed by the running mora index in Accent mode. A mora whose current accent state
        /// differs from its entry here, or whose next mora differs, gets its connecting line drawn
        /// with accentNewLinePen. It needs at least as many entries as the moras drawn.
        /// </summary>
        public static readonly DependencyProperty BaseAccentStateProperty =
            DependencyProperty.Register(nameof(BaseAccentState), typeof(AccentState[]), typeof(AnalyzePanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public AccentState[] BaseAccentState
        {
            get { return (AccentState[])GetValue(BaseAccentStateProperty); }
            set { SetValue(BaseAccentStateProperty, value); }
        }

        /// <summary>
        /// During an accent drag, each entry that is not Undefined and differs from the mora's
        /// current state moves that mora's box by the drag distance. The same applies to the next
        /// mora when drawing the connecting line.
        /// </summary>
        public static readonly DependencyProperty NewAccentStateProperty =
            DependencyProperty.Register(nameof(NewAccentState), typeof(AccentState[]), typeof(AnalyzePanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public AccentState[] NewAccentState
        {
            get { return (AccentState[])GetValue(NewAccentStateProperty); }
            set { SetValue(NewAccentStateProperty, value); }
        }

        /// <summary>
        /// Base values per phoneme. Tone and Volume set the solid part of each bar, and Text is the
        /// phoneme label. The change callback recomputes the extent width. Every render loop skips
        /// the first and last entries.
        /// </summary>
        public static readonly DependencyProperty BasePhonemeDataProperty =
            DependencyProperty.Register(nameof(BasePhonemeData), typeof(PhonemeData[]), typeof(AnalyzePanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, (d, e) => (d as AnalyzePanel).AutoExtentWidth()));
        public PhonemeData[] BasePhonemeData
        {
            get { return (PhonemeData[])GetValue(BasePhonemeDataProperty); }
            set { SetValue(BasePhonemeDataProperty, value); }
        }

        /// <summary>
        /// Edited values per phoneme. Speed × 320 × HorizontalZoom is each phoneme's on-screen
        /// width in Tone and Volume modes, so this array sets the horizontal layout and the extent
        /// width. The change callback calls AutoExtentWidth.
        /// </summary>
        public static readonly DependencyProperty NewPhonemeDataProperty =
            DependencyProperty.Register(nameof(NewPhonemeData), typeof(PhonemeData[]), typeof(AnalyzePanel), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, (d, e) => (d as AnalyzePanel).AutoExtentWidth()));
        public PhonemeData[] NewPhonemeData
        {
            get { return (PhonemeData[])GetValue(NewPhonemeDataProperty); }
            set { SetValue(NewPhonemeDataProperty, value); }
        }

        /// <summary>
        /// Indexed in parallel with the phoneme arrays. Speed is the reference duration that edited
        /// speeds are compared with. A non-null Kana marks the start of a kana group, and a
        /// non-null Word marks the start of a word. This property has no render flag and no
        /// callback, so setting it alone neither redraws nor recomputes the extent.
        /// </summary>
        public static readonly DependencyProperty PhonemeMetaDataProperty =
            DependencyProperty.Register(nameof(PhonemeMetaData), typeof(PhonemeMetaData[]), typeof(AnalyzePanel), new FrameworkPropertyMetadata((PropertyChangedCallback)null));
        public PhonemeMetaData[] PhonemeMetaData
        {
            get { return (PhonemeMetaData[])GetValue(PhonemeMetaDataProperty); }
            set { SetValue(PhonemeMetaDataProperty, value); }
        }

        public static readonly DependencyProperty AlignmentIntervalProperty =
            DependencyProperty.Register(nameof(AlignmentInterval), typeof(double), typeof(AnalyzePanel), new FrameworkPropertyMetadata(0.5, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public double AlignmentInterval
        {
            get { return (double)GetValue(AlignmentIntervalProperty); }
            set { SetValue(AlignmentIntervalProperty, value); }
        }

        /// <summary>
        /// OnRender compares this with the literal "ja-JP". Only that value, together with a
        /// non-Phoneme guide mode, switches labels from single phonemes to kana groups.
        /// </summary>
        public static readonly DependencyProperty VoiceLanguageProperty =
            DependencyProperty.Register(nameof(VoiceLanguage), typeof(string), typeof(AnalyzePanel), new FrameworkPropertyMetadata("ja_JP", FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public string VoiceLanguage
        {
            get { return (string)GetValue(VoiceLanguageProperty); }
            set { SetValue(VoiceLanguageProperty, value); }
        }

        /// <summary>
        /// Stores the previous mode in overlapEditMode and maps Accent to Tone. For example, a
        /// change from Volume to Accent stores Volume, and a change from Accent to Speed stores
        /// Tone.
        /// </summary>
        public static readonly DependencyProperty EditModeProperty =
            DependencyProperty.Register(nameof(EditMode), typeof(EditMode), typeof(AnalyzePanel), new FrameworkPropertyMetadata(EditMode.Tone, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, (d, e) => {
                var av = d as AnalyzePanel;
                if (av != null)
                {
                    var oldEditMode = (EditMode)e.OldValue;
                    av.overlapEditMode = oldEditMode == EditMode.Accent ? EditMode.Tone : oldEditMode;
                }
            }));
        public EditMode EditMode
        {
            get { return (EditMode)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        /// <summary>
        /// OnRender treats a drag as an edit only when this equals Speed. That turns on the timing
        /// preview overlay and hides the divider at the dragged boundary.
        /// </summary>
        public static readonly DependencyProperty DraggingParamProperty =
            DependencyProperty.Register(nameof(DraggingParam), typeof(EditMode), typeof(AnalyzePanel), new FrameworkPropertyMetadata(EditMode.Tone));
        public EditMode DraggingParam
        {
            get { return (EditMode)GetValue(DraggingParamProperty); }
            set { SetValue(DraggingParamProperty, value); }
        }

        /// <summary>
        /// Index of the phoneme under drag. In Accent mode a non-negative value allows the vertical
        /// drag offset. In Tone and Volume modes it can start the highlighted range and suppresses
        /// the word divider drawn at that phoneme.
        /// </summary>
        public static readonly DependencyProperty DragIndexProperty =
            DependencyProperty.Register(nameof(DragIndex), typeof(int), typeof(AnalyzePanel), new FrameworkPropertyMetadata(-1));
        public int DragIndex
        {
            get { return (int)GetValue(DragIndexProperty); }
            set { SetValue(DragIndexProperty, value); }
        }

        /// <summary>
        /// The field name differs from the name registered for the property. Bindings and metadata
        /// lookups go by DragPhonemesIndex. A non-negative value ends the highlighted range and
        /// makes the overlay draw a line for every boundary in that range.
        /// </summary>
        public static readonly DependencyProperty DragWordIndexProperty =
            DependencyProperty.Register(nameof(DragPhonemesIndex), typeof(int), typeof(AnalyzePanel), new FrameworkPropertyMetadata(-1));
        public int DragPhonemesIndex
        {
            get { return (int)GetValue(DragWordIndexProperty); }
            set { SetValue(DragWordIndexProperty, value); }
        }

        /// <summary>
        /// Registered as IsPhonemesTimingDrag even though the field is named after words; lookups
        /// use the registered name.
        /// </summary>
        public static readonly DependencyProperty IsWordTimingDragProperty =
            DependencyProperty.Register(nameof(IsPhonemesTimingDrag), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(false));
        public bool IsPhonemesTimingDrag
        {
            get { return (bool)GetValue(IsWordTimingDragProperty); }
            set { SetValue(IsWordTimingDragProperty, value); }
        }

        /// <summary>
        /// Phoneme under the mouse wheel. Its label is drawn orange, and when WheelWordIndex is
        /// negative it starts the highlighted range.
        /// </summary>
        public static readonly DependencyProperty WheelIndexProperty =
            DependencyProperty.Register(nameof(WheelIndex), typeof(int), typeof(AnalyzePanel), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public int WheelIndex
        {
            get { return (int)GetValue(WheelIndexProperty); }
            set { SetValue(WheelIndexProperty, value); }
        }

        /// <summary>
        /// Takes precedence over WheelIndex as the start of the highlighted range. A word label
        /// turns orange when this index lies between the word's first phoneme and the next word
        /// start.
        /// </summary>
        public static readonly DependencyProperty WheelWordIndexProperty =
            DependencyProperty.Register(nameof(WheelWordIndex), typeof(int), typeof(AnalyzePanel), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public int WheelWordIndex
        {
            get { return (int)GetValue(WheelWordIndexProperty); }
            set { SetValue(WheelWordIndexProperty, value); }
        }

        /// <summary>
        /// When set, drag previews are suppressed: no shifted accent boxes, no hover arrow and no
        /// drag timing overlay.
        /// </summary>
        public static readonly DependencyProperty IsEraserModeProperty =
            DependencyProperty.Register(nameof(IsEraserMode), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(false));
        public bool IsEraserMode
        {
            get { return (bool)GetValue(IsEraserModeProperty); }
            set { SetValue(IsEraserModeProperty, value); }
        }

        /// <summary>
        /// Phoneme labels each phoneme on its own. With "ja-JP" and any other value, labels group
        /// by kana unless IsForcePhonemeMode is set.
        /// </summary>
        public static readonly DependencyProperty GuideModeProperty =
            DependencyProperty.Register(nameof(GuideMode), typeof(GuideMode), typeof(AnalyzePanel), new FrameworkPropertyMetadata(GuideMode.Phoneme, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public GuideMode GuideMode
        {
            get { return (GuideMode)GetValue(GuideModeProperty); }
            set { SetValue(GuideModeProperty, value); }
        }

        public static readonly DependencyProperty IsForcePhonemeModeProperty =
            DependencyProperty.Register(nameof(IsForcePhonemeMode), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsForcePhonemeMode
        {
            get { return (bool)GetValue(IsForcePhonemeModeProperty); }
            set { SetValue(IsForcePhonemeModeProperty, value); }
        }

        /// <summary>
        /// Adds a vertical timing line at each phoneme's end in Tone and Volume modes while no drag
        /// edit or range highlight is active.
        /// </summary>
        public static readonly DependencyProperty IsOverlayDurationProperty =
            DependencyProperty.Register(nameof(IsOverlayDuration), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsOverlayDuration
        {
            get { return (bool)GetValue(IsOverlayDurationProperty); }
            set { SetValue(IsOverlayDurationProperty, value); }
        }

        /// <summary>
        /// Scales the 320 px per speed unit used for phoneme widths. The callback recomputes the
        /// extent width, which also rescales the horizontal offset.
        /// </summary>
        public static readonly DependencyProperty HorizontalZoomProperty =
            DependencyProperty.Register(nameof(HorizontalZoom), typeof(double), typeof(AnalyzePanel), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, (d, e) =>
            {
                var av = d as AnalyzePanel;
                if (av != null)
                {
                    av.AutoExtentWidth();
                }
            }));
        public double HorizontalZoom
        {
            get { return (double)GetValue(HorizontalZoomProperty); }
            set { SetValue(HorizontalZoomProperty, value); }
        }

        /// <summary>
        /// The callback must update the extent height before setting the offset, because
        /// SetVerticalOffset clamps against the new extent.
        /// </summary>
        public static readonly DependencyProperty VerticalZoomProperty =
            DependencyProperty.Register(nameof(VerticalZoom), typeof(double), typeof(AnalyzePanel), new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender, (d, e) =>
            {
                var av = d as AnalyzePanel;
                if (av != null)
                {
                    av.AutoExtentHeight();
                    // Visible body height without the 20 px header and footer strips.
                    var bodyHeight = av.viewport.Height - 20 - 20;
                    // Keeps the point at the middle of the body fixed while zooming: (offset +
                    // body/2) × new/old − body/2. Example: body 200, offset 100 at zoom 2 puts
                    // content 200 at the centre; at zoom 4 this gives 200 × 2 − 100 = 300. A new
                    // zoom of 1 or less resets the offset to 0.
                    var newOffset = (double)e.NewValue <= 1 ? 0 : (av.VerticalOffset + bodyHeight / 2) * (double)e.NewValue / (double)e.OldValue - bodyHeight / 2;
                    av.SetVerticalOffset(newOffset);
                    if (av.ScrollOwner != null)
                    {
                        av.ScrollOwner.InvalidateScrollInfo();
                    }
                }
            }));
        public double VerticalZoom
        {
            get { return (double)GetValue(VerticalZoomProperty); }
            set { SetValue(VerticalZoomProperty, value); }
        }

        /// <summary>
        /// Gates the hover arrow over accent moras.
        /// </summary>
        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(true));
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly DependencyProperty AnalyzeNavigationTypeProperty =
            DependencyProperty.Register(nameof(AnalyzeNavigationType), typeof(int), typeof(AnalyzePanel), new FrameworkPropertyMetadata(1));
        public int AnalyzeNavigationType
        {
            get { return (int)GetValue(AnalyzeNavigationTypeProperty); }
            set { SetValue(AnalyzeNavigationTypeProperty, value); }
        }

        /// <summary>
        /// Allows the accent drag preview and the hover arrow in Accent mode.
        /// </summary>
        public static readonly DependencyProperty IsAccentDragEnableProperty =
            DependencyProperty.Register(nameof(IsAccentDragEnable), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsAccentDragEnable
        {
            get { return (bool)GetValue(IsAccentDragEnableProperty); }
            set { SetValue(IsAccentDragEnableProperty, value); }
        }

        /// <summary>
        /// Switches Tone and Volume modes to fixed-width columns per phoneme or kana group and a
        /// two-part background, instead of the speed-proportional layout and six bands.
        /// </summary>
        public static readonly DependencyProperty IsLegacyProperty =
            DependencyProperty.Register(nameof(IsLegacy), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsLegacy
        {
            get { return (bool)GetValue(IsLegacyProperty); }
            set { SetValue(IsLegacyProperty, value); }
        }

        /// <summary>
        /// Chooses the logarithmic speed bar height over the linear one in DrawGraph.
        /// </summary>
        public static readonly DependencyProperty IsLogLengthProperty =
            DependencyProperty.Register(nameof(IsLogLength), typeof(bool), typeof(AnalyzePanel), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsLogLength
        {
            get { return (bool)GetValue(IsLogLengthProperty); }
            set { SetValue(IsLogLengthProperty, value); }
        }

        /// <summary>
        /// Passed to every FormattedText as pixels per DIP so text is shaped for the display scale.
        /// </summary>
        public static readonly DependencyProperty DpiScaleProperty =
            DependencyProperty.Register(nameof(DpiScale), typeof(double), typeof(AnalyzePanel), new FrameworkPropertyMetadata(1.0));
        public double DpiScale
        {
            get { return (double)GetValue(DpiScaleProperty); }
            set { SetValue(DpiScaleProperty, value); }
        }

        /// <summary>
        /// Freezing a shared Freezable makes it read-only, so every instance can use it without
        /// change notifications. Calling Freeze on a brush that is already frozen is allowed.
        /// </summary>
        static AnalyzePanel()
        {
            textBrush.Freeze();
            linePen.Freeze();
            bgBrush.Freeze();
            volumeBarBrush.Freeze();
            volumeBarBrushP.Freeze();
            volumeBarBrushM.Freeze();
            volumeBgBrush0.Freeze();
            volumeBgBrush1.Freeze();
            volumeBgBrush2.Freeze();
            volumeBgBrush3.Freeze();
            volumeBgBrush4.Freeze();
            volumeBgBrush5.Freeze();
            toneBarBrush.Freeze();
            toneBarBrushP.Freeze();
            toneBarBrushM.Freeze();
            toneBgBrush0.Freeze();
            toneBgBrush1.Freeze();
            toneBgBrush2.Freeze();
            toneBgBrush3.Freeze();
            toneBgBrush4.Freeze();
            toneBgBrush5.Freeze();
            timingLinePen.Freeze();
            timingNewLinePen.Freeze();
            accentRectangleBrush.Freeze();
            accentLinePen.Freeze();
            accentNewRectangleBrush.Freeze();
            accentNewLinePen.Freeze();
            accentGuideLinePen.Freeze();
            accentTextBrush.Freeze();
            accentBgBrush0.Freeze();
            accentBgBrush1.Freeze();
        }

        /// <summary>
        /// offset is the current scroll position, extent the full content size, and viewport the
        /// visible size recorded by MeasureOverride and ArrangeOverride.
        /// isVerticalOffsetInitialized makes AutoExtentHeight centre the view only once.
        /// </summary>
        bool canHorizontallyScroll = true;
        bool canVerticallyScroll = true;
        bool isVerticalOffsetInitialized = false;
        Point offset = new Point(0, 0);
        Size extent = new Size(0, 0);
        Size viewport = new Size(0, 0);
        System.Windows.Controls.ScrollViewer scrollOwner;

        public AnalyzePanel()
        {
            extent.Width = 0.0;
            extent.Height = 0.0;
        }

        /// <summary>
        /// Recomputes the content width and moves the horizontal offset to match. In Accent mode
        /// each phoneme with Kana or empty text takes 40 px. In other modes the width is the sum of
        /// Speed × 320 × zoom plus 160 × zoom. Example at zoom 1: speeds 0.1, 0.2 and 0.1 give 128
        /// + 160 = 288. An empty base array sets the width to 0. In Accent mode a null
        /// PhonemeMetaData, and in other modes a null or empty NewPhonemeData, leave the width
        /// unchanged.
        /// </summary>
        internal void AutoExtentWidth()
        {
            var orgWidth = extent.Width;
            if (BasePhonemeData != null)
            {
                if (BasePhonemeData.Length == 0)
                {
                    extent.Width = 0.0;
                }
                else if (EditMode == CytaVan.TalkAnalyzeControl.Models.EditMode.Accent)
                {
                    if (PhonemeMetaData != null)
                    {
                        var width = 0.0;
                        for (int i = 0; i < BasePhonemeData.Length; i++)
                        {
                            // PhonemeMetaData is indexed with the base array's bounds here, so it
                            // needs at least as many entries.
                            if (PhonemeMetaData[i].Kana != null || BasePhonemeData[i].Text == "")
                            {
                                width += 40.0;
                            }
                        }
                        extent.Width = width;
                    }
                }
                else if (NewPhonemeData != null && NewPhonemeData.Length != 0)
                {
                    var width = 0.0;
                    for (uint i = 0; i < NewPhonemeData.Length; i++)
                    {
                        width += NewPhonemeData[i].Speed * 320.0 * HorizontalZoom;
                    }
                    extent.Width = width + 160.0 * HorizontalZoom;
                }
            }

            // When the old content was wider than the viewport, the view stays pinned to the right
            // end if it was there, and otherwise keeps the same fraction. Example: old width 1000,
            // viewport 400, offset 300; a new width of 2000 gives 600, and an old offset of 600 or
            // more becomes 1600. SetHorizontalOffset then clamps the result.
            var newOffset = HorizontalOffset;
            if (orgWidth > viewport.Width)
            {
                if (HorizontalOffset >= orgWidth - viewport.Width)
                {
                    newOffset = extent.Width - viewport.Width;
                }
                else
                {
                    newOffset = extent.Width * HorizontalOffset / orgWidth;
                }
            }
            SetHorizontalOffset(newOffset);
            if (ScrollOwner != null)
            {
                // The ScrollViewer is only asked to re-read scroll info when the extent actually
                // changed.
                if (orgWidth != extent.Width)
                {
                    ScrollOwner.InvalidateScrollInfo();
                }
            }
        }

        /// <summary>
        /// Sets the content height to the body height × VerticalZoom plus both 20 px strips.
        /// Example: viewport 240 gives body 200, and zoom 2 gives an extent of 440. Accent mode
        /// sets the height to 0, and SetVerticalOffset then holds the offset at 0. With a viewport
        /// 40 px tall or less the extent is left as it was.
        /// </summary>
        internal void AutoExtentHeight()
        {
            if (BasePhonemeData != null)
            {
                if (EditMode == CytaVan.TalkAnalyzeControl.Models.EditMode.Accent)
                {
                    extent.Height = 0.0;
                    return;
                }
                var bodyHeight = viewport.Height - 20.0 - 20.0;
                if (bodyHeight > 0)
                {
                    extent.Height = bodyHeight * VerticalZoom + 20.0 + 20.0;
                }
                if (!isVerticalOffsetInitialized)
                {
                    // Centres the zoomed body the first time only: body/2 × zoom − body/2. With
                    // body 200 at zoom 2 that is 100. After that, the VerticalZoom callback
                    // adjusts the offset.
                    var newOffset = VerticalZoom <= 1 ? 0 : bodyHeight / 2 * VerticalZoom - bodyHeight / 2;
                    SetVerticalOffset(newOffset);
                    if (ScrollOwner != null)
                    {
                        ScrollOwner.InvalidateScrollInfo();
                    }
                    isVerticalOffsetInitialized = true;
                }
            }
        }

        /// <summary>
        /// Starts a drag. It clears both scroll latches and records the start point and the current
        /// offsets, so later pointer positions can be measured against this moment.
        /// </summary>
        internal void DragStart(double x, double y, DragModeKind dragMode)
        {
            IsDragging = true;
            IsDragScrollX = IsDragScrollY = false;
            DragBeginX = x;
            DragBeginY = y;
            DragBeginHorizontalOffset = HorizontalOffset;
            DragBeginVerticalOffset = VerticalOffset;
            DragMode = dragMode;
        }

        /// <summary>
        /// Latches each axis separately once the pointer has moved at least 4 px in content space,
        /// and a latch stays set until the next DragStart. Example: DragBeginX 100 with offset 0; a
        /// pointer at 103 does not latch and one at 104 does.
        /// </summary>
        internal void CheckDragScroll(double x, double y)
        {
            if (!IsDragScrollX && Math.Abs(x + HorizontalOffset - DragBeginX) >= 4.0)
            {
                IsDragScrollX = true;
            }
            if (!IsDragScrollY && Math.Abs(y + VerticalOffset - DragBeginY) >= 4.0)
            {
                IsDragScrollY = true;
            }
        }

        /// <summary>
        /// Draws a bar or band given in content coordinates. It subtracts the vertical scroll and
        /// clips to the body between the 20 px header and the 20 px footer. Example: after
        /// scrolling, y 10 with height 50 becomes y 20 with height 40. Nothing is drawn if no
        /// height is left or the top is below the body.
        /// </summary>
        private void DrawGraphRectangle(DrawingContext drawingContext, Brush brush, Pen pen, double x, double y, double width, double height)
        {
            y -= offset.Y;
            if (y < 20.0)
            {
                height -= 20.0 - y;
                y = 20.0;
            }
            var graphBottom = viewport.Height - 20.0;
            if (y + height > graphBottom)
            {
                height = graphBottom - y;
            }
            if (y < graphBottom && height > 0.0)
            {
                drawingContext.DrawRectangle(brush, pen, new Rect(x, y, width, height));
            }
        }

        /// <summary>
        /// Draws in this order: the background for the mode, the header and footer strips, then
        /// either accent moras or phoneme bars with labels and timing lines. The try block sends
        /// any exception to Trace, so a failure stops the rest of that frame without throwing out
        /// of the render pass.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // Uses the zoomed extent height when there is one, so bars and bands scale with
                // VerticalZoom and scroll vertically. Before AutoExtentHeight has run, and in
                // Accent mode, the extent height is 0 and the viewport height is used.
                var graphHeight = extent.Height == 0 ? viewport.Height : extent.Height;
                var marginTop = 20.0;
                // Accent mode has no footer strip; its background runs to the bottom of the
                // viewport.
                var marginBottom = EditMode == CytaVan.TalkAnalyzeControl.Models.EditMode.Accent ? 0.0 : 20.0;
                graphHeight -= marginTop + marginBottom;
                var bodyHeight = viewport.Height - marginTop - marginBottom;
                // The middle of the visible body, floored to a whole pixel for the split between
                // background fills.
                var guideLineY = marginTop + bodyHeight / 2;
                var roundY = Math.Floor(guideLineY);
                var bottomMarginY = viewport.Height - marginBottom;
                // Bottom of the full zoomed graph in content coordinates; the lowest band and the
                // legacy fill extend to it.
                var graphBottom = marginTop + graphHeight;
                switch (EditMode)
                {
                    case CytaVan.TalkAnalyzeControl.Models.EditMode.Tone:
                        {
                            if (IsLegacy)
                            {
                                drawingContext.DrawRectangle(legacyToneBgBrush0, null, new Rect(0, marginTop, viewport.Width, roundY - marginTop));
                                drawingContext.DrawRectangle(legacyToneBgBrush1, null, new Rect(0, roundY, viewport.Width, graphBottom - roundY));
                            }
                            else
                            {
                                // Each band edge is measured from the top of the graph:
                                // graphHeight − edge × graphHeight / 3.1, the same scale as the
                                // tone bars. DrawGraphRectangle adds the scroll shift and clips,
                                // so bands scrolled out of view are dropped.
                                var graphRange = 3.1;
                                var b6y = graphHeight - logB5 * graphHeight / graphRange;
                                var b5y = graphHeight - logB4 * graphHeight / graphRange;
                                var b4y = graphHeight - logB3 * graphHeight / graphRange;
                                var b3y = graphHeight - logB2 * graphHeight / graphRange;
                                var b2y = graphHeight - logB1 * graphHeight / graphRange;
                                DrawGraphRectangle(drawingContext, toneBgBrush0, null, 0, marginTop, viewport.Width, b6y);
                                DrawGraphRectangle(drawingContext, toneBgBrush1, null, 0, marginTop + b6y, viewport.Width, b5y - b6y);
                                DrawGraphRectangle(drawingContext, toneBgBrush2, null, 0, marginTop + b5y, viewport.Width, b4y - b5y);
                                DrawGraphRectangle(drawingContext, toneBgBrush3, null, 0, marginTop + b4y, viewport.Width, b3y - b4y);
                                DrawGraphRectangle(drawingContext, toneBgBrush4, null, 0, marginTop + b3y, viewport.Width, b2y - b3y);
                                DrawGraphRectangle(drawingContext, toneBgBrush5, null, 0, marginTop + b2y, viewport.Width, graphBottom - b2y);
                            }
                        }
                        break;
                    case CytaVan.TalkAnalyzeControl.Models.EditMode.Volume:
                        {
                            if (IsLegacy)
                            {
                                drawingContext.DrawRectangle(legacyVolumeBgBrush0, null, new Rect(0, marginTop, viewport.Width, roundY - marginTop));
                                drawingContext.DrawRectangle(legacyVolumeBgBrush1, null, new Rect(0, roundY, viewport.Width, graphBottom - roundY));
                            }
                            else
                            {
                                // Volume band edges sit at fixed values on a scale running from 0
                                // up to Definition.VolumeMaxDB.
                                var graphRange = Definition.VolumeMaxDB;
                                var b6y = graphHeight - 49.995 * graphHeight / graphRange;
                                var b5y = graphHeight - 39.995 * graphHeight / graphRange;
                                var b4y = graphHeight - 29.995 * graphHeight / graphRange;
                                var b3y = graphHeight - 19.995 * graphHeight / graphRange;
                                var b2y = graphHeight - 9.995 * graphHeight / graphRange;
                                DrawGraphRectangle(drawingContext, volumeBgBrush0, null, 0, marginTop, viewport.Width, b6y);
                                DrawGraphRectangle(drawingContext, volumeBgBrush1, null, 0, marginTop + b6y, viewport.Width, b5y - b6y);
                                DrawGraphRectangle(drawingContext, volumeBgBrush2, null, 0, marginTop + b5y, viewport.Width, b4y - b5y);
                                DrawGraphRectangle(drawingContext, volumeBgBrush3, null, 0, marginTop + b4y, viewport.Width, b3y - b4y);
                                DrawGraphRectangle(drawingContext, volumeBgBrush4, null, 0, marginTop + b3y, viewport.Width, b2y - b3y);
                                DrawGraphRectangle(drawingContext, volumeBgBrush5, null, 0, marginTop + b2y, viewport.Width, graphBottom - b2y);
                            }
                        }
                        break;
                    // Speed and Accent modes share a two-part background split at the rounded
                    // guide line. In Accent mode the lower part reaches the viewport bottom
                    // because that mode has no footer.
                    case CytaVan.TalkAnalyzeControl.Models.EditMode.Speed:
                    case CytaVan.TalkAnalyzeControl.Models.EditMode.Accent:
                        {
                            drawingContext.DrawRectangle(accentBgBrush0, null, new Rect(0, marginTop, viewport.Width, roundY - marginTop));
                            drawingContext.DrawRectangle(accentBgBrush1, null, new Rect(0, roundY, viewport.Width, viewport.Height - roundY));
                        }
                        break;
                }
                // The strips are painted after the backgrounds, so fills that run past the body
                // are covered. The half-pixel shift puts the 1 px separator line on whole pixels.
                if (marginTop > 0)
                {
                    drawingContext.DrawRectangle(bgBrush, null, new Rect(0, 0, viewport.Width, marginTop));
                    drawingContext.DrawLine(linePen, new Point(0, marginTop - 0.5), new Point(viewport.Width, marginTop - 0.5));
                }
                if (marginBottom > 0)
                {
                    drawingContext.DrawRectangle(bgBrush, null, new Rect(0, bottomMarginY, viewport.Width, marginBottom));
                    drawingContext.DrawLine(linePen, new Point(0, bottomMarginY + 0.5), new Point(viewport.Width, bottomMarginY + 0.5));
                }

                // Without all three arrays only the background and strips appear.
                if (BasePhonemeData != null && NewPhonemeData != null && PhonemeMetaData != null)
                {
                    // Word mode groups labels by kana. It requires "ja-JP", a guide mode other
                    // than Phoneme, and no forced phoneme mode.
                    var isForceWordMode = !IsForcePhonemeMode && VoiceLanguage == "ja-JP" && GuideMode != CytaVan.TalkAnalyzeControl.Models.GuideMode.Phoneme;
                    // The running x starts at the negative scroll offset, floored so that columns
                    // fall on whole pixels.
                    var x = Math.Floor(-HorizontalOffset);
                    // Baseline of the bars in content coordinates; DrawGraphRectangle applies the
                    // vertical scroll.
                    var rgY = marginTop + graphHeight;
                    double textX;
                    // Labels sit 2 px below the footer separator.
                    var moraCenterY = viewport.Height - marginBottom + 2;
                    if (EditMode == CytaVan.TalkAnalyzeControl.Models.EditMode.Accent)
                    {
                        if (TaggedTextWrapper != null)
                        {
                            // The pointer position is read while drawing, so the hover arrow only
                            // follows the mouse when something invalidates the visual.
                            var p = System.Windows.Input.Mouse.GetPosition(this);
                            // Each mora column is 40 px wide. Example: pointer x 90 at offset 0
                            // gives (90 + 7) / 40 = 2, the third mora.
                            var hoverIndex = (int)((p.X + 7 + HorizontalOffset) / 40);
                            var startIndex = (int)(DragBeginX / 40);
                            // Boxes sit 40 px above or below the guide line, or a quarter of the
                            // body when the body is 160 px or less. Example: a body of 120 gives
                            // 30.
                            var ySpace = bodyHeight > 160 ? 40.0 : bodyHeight / 4;
                            var downY = Math.Floor(guideLineY - ySpace);
                            var upY = Math.Floor(guideLineY + ySpace);

                            var deltaY = 0.0;
                            // The drag offset applies only when the pointer moves vertically away
                            // from the start mora in a fixed direction: downward for a Low start
                            // mora and upward for a High one. Its size is the absolute vertical
                            // distance.
                            if (IsDragging && DragIndex >= 0)
                            {
                                if (TaggedTextWrapper.Moras[startIndex].AccentState == AccentState.Low && p.Y > DragBeginY
                                || TaggedTextWrapper.Moras[startIndex].AccentState == AccentState.High && p.Y < DragBeginY)
                                {
                                    deltaY = Math.Abs(p.Y - DragBeginY);
                                }
                            }
                            // moraIndex runs across all phrases and indexes
                            // TaggedTextWrapper.Moras and both accent arrays. x moves 40 px for
                            // every mora, including pauses.
                            var moraIndex = 0;
                            for (var i = 0; i < TaggedTextWrapper.Phrases.Length; i++)
                            {
                                var wordIndex = 0;
                                for (var j = 0; j < TaggedTextWrapper.Phrases[i].Words.Length; j++)
                                {
                                    DrawWord(drawingContext, TaggedTextWrapper.Phrases[i].Words[j].Text, TaggedTextWrapper.Phrases[i].Words[j].Moras.Length, x, marginTop, 40);
                                    for (var k = 0; k < TaggedTextWrapper.Phrases[i].Words[j].Moras.Length; k++)
                                    {
                                        // Pause moras get no box or line but still use a column
                                        // and an index.
                                        if (!TaggedTextWrapper.Phrases[i].Words[j].Moras[k].MeansPause)
                                        {
                                            var yBase = roundY;
                                            // A phrase with a single mora keeps its box on the
                                            // guide line whatever its accent state.
                                            if (TaggedTextWrapper.Phrases[i].Moras.Count > 1)
                                            {
                                                if (TaggedTextWrapper.Moras[moraIndex].AccentState == AccentState.Low)
                                                {
                                                    yBase = downY;
                                                }
                                                else if (TaggedTextWrapper.Moras[moraIndex].AccentState == AccentState.High)
                                                {
                                                    yBase = upY;
                                                }
                                            }
                                            // Preview shift while dragging: a mora whose new state
                                            // differs moves by +deltaY toward High or −deltaY
                                            // otherwise, clamped between downY and upY. Example:
                                            // downY 60, upY 140, a box at 60 moving to High with
                                            // deltaY 50 lands at 110; deltaY 100 clamps to 140.
                                            if (IsDragging && IsAccentDragEnable && !IsEraserMode)
                                            {
                                                if (NewAccentState[moraIndex] != AccentState.Undefined && NewAccentState[moraIndex] != TaggedTextWrapper.Moras[moraIndex].AccentState)
                                                {
                                                    yBase += NewAccentState[moraIndex] == AccentState.High ? deltaY : -deltaY;
                                                    if (yBase < downY)
                                                    {
                                                        yBase = downY;
                                                    }
                                                    if (yBase > upY)
                                                    {
                                                        yBase = upY;
                                                    }
                                                }
                                            }
                                            else if (IsEditable && !IsEraserMode && IsAccentDragEnable && moraIndex == hoverIndex && TaggedTextWrapper.Phrases[i].Moras.Count > 1)
                                            {
                                                // A filled triangle centred over the hovered column.
                                                // Its lower point sits 3 px above the box top, and
                                                // its upper corners sit 10 px higher and 10 px to
                                                // each side.
                                                var arrowX = hoverIndex * 40 + 20 - HorizontalOffset;
                                                var arrowP = new Point(arrowX, yBase - 13 - 3);
                                                var arrowLine = new LineSegment(new Point(arrowX - 10, yBase - 13 - 3 - 10), true);
                                                var arrowLine2 = new LineSegment(new Point(arrowX + 10, yBase - 13 - 3 - 10), true);
                                                var arrowPathFigure = new PathFigure(arrowP, new PathSegment[] { arrowLine, arrowLine2 }, true);
                                                var arrowGeometry = new PathGeometry(new PathFigure[] { arrowPathFigure });
                                                drawingContext.DrawGeometry(Brushes.Yellow, null, arrowGeometry);
                                            }

                                            // Skips moras whose 26 px box lies outside the visible
                                            // range.
                                            if (x + 7 < viewport.Width && x + 7 + 26 >= -40)
                                            {
                                                // The connecting line to the next column is drawn
                                                // while the counter is below the phrase's mora count
                                                // minus one. It joins the centres of the two boxes,
                                                // using moraIndex + 1 for the next one's position.
                                                if (TaggedTextWrapper.Phrases[i].Moras.Count > 1 && wordIndex < TaggedTextWrapper.Phrases[i].Moras.Count - 1)
                                                {
                                                    var nextyBase = roundY;
                                                    if (TaggedTextWrapper.Phrases[i].Moras.Count > 1)
                                                    {
                                                        if (TaggedTextWrapper.Moras[moraIndex + 1].AccentState == AccentState.Low)
                                                        {
                                                            nextyBase = downY;
                                                        }
                                                        else if (TaggedTextWrapper.Moras[moraIndex + 1].AccentState == AccentState.High)
                                                        {
                                                            nextyBase = upY;
                                                        }
                                                    }
                                                    // The next mora follows the same preview shift and
                                                    // clamping as the current one.
                                                    if (IsDragging && IsAccentDragEnable && !IsEraserMode && NewAccentState[moraIndex + 1] != TaggedTextWrapper.Moras[moraIndex + 1].AccentState)
                                                    {
                                                        nextyBase += NewAccentState[moraIndex + 1] == AccentState.High ? deltaY : -deltaY;
                                                        if (nextyBase < downY)
                                                        {
                                                            nextyBase = downY;
                                                        }
                                                        if (nextyBase > upY)
                                                        {
                                                            nextyBase = upY;
                                                        }
                                                    }
                                                    var phonemeX = x + 40;
                                                    // The line is drawn in the changed colour if either
                                                    // end's current state differs from BaseAccentState.
                                                    var gp = TaggedTextWrapper.Moras[moraIndex].AccentState != BaseAccentState[moraIndex] ||
                                                        TaggedTextWrapper.Moras[moraIndex + 1].AccentState != BaseAccentState[moraIndex + 1] ? accentNewLinePen : accentLinePen;
                                                    drawingContext.DrawLine(gp, new Point(x + 20, yBase), new Point(phonemeX + 20, nextyBase));
                                                }

                                                var br = accentRectangleBrush;
                                                // A 26 px box centred in the 40 px column: 7 px
                                                // inset on each side and ±13 px around yBase.
                                                drawingContext.DrawRoundedRectangle(br, null, new Rect(x + 7, yBase - 13, 26, 26), 4.0, 4.0);
                                                var ft = new FormattedText(TaggedTextWrapper.Phrases[i].Words[j].Moras[k].Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryoBold, 12, accentTextBrush, DpiScale);
                                                var textWidth = ft.Width;
                                                // The text is centred in the column and drawn only
                                                // if any part of it is visible.
                                                var otx = x + (40 - textWidth) / 2;
                                                if (otx < viewport.Width && otx + textWidth >= 0)
                                                {
                                                    drawingContext.DrawText(ft, new Point(otx, yBase - 6 - 2));
                                                }
                                            }
                                        }
                                        x += 40;
                                        moraIndex++;

                                        wordIndex++;
                                    }
                                }

                                // Phrase divider after the last mora of each phrase, moved half a
                                // pixel onto a whole pixel.
                                var divX = x + 0.5;
                                if (divX >= 0 && divX < viewport.Width)
                                {
                                    drawingContext.DrawLine(accentVerticalLinePen, new Point(divX, marginTop), new Point(divX, viewport.Height));
                                }
                            }
                        }
                    }
                    else
                    {
                        if (IsLegacy)
                        {
                            var p = System.Windows.Input.Mouse.GetPosition(this);
                            // Legacy layout in phoneme mode gives each phoneme a 20 px column.
                            // Kana mode gives 30 px only to phonemes that start a kana group or
                            // have empty text.
                            if (VoiceLanguage != "ja-JP" || GuideMode == CytaVan.TalkAnalyzeControl.Models.GuideMode.Phoneme)
                            {
                                for (int i = 1; i < BasePhonemeData.Length - 1; i++)
                                {
                                    // isPhoneme true makes DrawWord count every phoneme of the
                                    // word when sizing its header.
                                    DrawWord(drawingContext, i, x, marginTop, 20, true);

                                    // Places a 10 px bar centred in the 20 px column: x + 10 − 5.
                                    var gx = x + 10 - 5;
                                    if (gx < viewport.Width && gx + 10 >= 0)
                                    {
                                        DrawGraph(drawingContext, i, gx, rgY, 10, graphHeight);
                                    }
                                    var ft = new FormattedText(BasePhonemeData[i].Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, textBrush, DpiScale);
                                    var textWidth = ft.Width;
                                    var otx = x + 10 - textWidth / 2;
                                    if (otx < viewport.Width && otx + textWidth >= 0)
                                    {
                                        drawingContext.DrawText(ft, new Point(otx, viewport.Height - marginBottom + 2));
                                    }
                                    x += 20;
                                }
                            }
                            else
                            {
                                for (var i = 1; i < BasePhonemeData.Length - 1; i++)
                                {
                                    DrawWord(drawingContext, i, x, marginTop, 30, false);

                                    // Phonemes that continue a kana group get no column of their
                                    // own; their bar is drawn beside the group's first phoneme.
                                    if (PhonemeMetaData[i].Kana != null || BasePhonemeData[i].Text == "")
                                    {
                                        var gx = x + 10 - 5;
                                        if (gx < viewport.Width && gx + 20 >= 0)
                                        {
                                            var j = i + 1;
                                            // When the next phoneme continues the group, the two
                                            // bars share the column as 10 px halves; otherwise one
                                            // bar takes 20 px.
                                            if (j < BasePhonemeData.Length && PhonemeMetaData[j].Kana == null && BasePhonemeData[j].Text != "")
                                            {
                                                DrawGraph(drawingContext, i, gx, rgY, 10, graphHeight);
                                                DrawGraph(drawingContext, j, gx + 10, rgY, 10, graphHeight);
                                            }
                                            else
                                            {
                                                DrawGraph(drawingContext, i, gx, rgY, 20, graphHeight);
                                            }
                                        }
                                        if (PhonemeMetaData[i].Kana != null)
                                        {
                                            var ft = new FormattedText(PhonemeMetaData[i].Kana, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, textBrush, DpiScale);
                                            var textWidth = ft.Width;
                                            var otx = x + (30 - textWidth) / 2;
                                            if (otx < viewport.Width && otx + textWidth >= 0)
                                            {
                                                drawingContext.DrawText(ft, new Point(otx, viewport.Height - marginBottom + 2));
                                            }
                                        }
                                        // Only column phonemes move x, so continuing phonemes take
                                        // no horizontal space.
                                        x += 30;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Only a speed drag counts as editing for the timing preview.
                            var editing = IsDragging && DraggingParam == CytaVan.TalkAnalyzeControl.Models.EditMode.Speed;
                            // The highlighted range starts at WheelWordIndex if set, else
                            // WheelIndex, else DragIndex during a speed edit, else −1 for none.
                            var limitStartIndex = WheelWordIndex >= 0 ? WheelWordIndex : WheelIndex >= 0 ? WheelIndex : editing ? DragIndex : -1;
                            // The range end is DragPhonemesIndex when a word-mode edit or a word
                            // wheel is active; otherwise int.MaxValue, which leaves only the start
                            // index highlighted.
                            var limitEndIndex = isForceWordMode && editing || WheelWordIndex >= 0 ? DragPhonemesIndex : int.MaxValue;
                            switch (EditMode)
                            {
                                case CytaVan.TalkAnalyzeControl.Models.EditMode.Tone:
                                    for (int i = 1; i < BasePhonemeData.Length - 1 && i < NewPhonemeData.Length - 1; i++)
                                    {
                                        // The absolute x where this phoneme would end at its
                                        // reference speed, used for the unchanged-timing line.
                                        var orgPhonemeWidth = PhonemeMetaData[i].Speed * 320.0 * HorizontalZoom + x;
                                        var phonemeWidth = NewPhonemeData[i].Speed * 320.0 * HorizontalZoom;
                                        var nextX = phonemeWidth + x;
                                        // Stops once a phoneme starts past the right edge, because
                                        // later phonemes only lie further right.
                                        if (x > viewport.Width && nextX > viewport.Width)
                                        {
                                            break;
                                        }

                                        var graphWidth = phonemeWidth;
                                        var textWidth = phonemeWidth;
                                        // Phonemes with empty text get no label or bar but still
                                        // take width and may start a word.
                                        if (!string.IsNullOrEmpty(BasePhonemeData[i].Text))
                                        {
                                            if (!isForceWordMode)
                                            {
                                                if (x + phonemeWidth - 1 >= 0 && x < viewport.Width)
                                                {
                                                    var ft = new FormattedText(BasePhonemeData[i].Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, textBrush, DpiScale);
                                                    textX = x + (phonemeWidth - ft.Width) / 2;
                                                    // A label scrolled past the left edge is pinned at 0
                                                    // and greyed so it stays readable.
                                                    if (textX <= 0)
                                                    {
                                                        textX = 0;
                                                        ft.SetForegroundBrush(Brushes.Gray);
                                                    }
                                                    if (WheelIndex == i)
                                                    {
                                                        ft.SetForegroundBrush(Brushes.Orange);
                                                    }
                                                    drawingContext.DrawText(ft, new Point(textX, moraCenterY));
                                                }
                                                // Leaves a 1 px gap between neighbouring bars.
                                                graphWidth--;
                                            }
                                            else if (PhonemeMetaData[i].Kana != null)
                                            {
                                                // At most one following phoneme joins a kana label.
                                                // When it does, the label spans both widths, j marks
                                                // the second phoneme, and the first bar keeps its
                                                // full width so it touches the second.
                                                var j = i;
                                                if (j + 1 < NewPhonemeData.Length && PhonemeMetaData[j + 1].Kana == null && BasePhonemeData[j + 1].Text != "")
                                                {
                                                    j++;
                                                    textWidth += NewPhonemeData[j].Speed * 320.0 * HorizontalZoom;
                                                }
                                                else
                                                {
                                                    graphWidth--;
                                                }
                                                if (x + textWidth >= 0 && x < viewport.Width)
                                                {
                                                    var ft = new FormattedText(PhonemeMetaData[i].Kana, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, textBrush, DpiScale);
                                                    var width = ft.Width;
                                                    textX = x + (textWidth - width) / 2;
                                                    if (textX <= 0)
                                                    {
                                                        textX = 0;
                                                        ft.SetForegroundBrush(Brushes.Gray);
                                                    }
                                                    // Highlighting a kana group narrows the overlay
                                                    // range to that pair. Example: i 5 and j 6 give
                                                    // start 6 and end 5, so the post-loop overlay draws
                                                    // boundaries 5 and 6.
                                                    if (WheelIndex == i || WheelIndex == j || editing && DragPhonemesIndex < 0 && (DragIndex == i || DragIndex == j))
                                                    {
                                                        limitStartIndex = j;
                                                        limitEndIndex = i;
                                                        ft.SetForegroundBrush(Brushes.Orange);
                                                    }
                                                    drawingContext.DrawText(ft, new Point(textX, moraCenterY));
                                                }
                                            }
                                            else
                                            {
                                                graphWidth--;
                                            }
                                            // Bars 2 px wide or less, or off screen, are skipped.
                                            if (graphWidth > 2 && nextX >= 0 && x < viewport.Width)
                                            {
                                                // Height is (Tone − 3.9) / 3.1 of the graph, with
                                                // the base clamped to the graph. Example: graph 310
                                                // and Tone 5.45 give 155. The new height is not
                                                // clamped; DrawGraphRectangle clips what falls
                                                // outside the body.
                                                var logHeight = (BasePhonemeData[i].Tone - 3.9) * graphHeight / 3.1;
                                                logHeight = Math.Min(graphHeight, Math.Max(0, logHeight));
                                                // When the value rose, the P segment is stacked
                                                // above the base bar. When it fell, the M segment
                                                // covers the lost part and the plain bar covers what
                                                // remains.
                                                if (NewPhonemeData[i].Tone != BasePhonemeData[i].Tone)
                                                {
                                                    var nextHeight = (NewPhonemeData[i].Tone - 3.9) * graphHeight / 3.1;
                                                    if (nextHeight > logHeight)
                                                    {
                                                        DrawGraphRectangle(drawingContext, toneBarBrushP, null, x + 1, rgY - nextHeight, graphWidth, nextHeight - logHeight);
                                                        DrawGraphRectangle(drawingContext, toneBarBrush, null, x + 1, rgY - logHeight, graphWidth, logHeight);
                                                    }
                                                    else
                                                    {
                                                        DrawGraphRectangle(drawingContext, toneBarBrushM, null, x + 1, rgY - logHeight, graphWidth, logHeight - nextHeight);
                                                        if (nextHeight > 0)
                                                        {
                                                            DrawGraphRectangle(drawingContext, toneBarBrush, null, x + 1, rgY - nextHeight, graphWidth, nextHeight);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    DrawGraphRectangle(drawingContext, toneBarBrush, null, x + 1, rgY - logHeight, graphWidth, logHeight);
                                                }
                                            }
                                        }

                                        // At a word start, the word's width is summed up to the
                                        // next word start. The header background, end divider and
                                        // label are drawn across that span.
                                        if (PhonemeMetaData[i].Word != null)
                                        {
                                            var j = i + 1;
                                            var wordPhonemeWidth = phonemeWidth;
                                            for (; j < BasePhonemeData.Length && j < NewPhonemeData.Length && PhonemeMetaData[j].Word == null; j++)
                                            {
                                                wordPhonemeWidth += NewPhonemeData[j].Speed * 320.0 * HorizontalZoom;
                                            }

                                            // The header background is cut at the right edge of
                                            // the viewport.
                                            var backgroundWidth = x + wordPhonemeWidth < viewport.Width ? wordPhonemeWidth : viewport.Width - x;
                                            if (backgroundWidth > 2 && x + backgroundWidth >= 0 && x < viewport.Width)
                                            {
                                                drawingContext.DrawRectangle(bgBrush, null, new Rect(x + 1, 0, backgroundWidth - 1, marginTop - 1));
                                            }

                                            var lx = x + wordPhonemeWidth + 0.5;
                                            if (lx >= 0 && lx < viewport.Width)
                                            {
                                                // The divider at the dragged boundary is left out
                                                // during a speed edit, so the preview line stands
                                                // alone.
                                                if (IsEraserMode || !editing || j - 1 != DragIndex)
                                                {
                                                    drawingContext.DrawLine(linePen, new Point(lx, 0), new Point(lx, marginTop - 1));
                                                }
                                            }

                                            if (x + wordPhonemeWidth >= 0 && x < viewport.Width)
                                            {
                                                textX = x + 9;
                                                var brush = textBrush;
                                                if (textX <= 0)
                                                {
                                                    textX = 0;
                                                    brush = Brushes.Gray;
                                                }

                                                // The label turns orange when the wheel index falls
                                                // within this word's phonemes, from i up to but not
                                                // including j.
                                                if (WheelWordIndex >= i && WheelWordIndex < j)
                                                {
                                                    brush = Brushes.Orange;
                                                }
                                                var ft = new FormattedText(PhonemeMetaData[i].Word + PhonemeMetaData[i].Word2, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, brush, DpiScale);
                                                drawingContext.DrawText(ft, new Point(textX, 2));
                                            }
                                        }

                                        if (IsOverlayDuration)
                                        {
                                            if (!editing || IsEraserMode)
                                            {
                                                // Plain timing lines are drawn only for phonemes not
                                                // merged into a kana pair and only while no range is
                                                // highlighted. An unchanged speed draws a grey line
                                                // at the reference end; a changed speed draws an
                                                // orange line at the new end.
                                                if (textWidth == phonemeWidth && limitStartIndex < 0)
                                                {
                                                    var dx = orgPhonemeWidth + 0.5;
                                                    var nx = nextX + 0.5;
                                                    // The line reaches into the header only where the
                                                    // next phoneme starts a new word or this is the last
                                                    // entry, so it doubles as a word divider.
                                                    var topY = i + 1 < PhonemeMetaData.Length && PhonemeMetaData[i + 1].Word == null ? marginTop : 0;
                                                    if (NewPhonemeData[i].Speed == PhonemeMetaData[i].Speed)
                                                    {
                                                        if (dx >= 0 && dx <= viewport.Width)
                                                        {
                                                            drawingContext.DrawLine(timingLinePen, new Point(dx, topY), new Point(dx, bottomMarginY));
                                                        }
                                                    }
                                                    else if (IsEraserMode || !editing || IsPhonemesTimingDrag)
                                                    {
                                                        if (nx >= 0 && nx <= viewport.Width)
                                                        {
                                                            drawingContext.DrawLine(timingNewLinePen, new Point(nx, topY), new Point(nx, bottomMarginY));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        x = nextX;
                                    }

                                    // Draws a bent line for each highlighted boundary, joining its
                                    // new position at the top with its reference position at the
                                    // bottom. endZ adds the new widths. startZ adds the reference
                                    // widths only inside the range and is otherwise reset to endZ,
                                    // so reference positions are measured from the range's new
                                    // start.
                                    if ((editing && !IsEraserMode) || limitStartIndex >= 0)
                                    {
                                        var startZ = Math.Floor(-HorizontalOffset);
                                        var endZ = startZ;
                                        for (int i = 1; i <= limitStartIndex; i++)
                                        {
                                            endZ += NewPhonemeData[i].Speed * 320.0 * HorizontalZoom;
                                            if (i == limitStartIndex || i >= limitEndIndex)
                                            {
                                                startZ += PhonemeMetaData[i].Speed * 320.0 * HorizontalZoom;

                                                // In word mode the first phoneme of a merged kana
                                                // pair is skipped, so only the group's outer
                                                // boundary gets a line.
                                                if (!isForceWordMode || PhonemeMetaData[i].Kana == null || i + 1 >= PhonemeMetaData.Length || PhonemeMetaData[i + 1].Kana != null || BasePhonemeData[i + 1].Text == "")
                                                {
                                                    // Without DragPhonemesIndex only the start index
                                                    // gets a line; with it, every index from the range
                                                    // end onward does.
                                                    if ((i == limitStartIndex || DragPhonemesIndex >= 0))
                                                    {
                                                        var dx = startZ + 0.5;
                                                        var nx = endZ + 0.5;
                                                        var topY = i + 1 < PhonemeMetaData.Length && PhonemeMetaData[i + 1].Word == null ? marginTop : 0;
                                                        // Draws if either end is on screen or the diagonal
                                                        // crosses the whole viewport.
                                                        if ((dx >= 0 && dx <= viewport.Width) || (nx >= 0 && nx <= viewport.Width) || (dx < nx && dx < 0 && nx > viewport.Width) || (dx > nx && nx < 0 && dx > viewport.Width))
                                                        {
                                                            // The line bends between three-quarters and
                                                            // seven-eighths of the body. Example: body 200 with
                                                            // a 20 px header gives 170 and 195.
                                                            var half = bodyHeight - bodyHeight / 4 + marginTop;
                                                            var quarter = bodyHeight - bodyHeight / 8 + marginTop;
                                                            var pen = NewPhonemeData[i].Speed == PhonemeMetaData[i].Speed ? timingLinePen : timingNewLinePen;
                                                            drawingContext.DrawLine(pen, new Point(nx, topY), new Point(nx, half));
                                                            drawingContext.DrawLine(timingLinePen, new Point(nx, half), new Point(dx, quarter));
                                                            drawingContext.DrawLine(timingLinePen, new Point(dx, quarter), new Point(dx, bottomMarginY));
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                startZ = endZ;
                                            }
                                        }
                                    }
                                    break;

                                // The volume pass repeats the tone pass's layout, labels, word
                                // headers and timing lines; only the bar height differs.
                                case CytaVan.TalkAnalyzeControl.Models.EditMode.Volume:
                                    for (int i = 1; i < BasePhonemeData.Length - 1 && i < NewPhonemeData.Length - 1; i++)
                                    {
                                        var orgPhonemeWidth = PhonemeMetaData[i].Speed * 320.0 * HorizontalZoom + x;
                                        var phonemeWidth = NewPhonemeData[i].Speed * 320.0 * HorizontalZoom;
                                        var nextX = phonemeWidth + x;
                                        if (x > viewport.Width && nextX > viewport.Width)
                                        {
                                            break;
                                        }

                                        var graphWidth = phonemeWidth;
                                        var textWidth = phonemeWidth;
                                        if (!string.IsNullOrEmpty(BasePhonemeData[i].Text))
                                        {
                                            if (!isForceWordMode)
                                            {
                                                if (x + phonemeWidth - 1 >= 0 && x < viewport.Width)
                                                {
                                                    var ft = new FormattedText(BasePhonemeData[i].Text, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, textBrush, DpiScale);
                                                    textX = x + (phonemeWidth - ft.Width) / 2;
                                                    if (textX <= 0)
                                                    {
                                                        textX = 0;
                                                        ft.SetForegroundBrush(Brushes.Gray);
                                                    }
                                                    if (WheelIndex == i)
                                                    {
                                                        ft.SetForegroundBrush(Brushes.Orange);
                                                    }
                                                    drawingContext.DrawText(ft, new Point(textX, moraCenterY));
                                                }
                                                graphWidth--;
                                            }
                                            else if (PhonemeMetaData[i].Kana != null)
                                            {
                                                var j = i;
                                                if (j + 1 < NewPhonemeData.Length && PhonemeMetaData[j + 1].Kana == null && BasePhonemeData[j + 1].Text != "")
                                                {
                                                    j++;
                                                    textWidth += NewPhonemeData[j].Speed * 320.0 * HorizontalZoom;
                                                }
                                                else
                                                {
                                                    graphWidth--;
                                                }
                                                if (x + textWidth >= 0 && x < viewport.Width)
                                                {
                                                    var ft = new FormattedText(PhonemeMetaData[i].Kana, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, textBrush, DpiScale);
                                                    var width = ft.Width;
                                                    textX = x + (textWidth - width) / 2;
                                                    if (textX <= 0)
                                                    {
                                                        textX = 0;
                                                        ft.SetForegroundBrush(Brushes.Gray);
                                                    }
                                                    if (WheelIndex == i || WheelIndex == j || editing && DragPhonemesIndex < 0 && (DragIndex == i || DragIndex == j))
                                                    {
                                                        limitStartIndex = j;
                                                        limitEndIndex = i;
                                                        ft.SetForegroundBrush(Brushes.Orange);
                                                    }
                                                    drawingContext.DrawText(ft, new Point(textX, moraCenterY));
                                                }
                                            }
                                            else
                                            {
                                                graphWidth--;
                                            }
                                            if (graphWidth > 2 && nextX >= 0 && x < viewport.Width)
                                            {
                                                // Height is Volume / 7 of the graph. Example: graph
                                                // 280 and Volume 3.5 give 140. The base value is
                                                // clamped and the new value is left to
                                                // DrawGraphRectangle's clipping.
                                                var logHeight = BasePhonemeData[i].Volume * graphHeight / 7.0;
                                                logHeight = Math.Min(graphHeight, Math.Max(0, logHeight));
                                                if (NewPhonemeData[i].Volume != BasePhonemeData[i].Volume)
                                                {
                                                    var nextHeight = NewPhonemeData[i].Volume * graphHeight / 7.0;
                                                    if (nextHeight > logHeight)
                                                    {
                                                        DrawGraphRectangle(drawingContext, volumeBarBrushP, null, x + 1, rgY - nextHeight, graphWidth, nextHeight - logHeight);
                                                        DrawGraphRectangle(drawingContext, volumeBarBrush, null, x + 1, rgY - logHeight, graphWidth, logHeight);
                                                    }
                                                    else
                                                    {
                                                        DrawGraphRectangle(drawingContext, volumeBarBrushM, null, x + 1, rgY - logHeight, graphWidth, logHeight - nextHeight);
                                                        if (nextHeight > 0)
                                                        {
                                                            DrawGraphRectangle(drawingContext, volumeBarBrush, null, x + 1, rgY - nextHeight, graphWidth, nextHeight);
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    DrawGraphRectangle(drawingContext, volumeBarBrush, null, x + 1, rgY - logHeight, graphWidth, logHeight);
                                                }
                                            }
                                        }

                                        if (PhonemeMetaData[i].Word != null)
                                        {
                                            var j = i + 1;
                                            var wordPhonemeWidth = phonemeWidth;
                                            for (; j < BasePhonemeData.Length && j < NewPhonemeData.Length && PhonemeMetaData[j].Word == null; j++)
                                            {
                                                wordPhonemeWidth += NewPhonemeData[j].Speed * 320.0 * HorizontalZoom;
                                            }

                                            var backgroundWidth = x + wordPhonemeWidth < viewport.Width ? wordPhonemeWidth : viewport.Width - x;
                                            if (backgroundWidth > 2 && x + backgroundWidth >= 0 && x < viewport.Width)
                                            {
                                                drawingContext.DrawRectangle(bgBrush, null, new Rect(x + 1, 0, backgroundWidth - 1, marginTop - 1));
                                            }

                                            var lx = x + wordPhonemeWidth + 0.5;
                                            if (lx >= 0 && lx < viewport.Width)
                                            {
                                                if (IsEraserMode || !editing || j - 1 != DragIndex)
                                                {
                                                    drawingContext.DrawLine(linePen, new Point(lx, 0), new Point(lx, marginTop - 1));
                                                }
                                            }

                                            if (x + wordPhonemeWidth >= 0 && x < viewport.Width)
                                            {
                                                textX = x + 9;
                                                var brush = textBrush;
                                                if (textX <= 0)
                                                {
                                                    textX = 0;
                                                    brush = Brushes.Gray;
                                                }

                                                if (WheelWordIndex >= i && WheelWordIndex < j)
                                                {
                                                    brush = Brushes.Orange;
                                                }
                                                var ft = new FormattedText(PhonemeMetaData[i].Word + PhonemeMetaData[i].Word2, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, brush, DpiScale);
                                                drawingContext.DrawText(ft, new Point(textX, 2));
                                            }
                                        }

                                        if (IsOverlayDuration)
                                        {
                                            if (!editing || IsEraserMode)
                                            {
                                                if (textWidth == phonemeWidth && limitStartIndex < 0)
                                                {
                                                    var dx = orgPhonemeWidth + 0.5;
                                                    var nx = nextX + 0.5;
                                                    var topY = i + 1 < PhonemeMetaData.Length && PhonemeMetaData[i + 1].Word == null ? marginTop : 0;
                                                    if (NewPhonemeData[i].Speed == PhonemeMetaData[i].Speed)
                                                    {
                                                        if (dx >= 0 && dx <= viewport.Width)
                                                        {
                                                            drawingContext.DrawLine(timingLinePen, new Point(dx, topY), new Point(dx, bottomMarginY));
                                                        }
                                                    }
                                                    else if (IsEraserMode || !editing || IsPhonemesTimingDrag)
                                                    {
                                                        if (nx >= 0 && nx <= viewport.Width)
                                                        {
                                                            drawingContext.DrawLine(timingNewLinePen, new Point(nx, topY), new Point(nx, bottomMarginY));
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        x = nextX;
                                    }

                                    // Same range overlay as in the tone pass, using reference
                                    // widths inside the range and new widths elsewhere.
                                    if ((editing && !IsEraserMode) || limitStartIndex >= 0)
                                    {
                                        var startZ = Math.Floor(-HorizontalOffset);
                                        var endZ = startZ;
                                        for (int i = 1; i <= limitStartIndex; i++)
                                        {
                                            endZ += NewPhonemeData[i].Speed * 320.0 * HorizontalZoom;
                                            if (i == limitStartIndex || i >= limitEndIndex)
                                            {
                                                startZ += PhonemeMetaData[i].Speed * 320.0 * HorizontalZoom;

                                                if (!isForceWordMode || PhonemeMetaData[i].Kana == null || i + 1 >= PhonemeMetaData.Length || PhonemeMetaData[i + 1].Kana != null || BasePhonemeData[i + 1].Text == "")
                                                {
                                                    if ((i == limitStartIndex || DragPhonemesIndex >= 0))
                                                    {
                                                        var dx = startZ + 0.5;
                                                        var nx = endZ + 0.5;
                                                        var topY = i + 1 < PhonemeMetaData.Length && PhonemeMetaData[i + 1].Word == null ? marginTop : 0;
                                                        if ((dx >= 0 && dx <= viewport.Width) || (nx >= 0 && nx <= viewport.Width) || (dx < nx && dx < 0 && nx > viewport.Width) || (dx > nx && nx < 0 && dx > viewport.Width))
                                                        {
                                                            var half = bodyHeight - bodyHeight / 4 + marginTop;
                                                            var quarter = bodyHeight - bodyHeight / 8 + marginTop;
                                                            var pen = NewPhonemeData[i].Speed == PhonemeMetaData[i].Speed ? timingLinePen : timingNewLinePen;
                                                            drawingContext.DrawLine(pen, new Point(nx, topY), new Point(nx, half));
                                                            drawingContext.DrawLine(timingLinePen, new Point(nx, half), new Point(dx, quarter));
                                                            drawingContext.DrawLine(timingLinePen, new Point(dx, quarter), new Point(dx, bottomMarginY));
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                startZ = endZ;
                                            }
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }

        /// <summary>
        /// Draws a word header for legacy layouts. It counts the columns the word uses up to the
        /// next word start: every phoneme with isPhoneme, otherwise the first phoneme plus later
        /// phonemes with Kana or empty text. Example in kana mode: phonemes k(Kana), a, s(Kana), a
        /// give 2 columns, so 60 px at 30 px each.
        /// </summary>
        private void DrawWord(DrawingContext drawingContext, int i, double x, double y, double graphSpace, bool isPhoneme)
        {
            if (PhonemeMetaData[i].Word != null)
            {
                var j = i + 1;
                var phonemeCount = 1;
                for (; j < BasePhonemeData.Length && j < PhonemeMetaData.Length && PhonemeMetaData[j].Word == null; j++)
                {
                    if ((PhonemeMetaData[j].Kana != null || BasePhonemeData[j].Text == "") || isPhoneme)
                    {
                        phonemeCount++;
                    }
                }

                var nextX = x + graphSpace * phonemeCount;
                if (x < viewport.Width && nextX >= 0)
                {
                    // The background is cut at the right edge of the viewport and stops 1 px above
                    // the body.
                    var width = nextX < viewport.Width ? nextX - x : viewport.Width - x;
                    drawingContext.DrawRectangle(bgBrush, null, new Rect(x + 1, 0, width, y - 1));
                }
                if (nextX >= 0 && x < viewport.Width)
                {
                    // A label scrolled past the left edge is pinned at 0 and greyed.
                    var textX = x + 9;
                    var brush = textBrush;
                    if (textX <= 0)
                    {
                        textX = 0;
                        brush = Brushes.Gray;
                    }
                    var ft = new FormattedText(PhonemeMetaData[i].Word + PhonemeMetaData[i].Word2, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, brush, DpiScale);
                    drawingContext.DrawText(ft, new Point(textX, 2));
                }
                // The end divider covers the header and, outside Accent mode, continues through
                // the body.
                if (nextX >= 0 && nextX < viewport.Width)
                {
                    var lx = nextX + 0.5;
                    drawingContext.DrawLine(linePen, new Point(lx, 0), new Point(lx, y - 1));
                    if (EditMode != CytaVan.TalkAnalyzeControl.Models.EditMode.Accent)
                    {
                        drawingContext.DrawLine(accentVerticalLinePen, new Point(lx, y), new Point(lx, viewport.Height));
                    }
                }
            }
        }

        /// <summary>
        /// Accent-mode header that takes a word's text and mora count directly. Its width is
        /// moraCount × graphSpace. In Accent mode the body divider is not drawn here; OnRender
        /// draws phrase dividers itself.
        /// </summary>
        private void DrawWord(DrawingContext drawingContext, string word, int moraCount, double x, double y, double graphSpace)
        {
            if (word != null)
            {
                var nextX = x + graphSpace * moraCount;
                if (x < viewport.Width && nextX >= 0)
                {
                    var width = nextX < viewport.Width ? nextX - x : viewport.Width - x;
                    drawingContext.DrawRectangle(bgBrush, null, new Rect(x + 1, 0, width, y - 1));
                }
                if (nextX >= 0 && x < viewport.Width)
                {
                    var textX = x + 9;
                    var brush = textBrush;
                    if (textX <= 0)
                    {
                        textX = 0;
                        brush = Brushes.Gray;
                    }
                    var ft = new FormattedText(word, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, tfMeiryo, 12, brush, DpiScale);
                    drawingContext.DrawText(ft, new Point(textX, 2));
                }
                if (nextX >= 0 && nextX < viewport.Width)
                {
                    var lx = nextX + 0.5;
                    drawingContext.DrawLine(linePen, new Point(lx, 0), new Point(lx, y - 1));
                    if (EditMode != CytaVan.TalkAnalyzeControl.Models.EditMode.Accent)
                    {
                        drawingContext.DrawLine(accentVerticalLinePen, new Point(lx, y), new Point(lx, viewport.Height));
                    }
                }
            }
}

        /// <summary>
        /// Bar drawing for the legacy layouts, switching on EditMode. Tone and Volume use the same
        /// scales as the main passes. Speed compares the new speed with the metadata speed, not
        /// with the base data.
        /// </summary>
        private void DrawGraph(DrawingContext drawingContext, int i, double x1, double y, double graphWidth, double graphHeight)
        {
            switch (EditMode)
            {
                case CytaVan.TalkAnalyzeControl.Models.EditMode.Tone:
                    {
                        var logHeight = (BasePhonemeData[i].Tone - 3.9) * graphHeight / 3.1;
                        logHeight = Math.Min(graphHeight, Math.Max(0, logHeight));
                        if (NewPhonemeData[i].Tone != BasePhonemeData[i].Tone)
                        {
                            var nextHeight = (NewPhonemeData[i].Tone - 3.9) * graphHeight / 3.1;
                            if (nextHeight > logHeight)
                            {
                                DrawGraphRectangle(drawingContext, toneBarBrushP, null, x1, y - nextHeight, graphWidth, nextHeight - logHeight);
                                DrawGraphRectangle(drawingContext, toneBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                            }
                            else
                            {
                                DrawGraphRectangle(drawingContext, toneBarBrushM, null, x1, y - logHeight, graphWidth, logHeight - nextHeight);
                                if (nextHeight > 0)
                                {
                                    DrawGraphRectangle(drawingContext, toneBarBrush, null, x1, y - nextHeight, graphWidth, nextHeight);
                                }
                            }
                        }
                        else
                        {
                            DrawGraphRectangle(drawingContext, toneBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                        }
                    }
                    break;
                case CytaVan.TalkAnalyzeControl.Models.EditMode.Speed:
                    {
                        if (IsLogLength)
                        {
                            // Log scale: (log10(Speed × 10) + 1) / 2 − SpeedMinLog, divided by 1 −
                            // SpeedMinLog. A speed of 1 gives log10(10) = 1, so a full-height bar.
                            // A speed of 0 gives negative infinity, which the clamp turns into 0.
                            var logHeight = (Math.Log((PhonemeMetaData[i].Speed * 10), 10) + 1) / 2 - Definition.SpeedMinLog;
                            logHeight = logHeight * graphHeight / (1 - Definition.SpeedMinLog);
                            logHeight = Math.Min(graphHeight, Math.Max(0, logHeight));
                            if (NewPhonemeData[i].Speed != PhonemeMetaData[i].Speed)
                            {
                                var nextHeight = (Math.Log((NewPhonemeData[i].Speed * 10), 10) + 1) / 2 - Definition.SpeedMinLog;
                                nextHeight = nextHeight * graphHeight / (1 - Definition.SpeedMinLog);
                                // The new height is floored at 0 but not capped;
                                // DrawGraphRectangle clips anything above the body.
                                if (nextHeight < 0)
                                    nextHeight = 0;
                                if (nextHeight > logHeight)
                                {
                                    DrawGraphRectangle(drawingContext, speedBarBrushP, null, x1, y - nextHeight, graphWidth, nextHeight - logHeight);
                                    DrawGraphRectangle(drawingContext, speedBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                                }
                                else
                                {
                                    DrawGraphRectangle(drawingContext, speedBarBrushM, null, x1, y - logHeight, graphWidth, logHeight - nextHeight);
                                    if (nextHeight > 0)
                                    {
                                        DrawGraphRectangle(drawingContext, speedBarBrush, null, x1, y - nextHeight, graphWidth, nextHeight);
                                    }
                                }
                            }
                            else
                            {
                                DrawGraphRectangle(drawingContext, speedBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                            }
                        }
                        else
                        {
                            // Linear scale: a speed of 1 fills the graph, and larger values clamp
                            // to full height.
                            var logHeight = PhonemeMetaData[i].Speed * graphHeight / 1;
                            logHeight = Math.Min(graphHeight, Math.Max(0, logHeight));
                            if (NewPhonemeData[i].Speed != PhonemeMetaData[i].Speed)
                            {
                                var nextHeight = NewPhonemeData[i].Speed * graphHeight / 1;
                                if (nextHeight > logHeight)
                                {
                                    DrawGraphRectangle(drawingContext, speedBarBrushP, null, x1, y - nextHeight, graphWidth, nextHeight - logHeight);
                                    DrawGraphRectangle(drawingContext, speedBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                                }
                                else
                                {
                                    DrawGraphRectangle(drawingContext, speedBarBrushM, null, x1, y - logHeight, graphWidth, logHeight - nextHeight);
                                    if (nextHeight > 0)
                                    {
                                        DrawGraphRectangle(drawingContext, speedBarBrush, null, x1, y - nextHeight, graphWidth, nextHeight);
                                    }
                                }
                            }
                            else
                            {
                                DrawGraphRectangle(drawingContext, speedBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                            }
                        }

                    }
                    break;
                case CytaVan.TalkAnalyzeControl.Models.EditMode.Volume:
                    {
                        // Volume bars use Volume / 7 of the graph, as in the non-legacy pass.
                        var logHeight = BasePhonemeData[i].Volume * graphHeight / 7.0;
                        logHeight = Math.Min(graphHeight, Math.Max(0, logHeight));
                        if (NewPhonemeData[i].Volume != BasePhonemeData[i].Volume)
                        {
                            var nextHeight = NewPhonemeData[i].Volume * graphHeight / 7.0;
                            if (nextHeight > logHeight)
                            {
                                DrawGraphRectangle(drawingContext, volumeBarBrushP, null, x1, y - nextHeight, graphWidth, nextHeight - logHeight);
                                DrawGraphRectangle(drawingContext, volumeBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                            }
                            else
                            {
                                DrawGraphRectangle(drawingContext, volumeBarBrushM, null, x1, y - logHeight, graphWidth, logHeight - nextHeight);
                                if (nextHeight > 0)
                                {
                                    DrawGraphRectangle(drawingContext, volumeBarBrush, null, x1, y - nextHeight, graphWidth, nextHeight);
                                }
                            }
                        }
                        else
                        {
                            DrawGraphRectangle(drawingContext, volumeBarBrush, null, x1, y - logHeight, graphWidth, logHeight);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// The size from the base call becomes the viewport, with an infinite dimension replaced by
        /// the last viewport dimension. When it changes, the ScrollViewer is told to re-read the
        /// scroll values.
        /// </summary>
        protected override System.Windows.Size MeasureOverride(System.Windows.Size availableSize)
        {
            availableSize = base.MeasureOverride(availableSize);

            if (double.IsInfinity(availableSize.Width))
            {
                availableSize.Width = viewport.Width;
            }

            if (double.IsInfinity(availableSize.Height))
            {
                availableSize.Height = viewport.Height;
            }

            if (availableSize != viewport)
            {
                viewport = availableSize;
                if (scrollOwner != null)
                {
                    scrollOwner.InvalidateScrollInfo();
                }
            }

            return availableSize;
        }

        /// <summary>
        /// The final size also becomes the viewport, which keeps the viewport in step with whatever
        /// size the panel was last given.
        /// </summary>
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size finalSize)
        {
            finalSize = base.ArrangeOverride(finalSize);

            if (finalSize != viewport)
            {
                viewport = finalSize;
                if (scrollOwner != null)
                {
                    scrollOwner.InvalidateScrollInfo();
                }
            }

            return finalSize;
        }

        /// <summary>
        /// Vertical line steps are 20 px, the same as a strip's height.
        /// </summary>
        public void LineUp()
        {
            SetVerticalOffset(VerticalOffset - 20.0);
        }

        public void LineDown()
        {
            SetVerticalOffset(VerticalOffset + 20.0);
        }

        /// <summary>
        /// Horizontal line steps are 40 px, the width of one accent column.
        /// </summary>
        public void LineLeft()
        {
            SetHorizontalOffset(HorizontalOffset - 40.0);
        }

        public void LineRight()
        {
            SetHorizontalOffset(HorizontalOffset + 40.0);
        }

        /// <summary>
        /// Page steps move by one full viewport; SetVerticalOffset and SetHorizontalOffset clamp
        /// the result.
        /// </summary>
        public void PageUp()
        {
            SetVerticalOffset(VerticalOffset - this.ViewportHeight);
        }

        public void PageDown()
        {
            SetVerticalOffset(VerticalOffset + this.ViewportHeight);
        }

        public void PageLeft()
        {
            SetHorizontalOffset(HorizontalOffset - this.ViewportWidth);
        }

        public void PageRight()
        {
            SetHorizontalOffset(HorizontalOffset + this.ViewportWidth);
        }

        public void MouseWheelUp()
        {
        }

        public void MouseWheelDown()
        {
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        /// <summary>
        /// Clamps the offset to the range from 0 to extent minus viewport, and uses 0 when the
        /// content fits. Example: extent 1000 and viewport 400 turn −5 into 0 and 700 into 600. It
        /// redraws only when the value actually changes.
        /// </summary>
        public void SetHorizontalOffset(double offset)
        {
            if (offset < 0 || viewport.Width >= extent.Width)
            {
                offset = 0;
            }
            else if (offset + viewport.Width >= extent.Width)
            {
                offset = extent.Width - viewport.Width;
            }
            if (this.offset.X != offset)
            {
                this.offset.X = offset;
                InvalidateMeasure(); // MeasureOverride then ArrangeOverride gets called.
                InvalidateVisual(); // OnRender gets called.
            }
        }

        /// <summary>
        /// Same clamping for the vertical axis. An extent height of 0, as in Accent mode, always
        /// gives 0.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            if (offset < 0 || viewport.Height >= extent.Height)
            {
                offset = 0;
            }
            else if (offset + viewport.Height >= extent.Height)
            {
                offset = extent.Height - viewport.Height;
            }
            if (this.offset.Y != offset)
            {
                this.offset.Y = offset;
                InvalidateMeasure(); // MeasureOverride then ArrangeOverride gets called.
                InvalidateVisual(); // OnRender gets called.
            }
        }

        public Rect MakeVisible(System.Windows.Media.Visual visual, Rect rectangle)
        {
            return new Rect();
        }

        #region Properties

        /// <summary>
        /// Set by the ScrollViewer hosting the panel. When it is null, extent and viewport changes
        /// are not reported.
        /// </summary>
        public System.Windows.Controls.ScrollViewer ScrollOwner
        {
            get { return scrollOwner; }
            set { scrollOwner = value; }
        }

        public bool CanHorizontallyScroll
        {
            get { return canHorizontallyScroll; }
            set { canHorizontallyScroll = value; }
        }

        public bool CanVerticallyScroll
        {
            get { return canVerticallyScroll; }
            set { canVerticallyScroll = value; }
        }

        public double HorizontalOffset
        {
            get { return (offset.X); }
        }

        public double VerticalOffset
        {
            get { return (offset.Y); }
        }

        public double ExtentWidth
        {
            get { return (extent.Width); }
        }

        /// <summary>
        /// 0 in Accent mode and before AutoExtentHeight first runs; OnRender then uses the viewport
        /// height.
        /// </summary>
        public double ExtentHeight
        {
            get { return (extent.Height); }
        }

        public double ViewportWidth
        {
            get { return (viewport.Width); }
        }

        public double ViewportHeight
        {
            get { return (viewport.Height); }
        }

        #endregion
    }
}
