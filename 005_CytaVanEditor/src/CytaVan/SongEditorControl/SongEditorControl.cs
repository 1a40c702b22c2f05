/*
 * Lets the rest of the program use the static members of an editor control type that lives in a
 * separate assembly beside this one, without referencing that assembly at compile time. The static
 * constructor runs once, before any member here is first used. It loads the assembly, creates one
 * instance, copies the dependency property identifiers, and stores field, method and event
 * handles. After that, the property accessors, event accessors and the two list methods only go
 * through those stored handles. GetTime is bound once to a typed delegate, so calls to it run the
 * loaded method directly. A failure during loading leaves the whole type unusable, because the
 * runtime turns an exception from a static constructor into a TypeInitializationException on every
 * later access.
 */
namespace CytaVan.SongEditorControl {
  /// <summary>
  /// Static facade over the song editor type of the same full name, which is loaded at run time
  /// from CytaVan.SongEditorControl.dll. Every member forwards through reflection handles filled
  /// once by the static constructor, so the loaded type must keep these member names, and each must
  /// be public and static.
  /// </summary>
  internal static class SongEditorControl {
  	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty SecondsProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty StartSecondsProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty EndSecondsProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsRepeatPlayProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsStartMarkerEnableProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsEndMarkerEnableProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsArrowButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsPenButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsEraserButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsPlayButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsStopButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty AnalyzeModeProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty AnalyzeReferProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty PrevAnalyzeReferProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsLineButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsBulkSelectionButtonCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsOverlayCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsKeyHighlightCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty PianoRollBGProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty PianoRollAnalyzeBGProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsAnalyzeGridCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsTempoRulerCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsBeatRulerCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsKeyRulerCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsDynamicsRulerCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsGuideCursorProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsOctaveReviseProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsNoteSolidProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsAutoPlaybackProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty AuditionLeftMarginProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty AuditionRightMarginProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsAutoScrollEnableProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsBeatGridCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsQuantizeGridCheckedProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty QuantizeProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsLyricsSeparateProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty LyricFontNameProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty LyricFontSizeProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty DefaultLyricProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty AnalyzeNavigationTypeProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty RightPaneWidthProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty MeterWidthProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty NoteHeightProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsRulerNearestAlignProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsClickNoteCreateProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsEnglishLyricsSeparateProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsDoremiFollowKeyProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsValueModeProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty IsTargetAllMeasureProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	public static readonly System.Windows.DependencyProperty UndoLevelsProperty;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo soundPlayerField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo cutCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo copyCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo pasteCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo selectAllCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo deleteCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo currentLyricCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo nextLyricCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo prevLyricCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo vibratoOffCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo referTmgCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo referVolCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo referPitCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo referViaCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo referVifCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo referAlpCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo lyricCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo normalizeCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo rulerChangeCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo extendMeasureCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo insertMeasureCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo deleteMeasureCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.FieldInfo fillSpacesCommandField;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.MethodInfo getTempoListMethod;

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.MethodInfo getBeatListMethod;

	// CytaVan.SongEditorControl.SongEditorControl
	public static object Instance {
		// Holds the single object the static constructor creates. It is typed as object because
		// this assembly has no compile-time view of the loaded type, so callers must use
		// reflection or dynamic binding to reach its instance members.
		get;
		// Only the static constructor assigns this. Nothing here replaces or disposes the instance
		// afterwards, so it lives as long as the type does.
		private set;
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static CytaVan.Audio.SoundPlayer soundPlayer {
		// Reads the static field from the loaded type on every access, passing null as the target
		// because the field is static. Values set from either side are therefore seen at once. The
		// as cast returns null, rather than throwing, when the stored object is not a SoundPlayer.
		get {
			// Relies on the static constructor having found a public static field spelled exactly
			// soundPlayer. GetField returns null otherwise, and this call then throws a
			// NullReferenceException at the point of use instead of during loading.
			return soundPlayerField.GetValue(null) as CytaVan.Audio.SoundPlayer;
		}
		// Writes straight into the loaded type's static field, so the editor code in that assembly
		// sees the same player object that is stored here.
		set {
			// FieldInfo.SetValue throws ArgumentException when the value cannot be assigned to the
			// field's declared type. The compile-time SoundPlayer type here keeps callers aligned
			// with that, as long as the field in the loaded type is declared with a compatible
			// type.
			soundPlayerField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand CutCommand {
		// Like every command accessor below, this reads through the stored FieldInfo on each call,
		// not through a cached copy. A command object that the loaded type replaces later is
		// returned as the new object.
		get {
			// The as cast yields null when the field holds something other than a RoutedCommand.
			// Callers that bind this to input gestures or CommandBindings should expect null in
			// that case.
			return cutCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		// Assigning here replaces the command for all code in the loaded assembly that reads the
		// same static field, not only for callers of this facade.
		set {
			cutCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand CopyCommand {
		// Returns the loaded type's copy command. It needs the copyCommandField handle to be
		// non-null, which holds only when a public static field named CopyCommand exists.
		get {
			return copyCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		// Writes the loaded type's static field directly; no validation or change notification
		// happens on this side.
		set {
			copyCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand PasteCommand {
		// Reads the paste command from the loaded type each time, so the value reflects its
		// current state.
		get {
			return pasteCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			pasteCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand SelectAllCommand {
		// Same read-through pattern. A name mismatch in the loaded type only surfaces here, as a
		// NullReferenceException, not during loading.
		get {
			return selectAllCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			selectAllCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand DeleteCommand {
		// Reads the loaded type's DeleteCommand field. This is a different member from the
		// DeleteMeasureCommand accessor further down, which reads its own field.
		get {
			return deleteCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			deleteCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand CurrentLyricCommand {
		// The three lyric navigation commands, current, next and previous, each read a separate
		// static field through their own FieldInfo handle.
		get {
			return currentLyricCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			currentLyricCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand NextLyricCommand {
		// Reads the next-lyric command field from the loaded type on each access.
		get {
			return nextLyricCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			nextLyricCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand PrevLyricCommand {
		// Reads the previous-lyric command field from the loaded type on each access.
		get {
			return prevLyricCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			prevLyricCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand VibratoOffCommand {
		// Returns whatever RoutedCommand object the loaded type currently stores under
		// VibratoOffCommand, or null if that field holds another type.
		get {
			return vibratoOffCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			vibratoOffCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ReferTmgCommand {
		// The six Refer commands from here down follow the same getter and setter pattern. Each is
		// backed by its own FieldInfo, so the string looked up for one has no effect on the
		// others.
		get {
			return referTmgCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			referTmgCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ReferVolCommand {
		// Reads ReferVolCommand through its stored handle, with the loaded type as the owner
		// because the target is null.
		get {
			return referVolCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			referVolCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ReferPitCommand {
		// Reads ReferPitCommand through its stored handle.
		get {
			return referPitCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			referPitCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ReferViaCommand {
		// Reads ReferViaCommand through its stored handle.
		get {
			return referViaCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			referViaCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ReferVifCommand {
		// Reads ReferVifCommand through its stored handle.
		get {
			return referVifCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			referVifCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ReferAlpCommand {
		// Reads ReferAlpCommand through its stored handle. It is the last of the Refer group
		// looked up in the static constructor.
		get {
			return referAlpCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			referAlpCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand LyricCommand {
		// Reads LyricCommand. This is a separate field from the current, next and previous lyric
		// commands above.
		get {
			return lyricCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			lyricCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand NormalizeCommand {
		// Reads NormalizeCommand from the loaded type each time it is accessed.
		get {
			return normalizeCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			normalizeCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand RulerChangeCommand {
		// Reads RulerChangeCommand from the loaded type each time it is accessed.
		get {
			return rulerChangeCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			rulerChangeCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand ExtendMeasureCommand {
		// The three measure commands, extend, insert and delete, read independent fields. Changing
		// one through its setter leaves the others untouched.
		get {
			return extendMeasureCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			extendMeasureCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand InsertMeasureCommand {
		// Reads InsertMeasureCommand through its stored handle.
		get {
			return insertMeasureCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			insertMeasureCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand DeleteMeasureCommand {
		// Reads DeleteMeasureCommand through its stored handle.
		get {
			return deleteMeasureCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			deleteMeasureCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static System.Windows.Input.RoutedCommand FillSpacesCommand {
		// Reads FillSpacesCommand, the last command handle the static constructor fills.
		get {
			return fillSpacesCommandField.GetValue(null) as System.Windows.Input.RoutedCommand;
		}
		set {
			// SetValue with a null target writes the static field. Passing null as the value
			// stores null in the loaded type, and later reads then return null.
			fillSpacesCommandField.SetValue(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static SongEditorControl.GetTimeDelegate GetTime {
		// Set once from a delegate bound to the loaded static GetTime method. Calling it runs that
		// method directly, without MethodInfo.Invoke, so exceptions from the target reach the
		// caller unwrapped rather than inside a TargetInvocationException.
		get;
		// Only the static constructor assigns this, which means every caller shares the same bound
		// delegate instance.
		private set;
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler Edited {
		// Attaches the handler to the loaded type's static event, passing null as the target
		// because the event is static. The handler stays referenced by that event until it is
		// removed, so removal is the only way to release it.
		add {
			// Goes through the event's own add accessor in the loaded type, so any logic that
			// accessor contains also runs here.
			editedEvent.AddEventHandler(null, value);
		}
		// Detaching needs a delegate equal to the one added, meaning the same method and target. A
		// new lambda with the same body does not match, and the original stays attached.
		remove {
			editedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo editedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler NoteTested {
		// Forwards subscription to the loaded type's NoteTested event, using the same add and
		// remove pattern as Edited.
		add {
			noteTestedEvent.AddEventHandler(null, value);
		}
		// Removal matches by delegate equality, as for every forwarded event here.
		remove {
			noteTestedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo noteTestedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler TotalSecondsChanged {
		// Forwards to the loaded type's TotalSecondsChanged event. Handlers receive the sender and
		// arguments that the loaded type passes when it raises the event.
		add {
			totalSecondsChangedEvent.AddEventHandler(null, value);
		}
		remove {
			totalSecondsChangedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo totalSecondsChangedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler HistoryCleared {
		// Forwards to HistoryCleared. The subscription fails with a NullReferenceException if the
		// static constructor could not find the event, because GetEvent returns null for a missing
		// name.
		add {
			historyClearedEvent.AddEventHandler(null, value);
		}
		remove {
			historyClearedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo historyClearedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler PianoRollChanged {
		// Forwards to PianoRollChanged in the loaded type.
		add {
			pianoRollChangedEvent.AddEventHandler(null, value);
		}
		remove {
			pianoRollChangedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo pianoRollChangedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler Played {
		// Forwards to the Played event in the loaded type.
		add {
			playedEvent.AddEventHandler(null, value);
		}
		remove {
			playedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo playedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler Stoped {
		// The public name keeps the spelling Stoped because the event is looked up by that exact
		// string. Renaming it on either side without the other breaks the match.
		add {
			stoppedEvent.AddEventHandler(null, value);
		}
		remove {
			stoppedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo stoppedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler AuditionStarted {
		// Forwards to AuditionStarted in the loaded type.
		add {
			auditionStartedEvent.AddEventHandler(null, value);
		}
		remove {
			auditionStartedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo auditionStartedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public static event System.EventHandler AuditionStoped {
		// Forwards to AuditionStoped. As with Stoped, the looked-up string must match the loaded
		// type's spelling exactly.
		add {
			auditionStopedEvent.AddEventHandler(null, value);
		}
		remove {
			auditionStopedEvent.RemoveEventHandler(null, value);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	private static readonly System.Reflection.EventInfo auditionStopedEvent;

	// CytaVan.SongEditorControl.SongEditorControl
	public const double DefaultMeterWidth = 80.0;

	// CytaVan.SongEditorControl.SongEditorControl
	public const double DefaultNoteHeight = 14.0;

	/// <summary>
	/// The runtime runs this once, before the first access to any static member of this class.
	/// Every handle the accessors use is filled here, so nothing in the class works without a
	/// successful run.
	/// </summary>
	static SongEditorControl() {
		// Wraps the whole load so that any failure, whether a missing file, a missing type or a
		// missing dependency property field, leaves as a single exception type with the original
		// kept as InnerException.
		try {
			// Initialisation stops unless the assembly reported by GetCallingAssembly is the same
			// one that contains this code.
			if (System.Reflection.Assembly.GetCallingAssembly() != System.Reflection.Assembly.GetExecutingAssembly())
			{
				// This throw is inside the try, so it is caught below and wrapped like any other
				// load failure. Callers see the outer exception, with this SecurityException as
				// its InnerException.
				throw new System.Security.SecurityException("Assembly permission denied");
			}
			// The DLL is resolved next to this assembly's file, not from the working directory.
			// For example, if this assembly loads from folder X, the code reads
			// X\CytaVan.SongEditorControl.dll.
			string path = System.IO.Path.Combine(
				System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location),
				"CytaVan.SongEditorControl.dll");
			// LoadFrom throws if the file is missing. throwOnError: true makes a missing type
			// throw TypeLoadException instead of returning null, so type is never null after this
			// line.
			System.Type type = System.Reflection.Assembly.LoadFrom(path).GetType("CytaVan.SongEditorControl.SongEditorControl", throwOnError: true);
			// nonPublic: true lets CreateInstance use a non-public parameterless constructor. This
			// object is kept only in Instance; the forwarding members below are all static and
			// never use it.
			SongEditorControl.Instance = System.Activator.CreateInstance(type, nonPublic: true);
			// Copies the identifier object itself, which is what DependencyObject.GetValue and
			// SetValue and bindings need. A missing field name makes GetField return null, so
			// .GetValue throws a NullReferenceException, which is caught and wrapped. The as cast
			// gives null without an error when the value is of another type.
			SongEditorControl.SecondsProperty = type.GetField("SecondsProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			// Each dependency property is copied once, unlike the commands, which are read on
			// every access. If the loaded type later assigned a different object to one of these
			// fields, this class would keep the earlier one.
			SongEditorControl.StartSecondsProperty = type.GetField("StartSecondsProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.EndSecondsProperty = type.GetField("EndSecondsProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsRepeatPlayProperty = type.GetField("IsRepeatPlayProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsStartMarkerEnableProperty = type.GetField("IsStartMarkerEnableProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsEndMarkerEnableProperty = type.GetField("IsEndMarkerEnableProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsArrowButtonCheckedProperty = type.GetField("IsArrowButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsPenButtonCheckedProperty = type.GetField("IsPenButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsEraserButtonCheckedProperty = type.GetField("IsEraserButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsPlayButtonCheckedProperty = type.GetField("IsPlayButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsStopButtonCheckedProperty = type.GetField("IsStopButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.AnalyzeModeProperty = type.GetField("AnalyzeModeProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.AnalyzeReferProperty = type.GetField("AnalyzeReferProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.PrevAnalyzeReferProperty = type.GetField("PrevAnalyzeReferProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsLineButtonCheckedProperty = type.GetField("IsLineButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsBulkSelectionButtonCheckedProperty = type.GetField("IsBulkSelectionButtonCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsOverlayCheckedProperty = type.GetField("IsOverlayCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsKeyHighlightCheckedProperty = type.GetField("IsKeyHighlightCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			// Both piano roll background identifiers, this one and the analyze variant on the next
			// pair of lines, are looked up separately. Either name missing stops loading.
			SongEditorControl.PianoRollBGProperty = type.GetField("PianoRollBGProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.PianoRollAnalyzeBGProperty = type.GetField("PianoRollAnalyzeBGProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsAnalyzeGridCheckedProperty = type.GetField("IsAnalyzeGridCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsTempoRulerCheckedProperty = type.GetField("IsTempoRulerCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsBeatRulerCheckedProperty = type.GetField("IsBeatRulerCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsKeyRulerCheckedProperty = type.GetField("IsKeyRulerCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsDynamicsRulerCheckedProperty = type.GetField("IsDynamicsRulerCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsGuideCursorProperty = type.GetField("IsGuideCursorProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsOctaveReviseProperty = type.GetField("IsOctaveReviseProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsNoteSolidProperty = type.GetField("IsNoteSolidProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsAutoPlaybackProperty = type.GetField("IsAutoPlaybackProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.AuditionLeftMarginProperty = type.GetField("AuditionLeftMarginProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.AuditionRightMarginProperty = type.GetField("AuditionRightMarginProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsAutoScrollEnableProperty = type.GetField("IsAutoScrollEnableProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsBeatGridCheckedProperty = type.GetField("IsBeatGridCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsQuantizeGridCheckedProperty = type.GetField("IsQuantizeGridCheckedProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			// The order of these lookups has no effect on the result; each one reads an
			// independent public static field by its exact name.
			SongEditorControl.QuantizeProperty = type.GetField("QuantizeProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsLyricsSeparateProperty = type.GetField("IsLyricsSeparateProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.LyricFontNameProperty = type.GetField("LyricFontNameProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.LyricFontSizeProperty = type.GetField("LyricFontSizeProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.DefaultLyricProperty = type.GetField("DefaultLyricProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.AnalyzeNavigationTypeProperty = type.GetField("AnalyzeNavigationTypeProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.RightPaneWidthProperty = type.GetField("RightPaneWidthProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			// The DefaultMeterWidth and DefaultNoteHeight constants in this class are separate
			// from these identifiers. Nothing here ties them to the defaults registered in the
			// loaded type.
			SongEditorControl.MeterWidthProperty = type.GetField("MeterWidthProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.NoteHeightProperty = type.GetField("NoteHeightProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsRulerNearestAlignProperty = type.GetField("IsRulerNearestAlignProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsClickNoteCreateProperty = type.GetField("IsClickNoteCreateProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsEnglishLyricsSeparateProperty = type.GetField("IsEnglishLyricsSeparateProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsDoremiFollowKeyProperty = type.GetField("IsDoremiFollowKeyProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsValueModeProperty = type.GetField("IsValueModeProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			SongEditorControl.IsTargetAllMeasureProperty = type.GetField("IsTargetAllMeasureProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			// This is the last dependency property lookup. Up to here, a failure aborts the whole
			// load.
			SongEditorControl.UndoLevelsProperty = type.GetField("UndoLevelsProperty", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)
				.GetValue(null) as System.Windows.DependencyProperty;
			// From here on, only handles are stored, not values. A name that is not found leaves
			// the handle null without stopping initialisation, and the failure then appears as an
			// unwrapped NullReferenceException when the matching member is first used.
			SongEditorControl.soundPlayerField = type.GetField("soundPlayer", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			// GetField does not find properties. The loaded type must therefore declare CutCommand
			// and the commands after it as public static fields, or the handles stay null.
			SongEditorControl.cutCommandField = type.GetField("CutCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.copyCommandField = type.GetField("CopyCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.pasteCommandField = type.GetField("PasteCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.selectAllCommandField = type.GetField("SelectAllCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.deleteCommandField = type.GetField("DeleteCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.currentLyricCommandField = type.GetField("CurrentLyricCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.nextLyricCommandField = type.GetField("NextLyricCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.prevLyricCommandField = type.GetField("PrevLyricCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.vibratoOffCommandField = type.GetField("VibratoOffCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.referTmgCommandField = type.GetField("ReferTmgCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.referVolCommandField = type.GetField("ReferVolCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.referPitCommandField = type.GetField("ReferPitCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.referViaCommandField = type.GetField("ReferViaCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.referVifCommandField = type.GetField("ReferVifCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.referAlpCommandField = type.GetField("ReferAlpCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.lyricCommandField = type.GetField("LyricCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.normalizeCommandField = type.GetField("NormalizeCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.rulerChangeCommandField = type.GetField("RulerChangeCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.extendMeasureCommandField = type.GetField("ExtendMeasureCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.insertMeasureCommandField = type.GetField("InsertMeasureCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.deleteMeasureCommandField = type.GetField("DeleteMeasureCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.fillSpacesCommandField = type.GetField("FillSpacesCommand", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			// Looked up by name alone. If the loaded type had several public static overloads
			// named GetTempoList, GetMethod would throw AmbiguousMatchException, which would be
			// caught and wrapped.
			SongEditorControl.getTempoListMethod = type.GetMethod("GetTempoList", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			// GetBeatList is looked up the same way, so it has the same single-overload
			// requirement.
			SongEditorControl.getBeatListMethod = type.GetMethod("GetBeatList", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			// GetEvent returns null for a missing or non-public event. The Edited add and remove
			// accessors then fail on first use rather than during loading.
			SongEditorControl.editedEvent = type.GetEvent("Edited", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.noteTestedEvent = type.GetEvent("NoteTested", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.totalSecondsChangedEvent = type.GetEvent("TotalSecondsChanged", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.historyClearedEvent = type.GetEvent("HistoryCleared", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.pianoRollChangedEvent = type.GetEvent("PianoRollChanged", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.playedEvent = type.GetEvent("Played", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			// The string Stoped must match the loaded event's spelling. The field name here,
			// stoppedEvent, is spelled differently and plays no part in the lookup.
			SongEditorControl.stoppedEvent = type.GetEvent("Stoped", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.auditionStartedEvent = type.GetEvent("AuditionStarted", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			SongEditorControl.auditionStopedEvent = type.GetEvent("AuditionStoped", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public);
			// Unlike the other handles, this is checked during loading. CreateDelegate throws when
			// GetMethod returns null, or when the signature differs from double(int, int, int),
			// and both cases are wrapped by the catch below. On success, the as cast always yields
			// the requested delegate type.
			SongEditorControl.GetTime = System.Delegate.CreateDelegate(
				typeof(SongEditorControl.GetTimeDelegate),
				type.GetMethod("GetTime", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public)) as SongEditorControl.GetTimeDelegate;
		}
		catch (System.Exception innerException)
		{
			// The runtime surfaces this as a TypeInitializationException whose InnerException is
			// this exception. It raises the same error on every later access to the class, because
			// a failed static constructor is not run again.
			throw new System.Exception("SongEditorControl ロード失敗", innerException);
		}
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static object GetTempoList() {
		// Invoke(null, null) calls the static method with no arguments. It throws
		// TargetParameterCountException if the loaded method takes parameters. An exception thrown
		// inside the method arrives wrapped in TargetInvocationException, and the result comes
		// back as object, which callers must cast themselves.
		return SongEditorControl.getTempoListMethod.Invoke(null, null);
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public static object GetBeatList() {
		// Works like GetTempoList: late-bound, with no arguments, and with exceptions from the
		// target wrapped in TargetInvocationException. It throws a NullReferenceException if
		// GetBeatList was not found during loading.
		return SongEditorControl.getBeatListMethod.Invoke(null, null);
	}

	// CytaVan.SongEditorControl.SongEditorControl
	public delegate double GetTimeDelegate(int measure, int beat, int tick);
}
}
