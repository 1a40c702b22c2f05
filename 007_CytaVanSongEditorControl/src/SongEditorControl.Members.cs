/*
 * Keeps the editor control's state and its glue code in one place. It registers the dependency
 * properties the panels and host bind to, and their change callbacks keep the static Score
 * settings, zoom sliders, start/end markers and tool toggles in step. It also exposes the routed
 * commands and static events the host listens to. The constructor wires the model's and toolbar's
 * events; Loaded copies the control's values into Score's statics. A piano-roll drag is committed
 * on mouse-up through Score's note methods. Curve edits from drags, Alt lines, paste and delete
 * all end in CommitParameterStroke, which records one undo step through RecordParameterEdit and
 * refreshes the dependent curves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using CytaVan.Audio;
using CytaVan.SongEditorControl.Memento;
using CommandManager = CytaVan.SongEditorControl.Memento.CommandManager;
using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Utilities;
using CytaVan.ToolBarControl;

namespace CytaVan.SongEditorControl
{
	/// <summary>
	/// The control's own state: dependency properties (the ones the editor's facade reads and the
	/// ones the panels bind to), commands, static events, fields and the helpers the other parts
	/// of this class call.
	/// </summary>
	public partial class SongEditorControl
	{
		#region 定数

		/// <summary>
		/// Values of Score.Language.
		/// </summary>
		internal static class Language
		{
			internal const int Japanese = 0;
			internal const int English = 1;
		}

		/// <summary>
		/// Values of AnalyzeMode, in the order the toolbar's analyze buttons set them.
		/// </summary>
		internal static class AnalyzeModeKind
		{
			/// <summary>
			/// The numeric order matters: baseContainer_KeyDown accepts the Alt line only for
			/// values LogF0 through VibFrq (1..4), so renumbering changes which modes get it.
			/// </summary>
			internal const int None = 0;
			internal const int LogF0 = 1;
			internal const int C0 = 2;
			internal const int VibAmp = 3;
			internal const int VibFrq = 4;
			/// <summary>
			/// Phoneme timing editing.
			/// </summary>
			internal const int Parameter = 5;
			/// <summary>
			/// Alpha curves are stored relative to Score.CS7EngineAlpha (see MoveParameterRange),
			/// and CommitParameterStroke checks their written flag against 0 rather than -2e10.
			/// </summary>
			internal const int Alpha = 6;
		}

		/// <summary>
		/// Note heights for the vertical zoom slider (0..24), largest first: raising the slider
		/// zooms out.
		/// </summary>
		internal static readonly double[] VerticalSlider2NoteHeight = {
			64, 56, 48, 44, 40, 36, 32, 30, 28, 26, 24, 22, 20, 18, 16, 14, 13, 12, 11, 10, 9, 8, 7, 6, 5 };

		/// <summary>
		/// Meter widths for the horizontal zoom slider (0..24), smallest first, from 16 to 608.
		/// </summary>
		private static readonly double[] horizontalSlider2MeterWidth = {
			16, 24, 32, 40, 48, 56, 64, 72, 80, 96, 112, 128, 144, 160, 192, 224, 256, 288, 320, 384, 448, 512, 544, 576, 608 };

		/// <summary>
		/// Size of the start/end marker grips in the top strip of the ruler.
		/// </summary>
		private const double StartEndMarkerWidth = 8;
		private const double StartEndMarkerMeasurementHeight = 10;

		/// <summary>
		/// Notes narrower than 8 times this get grips of width/threshold; wider ones get
		/// SelectedNoteResizeWidth.
		/// </summary>
		private const double SelectedNoteResizeThreshold = 4;
		private const double SelectedNoteResizeWidth = 8;

		#endregion

		#region 静的イベント

		/// <summary>
		/// An edit was recorded; the arguments are MementoEventArgs whose TrackId is the edited
		/// track, or Guid.Empty when every track is affected.
		/// </summary>
		public static event EventHandler Edited = delegate { };
		/// <summary>
		/// The score is about to change, so the host drops any synthesized audio it holds.
		/// </summary>
		public static event EventHandler NoteTested = delegate { };
		/// <summary>
		/// Raised only from the TotalSeconds property callback, so it fires when the longest
		/// track's length actually changes, not on every UpdateTotalSeconds call.
		/// </summary>
		public static event EventHandler TotalSecondsChanged = delegate { };
		/// <summary>
		/// Raised when UndoLevels changes, because that replaces commandManager and drops every
		/// recorded step.
		/// </summary>
		public static event EventHandler HistoryCleared = delegate { };
		/// <summary>
		/// The view scrolled or zoomed; MementoEventArgs carries the shown track.
		/// </summary>
		public static event EventHandler PianoRollChanged = delegate { };
		/// <summary>
		/// Played and Stoped are requests raised by the Space key; the control does not start or
		/// stop playback itself.
		/// </summary>
		public static event EventHandler Played = delegate { };
		public static event EventHandler Stoped = delegate { };
		/// <summary>
		/// AuditionStarted follows NoteTested in AuditionSwitch. AuditionStoped is raised only by
		/// AuditionCancel, and only when an audition was running.
		/// </summary>
		public static event EventHandler AuditionStarted = delegate { };
		public static event EventHandler AuditionStoped = delegate { };
		public static event EventHandler Undone = delegate { };
		public static event EventHandler Redone = delegate { };

		/// <summary>
		/// The host's player; its PlaybackStarted starts the song clock.
		/// </summary>
		public static SoundPlayer soundPlayer;

		#endregion

		#region コマンド

		// Named as the facade and the XAML read them; Cut, Copy, Paste, SelectAll and Delete are the
		// application commands.
		public static RoutedCommand CutCommand = ApplicationCommands.Cut;
		public static RoutedCommand CopyCommand = ApplicationCommands.Copy;
		public static RoutedCommand PasteCommand = ApplicationCommands.Paste;
		public static RoutedCommand SelectAllCommand = ApplicationCommands.SelectAll;
		public static RoutedCommand DeleteCommand = ApplicationCommands.Delete;
		public static RoutedCommand SelectModeCommand = new RoutedCommand("SelectMode", typeof(SongEditorControl));
		public static RoutedCommand BulkSelectModeCommand = new RoutedCommand("BulkSelectMode", typeof(SongEditorControl));
		public static RoutedCommand PenModeCommand = new RoutedCommand("PenMode", typeof(SongEditorControl));
		public static RoutedCommand LineModeCommand = new RoutedCommand("LineMode", typeof(SongEditorControl));
		public static RoutedCommand EraserModeCommand = new RoutedCommand("EraserMode", typeof(SongEditorControl));
		public static RoutedCommand AuditionCommand = new RoutedCommand("Audition", typeof(SongEditorControl));
		public static RoutedCommand LyricCommand = new RoutedCommand("Lyric", typeof(SongEditorControl));
		public static RoutedCommand ExtendMeasureCommand = new RoutedCommand("ExtendMeasure", typeof(SongEditorControl));
		public static RoutedCommand InsertMeasureCommand = new RoutedCommand("InsertMeasure", typeof(SongEditorControl));
		public static RoutedCommand DeleteMeasureCommand = new RoutedCommand("DeleteMeasure", typeof(SongEditorControl));
		public static RoutedCommand VibratoOffCommand = new RoutedCommand("VibratoOff", typeof(SongEditorControl));
		public static RoutedCommand ReferTmgCommand = new RoutedCommand("ReferTmg", typeof(SongEditorControl));
		public static RoutedCommand ReferVolCommand = new RoutedCommand("ReferVol", typeof(SongEditorControl));
		public static RoutedCommand ReferPitCommand = new RoutedCommand("ReferPit", typeof(SongEditorControl));
		public static RoutedCommand ReferViaCommand = new RoutedCommand("ReferVia", typeof(SongEditorControl));
		public static RoutedCommand ReferVifCommand = new RoutedCommand("ReferVif", typeof(SongEditorControl));
		public static RoutedCommand ReferAlpCommand = new RoutedCommand("ReferAlp", typeof(SongEditorControl));
		public static RoutedCommand RulerChangeCommand = new RoutedCommand("RulerChange", typeof(SongEditorControl));
		public static RoutedCommand NotePropertyCommand = new RoutedCommand("NoteProperty", typeof(SongEditorControl));
		public static RoutedCommand InfoPropertyCommand = new RoutedCommand("InfoProperty", typeof(SongEditorControl));
		public static RoutedCommand NextLyricCommand = new RoutedCommand("NextLyric", typeof(SongEditorControl));
		public static RoutedCommand PrevLyricCommand = new RoutedCommand("PrevLyric", typeof(SongEditorControl));
		public static RoutedCommand CurrentLyricCommand = new RoutedCommand("CurrentLyric", typeof(SongEditorControl));
		public static RoutedCommand NoScrollCommand = new RoutedCommand("NoScroll", typeof(SongEditorControl));
		public static RoutedCommand FillSpacesCommand = new RoutedCommand("FillSpaces", typeof(SongEditorControl));
		public static RoutedCommand SaveXmlCommand = new RoutedCommand("SaveXml", typeof(SongEditorControl));
		public static RoutedCommand SaveMidiCommand = new RoutedCommand("SaveMidi", typeof(SongEditorControl));
		public static RoutedCommand DebugCommand = new RoutedCommand("Debug", typeof(SongEditorControl));
		public static RoutedCommand LanguageChangeCommand = new RoutedCommand("LanguageChange", typeof(SongEditorControl));
		public static RoutedCommand NormalizeCommand = new RoutedCommand("Normalize", typeof(SongEditorControl));

		#endregion

		#region フィールド

		/// <summary>
		/// Replaced wholesale whenever UndoLevels changes, so its history never outlives a change
		/// of the undo depth.
		/// </summary>
		private CommandManager commandManager;
		/// <summary>
		/// The tool the toolbar shows. Mouse-up copies it back into editMode2 once a Ctrl override
		/// is over.
		/// </summary>
		private EditMode editMode = EditMode.Select;
		/// <summary>
		/// The mode in effect; differs from editMode while Left Ctrl is held.
		/// </summary>
		private EditMode editMode2 = EditMode.Select;
		private int dragIndex = -1;
		private double dragValue;
		/// <summary>
		/// The span of curve samples touched by the pending edit. Starting at int.MaxValue and -1
		/// makes the first touched index set both ends, and max &gt;= min is the test for
		/// "something was touched".
		/// </summary>
		private int minParameterIndex = int.MaxValue;
		private int maxParameterIndex = -1;
		/// <summary>
		/// Copy of the edited curve taken before the change. CommitParameterStroke records it as
		/// the undo "before" state and then sets it back to null.
		/// </summary>
		private double[] prevParameter;
		/// <summary>
		/// 0 no stroke, 1 last stroke towards smaller indices, 2 towards larger ones.
		/// </summary>
		private int intersectDirection;
		private bool isPhonemeTimingDrag;
		private DragDirection pianoInfoDragDirection = DragDirection.None;
		private double dragBeginHorizontalSliderValue;
		private Point dragBeginPoint;
		private static readonly Point pointZero = new Point(0, 0);
		private DateTime lastTime = DateTime.Now;

		/// <summary>
		/// Non-null exactly while the in-place lyric box is open. Key handling, undo/redo and the
		/// clipboard commands do nothing while it is set.
		/// </summary>
		private TextBox lyricTextBox;
		private ScoreNote lyricNote;
		/// <summary>
		/// Closed by lyricTextBoxEnd. isPhoneticWindowCloseToEnd is cleared just before that close.
		/// </summary>
		private Window phoneticWindow;
		private double phoneticWindowLeft;
		private double phoneticWindowTop;
		private bool isPhoneticWindowShowed;
		private bool isPhoneticWindowCloseToEnd;

		/// <summary>
		/// ParameterTaskWait is called before a curve is snapshotted or changed by Alt, delete or
		/// paste.
		/// </summary>
		private System.Threading.Tasks.Task parameterTask;
		/// <summary>
		/// isPianoRollRefreshAudition is set by AuditionCancel as a request, instead of unchecking
		/// the audition toggle directly.
		/// </summary>
		private bool isPianoRollRefresh;
		private bool isPianoRollRefreshAudition;
		private bool isAudition;
		private bool isKeyboardAudition;
		private bool isLeftCtrlToggled;
		private bool isFirstNoteCentering;
		private string loadedFileName;

		private DispatcherTimer alphaParameterDispatcherTimer;
		private bool alphaParameterSlider_IsDragging;
		private bool alphaParameterSlider_IsConvert = true;
		/// <summary>
		/// One-shot timer whose interval is the system double-click time, so a single click only
		/// acts once a double-click can no longer follow.
		/// </summary>
		private DispatcherTimer clickDispatcherTimer;
		/// <summary>
		/// Chooses what the delayed click does in clickDispatcherTimer_Tick: start an audition or
		/// move the song position.
		/// </summary>
		private bool clickDispatcherTimerIsAudition;

		/// <summary>
		/// Taken from the scroll viewer's template when each bar loads; null until then.
		/// </summary>
		private ScrollBar pianoRollHorizontalScrollBar;
		private ScrollBar pianoRollVerticalScrollBar;
		private ToolTip valueToolTip = new ToolTip { Placement = PlacementMode.Relative };

		/// <summary>
		/// Gap, in clocks, that Fill Spaces closes at most (a quarter note).
		/// </summary>
		internal int FillDuration { get; set; } = Definition.PPQ;

		#endregion

		/// <summary>
		/// The order matters. InitializeComponent must run first so named parts such as
		/// pianoRollScrollViewer exist before valueToolTip is attached to them. The events
		/// subscribed below are static, so each subscription holds a reference to this instance.
		/// </summary>
		public SongEditorControl()
		{
			InitializeComponent();
			// An empty dictionary, so UpdateTotalSeconds and the tempo/beat list helpers can
			// iterate before any track is added.
			ScoreDictionary = new Dictionary<Guid, Score>();
			// Uses the UndoLevels value at construction; the DP default is 100.
			commandManager = new CommandManager(UndoLevels);
			alphaParameterDispatcherTimer = new DispatcherTimer();
			alphaParameterDispatcherTimer.Tick += alphaParameterDispatcherTimer_Tick;
			// DoubleClickTime comes from Windows Forms' SystemInformation, in milliseconds.
			clickDispatcherTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(System.Windows.Forms.SystemInformation.DoubleClickTime) };
			clickDispatcherTimer.Tick += clickDispatcherTimer_Tick;
			valueToolTip.PlacementTarget = pianoRollScrollViewer;
			ScoreElement.Changed += ElementChangedEventHandler;
			Score.TempoChanged += TempoChangedEventHandler;
			Score.BeatChanged += BeatChangedEventHandler;
			CytaVan.ToolBarControl.ToolBarControl.TempoClick += TempoClickEventHandler;
			CytaVan.ToolBarControl.ToolBarControl.BeatClick += BeatClickEventHandler;
		}

		#region 依存関係プロパティ

		/// <summary>
		/// The type of defaultValue becomes the property type, so the CLR wrappers' casts must
		/// match it. That is why LyricFontSize is registered with 12.0 (a double) while SongCursor
		/// uses 0 (an int). Every property binds two-way by default.
		/// </summary>
		private static DependencyProperty Register<T>(string name, T defaultValue, PropertyChangedCallback changed = null)
		{
			return DependencyProperty.Register(name, typeof(T), typeof(SongEditorControl),
				new FrameworkPropertyMetadata(defaultValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, changed));
		}

		/// <summary>
		/// Adapts an instance action to a PropertyChangedCallback. WPF invokes it only when the
		/// effective value changes, never for the registered default.
		/// </summary>
		private static PropertyChangedCallback Call(Action<SongEditorControl> action)
		{
			return (d, e) => action((SongEditorControl)d);
		}

		/// <summary>
		/// Seconds is the song position. Its callback derives SongCursor and can scroll the roll.
		/// </summary>
		public static readonly DependencyProperty SecondsProperty = Register("Seconds", TimeSpan.Zero, Call(c => c.OnSecondsChanged()));
		/// <summary>
		/// StartSeconds and StartMarker feed each other: this callback sets the marker clock, and
		/// the marker's callback (OnMarkerChanged) writes the time back only when the clocks
		/// differ. A single change therefore settles after one round.
		/// </summary>
		public static readonly DependencyProperty StartSecondsProperty = Register("StartSeconds", TimeSpan.Zero, Call(c => c.StartMarker = Score.GetClock(c.StartSeconds.TotalMilliseconds)));
		public static readonly DependencyProperty EndSecondsProperty = Register("EndSeconds", TimeSpan.Zero, Call(c => c.EndMarker = Score.GetClock(c.EndSeconds.TotalMilliseconds)));
		public static readonly DependencyProperty IsRepeatPlayProperty = Register("IsRepeatPlay", false);
		public static readonly DependencyProperty IsStartMarkerEnableProperty = Register("IsStartMarkerEnable", false);
		public static readonly DependencyProperty IsEndMarkerEnableProperty = Register("IsEndMarkerEnable", false);
		/// <summary>
		/// Each tool toggle reacts only to becoming true. SetEditMode then sets the other toggles
		/// false, and their callbacks ignore false. For example, pressing Pen sets
		/// IsPenButtonChecked, which calls SetPenMode and then SetEditMode(Pen). That clears Arrow
		/// and leaves Pen true without a further change.
		/// </summary>
		public static readonly DependencyProperty IsArrowButtonCheckedProperty = Register("IsArrowButtonChecked", true, Call(c => { if (c.IsArrowButtonChecked) c.SetEditMode(EditMode.Select); }));
		public static readonly DependencyProperty IsPenButtonCheckedProperty = Register("IsPenButtonChecked", false, Call(c => { if (c.IsPenButtonChecked) c.SetPenMode(); }));
		public static readonly DependencyProperty IsLineButtonCheckedProperty = Register("IsLineButtonChecked", false, Call(c => { if (c.IsLineButtonChecked) c.SetLineMode(); }));
		public static readonly DependencyProperty IsEraserButtonCheckedProperty = Register("IsEraserButtonChecked", false, Call(c => { if (c.IsEraserButtonChecked) c.SetEraserMode(); }));
		public static readonly DependencyProperty IsBulkSelectionButtonCheckedProperty = Register("IsBulkSelectionButtonChecked", false, Call(c => { if (c.IsBulkSelectionButtonChecked) c.SetEditMode(EditMode.BulkSelect); }));
		public static readonly DependencyProperty IsPlayButtonCheckedProperty = Register("IsPlayButtonChecked", false);
		public static readonly DependencyProperty IsStopButtonCheckedProperty = Register("IsStopButtonChecked", true);
		/// <summary>
		/// Switching analysis mode clears selections and may rebuild the shown track's curves
		/// (OnAnalyzeModeChanged).
		/// </summary>
		public static readonly DependencyProperty AnalyzeModeProperty = Register("AnalyzeMode", 0, Call(c => c.OnAnalyzeModeChanged()));
		/// <summary>
		/// The reference-curve flags only change what is drawn, so their callback just redraws the
		/// roll.
		/// </summary>
		public static readonly DependencyProperty AnalyzeReferProperty = Register("AnalyzeRefer", AnalyzeFlags.None, Call(c => c.pianoRollPanel?.InvalidateVisual()));
		public static readonly DependencyProperty PrevAnalyzeReferProperty = Register("PrevAnalyzeRefer", AnalyzeFlags.None);
		public static readonly DependencyProperty IsValueModeProperty = Register("IsValueMode", true);
		public static readonly DependencyProperty IsOverlayCheckedProperty = Register("IsOverlayChecked", false);
		public static readonly DependencyProperty IsKeyHighlightCheckedProperty = Register("IsKeyHighlightChecked", false);
		public static readonly DependencyProperty PianoRollBGProperty = Register("PianoRollBG", 0);
		public static readonly DependencyProperty PianoRollAnalyzeBGProperty = Register("PianoRollAnalyzeBG", 0);
		public static readonly DependencyProperty RightPaneWidthProperty = Register("RightPaneWidth", new GridLength(64));
		public static readonly DependencyProperty IsAutoScrollEnableProperty = Register("IsAutoScrollEnable", true);
		public static readonly DependencyProperty IsBeatGridCheckedProperty = Register("IsBeatGridChecked", true);
		public static readonly DependencyProperty IsQuantizeGridCheckedProperty = Register("IsQuantizeGridChecked", true);
		public static readonly DependencyProperty IsLyricsSeparateProperty = Register("IsLyricsSeparate", true);
		public static readonly DependencyProperty LyricFontNameProperty = Register("LyricFontName", "Meiryo");
		public static readonly DependencyProperty LyricFontSizeProperty = Register("LyricFontSize", 12.0);
		/// <summary>
		/// Mirrored into the static Score.DefaultLyric. The callback never runs for the default
		/// "ら", so UserControl_Loaded copies it as well.
		/// </summary>
		public static readonly DependencyProperty DefaultLyricProperty = Register("DefaultLyric", "ら", Call(c => Score.DefaultLyric = c.DefaultLyric));
		public static readonly DependencyProperty AnalyzeNavigationTypeProperty = Register("AnalyzeNavigationType", 0);
		public static readonly DependencyProperty IsAnalyzeGridCheckedProperty = Register("IsAnalyzeGridChecked", true);
		/// <summary>
		/// The four ruler toggles all go through SetRulerHeight, which recomputes the ruler's
		/// height from whichever strips are shown.
		/// </summary>
		public static readonly DependencyProperty IsTempoRulerCheckedProperty = Register("IsTempoRulerChecked", true, Call(c => c.SetRulerHeight()));
		public static readonly DependencyProperty IsBeatRulerCheckedProperty = Register("IsBeatRulerChecked", true, Call(c => c.SetRulerHeight()));
		public static readonly DependencyProperty IsKeyRulerCheckedProperty = Register("IsKeyRulerChecked", true, Call(c => c.SetRulerHeight()));
		public static readonly DependencyProperty IsDynamicsRulerCheckedProperty = Register("IsDynamicsRulerChecked", true, Call(c => c.SetRulerHeight()));
		public static readonly DependencyProperty IsGuideCursorProperty = Register("IsGuideCursor", true);
		public static readonly DependencyProperty IsOctaveReviseProperty = Register("IsOctaveRevise", false);
		public static readonly DependencyProperty IsNoteSolidProperty = Register("IsNoteSolid", false);
		public static readonly DependencyProperty IsAutoPlaybackProperty = Register("IsAutoPlayback", false);
		public static readonly DependencyProperty AuditionLeftMarginProperty = Register("AuditionLeftMargin", 0);
		public static readonly DependencyProperty AuditionRightMarginProperty = Register("AuditionRightMargin", 0);
		/// <summary>
		/// A width set from outside moves the slider to the nearest table index, and the slider's
		/// own callback then keeps that width (see Pick). For example, MeterWidth 100 is nearest 96
		/// at index 9 (off by 4 against 12 for 112). The slider becomes 9, and Pick returns 100
		/// unchanged.
		/// </summary>
		public static readonly DependencyProperty MeterWidthProperty = Register("MeterWidth", Definition.DefaultMeterWidth, Call(c => { Score.MeterWidth = c.MeterWidth; c.HorizontalSliderValue = Nearest(horizontalSlider2MeterWidth, c.MeterWidth); }));
		/// <summary>
		/// The same round trip as MeterWidth, but against the descending note-height table.
		/// </summary>
		public static readonly DependencyProperty NoteHeightProperty = Register("NoteHeight", Definition.DefaultNoteHeight, Call(c => { Score.NoteHeight = c.NoteHeight; c.VerticalSliderValue = Nearest(VerticalSlider2NoteHeight, c.NoteHeight); }));
		public static readonly DependencyProperty IsRulerNearestAlignProperty = Register("IsRulerNearestAlign", false);
		public static readonly DependencyProperty IsClickNoteCreateProperty = Register("IsClickNoteCreate", false);
		public static readonly DependencyProperty IsEnglishLyricsSeparateProperty = Register("IsEnglishLyricsSeparate", true);
		public static readonly DependencyProperty IsDoremiFollowKeyProperty = Register("IsDoremiFollowKey", true, Call(c => Score.IsDoremiFollowKey = c.IsDoremiFollowKey));
		public static readonly DependencyProperty IsTargetAllMeasureProperty = Register("IsTargetAllMeasure", false);
		/// <summary>
		/// Raising HistoryCleared with this control as sender tells listeners that undo and redo
		/// history is gone.
		/// </summary>
		public static readonly DependencyProperty UndoLevelsProperty = Register("UndoLevels", 100, Call(c => { c.commandManager = new CommandManager(c.UndoLevels); HistoryCleared(c, EventArgs.Empty); }));

		/// <summary>
		/// The shown track's score; it can be null, which most handlers check first.
		/// ScoreDictionary holds every track by its Guid.
		/// </summary>
		public static readonly DependencyProperty ScoreProperty = Register<Score>("Score", null);
		public static readonly DependencyProperty ScoreDictionaryProperty = Register<Dictionary<Guid, Score>>("ScoreDictionary", null);
		public static readonly DependencyProperty SongCursorProperty = Register("SongCursor", 0);
		/// <summary>
		/// Grid size in clocks, defaulting to Definition.PPQ. A value of 0 or less turns snapping
		/// off in GetQuantaizeClock.
		/// </summary>
		public static readonly DependencyProperty QuantizeProperty = Register("Quantize", Definition.PPQ);
		public static readonly DependencyProperty IsPlayProperty = Register("IsPlay", false);
		public static readonly DependencyProperty IsPlayingProperty = Register("IsPlaying", false);
		public static readonly DependencyProperty RangeSelectionModeProperty = Register("RangeSelectionMode", RangeSelectionModeKind.None);
		public static readonly DependencyProperty RangeSelectionClockProperty = Register("RangeSelectionClock", 0);
		public static readonly DependencyProperty RangeSelectionAdjustClockProperty = Register("RangeSelectionAdjustClock", 0);
		public static readonly DependencyProperty RangeSelectionDurationProperty = Register("RangeSelectionDuration", 0);
		/// <summary>
		/// Device pixels per device-independent unit, read from the composition target in
		/// UserControl_Loaded; 1.0 until then.
		/// </summary>
		public static readonly DependencyProperty DpiScaleProperty = Register("DpiScale", 1.0);
		public static readonly DependencyProperty AlphaValueProperty = Register("AlphaValue", 0.0);
		/// <summary>
		/// The slider defaults (8 and 15) need not match the width and height defaults. Loaded
		/// resets both sliders from MeterWidth and NoteHeight, because these callbacks do not fire
		/// for defaults.
		/// </summary>
		public static readonly DependencyProperty HorizontalSliderValueProperty = Register("HorizontalSliderValue", 8.0, Call(c => c.MeterWidth = Pick(horizontalSlider2MeterWidth, c.HorizontalSliderValue, c.MeterWidth)));
		public static readonly DependencyProperty VerticalSliderValueProperty = Register("VerticalSliderValue", 15.0, Call(c => c.NoteHeight = Pick(VerticalSlider2NoteHeight, c.VerticalSliderValue, c.NoteHeight)));
		/// <summary>
		/// TotalSeconds is set by UpdateTotalSeconds. Its callback forwards each real change to the
		/// static TotalSecondsChanged event.
		/// </summary>
		public static readonly DependencyProperty TotalSecondsProperty = Register("TotalSeconds", TimeSpan.Zero, Call(c => TotalSecondsChanged(c, EventArgs.Empty)));
		public static readonly DependencyProperty GuideCursorXProperty = Register("GuideCursorX", -1.0);
		public static readonly DependencyProperty InfoGuideCursorXProperty = Register("InfoGuideCursorX", -1.0);
		public static readonly DependencyProperty IsIntersectModeProperty = Register("IsIntersectMode", false);
		public static readonly DependencyProperty IsDebugProperty = Register("IsDebug", false);
		public static readonly DependencyProperty CurrentPitchProperty = Register("CurrentPitch", Definition.PitchStartingCenter);
		/// <summary>
		/// The marker clocks drive OnMarkerChanged, which converts them back into StartSeconds or
		/// EndSeconds.
		/// </summary>
		public static readonly DependencyProperty StartMarkerProperty = Register("StartMarker", 0, Call(c => c.OnMarkerChanged(true)));
		public static readonly DependencyProperty EndMarkerProperty = Register("EndMarker", 0, Call(c => c.OnMarkerChanged(false)));

		/// <summary>
		/// Bindings and styles call SetValue directly and skip these wrappers, so any logic on a
		/// change belongs in the registered callbacks, never in the setters.
		/// </summary>
		public TimeSpan Seconds { get { return (TimeSpan)GetValue(SecondsProperty); } set { SetValue(SecondsProperty, value); } }
		public TimeSpan StartSeconds { get { return (TimeSpan)GetValue(StartSecondsProperty); } set { SetValue(StartSecondsProperty, value); } }
		public TimeSpan EndSeconds { get { return (TimeSpan)GetValue(EndSecondsProperty); } set { SetValue(EndSecondsProperty, value); } }
		public bool IsRepeatPlay { get { return (bool)GetValue(IsRepeatPlayProperty); } set { SetValue(IsRepeatPlayProperty, value); } }
		public bool IsStartMarkerEnable { get { return (bool)GetValue(IsStartMarkerEnableProperty); } set { SetValue(IsStartMarkerEnableProperty, value); } }
		public bool IsEndMarkerEnable { get { return (bool)GetValue(IsEndMarkerEnableProperty); } set { SetValue(IsEndMarkerEnableProperty, value); } }
		public bool IsArrowButtonChecked { get { return (bool)GetValue(IsArrowButtonCheckedProperty); } set { SetValue(IsArrowButtonCheckedProperty, value); } }
		public bool IsPenButtonChecked { get { return (bool)GetValue(IsPenButtonCheckedProperty); } set { SetValue(IsPenButtonCheckedProperty, value); } }
		public bool IsLineButtonChecked { get { return (bool)GetValue(IsLineButtonCheckedProperty); } set { SetValue(IsLineButtonCheckedProperty, value); } }
		public bool IsEraserButtonChecked { get { return (bool)GetValue(IsEraserButtonCheckedProperty); } set { SetValue(IsEraserButtonCheckedProperty, value); } }
		public bool IsBulkSelectionButtonChecked { get { return (bool)GetValue(IsBulkSelectionButtonCheckedProperty); } set { SetValue(IsBulkSelectionButtonCheckedProperty, value); } }
		public bool IsPlayButtonChecked { get { return (bool)GetValue(IsPlayButtonCheckedProperty); } set { SetValue(IsPlayButtonCheckedProperty, value); } }
		public bool IsStopButtonChecked { get { return (bool)GetValue(IsStopButtonCheckedProperty); } set { SetValue(IsStopButtonCheckedProperty, value); } }
		public int AnalyzeMode { get { return (int)GetValue(AnalyzeModeProperty); } set { SetValue(AnalyzeModeProperty, value); } }
		public AnalyzeFlags AnalyzeRefer { get { return (AnalyzeFlags)GetValue(AnalyzeReferProperty); } set { SetValue(AnalyzeReferProperty, value); } }
		public AnalyzeFlags PrevAnalyzeRefer { get { return (AnalyzeFlags)GetValue(PrevAnalyzeReferProperty); } set { SetValue(PrevAnalyzeReferProperty, value); } }
		public bool IsValueMode { get { return (bool)GetValue(IsValueModeProperty); } set { SetValue(IsValueModeProperty, value); } }
		public bool IsOverlayChecked { get { return (bool)GetValue(IsOverlayCheckedProperty); } set { SetValue(IsOverlayCheckedProperty, value); } }
		public bool IsKeyHighlightChecked { get { return (bool)GetValue(IsKeyHighlightCheckedProperty); } set { SetValue(IsKeyHighlightCheckedProperty, value); } }
		public int PianoRollBG { get { return (int)GetValue(PianoRollBGProperty); } set { SetValue(PianoRollBGProperty, value); } }
		public int PianoRollAnalyzeBG { get { return (int)GetValue(PianoRollAnalyzeBGProperty); } set { SetValue(PianoRollAnalyzeBGProperty, value); } }
		public GridLength RightPaneWidth { get { return (GridLength)GetValue(RightPaneWidthProperty); } set { SetValue(RightPaneWidthProperty, value); } }
		public bool IsAutoScrollEnable { get { return (bool)GetValue(IsAutoScrollEnableProperty); } set { SetValue(IsAutoScrollEnableProperty, value); } }
		public bool IsBeatGridChecked { get { return (bool)GetValue(IsBeatGridCheckedProperty); } set { SetValue(IsBeatGridCheckedProperty, value); } }
		public bool IsQuantizeGridChecked { get { return (bool)GetValue(IsQuantizeGridCheckedProperty); } set { SetValue(IsQuantizeGridCheckedProperty, value); } }
		public bool IsLyricsSeparate { get { return (bool)GetValue(IsLyricsSeparateProperty); } set { SetValue(IsLyricsSeparateProperty, value); } }
		public string LyricFontName { get { return (string)GetValue(LyricFontNameProperty); } set { SetValue(LyricFontNameProperty, value); } }
		public double LyricFontSize { get { return (double)GetValue(LyricFontSizeProperty); } set { SetValue(LyricFontSizeProperty, value); } }
		public string DefaultLyric { get { return (string)GetValue(DefaultLyricProperty); } set { SetValue(DefaultLyricProperty, value); } }
		public int AnalyzeNavigationType { get { return (int)GetValue(AnalyzeNavigationTypeProperty); } set { SetValue(AnalyzeNavigationTypeProperty, value); } }
		public bool IsAnalyzeGridChecked { get { return (bool)GetValue(IsAnalyzeGridCheckedProperty); } set { SetValue(IsAnalyzeGridCheckedProperty, value); } }
		public bool IsTempoRulerChecked { get { return (bool)GetValue(IsTempoRulerCheckedProperty); } set { SetValue(IsTempoRulerCheckedProperty, value); } }
		public bool IsBeatRulerChecked { get { return (bool)GetValue(IsBeatRulerCheckedProperty); } set { SetValue(IsBeatRulerCheckedProperty, value); } }
		public bool IsKeyRulerChecked { get { return (bool)GetValue(IsKeyRulerCheckedProperty); } set { SetValue(IsKeyRulerCheckedProperty, value); } }
		public bool IsDynamicsRulerChecked { get { return (bool)GetValue(IsDynamicsRulerCheckedProperty); } set { SetValue(IsDynamicsRulerCheckedProperty, value); } }
		public bool IsGuideCursor { get { return (bool)GetValue(IsGuideCursorProperty); } set { SetValue(IsGuideCursorProperty, value); } }
		public bool IsOctaveRevise { get { return (bool)GetValue(IsOctaveReviseProperty); } set { SetValue(IsOctaveReviseProperty, value); } }
		public bool IsNoteSolid { get { return (bool)GetValue(IsNoteSolidProperty); } set { SetValue(IsNoteSolidProperty, value); } }
		public bool IsAutoPlayback { get { return (bool)GetValue(IsAutoPlaybackProperty); } set { SetValue(IsAutoPlaybackProperty, value); } }
		public int AuditionLeftMargin { get { return (int)GetValue(AuditionLeftMarginProperty); } set { SetValue(AuditionLeftMarginProperty, value); } }
		public int AuditionRightMargin { get { return (int)GetValue(AuditionRightMarginProperty); } set { SetValue(AuditionRightMarginProperty, value); } }
		public double MeterWidth { get { return (double)GetValue(MeterWidthProperty); } set { SetValue(MeterWidthProperty, value); } }
		public double NoteHeight { get { return (double)GetValue(NoteHeightProperty); } set { SetValue(NoteHeightProperty, value); } }
		public bool IsRulerNearestAlign { get { return (bool)GetValue(IsRulerNearestAlignProperty); } set { SetValue(IsRulerNearestAlignProperty, value); } }
		public bool IsClickNoteCreate { get { return (bool)GetValue(IsClickNoteCreateProperty); } set { SetValue(IsClickNoteCreateProperty, value); } }
		public bool IsEnglishLyricsSeparate { get { return (bool)GetValue(IsEnglishLyricsSeparateProperty); } set { SetValue(IsEnglishLyricsSeparateProperty, value); } }
		public bool IsDoremiFollowKey { get { return (bool)GetValue(IsDoremiFollowKeyProperty); } set { SetValue(IsDoremiFollowKeyProperty, value); } }
		public bool IsTargetAllMeasure { get { return (bool)GetValue(IsTargetAllMeasureProperty); } set { SetValue(IsTargetAllMeasureProperty, value); } }
		public int UndoLevels { get { return (int)GetValue(UndoLevelsProperty); } set { SetValue(UndoLevelsProperty, value); } }

		public Score Score { get { return (Score)GetValue(ScoreProperty); } set { SetValue(ScoreProperty, value); } }
		public Dictionary<Guid, Score> ScoreDictionary { get { return (Dictionary<Guid, Score>)GetValue(ScoreDictionaryProperty); } set { SetValue(ScoreDictionaryProperty, value); } }
		public int SongCursor { get { return (int)GetValue(SongCursorProperty); } set { SetValue(SongCursorProperty, value); } }
		public int Quantize { get { return (int)GetValue(QuantizeProperty); } set { SetValue(QuantizeProperty, value); } }
		public bool IsPlay { get { return (bool)GetValue(IsPlayProperty); } set { SetValue(IsPlayProperty, value); } }
		public bool IsPlaying { get { return (bool)GetValue(IsPlayingProperty); } set { SetValue(IsPlayingProperty, value); } }
		public RangeSelectionModeKind RangeSelectionMode { get { return (RangeSelectionModeKind)GetValue(RangeSelectionModeProperty); } set { SetValue(RangeSelectionModeProperty, value); } }
		public int RangeSelectionClock { get { return (int)GetValue(RangeSelectionClockProperty); } set { SetValue(RangeSelectionClockProperty, value); } }
		public int RangeSelectionAdjustClock { get { return (int)GetValue(RangeSelectionAdjustClockProperty); } set { SetValue(RangeSelectionAdjustClockProperty, value); } }
		public int RangeSelectionDuration { get { return (int)GetValue(RangeSelectionDurationProperty); } set { SetValue(RangeSelectionDurationProperty, value); } }
		public double DpiScale { get { return (double)GetValue(DpiScaleProperty); } set { SetValue(DpiScaleProperty, value); } }
		public double AlphaValue { get { return (double)GetValue(AlphaValueProperty); } set { SetValue(AlphaValueProperty, value); } }
		public double HorizontalSliderValue { get { return (double)GetValue(HorizontalSliderValueProperty); } set { SetValue(HorizontalSliderValueProperty, value); } }
		public double VerticalSliderValue { get { return (double)GetValue(VerticalSliderValueProperty); } set { SetValue(VerticalSliderValueProperty, value); } }
		public TimeSpan TotalSeconds { get { return (TimeSpan)GetValue(TotalSecondsProperty); } set { SetValue(TotalSecondsProperty, value); } }
		public double GuideCursorX { get { return (double)GetValue(GuideCursorXProperty); } set { SetValue(GuideCursorXProperty, value); } }
		public double InfoGuideCursorX { get { return (double)GetValue(InfoGuideCursorXProperty); } set { SetValue(InfoGuideCursorXProperty, value); } }
		public bool IsIntersectMode { get { return (bool)GetValue(IsIntersectModeProperty); } set { SetValue(IsIntersectModeProperty, value); } }
		public bool IsDebug { get { return (bool)GetValue(IsDebugProperty); } set { SetValue(IsDebugProperty, value); } }
		public int CurrentPitch { get { return (int)GetValue(CurrentPitchProperty); } set { SetValue(CurrentPitchProperty, value); } }
		public int StartMarker { get { return (int)GetValue(StartMarkerProperty); } set { SetValue(StartMarkerProperty, value); } }
		public int EndMarker { get { return (int)GetValue(EndMarkerProperty); } set { SetValue(EndMarkerProperty, value); } }

		/// <summary>
		/// Index of the table entry closest to value.
		/// </summary>
		private static double Nearest(double[] table, double value)
		{
			// A linear scan that works for ascending and descending tables. The strict < keeps the
			// lower index on a tie: for 20 in the width table, 16 and 24 are both 4 away, so index
			// 0 wins.
			int best = 0;
			for (int i = 1; i < table.Length; i++) {
				if (Math.Abs(table[i] - value) < Math.Abs(table[best] - value)) {
					best = i;
				}
			}
			return best;
		}

		/// <summary>
		/// The table entry for a slider position; the current value stays when it already maps to
		/// that position, so a width set between entries is not snapped.
		/// </summary>
		private static double Pick(double[] table, double sliderValue, double current)
		{
			// The slider value is rounded and clamped to a valid index: 24.6 rounds to 25 and is
			// clamped to 24, and -0.4 becomes 0.
			int index = Math.Max(0, Math.Min(table.Length - 1, (int)Math.Round(sliderValue)));
			// Example: slider 9 with a current width of 100 keeps 100 (its nearest index is 9).
			// Slider 10 with the same width gives table[10], 112.
			return Nearest(table, current) == index ? current : table[index];
		}

		private void OnSecondsChanged()
		{
			// Converts milliseconds to a clock through the tempo map, so the cursor lands
			// correctly across tempo changes.
			SongCursor = Score.GetClock(Seconds.TotalMilliseconds);
			// Scrolls to follow the cursor only while playing with auto-scroll on. pianoRollPanel
			// can still be null when the callback runs this early.
			if ((IsPlay || IsPlaying) && IsAutoScrollEnable && pianoRollPanel != null) {
				MakeVisibleClock(SongCursor);
			}
			UpdateIndicator();
		}

		/// <summary>
		/// A marker moved on the ruler: the time the editor binds follows, unless it already names
		/// the same clock.
		/// </summary>
		private void OnMarkerChanged(bool isStart)
		{
			int clock = isStart ? StartMarker : EndMarker;
			TimeSpan seconds = isStart ? StartSeconds : EndSeconds;
			// The comparison is at clock resolution. A time that already falls on the marker's
			// clock is kept as it is, not rounded to the clock's exact start.
			if (Score.GetClock(seconds.TotalMilliseconds) != clock) {
				seconds = TimeSpan.FromMilliseconds(Score.GetTime(clock));
				if (isStart) {
					StartSeconds = seconds;
				} else {
					EndSeconds = seconds;
				}
			}
		}

		/// <summary>
		/// Entering an analysis mode brings the shown track's parameters up to date, as switching
		/// tracks does.
		/// </summary>
		private void OnAnalyzeModeChanged()
		{
			// Runs on every mode change, including the change back to note editing: the range
			// selection and the note selection are both dropped.
			RangeSelectionMode = RangeSelectionModeKind.None;
			if (Score != null) {
				Score.UnselectAllNote();
				// Nothing is recomputed during playback or when returning to note editing.
				if (AnalyzeMode != AnalyzeModeKind.None && !IsPlay) {
					Score score = Score;
					// With no base timing and no curve written by hand, the defaults are
					// generated. With pitch not yet analysed, UpdateParameter5 runs. Otherwise
					// UpdateParameter4 runs, except in timing mode.
					if (score.BaseTiming == null && !score.IsWroteNewLogF0 && !score.IsWroteNewC0 && !score.IsWroteNewVibAmp && !score.IsWroteNewVibFrq && !score.IsWroteNewTiming) {
						UpdateDefaultParameter(score);
					} else if ((score.AnalyzedFlag & AnalyzeFlags.LogF0) == 0) {
						UpdateParameter5(score);
					} else if (AnalyzeMode != AnalyzeModeKind.Parameter) {
						// In timing mode an analysed pitch is enough; elsewhere the rest is filled in.
						UpdateParameter4(score, false);
					}
				}
			}
			SetCursor();
			pianoRollPanel?.InvalidateVisual();
			pianoInfoPanel?.InvalidateVisual();
		}

		#endregion

		#region 編集モード

		private void SetEditMode(EditMode mode)
		{
			// Both fields are set, so choosing a tool also ends any Left Ctrl override.
			editMode = editMode2 = mode;
			// Exactly one of the five toggles ends up true. The callbacks of the ones set false do
			// nothing. If the matching toggle was false, its callback calls SetEditMode again with
			// the same mode, which only repeats this work.
			IsArrowButtonChecked = mode == EditMode.Select;
			IsPenButtonChecked = mode == EditMode.Pen;
			IsLineButtonChecked = mode == EditMode.Line;
			IsEraserButtonChecked = mode == EditMode.Eraser;
			IsBulkSelectionButtonChecked = mode == EditMode.BulkSelect;
			// Leaving bulk selection drops a bulk range, but a Single range (such as an
			// audition's) survives.
			if (mode != EditMode.BulkSelect && RangeSelectionMode == RangeSelectionModeKind.Bulk) {
				RangeSelectionMode = RangeSelectionModeKind.None;
			}
			SetCursor();
			pianoRollPanel?.InvalidateVisual();
		}

		private void SetPenMode()
		{
			SetEditMode(EditMode.Pen);
		}

		private void SetLineMode()
		{
			SetEditMode(EditMode.Line);
		}

		private void SetEraserMode()
		{
			SetEditMode(EditMode.Eraser);
		}

		/// <summary>
		/// Pointer over the roll for the mode in effect: arrow for the selection tools, pen for
		/// drawing, a cross for the eraser.
		/// </summary>
		private void SetCursor()
		{
			// The viewer is a named part, null until the control's content is built, so an early
			// call simply returns.
			if (pianoRollScrollViewer == null) {
				return;
			}
			switch (editMode2) {
				case EditMode.Pen:
				case EditMode.Line:
					pianoRollScrollViewer.Cursor = Cursors.Pen;
					break;
				case EditMode.Eraser:
					pianoRollScrollViewer.Cursor = Cursors.Cross;
					break;
				default:
					// A null Cursor lets the viewer use whatever cursor WPF would otherwise show.
					pianoRollScrollViewer.Cursor = null;
					break;
			}
		}

		public void ExecutedSelectModeCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// When the toggle is already true, setting it true again raises no change, so the mode
			// is applied directly. When it is false, the assignment below fires the toggle's
			// callback, which applies it.
			if (IsArrowButtonChecked) {
				SetEditMode(EditMode.Select);
			}
			IsArrowButtonChecked = true;
		}

		public void ExecutedBulkSelectModeCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsBulkSelectionButtonChecked) {
				SetEditMode(EditMode.BulkSelect);
			}
			IsBulkSelectionButtonChecked = true;
		}

		#endregion

		#region 画面

		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			// Screen positions from PointToScreen are device pixels; dialogs are placed in
			// device-independent units.
			var source = PresentationSource.FromVisual(this);
			// M11 is the horizontal device scale: 1.0 at 96 DPI and 1.5 at 144 DPI.
			if (source != null && source.CompositionTarget != null) {
				DpiScale = source.CompositionTarget.TransformToDevice.M11;
			}
			// Brings the sliders in line with the current width and height before the callbacks
			// below depend on them.
			HorizontalSliderValue = Nearest(horizontalSlider2MeterWidth, MeterWidth);
			VerticalSliderValue = Nearest(VerticalSlider2NoteHeight, NoteHeight);
			// The Score's hit tests read these statics, so they follow the control's values.
			Score.MeterWidth = MeterWidth;
			Score.NoteHeight = NoteHeight;
			// These callbacks never fire for default values, so defaults that were never changed
			// would otherwise not reach Score's statics.
			Score.DefaultLyric = DefaultLyric;
			Score.IsDoremiFollowKey = IsDoremiFollowKey;
			SetRulerHeight();
			SetCursor();
		}

		private void pianoRollScrollViewer_HorizontalScrollBar_Loaded(object sender, RoutedEventArgs e)
		{
			// The as-cast stores null if the sender is not a ScrollBar.
			pianoRollHorizontalScrollBar = sender as ScrollBar;
		}

		private void pianoRollScrollViewer_VerticalScrollBar_Loaded(object sender, RoutedEventArgs e)
		{
			pianoRollVerticalScrollBar = sender as ScrollBar;
		}

		/// <summary>
		/// Double-clicking a note opens its lyric box; anywhere else in the roll it does nothing.
		/// </summary>
		private void pianoRollScrollViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			// The handler ignores anything other than a left double click in note-editing mode
			// while stopped, and any click that did not land on the panel itself. A double click
			// inside the open lyric box has the box as its source, so it is ignored here.
			if (e.ChangedButton != MouseButton.Left || IsPlay || Score == null || AnalyzeMode != AnalyzeModeKind.None || e.Source != pianoRollPanel) {
				return;
			}
			Point position = e.GetPosition(pianoRollPanel);
			// Viewport coordinates plus the scroll offsets give content coordinates, which the
			// score's hit test uses.
			ScoreNote note = Score.CheckNotePosition(position.X + pianoRollScrollViewer.HorizontalOffset, position.Y + pianoRollScrollViewer.VerticalOffset);
			if (note != null) {
				Score.UnselectAllNote();
				note.IsSelected = true;
				SetLyricTextBox(note);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Double-clicking a ruler mark opens its property dialog.
		/// </summary>
		private void pianoInfoScrollViewer_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			if (e.ChangedButton == MouseButton.Left && !IsPlay && Score != null && e.Source == pianoInfoPanel) {
				// The first click of the pair started a drag and captured the mouse. Both are
				// ended before the property command runs, which is passed null arguments.
				pianoInfoPanel.IsDragging = false;
				Mouse.Capture(null);
				ExecutedInfoPropertyCommand(sender, null);
				e.Handled = true;
			}
		}

		/// <summary>
		/// The single click held back by clickDispatcherTimer: a note preview, or during playback
		/// a cursor move to the clicked ruler position.
		/// </summary>
		private void clickDispatcherTimer_Tick(object sender, EventArgs e)
		{
			// Stopped first, so each click runs this tick once.
			clickDispatcherTimer.Stop();
			if (Score == null) {
				return;
			}
			if (clickDispatcherTimerIsAudition) {
				// Setting IsChecked only when the button is enabled keeps a disabled audition
				// button from being switched on.
				if (auditionButton.IsEnabled) {
					auditionButton.IsChecked = true;
				}
			} else {
				// The pointer is read when the timer fires, not when the click happened, so it is
				// the position one double-click interval after the click.
				double x = Mouse.GetPosition(pianoInfoPanel).X + pianoInfoScrollViewer.HorizontalOffset;
				Seconds = TimeSpan.FromMilliseconds(Score.GetTime(GetQuantaizeClock(x)));
			}
		}

		/// <summary>
		/// Clock under x (content pixels), snapped to the quantize grid unless Alt is held; with
		/// IsRulerNearestAlign the nearest grid line wins, otherwise the one to the left.
		/// </summary>
		private int GetQuantaizeClock(double x)
		{
			// MeterWidth pixels span Definition.PPQ clocks, and negative x is clamped to 0. With
			// Quantize equal to PPQ, x = 2.6 MeterWidths gives 2.6 PPQ, which floors to 2 PPQ or
			// rounds to 3 PPQ when IsRulerNearestAlign is set.
			double clock = Math.Max(0, x * Definition.PPQ / MeterWidth);
			if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0 && Quantize > 0) {
				clock = (IsRulerNearestAlign ? Math.Round(clock / Quantize) : Math.Floor(clock / Quantize)) * Quantize;
			}
			// The cast truncates, which matters only when Alt leaves the clock unsnapped.
			return (int)clock;
		}

		/// <summary>
		/// Pitch row under the pointer (viewport y), shown on the keyboard.
		/// </summary>
		private void GetCurrentPitch(double y)
		{
			// Rows count down from PitchRawBottom at content y = 0. A content y of 3.5 rows floors
			// to row 3, giving pitch PitchRawBottom - 3, which is then clamped to the pitch range.
			int pitch = Definition.PitchRawBottom - (int)Math.Floor((y + pianoRollScrollViewer.VerticalOffset) / NoteHeight);
			CurrentPitch = Math.Max(Definition.PitchMin, Math.Min(Definition.PitchMax, pitch));
		}

		/// <summary>
		/// Once per shown song, centres the roll vertically on its first note, or on the starting
		/// pitch when it has none.
		/// </summary>
		private void FirstNoteCentering()
		{
			// A zero viewport height means the layout is not done yet. The flag is set only after
			// this check, so a later call can still centre the roll.
			if (isFirstNoteCentering || Score == null || pianoRollScrollViewer.ViewportHeight <= 0) {
				return;
			}
			isFirstNoteCentering = true;
			// A pitch number is octave * 12 + step, the same row numbering GetCurrentPitch uses.
			int pitch = Score.FirstNote != null ? (int)Score.FirstNote.PitchOctave * 12 + Score.FirstNote.PitchStep : Definition.PitchStartingCenter;
			// The row's top edge plus half a row, minus half the viewport, puts the note's row in
			// the middle of the view. Near the top of the range the offset is clamped to 0.
			double y = (Definition.PitchRawBottom - pitch) * NoteHeight + NoteHeight / 2 - pianoRollScrollViewer.ViewportHeight / 2;
			pianoRollScrollViewer.ScrollToVerticalOffset(Math.Max(0, y));
		}

		/// <summary>
		/// Total length of the longest track; a change raises TotalSecondsChanged.
		/// </summary>
		private void UpdateTotalSeconds()
		{
			TimeSpan total = TimeSpan.Zero;
			foreach (Score score in ScoreDictionary.Values) {
				// A negative TotalLength is recomputed before it is used.
				if (score.TotalLength < 0) {
					score.UpdateTotalLength();
				}
				TimeSpan length = TimeSpan.FromMilliseconds(Score.GetTime(score.TotalLength));
				if (length > total) {
					total = length;
				}
			}
			// An empty dictionary yields zero. Assigning the same total again raises nothing,
			// because the callback only sees real changes.
			TotalSeconds = total;
		}

		/// <summary>
		/// Re-reads the cursor clock from Seconds (the tempo map may have changed) and redraws
		/// the ruler that shows tempo, beat and markers at that cursor.
		/// </summary>
		private void UpdateIndicator()
		{
			SongCursor = Score.GetClock(Seconds.TotalMilliseconds);
			// The marker clocks are re-derived from their times too. Their callbacks then find the
			// clocks already agree and leave the times alone.
			StartMarker = Score.GetClock(StartSeconds.TotalMilliseconds);
			EndMarker = Score.GetClock(EndSeconds.TotalMilliseconds);
			pianoInfoPanel?.InvalidateVisual();
		}

		#endregion

		#region ドラッグ確定

		/// <summary>
		/// Commits a piano-roll drag when the button is released: a drawn note is added, moved or
		/// resized notes take the positions the panel previewed (Ctrl copies a move), and a curve
		/// stroke becomes one undo step. Selection, area and eraser drags act while moving.
		/// </summary>
		private void baseContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
		{
			if (pianoRollPanel == null || !pianoRollPanel.IsDragging || Score == null) {
				return;
			}
			// The drag flag and the mouse capture are cleared before anything is committed, so a
			// second button-up does nothing.
			pianoRollPanel.IsDragging = false;
			Mouse.Capture(null);
			Point position = e.GetPosition(pianoRollPanel);
			// Moves under 4 content pixels on both axes count as a plain click. A 3-pixel jitter
			// therefore leaves moved or resized notes where they were.
			bool moved = Math.Abs(position.X + pianoRollScrollViewer.HorizontalOffset - pianoRollPanel.DragBeginX) >= 4.0
				|| Math.Abs(position.Y + pianoRollScrollViewer.VerticalOffset - pianoRollPanel.DragBeginY) >= 4.0;
			switch (pianoRollPanel.DragMode) {
				case PianoRollPanel.DragModeKind.Create:
					// A click without a drag makes a one-quantize note only when click creation is on.
					int duration = pianoRollPanel.DragNoteDuration != 0 ? pianoRollPanel.DragNoteDuration : (IsClickNoteCreate ? Quantize : 0);
					// A result above zero means a note was added, and only then is the song length
					// recomputed.
					if (Score.AddNotePosition(pianoRollPanel.DragNoteX, pianoRollPanel.DragBeginY, duration, IsNoteSolid) > 0) {
						UpdateTotalSeconds();
					}
					break;
				case PianoRollPanel.DragModeKind.Move:
				case PianoRollPanel.DragModeKind.SizeW:
				case PianoRollPanel.DragModeKind.SizeE:
					// Ctrl held at release turns a move into a copy; resizing ignores Ctrl.
					if (moved && Score.UpdateNoteLocation(pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.Move && (Keyboard.Modifiers & ModifierKeys.Control) != 0) > 0) {
						UpdateTotalSeconds();
					}
					break;
				case PianoRollPanel.DragModeKind.ParamMove:
					if (moved && !IsIntersectMode) {
						// The vertical distance is measured in content coordinates, the same frame
						// the panel used for DragBeginY.
						MoveParameterRange(position.Y + pianoRollScrollViewer.VerticalOffset - pianoRollPanel.DragBeginY);
					}
					break;
				case PianoRollPanel.DragModeKind.Param:
					// In intersect mode the stroke only drew the held line; Alt's release commits it.
					if (!IsIntersectMode && prevParameter != null && maxParameterIndex >= minParameterIndex) {
						CommitParameterStroke();
					}
					break;
			}
			// A Ctrl override still held keeps the arrow. One released during the drag hands the
			// chosen tool back now.
			if (editMode2 != editMode && !isLeftCtrlToggled) {
				editMode2 = editMode;
				SetCursor();
			}
			pianoRollPanel.InvalidateVisual();
			pianoInfoPanel.InvalidateVisual();
		}

		/// <summary>
		/// Moves the curve inside the range selection up or down by dy pixels, as the panel
		/// previewed it: the pixels map to values over the curve's drawn height, and each value
		/// stays within the curve's range. Samples with no value are left as they are.
		/// </summary>
		private void MoveParameterRange(double dy)
		{
			double[] curve = GetModeParameter();
			// Phoneme timings are not moved this way, and nothing happens when the mode has no
			// curve.
			if (curve == null || AnalyzeMode == AnalyzeModeKind.Parameter) {
				return;
			}
			double[] baseCurve;
			double min, max;
			switch (AnalyzeMode) {
				case AnalyzeModeKind.LogF0: baseCurve = Score.BaseLogF0; min = Definition.LogF0Min; max = Definition.LogF0Max; break;
				case AnalyzeModeKind.C0: baseCurve = Score.BaseC0; min = Definition.C0Min; max = Definition.C0Max; break;
				case AnalyzeModeKind.VibAmp: baseCurve = Score.BaseVibAmp; min = Definition.VibAmpMin; max = Definition.VibAmpMax; break;
				case AnalyzeModeKind.VibFrq: baseCurve = Score.BaseVibFrq; min = Definition.VibFrqMin; max = Definition.VibFrqMax; break;
				default: baseCurve = null; min = Definition.AlphaMin; max = Definition.AlphaMax; break;
			}
			// Pitch is drawn against the note rows; the other curves fill the viewport less its
			// margins.
			double height = AnalyzeMode == AnalyzeModeKind.LogF0 ? NoteHeight * Definition.PitchRawBottom : pianoRollPanel.ViewportHeight - Definition.GraphMarginTop - Definition.GraphMarginBottom;
			// Screen y grows downward, hence the minus sign. Dragging up 10 pixels (dy = -10) over
			// a height of 200 on a 0..1 range gives delta +0.05.
			double delta = -dy * (max - min) / height;
			// Curves hold one sample per 5 ms, so 1000 ms is index 200. The end index is the last
			// sample before the range's end time.
			int begin = Math.Max(0, (int)(Score.GetTime(RangeSelectionClock) / 5));
			int end = Math.Min(curve.Length - 1, (int)(Score.GetTime(RangeSelectionClock + RangeSelectionDuration) / 5) - 1);
			if (end < begin || delta == 0) {
				return;
			}
			// The snapshot is the undo "before" state; CommitParameterStroke consumes it.
			prevParameter = (double[])curve.Clone();
			for (int i = begin; i <= end; i++) {
				if (AnalyzeMode == AnalyzeModeKind.Alpha) {
					// Alpha is kept relative to the engine's alpha.
					curve[i] = Math.Min(max, Math.Max(min, curve[i] + Score.CS7EngineAlpha + delta)) - Score.CS7EngineAlpha;
				} else {
					// Samples marked FORCEDPARAM_DONTOVERWRITE are moved from the base curve's
					// value, so they become written values. Samples that still hold a marker value
					// are skipped.
					double value = curve[i] == Definition.FORCEDPARAM_DONTOVERWRITE && baseCurve != null && i < baseCurve.Length ? baseCurve[i] : curve[i];
					if (value != Definition.FORCEDPARAM_DONTOVERWRITE && value != -1e10) {
						curve[i] = Math.Min(max, Math.Max(min, value + delta));
					}
				}
			}
			// The recorded range is exactly the moved samples, so the undo step covers nothing
			// more.
			minParameterIndex = begin;
			maxParameterIndex = end;
			CommitParameterStroke();
		}

		/// <summary>
		/// Records the edit between minParameterIndex and maxParameterIndex against the copy in
		/// prevParameter (taken at the press, or before a paste or delete), marks the curve as
		/// written and refreshes what depends on it, as the intersect commit on Alt release does.
		/// </summary>
		private void CommitParameterStroke()
		{
			double[] curve = GetModeParameter();
			if (curve == null) {
				return;
			}
			// The step is recorded before any written flag or derived curve changes, so undo
			// restores just the edited samples.
			RecordParameterEdit(prevParameter, minParameterIndex, maxParameterIndex);
			switch (AnalyzeMode) {
				case AnalyzeModeKind.LogF0:
					// The written flag is recomputed from the whole curve after each edit rather
					// than simply set.
					Score.IsWroteNewLogF0 = Score.CheckParameterWrote(Score.NewLogF0, -2e10);
					// The pitch-with-vibrato curve depends on pitch, so its analysed flag is
					// cleared and the curve is rebuilt right away.
					Score.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
					UpdateLogF0WithVibParameter(Score);
					break;
				case AnalyzeModeKind.C0:
					Score.IsWroteNewC0 = Score.CheckParameterWrote(Score.NewC0, -2e10);
					break;
				case AnalyzeModeKind.VibAmp:
				case AnalyzeModeKind.VibFrq:
					if (AnalyzeMode == AnalyzeModeKind.VibAmp) {
						Score.IsWroteNewVibAmp = Score.CheckParameterWrote(Score.NewVibAmp, -2e10);
					} else {
						Score.IsWroteNewVibFrq = Score.CheckParameterWrote(Score.NewVibFrq, -2e10);
					}
					// Vibrato edits also make the pitch-with-vibrato curve stale, but it is
					// rebuilt only while it is shown as a reference.
					Score.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
					if ((AnalyzeRefer & AnalyzeFlags.LogF0WithVib) != 0) {
						UpdateLogF0WithVibParameter(Score);
					}
					break;
				case AnalyzeModeKind.Parameter:
					// New phoneme timings change every curve, so they are regenerated from them.
					Score.IsWroteNewTiming = Score.CheckParameterWrote(Score.NewTiming, -2e10);
					UpdateParameter4(Score, true);
					break;
				case AnalyzeModeKind.Alpha:
					Score.IsWroteNewAlpha = Score.CheckParameterWrote(Score.NewAlpha, 0);
					break;
			}
			// Cleared so the next edit must take its own snapshot.
			prevParameter = null;
		}

		#endregion

		#region キー操作

		private void baseContainer_KeyDown(object sender, KeyEventArgs e)
		{
			// Typing in the lyric box or in the seven-segment value input must not trigger editor
			// shortcuts.
			if (lyricTextBox != null || alphaParameterSevenSegment.IsInput || Score == null) {
				return;
			}
			// WPF reports Alt and Alt chords as Key.System, with the real key in SystemKey.
			Key key = e.Key == Key.System ? e.SystemKey : e.Key;
			if ((key == Key.LeftAlt || key == Key.RightAlt) && !IsIntersectMode && !IsPlay
				&& AnalyzeMode >= AnalyzeModeKind.LogF0 && AnalyzeMode <= AnalyzeModeKind.VibFrq && !pianoRollPanel.IsDragging) {
				// Alt draws a held line instead of the curve; on release the curve is cut where it
				// crosses the line (baseContainer_KeyUp).
				double[] curve = AnalyzeMode == AnalyzeModeKind.LogF0 ? Score.NewLogF0 : AnalyzeMode == AnalyzeModeKind.C0 ? Score.NewC0 : AnalyzeMode == AnalyzeModeKind.VibAmp ? Score.NewVibAmp : Score.NewVibFrq;
				if (curve != null) {
					ParameterTaskWait();
					// Setup for the Alt line: a snapshot for undo, and a held-line buffer with one
					// sample per curve sample, all set to -1e10. The stroke direction is reset and
					// the touched-index range is left empty.
					prevParameter = (double[])curve.Clone();
					Score.IntersectParameter = new double[curve.Length];
					Utility.ArrayFill(Score.IntersectParameter, -1e10);
					intersectDirection = 0;
					minParameterIndex = int.MaxValue;
					maxParameterIndex = -1;
					IsIntersectMode = true;
				}
				// Marked handled even when the curve is missing, so Alt never travels further in
				// that state.
				e.Handled = true;
			} else if (key == Key.LeftCtrl && !isLeftCtrlToggled) {
				// Left Ctrl borrows the arrow while held, so a drawing tool can select without a
				// mode change.
				isLeftCtrlToggled = true;
				// Pressed mid-drag, the switch is not made, so the drag finishes with its own
				// tool.
				if (!pianoRollPanel.IsDragging && !pianoInfoPanel.IsDragging) {
					editMode2 = EditMode.Select;
					SetCursor();
				}
			} else if (key == Key.Escape) {
				// Escape stops a running audition and asks for the audition toggle to be released.
				AuditionCancel(true);
			} else if (key == Key.Space && Keyboard.Modifiers == ModifierKeys.None) {
				// Space asks the editor to start or stop playback.
				if (IsPlay || IsPlaying) {
					Stoped(this, EventArgs.Empty);
				} else {
					Played(this, EventArgs.Empty);
				}
				e.Handled = true;
			}
		}

		#endregion

		#region 歌詞入力

		/// <summary>
		/// Opens the in-place lyric box over a note, with the phonetic picker beside it. The box
		/// shows "lyric[phonetic]" when the note has a phonetic entry.
		/// </summary>
		private void SetLyricTextBox(ScoreNote note)
		{
			// Only one box exists at a time; an open one is committed before a new one opens.
			if (lyricTextBox != null) {
				lyricTextBoxEnd(true);
			}
			lyricNote = note;
			note.IsSelected = true;
			// Scrolled first, because the box's position below is computed from the scroll
			// offsets.
			MakeVisibleClock(note.Clock);
			lyricTextBox = new TextBox {
				Text = string.IsNullOrEmpty(note.Phonetic) ? note.Lyric : note.Lyric + "[" + note.Phonetic + "]",
				MinWidth = Definition.LyricTextBoxWidth,
				FontFamily = new FontFamily(LyricFontName),
				FontSize = LyricFontSize,
			};
			Canvas.SetLeft(lyricTextBox, note.Clock * MeterWidth / Definition.PPQ - pianoRollScrollViewer.HorizontalOffset);
			// One row below the top of the note's row, which is the row's bottom edge, so the box
			// sits just under the note.
			Canvas.SetTop(lyricTextBox, (Definition.PitchRawBottom - ((int)note.PitchOctave * 12 + note.PitchStep) + 1) * NoteHeight - pianoRollScrollViewer.VerticalOffset);
			lyricTextBox.PreviewKeyDown += lyricTextBox_PreviewKeyDown;
			pianoRollPanel.Children.Add(lyricTextBox);
			// Selecting everything lets typing replace the current lyric.
			lyricTextBox.SelectAll();
			Keyboard.Focus(lyricTextBox);
			ShowPhoneticWindow();
		}

		private void lyricTextBox_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			switch (e.Key) {
				case Key.Enter:
					lyricTextBoxEnd(true);
					e.Handled = true;
					break;
				case Key.Escape:
					lyricTextBoxEnd(false);
					e.Handled = true;
					break;
				case Key.Tab:
					// Tab commits and moves on to the next (Shift: previous) note.
					ScoreNote next = (Keyboard.Modifiers & ModifierKeys.Shift) != 0 ? GetPrevLyricNote() : GetNextLyricNote();
					lyricTextBoxEnd(true);
					if (next != null) {
						Score.UnselectAllNote();
						SetLyricTextBox(next);
					}
					e.Handled = true;
					break;
			}
		}

		/// <summary>
		/// Closes the lyric box; with isCommit the text becomes the note's lyric and phonetic.
		/// </summary>
		private void lyricTextBoxEnd(bool isCommit)
		{
			TextBox box = lyricTextBox;
			if (box == null) {
				return;
			}
			// The field is cleared before the phonetic window closes and the box is removed, so
			// any handler reached meanwhile sees the box as already closed.
			lyricTextBox = null;
			if (phoneticWindow != null) {
				isPhoneticWindowCloseToEnd = false;
				phoneticWindow.Close();
			}
			pianoRollPanel.Children.Remove(box);
			if (isCommit && lyricNote != null && Score != null) {
				string text = box.Text ?? "";
				string phonetic = null;
				// The first '[' splits the text. "か[ka]" gives lyric "か" and phonetic "ka".
				// "a[b][c]" gives "a" and "b][c". Text not ending in ']' is taken whole as the
				// lyric with no phonetic, and "x[]" gives an empty phonetic.
				int open = text.IndexOf('[');
				if (open >= 0 && text.EndsWith("]")) {
					phonetic = text.Substring(open + 1, text.Length - open - 2);
					text = text.Substring(0, open);
				}
				Score.SetNoteLyric(lyricNote, text, phonetic, IsEnglishLyricsSeparate);
			}
			lyricNote = null;
			// Focus returns to the roll so editor shortcuts work again.
			Keyboard.Focus(pianoRollScrollViewer);
			pianoRollPanel.InvalidateVisual();
		}

		#endregion

		#region 試聴

		/// <summary>
		/// Starts (isStop false) or ends the audition of the selected notes or range. The host
		/// answers AuditionStarted by calling GetAuditionSequence.
		/// </summary>
		private void AuditionSwitch(bool isStop)
		{
			if (Score == null) {
				return;
			}
			if (isStop) {
				AuditionCancel(false);
				// Only the Single range an audition creates is dropped on stop; bulk ranges and
				// curve-mode ranges stay.
				if (AnalyzeMode == AnalyzeModeKind.None && RangeSelectionMode == RangeSelectionModeKind.Single) {
					RangeSelectionMode = RangeSelectionModeKind.None;
				}
			} else {
				if (AnalyzeMode == AnalyzeModeKind.None && RangeSelectionMode == RangeSelectionModeKind.None) {
					// With nothing selected, the toggle is released and no audition starts.
					if (Score.CountSelectedNote() == 0) {
						auditionButton.IsChecked = false;
						return;
					}
					SelectRangeSelectedNote(AuditionLeftMargin, AuditionRightMargin);
					RangeSelectionMode = RangeSelectionModeKind.Single;
				}
				// A zero-length range also releases the toggle rather than auditioning nothing.
				if (RangeSelectionDuration <= 0) {
					auditionButton.IsChecked = false;
					return;
				}
				// Any running audition is stopped first, and NoteTested goes out before
				// AuditionStarted. The flag is set only after the start event has been raised.
				AuditionCancel(false);
				NoteTested(this, EventArgs.Empty);
				isKeyboardAudition = false;
				AuditionStarted(this, EventArgs.Empty);
				isAudition = true;
			}
			pianoRollPanel?.InvalidateVisual();
		}

		/// <summary>
		/// Stops a running audition; with resetButton the audition toggle is released too.
		/// </summary>
		private void AuditionCancel(bool resetButton)
		{
			// Cleared before stopping, so a repeated call does not stop or notify twice.
			if (isAudition) {
				isAudition = false;
				if (Score != null) {
					Score.SynthesizeStop();
					Score.isBusy = false;
				}
				AuditionStoped(this, EventArgs.Empty);
			}
			if (resetButton && auditionButton != null && auditionButton.IsChecked == true) {
				isPianoRollRefreshAudition = true;
			}
		}

		/// <summary>
		/// Sets the range selection to cover the selected notes, widened by the given clocks on
		/// each side.
		/// </summary>
		private void SelectRangeSelectedNote(int leftMargin, int rightMargin)
		{
			// Sentinels: with no selected note, begin stays above end and the range is left as it
			// was.
			int begin = int.MaxValue;
			int end = int.MinValue;
			foreach (ScoreElement element in Score.ElementList) {
				ScoreNote note = element as ScoreNote;
				if (note != null && note.IsSelected) {
					begin = Math.Min(begin, note.Clock);
					end = Math.Max(end, note.Clock + (int)note.Duration);
				}
			}
			if (begin <= end) {
				// Notes spanning clocks 480..960 and 1200..1440 with margins 120 and 240 give
				// clock 360 and duration 1440 + 240 - 360 = 1320. A note at clock 60 with margin
				// 120 starts the range at 0 instead.
				RangeSelectionClock = Math.Max(0, begin - leftMargin);
				RangeSelectionDuration = end + rightMargin - RangeSelectionClock;
				RangeSelectionAdjustClock = 0;
			}
		}

		#endregion

		#region テンポ・拍子

		/// <summary>
		/// The tempo map as far as it matters: changes up to the end of the longest track, without
		/// repeats of the same tempo.
		/// </summary>
		private List<ScoreTempo> GetMinimumTempoList()
		{
			// The end is the longest track's TotalLength. With no tracks, DefaultIfEmpty yields 0
			// and only the entries at clock 0 qualify.
			int end = ScoreDictionary.Values.Select(s => s.TotalLength).DefaultIfEmpty(0).Max();
			var list = new List<ScoreTempo>();
			foreach (ScoreTempo tempo in Score.TempoList.OrderBy(t => t.Clock)) {
				// Tempos (0,120), (960,120) and (1920,90) with an end of 1500 keep just (0,120).
				// The second repeats 120 and the third lies past the end.
				if ((tempo.Clock == 0 || tempo.Clock < end) && (list.Count == 0 || list[list.Count - 1].Tempo != tempo.Tempo)) {
					list.Add(tempo);
				}
			}
			return list;
		}

		private List<ScoreBeat> GetMinimumBeatList()
		{
			int end = ScoreDictionary.Values.Select(s => s.TotalLength).DefaultIfEmpty(0).Max();
			var list = new List<ScoreBeat>();
			foreach (ScoreBeat beat in Score.BeatList.OrderBy(b => b.Clock)) {
				// Same filtering as the tempo list; a beat is a repeat only when both Beats and
				// BeatType match the previous entry.
				if ((beat.Clock == 0 || beat.Clock < end) && (list.Count == 0 || list[list.Count - 1].Beats != beat.Beats || list[list.Count - 1].BeatType != beat.BeatType)) {
					list.Add(beat);
				}
			}
			return list;
		}

		private static bool CheckTempoChange(List<ScoreTempo> before, List<ScoreTempo> after)
		{
			// The lists are compared pairwise in order after a length check, so any added, removed
			// or altered entry counts as a change.
			return before.Count != after.Count || before.Zip(after, (a, b) => a.Clock != b.Clock || a.Tempo != b.Tempo).Any(changed => changed);
		}

		private static bool CheckBeatChange(List<ScoreBeat> before, List<ScoreBeat> after)
		{
			return before.Count != after.Count || before.Zip(after, (a, b) => a.Clock != b.Clock || a.Beats != b.Beats || a.BeatType != b.BeatType).Any(changed => changed);
		}

		#endregion

		#region 編集コマンド

		private void ExecutedUndoCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Undo and redo are ignored during playback and while a lyric is being typed.
			if (!IsPlay && lyricTextBox == null && CanExecuteUndo()) {
				Undo();
			}
		}

		private void ExecutedRedoCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (!IsPlay && lyricTextBox == null && CanExecuteRedo()) {
				Redo();
			}
		}

		/// <summary>
		/// A range counts only when a selection mode is active and the range has positive length.
		/// </summary>
		private bool HasRange => RangeSelectionMode != RangeSelectionModeKind.None && RangeSelectionDuration > 0;

		private void ExecutedCopyCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsPlay || Score == null || lyricTextBox != null) {
				return;
			}
			// The copy source follows the mode: curve samples in the range, the elements in a bulk
			// range, or else the selected elements.
			if (AnalyzeMode != AnalyzeModeKind.None) {
				if (HasRange) {
					Score.CopyParameter(RangeSelectionClock, RangeSelectionDuration, AnalyzeMode);
				}
			} else if (RangeSelectionMode == RangeSelectionModeKind.Bulk && RangeSelectionDuration > 0) {
				Score.BulkCopy(RangeSelectionClock, RangeSelectionDuration);
			} else {
				Score.CopySelectedElement();
			}
		}

		private void ExecutedCutCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsPlay || Score == null || lyricTextBox != null) {
				return;
			}
			// Copy then delete with the same arguments, so a cut takes whatever the copy took.
			ExecutedCopyCommand(sender, e);
			ExecutedDeleteCommand(sender, e);
		}

		private void ExecutedDeleteCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsPlay || Score == null || lyricTextBox != null) {
				return;
			}
			// The background parameter task is awaited and any audition stopped before the score
			// changes.
			ParameterTaskWait();
			AuditionCancel(true);
			if (AnalyzeMode != AnalyzeModeKind.None) {
				double[] curve = GetModeParameter();
				if (HasRange && curve != null) {
					prevParameter = (double[])curve.Clone();
					// DeleteParameter writes the touched index range straight into the stroke
					// fields, and the edit is committed only when it reports success.
					if (Score.DeleteParameter(RangeSelectionClock, RangeSelectionDuration, AnalyzeMode, out minParameterIndex, out maxParameterIndex)) {
						CommitParameterStroke();
					}
				}
			} else if (RangeSelectionMode == RangeSelectionModeKind.Bulk && RangeSelectionDuration > 0) {
				Score.DeleteElement(RangeSelectionClock, RangeSelectionDuration, true);
				// The bulk range is cleared after its contents are deleted.
				RangeSelectionMode = RangeSelectionModeKind.None;
			} else {
				Score.DeleteSelectedElement(true);
			}
			UpdateTotalSeconds();
			pianoRollPanel.InvalidateVisual();
			pianoInfoPanel.InvalidateVisual();
		}

		private void ExecutedPasteCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsPlay || Score == null || lyricTextBox != null) {
				return;
			}
			ParameterTaskWait();
			AuditionCancel(true);
			// Pastes land at the song cursor.
			int clock = SongCursor;
			if (AnalyzeMode != AnalyzeModeKind.None) {
				double[] curve = GetModeParameter();
				double[] clip = AnalyzeMode == AnalyzeModeKind.LogF0 ? Score.ClipLogF0 : AnalyzeMode == AnalyzeModeKind.C0 ? Score.ClipC0
					: AnalyzeMode == AnalyzeModeKind.VibAmp ? Score.ClipVibAmp : AnalyzeMode == AnalyzeModeKind.VibFrq ? Score.ClipVibFrq
					: AnalyzeMode == AnalyzeModeKind.Alpha ? Score.ClipAlpha : Score.ClipTiming;
				if (curve != null && clip != null) {
					prevParameter = (double[])curve.Clone();
					// GetTime gives milliseconds; each curve's paste method receives that time and
					// returns the sample range it wrote.
					double begin = Score.GetTime(clock);
					int beginIndex, endIndex;
					switch (AnalyzeMode) {
						case AnalyzeModeKind.LogF0: Score.PasteClipLogF0(begin, out beginIndex, out endIndex); break;
						case AnalyzeModeKind.C0: Score.PasteClipC0(begin, out beginIndex, out endIndex); break;
						case AnalyzeModeKind.VibAmp: Score.PasteClipVibAmp(begin, out beginIndex, out endIndex); break;
						case AnalyzeModeKind.VibFrq: Score.PasteClipVibFrq(begin, out beginIndex, out endIndex); break;
						case AnalyzeModeKind.Alpha: Score.PasteClipAlpha(begin, out beginIndex, out endIndex); break;
						// Timings are kept in seconds.
						default: Score.PasteClipTiming(begin / 1000.0, out beginIndex, out endIndex); break;
					}
					minParameterIndex = beginIndex;
					maxParameterIndex = endIndex;
					CommitParameterStroke();
				}
			} else if ((Score.ClipStatus & Score.ClipContents.Bulk) != 0) {
				Score.PasteClipElementBulk(clock, 0, true);
			} else {
				Score.PasteClipElement(clock);
			}
			UpdateTotalSeconds();
			pianoRollPanel.InvalidateVisual();
			pianoInfoPanel.InvalidateVisual();
		}

		private void ExecutedSelectAllCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsPlay || Score == null || lyricTextBox != null) {
				return;
			}
			if (AnalyzeMode != AnalyzeModeKind.None || editMode2 == EditMode.BulkSelect) {
				// In the curve modes and in bulk selection "all" is the whole song as a range.
				RangeSelectionMode = RangeSelectionModeKind.Bulk;
				RangeSelectionClock = 0;
				RangeSelectionAdjustClock = 0;
				RangeSelectionDuration = Math.Max(Score.TotalLength, 0);
				if (AnalyzeMode == AnalyzeModeKind.None) {
					// Elements are selected inside the range only in note editing; curve modes
					// keep just the range.
					Score.SelectElement(RangeSelectionClock, RangeSelectionDuration, true);
				}
			} else {
				Score.SelectAllElement();
				// The audition button is usable only when the selection includes notes.
				auditionButton.IsEnabled = Score.CountSelectedNote() > 0;
			}
			pianoRollPanel.InvalidateVisual();
			pianoInfoPanel.InvalidateVisual();
		}

		/// <summary>
		/// The edited curve of the current analysis mode.
		/// </summary>
		private double[] GetModeParameter()
		{
			// The returned array is the score's own curve, so writes through it change the score
			// directly.
			switch (AnalyzeMode) {
				case AnalyzeModeKind.LogF0: return Score.NewLogF0;
				case AnalyzeModeKind.C0: return Score.NewC0;
				case AnalyzeModeKind.VibAmp: return Score.NewVibAmp;
				case AnalyzeModeKind.VibFrq: return Score.NewVibFrq;
				case AnalyzeModeKind.Alpha: return Score.NewAlpha;
				case AnalyzeModeKind.Parameter: return Score.NewTiming;
				default: return null;
			}
		}

		/// <summary>
		/// Records a curve edit between beginIndex and endIndex as one undo step, as a drag does.
		/// </summary>
		private void RecordParameterEdit(double[] before, int beginIndex, int endIndex)
		{
			double[] after = GetModeParameter();
			// Nothing is recorded without a before snapshot, a current curve, and a non-empty,
			// non-negative index range.
			if (after == null || before == null || beginIndex < 0 || endIndex < beginIndex) {
				return;
			}
			// Both snapshots cover the same index range, so the memento pairs old and new samples
			// one to one and becomes a single undo step.
			ParameterMementoData prevData = GetParameterMementoData(before, beginIndex, endIndex, AnalyzeMode);
			ParameterMementoData data = GetParameterMementoData(after, beginIndex, endIndex, AnalyzeMode);
			ParameterMementoInvoke(prevData, data, Score);
		}

		#endregion
	}
}
