/*
 * Holds the state of one song track for an editor that drives a singing-synthesis engine loaded at
 * run time by reflection. Static members carry what every track shares: layout sizes, the global
 * tempo and beat lists with their memento stores, a clipboard of copied elements and parameter
 * arrays, and lookup tables for lyrics and phonemes. Each instance keeps its element list, voice
 * and alpha settings, and parallel arrays of engine parameters. Its constructor resolves the
 * engine's types and values into ScoreElement statics and binds this instance's callback methods
 * to the engine's delegate types. The static constructor sets the default meter before any
 * instance exists, and DeleteAllElement returns an instance to the state its constructor leaves.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using CytaVan.SongEditorControl.Memento;
using CytaVan.ToolBarControl;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        internal static double MeterWidth { get; set; }
        internal static double NoteHeight { get; set; }
        internal static string DefaultLyric { get; set; }
        internal static bool IsDoremiFollowKey { get; set; }

        internal int Language { get; set; }
        internal string VoiceModelPath;
        internal string VoiceDicPath;
        /// <summary>
        /// _Alpha starts at double.MaxValue, so the first assignment of any ordinary value counts
        /// as a change and runs the setter's mapping.
        /// </summary>
        private double _Alpha = double.MaxValue;
        internal double Alpha
        {
            get { return _Alpha; }
            set
            {
                // Assigning the value already held does nothing, so CS7EngineAlpha is recomputed
                // only when Alpha changes. If AlphaCenter is still unset at that moment,
                // CS7EngineAlpha keeps its old value after AlphaCenter is filled in, until Alpha
                // changes again.
                if (_Alpha != value)
                {
                    _Alpha = value;
                    // AlphaCenter uses double.MaxValue as "not yet known". The offset from the
                    // center is scaled by 20 in decimal, so short decimal inputs stay exact: Alpha
                    // 0.55 with center 0.5 gives 1.0, where double arithmetic would land slightly
                    // above it. Converting NaN, infinity or a magnitude beyond decimal's range
                    // throws OverflowException.
                    if (AlphaCenter != double.MaxValue)
                        CS7EngineAlpha = (double)(((decimal)value - (decimal)AlphaCenter) * 20);
                }
            }
        }
        internal bool IsLoadError;
        internal double CS7EngineAlpha;
        internal double AlphaMax;
        internal double AlphaCenter = double.MaxValue;
        internal double AlphaMin;
        internal double AlphaDefault;
        private bool _IsVibrato = true;
        internal bool IsVibrato
        {
            get { return _IsVibrato; }
            set { _IsVibrato = value; }
        }
        internal Guid TrackId { get; set; }
        internal string TrackName { get; set; }
        internal bool IsMute { get; set; }

        /// <summary>
        /// Static, so one voice table serves all tracks. It is declared with dynamic values but
        /// built with object values, which is the same runtime type because dynamic compiles to
        /// object.
        /// </summary>
        internal static Dictionary<string, dynamic> VoicesTable = new Dictionary<string, object>();
        private SongEditorControl songEditorControl;
        private Type tssingerCallbackDelegate;
        private Type tssingerCallbackDelegateIpInt;
        private Type tssingerCallbackDelegateIpInt2;
        private Type tssingerCallbackDelegateIpInt3;
        private Type tssingerCallbackDelegateIpInt4;
        private Type tssingerCallbackDelegateIpInt8;
        /// <summary>
        /// These are static but assigned by every constructor call, so the most recently built
        /// Score decides their value.
        /// </summary>
        private static Type tssingerTSVoicesCLI;
        private static Type tssingerTSSyllableSeparatorCLI;
        private static dynamic tsSyllableSeparatorCLI;
        internal dynamic singer;
        /// <summary>
        /// The callback delegates are stored as object because their delegate types exist only at
        /// run time. These fields also keep the delegates reachable for as long as this Score is.
        /// </summary>
        private object synthesizedCallback;
        private object endCallback;
        private object sequenceSynthesizedCallback;
        private object sequenceEndCallback;
        private object getParameterCallback;
        private object getTimingParameterCallback;
        private object getPhonemeSequenceCallback;
        private object getLogF0WithVibParameterCallback;
        private object getBaseTimingParameterCallback;
        private object getDefaultParameterCallback;
        internal GCHandle gchSynthesized;
        internal GCHandle gchEnd;
        internal bool isPlay;
        internal bool isBusy;
        internal int BusyMode;
        internal AnalyzeFlags AnalyzedFlag;
        internal bool AnalyzingFlag;
        private readonly object lockObj = new object();
        private double synthesizedCounter;
        /// <summary>
        /// A single stopwatch shared by all tracks, so playback timing is measured on one clock.
        /// </summary>
        internal static Stopwatch playStopWatch = new Stopwatch();

        /// <summary>
        /// MaxLength is shared by all tracks while TotalLength is per track; both start at one
        /// measure of the default meter.
        /// </summary>
        internal static int MaxLength { get; set; }
        internal int TotalLength { get; set; }
        internal List<ScoreElement> ElementList;
        /// <summary>
        /// The tempo and beat lists are static, so a change affects every track. TempoListMemento
        /// and BeatListMemento are static for the same reason.
        /// </summary>
        public static List<ScoreTempo> TempoList;
        public static List<ScoreBeat> BeatList;
        internal ScoreNote FirstNote { get; set; }
        /// <summary>
        /// Sample (at 48 kHz) where the first note starts; a track without notes starts at its end.
        /// </summary>
        public int StartingPoint
        {
            get { return (int)(48.0 * GetTime(FirstNote != null ? FirstNote.Clock : TotalLength)); }
        }
        internal ScoreNote LastNote { get; set; }
        internal int LastNoteClock { get; set; }
        internal ScoreNote CurrentSelectedNote;
        /// <summary>
        /// The Clip fields form a clipboard shared by all Score instances, so content copied from
        /// one track can be pasted into another. ClipStatus starts as ClipContents.Empty.
        /// </summary>
        internal static List<ScoreElement> ClipElementList;
        internal static double[] ClipTiming;
        internal static double[] ClipC0;
        internal static double[] ClipLogF0;
        internal static double[] ClipVibAmp;
        internal static double[] ClipVibFrq;
        internal static double[] ClipAlpha;
        internal static int ClipElementMargin;
        internal static int ClipRangeClock;
        internal static int ClipRangeDuration;
        internal static double ClipRangeMilliseconds;
        internal static ScoreTempo ClipRangeTempo;
        internal static ScoreBeat ClipRangeBeat;
        internal static int ClipRangeMeasureLength;
        internal static ScoreKey ClipRangeKey;
        internal static ScoreDynamics ClipRangeDynamics;

        internal static int ClipTimingLineNo;
        internal static ClipContents ClipStatus = ClipContents.Empty;
        /// <summary>
        /// oneTempo takes the configured default tempo, while oneBeat is fixed at 4/4 rather than
        /// the configured default meter. Instance initializers may read defaultTempo because
        /// statics are initialized before any instance is created.
        /// </summary>
        private ScoreNote oneNote = new ScoreNote();
        private ScoreTempo oneTempo = new ScoreTempo(defaultTempo);
        private ScoreBeat oneBeat = new ScoreBeat(4, 4);
        /// <summary>
        /// DeleteAllElement sets the Base and New arrays, NewAlpha and PhonemeSequence to null and
        /// clears every IsWroteNew flag in the same step, so after a reset a null array goes with a
        /// false flag. LogF0WithVib and the arrays ending in 2 are not reset there.
        /// </summary>
        internal double[] BaseTiming;
        internal double[] BaseC0;
        internal double[] BaseLogF0;
        internal double[] BaseVibAmp;
        internal double[] BaseVibFrq;
        internal double[] LogF0WithVib;
        internal string[] PhonemeSequence;
        internal double[] NewTiming;
        internal double[] NewC0;
        internal double[] NewLogF0;
        internal double[] NewVibAmp;
        internal double[] NewVibFrq;
        private double[] NewVibAmp2;
        private double[] NewTiming2;
        internal double[] NewAlpha;
        private double[] NewAlpha2;
        internal bool IsWroteNewTiming, IsWroteNewC0, IsWroteNewLogF0, IsWroteNewVibAmp, IsWroteNewVibFrq, IsWroteNewAlpha;
        internal static double[] IntersectParameter;
        internal Memento<double, Guid> AlphaMemento;
        internal static Memento<ScoreTempo[], Score> TempoListMemento;
        internal static Memento<ScoreBeat[], Score> BeatListMemento;
        /// <summary>
        /// Both start with an empty handler, so they can be raised without a null check before
        /// anyone subscribes.
        /// </summary>
        internal static EventHandler TempoChanged = delegate { };
        internal static EventHandler BeatChanged = delegate { };

        /// <summary>
        /// Static initializers run in textual order and all finish before the static constructor
        /// body. ScoreInit therefore already sees these settings, even though they are declared
        /// after most other statics.
        /// </summary>
        private static readonly double defaultTempo = Properties.Settings.Default.既定のテンポ;
        private static readonly int defaultBeats = Properties.Settings.Default.既定の拍子分子;
        private static readonly int defaultBeatType = Properties.Settings.Default.既定の拍子分母;

        /// <summary>
        /// Runs once, before Score is first used, setting the default meter and tempo and the
        /// shared layout defaults.
        /// </summary>
        static Score()
        {
            ScoreInit();
            MeterWidth = 80;
            NoteHeight = 14;
            IsDoremiFollowKey = true;
        }

        internal static void ScoreInit()
        {
            // Clocks per measure: 3840 divided by the beat unit, times the beat count. With 4/4
            // that is 960 * 4 = 3840; with 3/8 it is 480 * 3 = 1440. The division is integer and
            // comes first, so a unit that doesn't divide 3840 is truncated (7 gives 548 per beat),
            // and a unit of 0 throws DivideByZeroException.
            MaxLength = (3840 / defaultBeatType) * defaultBeats;
            InitTempoBeat(defaultBeats, defaultBeatType, defaultTempo);
        }

        /// <summary>
        /// Every step after loading depends on the engine's type, field and nested-type names
        /// matching exactly. A missing name makes GetType, GetField or GetNestedType return null,
        /// and the next call on that result throws.
        /// </summary>
        internal Score(Guid id, SongEditorControl songEditorControl)
        {
            TrackId = id;
            TrackName = "Song";
            this.songEditorControl = songEditorControl;
            // The engine assembly is loaded by file path from this assembly's own folder, so
            // CytaVan.Song.dll must sit next to it; if the file is missing, LoadFile throws and no
            // Score is built.
            var tssinger = Assembly.LoadFile(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "CytaVan.Song.dll"));
            // These are written into ScoreElement statics, so every construction overwrites them
            // and all elements share the values from the latest load.
            ScoreElement.tssingerNote = tssinger.GetType("tssinger.Note");
            ScoreElement.tssingerRest = tssinger.GetType("tssinger.Rest");
            ScoreElement.tssingerBeatType = tssinger.GetType("tssinger.Beat");
            ScoreElement.tssingerPitch = tssinger.GetType("tssinger.Pitch");
            ScoreElement.tssingerPitchSteps = ScoreElement.tssingerPitch.GetNestedType("Steps");

            var tssingerMode = tssinger.GetType("tssinger.Mode");
            // GetValue ignores its argument when the field is static, so passing the type object
            // has no effect. The value comes back boxed as object, which lets these values be kept
            // without naming the engine's types at compile time.
            ScoreElement.tssingerModeMAJOR = tssingerMode.GetField("MAJOR").GetValue(tssingerMode);
            ScoreElement.tssingerModeMINOR = tssingerMode.GetField("MINOR").GetValue(tssingerMode);

            var tssingerGradualDynamics = tssinger.GetType("tssinger.GradualDynamics");
            ScoreElement.tssingerGradualDynamicsCRESCENDO_BEGIN = tssingerGradualDynamics.GetField("CRESCENDO_BEGIN").GetValue(tssingerGradualDynamics);
            ScoreElement.tssingerGradualDynamicsCRESCENDO_END = tssingerGradualDynamics.GetField("CRESCENDO_END").GetValue(tssingerGradualDynamics);
            ScoreElement.tssingerGradualDynamicsDIMINUENDO_BEGIN = tssingerGradualDynamics.GetField("DIMINUENDO_BEGIN").GetValue(tssingerGradualDynamics);
            ScoreElement.tssingerGradualDynamicsDIMINUENDO_END = tssingerGradualDynamics.GetField("DIMINUENDO_END").GetValue(tssingerGradualDynamics);

            var tssingerSuddenDynamics = tssinger.GetType("tssinger.SuddenDynamics");
            ScoreElement.tssingerSuddenDynamicsPPPP = tssingerSuddenDynamics.GetField("PPPP").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsPPP = tssingerSuddenDynamics.GetField("PPP").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsPP = tssingerSuddenDynamics.GetField("PP").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsP = tssingerSuddenDynamics.GetField("P").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsMP = tssingerSuddenDynamics.GetField("MP").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsN = tssingerSuddenDynamics.GetField("N").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsMF = tssingerSuddenDynamics.GetField("MF").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsF = tssingerSuddenDynamics.GetField("F").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsFF = tssingerSuddenDynamics.GetField("FF").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsFFF = tssingerSuddenDynamics.GetField("FFF").GetValue(tssingerSuddenDynamics);
            ScoreElement.tssingerSuddenDynamicsFFFF = tssingerSuddenDynamics.GetField("FFFF").GetValue(tssingerSuddenDynamics);

            var tssingerSyllabics = ScoreElement.tssingerNote.GetNestedType("Syllabics");
            ScoreElement.tssingerSyllabicsSINGLE = tssingerSyllabics.GetField("SINGLE").GetValue(tssingerSyllabics);
            ScoreElement.tssingerSyllabicsBEGIN = tssingerSyllabics.GetField("BEGIN").GetValue(tssingerSyllabics);
            ScoreElement.tssingerSyllabicsMIDDLE = tssingerSyllabics.GetField("MIDDLE").GetValue(tssingerSyllabics);
            ScoreElement.tssingerSyllabicsEND = tssingerSyllabics.GetField("END").GetValue(tssingerSyllabics);

            ScoreElement.tssingerTSSingerCLI = tssinger.GetType("tssinger.TSSingerCLI");
            tssingerTSVoicesCLI = tssinger.GetType("tssinger.TSVoicesCLI");
            tssingerTSSyllableSeparatorCLI = tssinger.GetType("tssinger.TSSyllableSeparatorCLI");

            // These are the delegate types the engine declares for its callbacks. Each callback
            // below must match the parameter list of the type it is bound to, or CreateDelegate
            // throws ArgumentException.
            tssingerCallbackDelegate = ScoreElement.tssingerTSSingerCLI.GetNestedType("tssinger.CallbackDelegate");
            tssingerCallbackDelegateIpInt = ScoreElement.tssingerTSSingerCLI.GetNestedType("tssinger.CallbackDelegateIpInt");
            tssingerCallbackDelegateIpInt2 = ScoreElement.tssingerTSSingerCLI.GetNestedType("tssinger.CallbackDelegateIpInt2");
            tssingerCallbackDelegateIpInt3 = ScoreElement.tssingerTSSingerCLI.GetNestedType("tssinger.CallbackDelegateIpInt3");
            tssingerCallbackDelegateIpInt4 = ScoreElement.tssingerTSSingerCLI.GetNestedType("tssinger.CallbackDelegateIpInt4");
            tssingerCallbackDelegateIpInt8 = ScoreElement.tssingerTSSingerCLI.GetNestedType("tssinger.CallbackDelegateIpInt8");

            // Callbacks are found by name among non-public instance methods and bound to this
            // instance. Renaming one, or making it public or static, makes GetMethod return null
            // and CreateDelegate fail.
            var synthesizedCallbackInfo = typeof(Score).GetMethod("SynthesizedCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            synthesizedCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt, this, synthesizedCallbackInfo);
            var endCallbackInfo = typeof(Score).GetMethod("EndCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            endCallback = Delegate.CreateDelegate(tssingerCallbackDelegate, this, endCallbackInfo);
            var sequenceSynthesizedCallbackInfo = typeof(Score).GetMethod("SequenceSynthesizedCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            sequenceSynthesizedCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt, this, sequenceSynthesizedCallbackInfo);
            var sequenceend = typeof(Score).GetMethod("SequenceEndCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            sequenceEndCallback = Delegate.CreateDelegate(tssingerCallbackDelegate, this, sequenceend);
            var getParameter = typeof(Score).GetMethod("GetParameterCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            getParameterCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt4, this, getParameter);
            var getPhonemeSequence = typeof(Score).GetMethod("GetPhonemeSequenceCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            getPhonemeSequenceCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt2, this, getPhonemeSequence);
            var getTimingParameter = typeof(Score).GetMethod("GetTimingParameterCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            getTimingParameterCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt3, this, getTimingParameter);
            var getF0Parameter = typeof(Score).GetMethod("GetLogF0WithVibParameterCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            getLogF0WithVibParameterCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt, this, getF0Parameter);
            var getBaseTimingParameter = typeof(Score).GetMethod("GetBaseTimingParameterCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            getBaseTimingParameterCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt3, this, getBaseTimingParameter);
            var getDefaultParameter = typeof(Score).GetMethod("GetDefaultParameterCallback", BindingFlags.NonPublic | BindingFlags.Instance);
            getDefaultParameterCallback = Delegate.CreateDelegate(tssingerCallbackDelegateIpInt8, this, getDefaultParameter);

            // A normal GCHandle keeps the delegate, and through its target this Score, reachable
            // until Free is called, so the delegate can't be collected while the engine may still
            // call it. Only these two callbacks get handles; the others are kept alive only by
            // this Score's fields.
            gchSynthesized = (GCHandle)GCHandle.Alloc(synthesizedCallback);
            gchEnd = (GCHandle)GCHandle.Alloc(endCallback);

            // A new track starts with a key element and a dynamics element at its head.
            // DeleteAllElement rebuilds the same state, so the two places must be changed
            // together.
            ElementList = new List<ScoreElement>();
            ElementList.Add(new ScoreKey(0, 0));
            ElementList.Add(new ScoreDynamics(5));
            // TotalLength uses the same clock units as note clocks, since StartingPoint passes it
            // to GetTime in place of FirstNote.Clock.
            TotalLength = (3840 / defaultBeatType) * defaultBeats;
            LastNoteClock = 0;
            FirstNote = LastNote = null;
        }

        internal void DeleteAllElement()
        {
            ElementList.Clear();
            // TrimExcess after Clear drops the old backing array, so memory held by a large score
            // is released rather than kept as spare capacity.
            ElementList.TrimExcess();
            ElementList.Add(new ScoreKey(0, 0));
            ElementList.Add(new ScoreDynamics(5));
            BaseTiming = BaseC0 = BaseLogF0 = BaseVibAmp = BaseVibFrq = null;
            NewTiming = NewC0 = NewLogF0 = NewVibAmp = NewVibFrq = NewAlpha = null;
            PhonemeSequence = null;
            IsWroteNewTiming = IsWroteNewC0 = IsWroteNewLogF0 = IsWroteNewVibAmp = IsWroteNewVibFrq = IsWroteNewAlpha = false;
            TotalLength = (3840 / defaultBeatType) * defaultBeats;
            LastNoteClock = 0;
            FirstNote = LastNote = null;
        }

        /// <summary>
        /// Two entries, matching the two rows of DoReMi and of PhoneticCmu.
        /// </summary>
        private static readonly string[] Languages = new[] { "j", "e" };
        /// <summary>
        /// Twelve syllables per language, katakana first and Latin spelling second. Some names
        /// repeat at adjacent indexes, so several positions map to one syllable.
        /// </summary>
        private static readonly string[][] DoReMi = new[] { new[] { "ド", "ド", "レ", "ミ", "ミ", "ファ", "ファ", "ソ", "ソ", "ラ", "シ", "シ", }, new[] { "Do", "Do", "Re", "Mi", "Mi", "Fa", "Fa", "So", "So", "La", "Ti", "Ti" } };
        /// <summary>
        /// Five rows of kana grouped by the vowel they end in, each led by the bare vowel and each
        /// including the long-vowel mark ー. Row lengths differ (17, 15, 16, 15, 17), so code must
        /// not assume a fixed width.
        /// </summary>
        private static readonly string[][] vowelTable = new string[][]
        {
            new []{ "あ",  "か",  "さ",  "た",  "な",  "は",  "ま",  "や",  "ら",  "わ",  "が",  "ざ",  "だ",  "ば",  "ぱ" ,  "ゃ",  "ー" },
            new[]{"い",  "き",  "し",  "ち",  "に",  "ひ",  "み",  "り",  "ゐ",  "ぎ",  "じ",  "ぢ",  "び",  "ぴ",  "ー" },
            new[]{ "う",  "く",  "す",  "つ",  "ぬ",  "ふ",  "む",  "ゆ",  "る",  "ぐ",  "ず",  "づ",  "ぶ",  "ぷ",  "ゅ",  "ー" },
            new[]{ "え",  "け",  "せ",  "て",  "ね",  "へ",  "め",  "れ",  "ゑ",  "げ",  "ぜ",  "で",  "べ",  "ぺ" ,  "ー" },
            new[]{ "お",  "こ",  "そ",  "と",  "の",  "ほ",  "も",  "よ",  "ろ",  "を",  "ご" ,  "ぞ",  "ど",  "ぼ",  "ぽ",  "ょ",  "ー" },
        };
        /// <summary>
        /// Static, so one slur mode applies to all tracks.
        /// </summary>
        internal static int SlurMode = 0;
        private int firstSelectNoteIndex;
        private int lastSelectNoteIndex;
        /// <summary>
        /// Twenty entries: small hiragana and katakana, plus the two marks ’ and ※.
        /// </summary>
        private static readonly string[] smallLetters = new string[] { "ぁ", "ぃ", "ぅ", "ぇ", "ぉ", "っ", "ゃ", "ゅ", "ょ", "ァ", "ィ", "ゥ", "ェ", "ォ", "ッ", "ャ", "ュ", "ョ", "’", "※" };

        /// <summary>
        /// Several symbols, such as b, ch and cl, appear in both rows, so a symbol alone doesn't
        /// tell which row it came from.
        /// </summary>
        internal static readonly string[][] PhoneticCmu = new string[][]
        {
            new string[] {"N", "a", "b", "by", "ch", "cl", "d", "dy", "e", "f", "g", "gy", "h", "hy", "i", "j", "k", "ky", "m", "my", "n", "ny", "o", "p", "py", "r", "ry", "s", "sh", "t", "ts", "ty", "u", "v", "w", "y", "z"},
            new string[] {"aa", "ae", "ah", "ax", "ao", "aw", "axr", "ay", "eh", "ey", "ih", "iy", "jjh", "ll", "mm", "nn", "ow", "oy", "uh", "uw", "zz", "b", "ch", "d", "dd", "dh",
             "f", "g", "hh", "jh", "k", "l", "m", "n", "ng", "p", "r", "s", "sh", "t", "tt", "th", "v", "w", "y", "z", "zh", "cl" }
        };
        private CytaVan.Audio.SoundBuffer destinationBuffer;


        /// <summary>
        /// These are typed as Action, so unlike the reflected callback fields above they can be
        /// invoked directly without reflection.
        /// </summary>
        private Action<double[]> sequenceSynthesizedCallback2;
        private Action<bool> sequenceEndCallback2;
    }
}
