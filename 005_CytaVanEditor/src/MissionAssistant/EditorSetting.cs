/*
 * Stores the editor's user settings and moves them to and from one XML file in the user's local
 * application data folder. Each settings class has two constructors: a parameterless one that sets
 * defaults, and one that reads an XElement and uses a fallback for any value that is missing or
 * cannot be parsed. Each ToXElement appends its values under the root element built by the base
 * class. RuntimeSettings puts the section objects together, and its static Load, LoadAsRawData and
 * Save methods are where the file is read and written.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// Settings for the song editor, stored as the "SongEditorSetting" child element that
    /// RuntimeSettings looks up by that same name, so the string passed to the base constructor and
    /// the lookup name must stay the same.
    /// </summary>
    public sealed class SongEditorSetting : XmlSettingBase
    {
        #region Static fields

        /// <summary>
        /// If FontFamilyOf returns null for the first name, the second name is tried; if that also
        /// returns null, defaultFont is null and so is every LyricFont that falls back to it.
        /// </summary>
        private static readonly FontFamily defaultFont = Utility.FontFamilyOf("メイリオ") ?? Utility.FontFamilyOf("MS Gothic");
        private const int defaultFontSize = 12;

        #endregion Static fields

        #region Auto Properties

        public bool ShowsOtherTrack { get; set; }
        public bool KeyHighlights { get; set; }
        public bool AutoScrolling { get; set; }
        public bool ShowsBeatIndication { get; set; }
        public bool ShowsQuantizeIndication { get; set; }
        public bool ShowsAnalysisIndication { get; set; }
        public bool ShowsTempoOnRuler { get; set; }
        public bool ShowsBeatOnRuler { get; set; }
        public bool ShowsKeyOnRuler { get; set; }
        public bool ShowsDynamicsOnRuler { get; set; }
        public bool ShowsGuideCursor { get; set; }
        public bool AcceptsSeparationLyric { get; set; }
        public bool LowOctaveNotation { get; set; }
        public bool LyricByPhonemes { get; set; }
        public bool ProvidesTimingData { get; set; }
        public bool GivesPriorityToExistingNotes { get; set; }
        public bool AutoPlaybackAfterEdit { get; set; }
        public bool AlignsCursorToNearestBorder { get; set; }
        public bool GeneratesNoteByClick { get; set; }
        public bool DividesEnglishLyrics { get; set; }
        public bool DefaultLyricFollowsKeySignature { get; set; }
        public bool InsertsMeasuresToAllTracks { get; set; }

        #endregion Auto Properties

        #region Properties

        /// <summary>
        /// Both playback spaces default to 240 and are stored as plain integers; the code puts no
        /// range on them.
        /// </summary>
        public int LeftSpaceForPlayback { get; set; }
        public int RightSpaceForPlayback { get; set; }
        public FontFamily LyricFont { get; set; }
        public int LyricFontSize { get; set; }
        public string DefaultLyric { get; set; }
        public SongAnalysisNavigationMode AnalysisNavigationMode { get; set; }
        public PianoRollColorPattern ColorPattern { get; set; }
        public PianoRollColorPattern DetailColorPattern { get; set; }
        public GridLength RightPaneWidth { get; set; }
        /// <summary>
        /// Keyed by each direction's "Cast" attribute; the setter is private, so callers change the
        /// entries but never replace the dictionary.
        /// </summary>
        public Dictionary<string, SongDirection> DirectionMap { get; private set; }

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Defaults used on first run, when the file is missing, or after Load fails and falls back
        /// to a new instance.
        /// </summary>
        public SongEditorSetting()
            : base("SongEditorSetting")
        {
            ShowsOtherTrack = true;
            KeyHighlights = true;
            AutoScrolling = true;
            ShowsBeatIndication = true;
            ShowsQuantizeIndication = false;
            ShowsAnalysisIndication = false;
            ShowsTempoOnRuler = true;
            ShowsBeatOnRuler = true;
            ShowsKeyOnRuler = true;
            ShowsDynamicsOnRuler = false;
            ShowsGuideCursor = true;
            AcceptsSeparationLyric = true;
            LowOctaveNotation = false;
            LyricByPhonemes = false;
            ProvidesTimingData = false;
            GivesPriorityToExistingNotes = false;
            AutoPlaybackAfterEdit = true;
            AlignsCursorToNearestBorder = false;
            GeneratesNoteByClick = false;
            DividesEnglishLyrics = true;
            DefaultLyricFollowsKeySignature = true;
            InsertsMeasuresToAllTracks = false;
            LeftSpaceForPlayback = 240;
            RightSpaceForPlayback = 240;
            LyricFont = defaultFont;
            LyricFontSize = defaultFontSize;
            DefaultLyric = string.Empty;
            AnalysisNavigationMode = SongAnalysisNavigationMode.Absolute;
            ColorPattern = PianoRollColorPattern.Rainbow;
            DetailColorPattern = PianoRollColorPattern.Gray;
            RightPaneWidth = new GridLength(64);
            DirectionMap = new Dictionary<string, SongDirection>();
        }

        /// <summary>
        /// Each value is read from the child element of the same name that ToXElement writes. A
        /// value that does not parse takes the fallback written inline on its line, and those
        /// fallbacks are not always the defaults set by the parameterless constructor.
        /// </summary>
        public SongEditorSetting(XElement source)
            : base(source)
        {
            bool boolValue;
            // bool.TryParse accepts "True" or "False" in any letter case, which is how XElement
            // writes a bool, so a saved value reads back unchanged; any other text gives the
            // fallback after the colon.
            ShowsOtherTrack = bool.TryParse(source.ElementOf("ShowsOtherTrack").Value, out boolValue) ? boolValue : false;
            KeyHighlights = bool.TryParse(source.ElementOf("KeyHighlights").Value, out boolValue) ? boolValue : false;
            AutoScrolling = bool.TryParse(source.ElementOf("AutoScrolling").Value, out boolValue) ? boolValue : true;
            ShowsBeatIndication = bool.TryParse(source.ElementOf("ShowsBeatIndication").Value, out boolValue) ? boolValue : true;
            ShowsQuantizeIndication = bool.TryParse(source.ElementOf("ShowsQuantizeIndication").Value, out boolValue) ? boolValue : false;
            ShowsAnalysisIndication = bool.TryParse(source.ElementOf("ShowsAnalysisIndication").Value, out boolValue) ? boolValue : false;
            ShowsTempoOnRuler = bool.TryParse(source.ElementOf("ShowsTempoOnRuler").Value, out boolValue) ? boolValue : true;
            ShowsBeatOnRuler = bool.TryParse(source.ElementOf("ShowsBeatOnRuler").Value, out boolValue) ? boolValue : true;
            ShowsKeyOnRuler = bool.TryParse(source.ElementOf("ShowsKeyOnRuler").Value, out boolValue) ? boolValue : true;
            ShowsDynamicsOnRuler = bool.TryParse(source.ElementOf("ShowsDynamicsOnRuler").Value, out boolValue) ? boolValue : false;
            ShowsGuideCursor = bool.TryParse(source.ElementOf("ShowsGuideCursor").Value, out boolValue) ? boolValue : true;
            AcceptsSeparationLyric = bool.TryParse(source.ElementOf("AcceptsSeparationLyric").Value, out boolValue) ? boolValue : true;
            LowOctaveNotation = bool.TryParse(source.ElementOf("LowOctaveNotation").Value, out boolValue) ? boolValue : false;
            LyricByPhonemes = bool.TryParse(source.ElementOf("LyricByPhonemes").Value, out boolValue) ? boolValue : false;
            ProvidesTimingData = bool.TryParse(source.ElementOf("ProvidesTimingData").Value, out boolValue) ? boolValue : false;
            GivesPriorityToExistingNotes = bool.TryParse(source.ElementOf("GivesPriorityToExistingNotes").Value, out boolValue) ? boolValue : false;
            AutoPlaybackAfterEdit = bool.TryParse(source.ElementOf("AutoPlaybackAfterEdit").Value, out boolValue) ? boolValue : true;
            AlignsCursorToNearestBorder = bool.TryParse(source.ElementOf("AlignsCursorToNearestBorder").Value, out boolValue) ? boolValue : false;
            GeneratesNoteByClick = bool.TryParse(source.ElementOf("GeneratesNoteByClick").Value, out boolValue) ? boolValue : false;
            DividesEnglishLyrics = bool.TryParse(source.ElementOf("DividesEnglishLyrics").Value, out boolValue) ? boolValue : true;
            DefaultLyricFollowsKeySignature = bool.TryParse(source.ElementOf("DefaultLyricFollowsKeySignature").Value, out boolValue) ? boolValue : true;
            InsertsMeasuresToAllTracks = bool.TryParse(source.ElementOf("InsertsMeasuresToAllTracks").Value, out boolValue) ? boolValue : false;

            int intValue;
            // A non-numeric or out-of-range value such as "abc" or "99999999999" makes TryParse
            // return false, so the value becomes 240.
            LeftSpaceForPlayback = int.TryParse(source.ElementOf("LeftSpaceForPlayback").Value, out intValue) ? intValue : 240;
            RightSpaceForPlayback = int.TryParse(source.ElementOf("RightSpaceForPlayback").Value, out intValue) ? intValue : 240;
            // The saved family name is looked up again; if the lookup gives null, defaultFont is
            // used instead.
            LyricFont = Utility.FontFamilyOf(source.ElementOf("LyricFontName").Value) ?? defaultFont;
            LyricFontSize = int.TryParse(source.ElementOf("LyricFontSize").Value, out intValue) ? intValue : defaultFontSize;
            DefaultLyric = source.ElementOf("DefaultLyric").Value;
            // Keeps at most the first 10 characters: a 12-character stored lyric loads as its
            // first 10 characters, and one of 10 or fewer loads unchanged.
            if (DefaultLyric.Length > 10)
            {
                DefaultLyric = DefaultLyric.Substring(0, 10);
            }
            SongAnalysisNavigationMode navigationMode;
            // Enum.TryParse accepts a member name as written by ToXElement, or a numeric string.
            // The int round trip only picks between the parsed value and Relative, which is used
            // when parsing fails.
            AnalysisNavigationMode =
                (SongAnalysisNavigationMode)(Enum.TryParse(source.ElementOf("AnalysisNavigationMode").Value, out navigationMode) ? (int)navigationMode : (int)SongAnalysisNavigationMode.Relative);
            PianoRollColorPattern colorPattern;
            // Both color patterns share the colorPattern variable; each TryParse overwrites it
            // before it is read, so the order does not matter.
            ColorPattern =
                (PianoRollColorPattern)(Enum.TryParse(source.ElementOf("ColorPattern").Value, out colorPattern) ? (int)colorPattern : (int)PianoRollColorPattern.Rainbow);
            DetailColorPattern =
                (PianoRollColorPattern)(Enum.TryParse(source.ElementOf("DetailColorPattern").Value, out colorPattern) ? (int)colorPattern : (int)PianoRollColorPattern.Gray);
            // GridLengthConverter reads the form GridLength.ToString writes, such as "64", "Auto"
            // or "2*", so a saved width loads back unchanged; any exception from conversion gives
            // a fixed width of 64.
            try
            {
                RightPaneWidth = (GridLength)new GridLengthConverter().ConvertFromString(source.ElementOf("RightPaneWidth").Value);
            }
            catch
            {
                RightPaneWidth = new GridLength(64);
            }
            // Element returns null when the node is absent, and that case gives an empty map.
            // ToDictionary throws on a repeated or null Cast key, and the exception leaves this
            // constructor, so RuntimeSettings.Load takes its failure path.
            var directionsElements = source.Element("InitialDirections");
            DirectionMap = directionsElements != null ?
                directionsElements.Elements("Direction").ToDictionary(item => item.AttributeOf("Cast"), item => new SongDirection(item)) :
                new Dictionary<string, SongDirection>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The base method builds the root element. Each value is written as a child whose name the
        /// XElement constructor reads; directions go under "InitialDirections", each written by
        /// SongDirection.ToXElement.
        /// </summary>
        public override XElement ToXElement()
        {
            var source = base.ToXElement();
            source.Add(
                new XElement("ShowsOtherTrack", ShowsOtherTrack),
                new XElement("KeyHighlights", KeyHighlights),
                new XElement("AutoScrolling", AutoScrolling),
                new XElement("ShowsBeatIndication", ShowsBeatIndication),
                new XElement("ShowsQuantizeIndication", ShowsQuantizeIndication),
                new XElement("ShowsAnalysisIndication", ShowsAnalysisIndication),
                new XElement("ShowsTempoOnRuler", ShowsTempoOnRuler),
                new XElement("ShowsBeatOnRuler", ShowsBeatOnRuler),
                new XElement("ShowsKeyOnRuler", ShowsKeyOnRuler),
                new XElement("ShowsDynamicsOnRuler", ShowsDynamicsOnRuler),
                new XElement("ShowsGuideCursor", ShowsGuideCursor),
                new XElement("AcceptsSeparationLyric", AcceptsSeparationLyric),
                new XElement("LowOctaveNotation", LowOctaveNotation),
                new XElement("LyricByPhonemes", LyricByPhonemes),
                new XElement("ProvidesTimingData", ProvidesTimingData),
                new XElement("GivesPriorityToExistingNotes", GivesPriorityToExistingNotes),
                new XElement("AutoPlaybackAfterEdit", AutoPlaybackAfterEdit),
                new XElement("AlignsCursorToNearestBorder", AlignsCursorToNearestBorder),
                new XElement("GeneratesNoteByClick", GeneratesNoteByClick),
                new XElement("DividesEnglishLyrics", DividesEnglishLyrics),
                new XElement("DefaultLyricFollowsKeySignature", DefaultLyricFollowsKeySignature),
                new XElement("InsertsMeasuresToAllTracks", InsertsMeasuresToAllTracks),
                new XElement("LeftSpaceForPlayback", LeftSpaceForPlayback),
                new XElement("RightSpaceForPlayback", RightSpaceForPlayback),
                new XElement("LyricFontName", LyricFont.Source),
                new XElement("LyricFontSize", LyricFontSize),
                new XElement("DefaultLyric", DefaultLyric),
                new XElement("AnalysisNavigationMode", AnalysisNavigationMode),
                new XElement("ColorPattern", ColorPattern),
                new XElement("DetailColorPattern", DetailColorPattern),
                new XElement("RightPaneWidth", RightPaneWidth),
                new XElement("InitialDirections", DirectionMap.Select(item => item.Value.ToXElement()))
            );
            return source;
        }

        #endregion Methods
    }

    /// <summary>
    /// Stores a map from cast to a direction name as "Direction" elements that carry "Cast" and
    /// "Name" attributes.
    /// </summary>
    public sealed class TalkingServiceSetting : XmlSettingBase
    {
        #region Properties

        public Dictionary<string, string> DirectionMap { get; private set; }

        #endregion Properties

        #region Constructors

        public TalkingServiceSetting()
            : base("TalkingServiceSetting")
        {
            DirectionMap = new Dictionary<string, string>();
        }

        public TalkingServiceSetting(XElement source)
            : base(source)
        {
            // A missing "Directions" node gives an empty map. A repeated Cast attribute makes
            // ToDictionary throw, and the exception reaches the caller.
            var directionsElements = source.Element("Directions");
            DirectionMap = directionsElements != null ?
                directionsElements.Elements("Direction").ToDictionary(item => item.AttributeOf("Cast"), item => item.AttributeOf("Name")) :
                new Dictionary<string, string>();
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Writes each entry back with the same attribute names the constructor reads, so entries
        /// round-trip; the order follows the dictionary's enumeration.
        /// </summary>
        public override XElement ToXElement()
        {
            var source = base.ToXElement();
            source.Add(
                new XElement(
                    "Directions",
                    DirectionMap.Select(item =>
                        new XElement(
                            "Direction",
                            new XAttribute("Name", item.Value),
                            new XAttribute("Cast", item.Key)
                        )
                    )
                )
            );
            return source;
        }

        #endregion Methods
    }

    /// <summary>
    /// Root of the settings file: it holds one object per settings section and does all file access
    /// for them.
    /// </summary>
    public sealed class RuntimeSettings : XmlSettingBase
    {
        #region Static fields

        /// <summary>
        /// The path is built once, when the type is first used. It sits under the local application
        /// data folder, in a folder named from the executing assembly's name with " (x64)" added.
        /// </summary>
        private static readonly string path = $@"{Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData)}\CytaVan\{System.Reflection.Assembly.GetExecutingAssembly().GetName().Name} (x64)\RuntimeSettings.xml";

        #endregion Static fields

        #region Properties

        /// <summary>
        /// Each section is set only by a constructor; callers change a section's properties in
        /// place and then call Save to store them.
        /// </summary>
        public AmbientSetting Ambient { get; private set; }
        public NetworkSetting Network { get; private set; }
        public AudioSetting Audio { get; private set; }
        public MainWindowSetting MainWindow { get; private set; }
        public TrackSetting Track { get; private set; }
        public TalkEditorSetting TalkEditor { get; private set; }
        public SongEditorSetting SongEditor { get; private set; }
        public TalkingServiceSetting TalkingService { get; private set; }

        #endregion Properties

        #region Constructors

        public RuntimeSettings()
            : base("RuntimeSettings")
        {
            Ambient = new AmbientSetting();
            Network = new NetworkSetting();
            Audio = new AudioSetting();
            MainWindow = new MainWindowSetting();
            Track = new TrackSetting();
            TalkEditor = new TalkEditorSetting();
            SongEditor = new SongEditorSetting();
            TalkingService = new TalkingServiceSetting();
        }

        /// <summary>
        /// Ambient, MainWindow and SongEditor are built directly from whatever ElementOf returns.
        /// The other five sections check IsNullElement first and use defaults when their element is
        /// absent, so a file written before those sections existed still loads.
        /// </summary>
        public RuntimeSettings(XElement source) : base(source)
        {
            Ambient = new AmbientSetting(source.ElementOf("AmbientSetting"));
            MainWindow = new MainWindowSetting(source.ElementOf("MainWindowSetting"));
            SongEditor = new SongEditorSetting(source.ElementOf("SongEditorSetting"));
            var trackElement = source.ElementOf("TrackSetting");
            Track = trackElement.IsNullElement() ? new TrackSetting() : new TrackSetting(trackElement);
            var talkEditorElement = source.ElementOf("TalkEditorSetting");
            TalkEditor = talkEditorElement.IsNullElement() ? new TalkEditorSetting() : new TalkEditorSetting(talkEditorElement);
            var networkElement = source.ElementOf("NetworkSetting");
            Network = networkElement.IsNullElement() ? new NetworkSetting() : new NetworkSetting(networkElement);
            var audioElement = source.ElementOf("AudioSetting");
            Audio = audioElement.IsNullElement() ? new AudioSetting() : new AudioSetting(audioElement);
            var talkingSerivceElement = source.ElementOf("TalkingServiceSetting");
            TalkingService = talkingSerivceElement.IsNullElement() ? new TalkingServiceSetting() : new TalkingServiceSetting(talkingSerivceElement);
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The sections are appended in a fixed order; the constructor finds each one by element
        /// name, so the order is not needed for reading back.
        /// </summary>
        public override XElement ToXElement()
        {
            var source = base.ToXElement();
            source.Add(
                Ambient.ToXElement(),
                Network.ToXElement(),
                Audio.ToXElement(),
                MainWindow.ToXElement(),
                Track.ToXElement(),
                TalkEditor.ToXElement(),
                SongEditor.ToXElement(),
                TalkingService.ToXElement()
            );
            return source;
        }

        /// <summary>
        /// Loading never throws: a missing file gives defaults, and any exception while parsing or
        /// building the sections gives defaults too.
        /// </summary>
        public static RuntimeSettings Load()
        {
            try
            {
                return File.Exists(path) ? new RuntimeSettings(XElement.Load(path)) : new RuntimeSettings();
            }
            catch (Exception ex)
            {
                // The log message text is passed to WriteErrorLog as it stands.
                ex.WriteErrorLog("環境情報ファイル不正により環境復元失敗");
                try
                {
                    // Renaming the bad file keeps it for inspection and lets the next launch start
                    // clean instead of failing the same way. If the rename throws, for example
                    // because a ".failed" file already exists, that error is ignored.
                    File.Move(path, $"{path}.failed");
                }
                catch
                {
                    // nop.
                }
                // The warning is queued at Loaded priority rather than shown at once, so it
                // appears after the dispatcher has done its loading work and not while the
                // settings are still being loaded.
                App.Current.Dispatcher.BeginInvoke(
                    DispatcherPriority.Loaded,
                    new Action(() =>
                    {
                        Notice.ShowWarning(Properties.Resources.Message_Warning_RuntimeSettingLoadingFault);
                    })
                );
                return new RuntimeSettings();
            }
        }

        /// <summary>
        /// Gives the parsed file, or one named top-level child of it, without building any settings
        /// objects. The result is null when the file is missing, when loading throws, or when no
        /// child has that name.
        /// </summary>
        public static XElement LoadAsRawData(string elementName = null)
        {
            XElement rawData = null;
            try
            {
                // With a null or empty elementName, the whole root element is returned.
                if (File.Exists(path))
                {
                    rawData = XElement.Load(path);
                    if (!string.IsNullOrEmpty(elementName))
                    {
                        rawData = rawData.Element(elementName);
                    }
                }
            }
            catch (Exception ex)
            {
                ex.WriteErrorLog($@"環境設定ファイル内容の単純取得時");
            }
            return rawData;
        }

        /// <summary>
        /// Any exception is logged and not rethrown, so a failed save leaves the caller running
        /// with its settings in memory.
        /// </summary>
        public void Save()
        {
            try
            {
                // CreateDirectory does nothing if the folder already exists, and on first run it
                // creates the folder so File.Open can succeed.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                // The XML is built before the file is opened, so an exception from any ToXElement
                // leaves the existing file as it was.
                var xml = ToXElement();
                // FileShare.Read lets other readers open the file while it is being written.
                using (var fs = File.Open(path, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read))
                {
                    // OpenOrCreate keeps the old content, so the stream is cut to zero length
                    // first; otherwise a shorter new document would leave old bytes after its end,
                    // and the next Load would fail to parse the file.
                    fs.SetLength(0);
                    xml.Save(fs);
                }
            }
            catch(Exception exception)
            {
                exception.WriteErrorLog();
            }
        }

        #endregion Methods
    }
}
