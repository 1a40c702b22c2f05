/*
 * Represents one spoken text unit in the editor: its text, cast, stage direction, phonemes and an
 * accent-analysis editor, and turns all of them to and from XML. The constructors pick a talk
 * vocal source for the cast and build a StageDirection from it. The XElement constructor also
 * restores the analysis from a compact Base64 "Metadata" string, or reruns analysis through a
 * per-cast editing vocalizer. TransformMetadata and NormalizeMetadata are the two halves of that
 * Metadata format, and ToXElement writes what the loading constructor reads. A static
 * Personalities cache, read lazily from a per-user XML file that is seeded and migrated from an
 * embedded resource, supplies the feeling presets used by the cast constructor, while the
 * undo/redo helpers snapshot the analysis editor into temp XML files.
 */
namespace CytaVan.Editor.Data
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Threading;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using CytaVan.Editor.MissionAssistant;
    using CytaVan.Editor.Utilities;
    using Properties;
    using Talk.Primitives;
    using Talk.Primitives.TSTalker2Assistance;
    using Language = CytaVan.Editor.Language;

    /// <summary>
    /// Implements ICastable through CastId, and IPhraseClipLinkage through an explicitly
    /// implemented ClipId backed by the same field that PhraseClipId exposes read-only.
    /// </summary>
    public sealed class TextVocal : TimedUnit, ICastable, IPhraseClipLinkage
    {
        /// <summary>
        /// Starts as an empty string; IsValid treats an empty or whitespace-only value as an
        /// invalid unit.
        /// </summary>
        private string text = string.Empty;
        private string castId;
        private StageDirection direction;

        /// <summary>
        /// Lazily filled cache shared by all instances: Personalities loads it while it is null,
        /// ReloadPersonalities replaces it, and ReloadPersonalitiesForPersonalitySaving hands it to
        /// Personality.ResetPersonalities.
        /// </summary>
        static IEnumerable<Personality> personalities;
        /// <summary>
        /// Shared sentinel meaning "no analysis"; the code compares against it by reference and
        /// skips Destroy for it, because every unit without an analysis points at this same
        /// instance.
        /// </summary>
        public static readonly TaggedTextWrapper EmptyTSAnalyzedData = new TaggedTextWrapper();

        /// <summary>
        /// Backing store for both IPhraseClipLinkage.ClipId, which can set it, and the read-only
        /// PhraseClipId.
        /// </summary>
        private Guid? phraseClipId;

        #region Serialization Properties

        /// <summary>
        /// Separators for the Metadata format: wordDelimitter joins the per-word values inside one
        /// field, groupDelimitter joins the fields of one phrase, and phraseDelimitter joins
        /// phrases; TransformMetadata and NormalizeMetadata must agree on all three.
        /// </summary>
        const string wordDelimitter = "\x02";
        const string groupDelimitter = "\x01";
        const string phraseDelimitter = "\0";
        /// <summary>
        /// Written in place of a missing sbd or sbc attribute so every field keeps exactly one
        /// entry per word; NormalizeMetadata leaves the attribute out again when it reads this
        /// value back.
        /// </summary>
        const string sbdPlaceHolder = "*";

        #endregion

        #region Override Properties

        public override Version CurrentVersion
        {
            get { return new Version(1, 1); }
        }

        public override UnitCategory Category
        {
            get { return UnitCategory.TextVocal; }
        }

        [MonitoringChanges]
        public string Text
        {
            get { return this.text; }

            // Raises a change notification only when the value really differs, so assigning the
            // same text twice fires nothing.
            set
            {
                if (this.text != value)
                {
                    this.text = value;
                    this.NotifyPropertyChanged("Text");
                }
            }
        }

        public IEnumerable<Phoneme> Phonemes { get; set; }

        #endregion

        #region Properties [Cast]

        [MonitoringChanges]
        public string CastId
        {
            get { return this.castId; }

            // On a real change the setter also takes Language from the cast's talk source and
            // either retunes the existing direction or creates one; an unchanged id does nothing
            // at all.
            set
            {
                if (this.castId != value)
                {
                    this.castId = value;
                    this.NotifyPropertyChanged("CastId");

                    if (!string.IsNullOrEmpty(value))
                    {
                        // Category is overridden to return TextVocal, so for this class the
                        // talk-source branch is the one taken; Language keeps its old value when
                        // no source is found.
                        switch (this.Category)
                        {
                            case UnitCategory.TextVocal:
                                var talkSource = ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(value);
                                if (talkSource != null) this.Language = talkSource.Language;
                                break;

                            case UnitCategory.SingerSong:
                                var songSource = ObjectHolder.ProductLibrary.GetAvailableSongVocalSource(value);
                                if (songSource != null) this.Language = songSource.Language;
                                break;
                        }
                    }

                    // Looked up again, apart from the switch, so the direction follows the new
                    // cast: AlterVocalizerSetting keeps the current StageDirection object, and a
                    // new one is built only when none exists yet. If no source is found the
                    // direction is left untouched.
                    var setting = ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(value);
                    if (setting != null)
                    {
                        if (this.direction != null)
                        {
                            this.direction.AlterVocalizerSetting(setting);
                        }
                        else
                        {
                            this.direction = new StageDirection(setting);
                        }
                    }
                }
            }
        }

        public Language Language { get; private set; }

        #endregion

        #region Properties [Direction]

        [MonitoringChanges]
        public StageDirection Direction
        {
            get { return this.direction; }

            set
            {
                // Null and the current instance are ignored; otherwise every property that reads
                // through to the direction is notified as well, since all of them change with it.
                if (value != null && value != this.direction)
                {
                    this.direction = value;
                    this.NotifyPropertyChanged("Direction", "Volume", "Speed", "Tone", "Alpha", "LogF0Scale", "Components");
                }
            }
        }

        /// <summary>
        /// Volume through Components forward to the current direction, which every constructor
        /// sets, so they assume it is non-null; each setter notifies only its own property name.
        /// </summary>
        public VoiceAttribute Volume
        {
            get { return this.direction.Volume; }

            set
            {
                this.direction.Volume = value;
                this.NotifyPropertyChanged("Volume");
            }
        }

        public VoiceAttribute Speed
        {
            get { return this.direction.Speed; }

            set
            {
                this.direction.Speed = value;
                this.NotifyPropertyChanged("Speed");
            }
        }

        public VoiceAttribute Tone
        {
            get { return this.direction.Tone; }

            set
            {
                this.direction.Tone = value;
                this.NotifyPropertyChanged("Tone");
            }
        }

        public VoiceAttribute Alpha
        {
            get { return this.direction.Alpha; }

            set
            {
                this.direction.Alpha = value;
                this.NotifyPropertyChanged("Alpha");
            }
        }

        public VoiceAttribute LogF0Scale
        {
            get { return this.direction.LogF0Scale; }

            set
            {
                this.direction.LogF0Scale = value;
                this.NotifyPropertyChanged("LogF0Scale");
            }
        }

        public IEnumerable<VoiceAttribute> Components
        {
            get { return this.direction.Components; }
        }

        #endregion

        #region Overriden Members for Sensing

        /// <summary>
        /// A unit counts as valid only when its text has at least one non-whitespace character.
        /// </summary>
        public override Boolean IsValid
        {
            get { return !string.IsNullOrWhiteSpace(this.Text); }
        }

        public override Boolean IsSensitive
        {
            // Write-only override that pushes the flag down to the direction and every phoneme, so
            // all three layers start or stop tracking together; Phonemes must be non-null here,
            // and every constructor assigns at least an empty sequence.
            set
            {
                base.IsSensitive = this.Direction.IsSensitive = value;
                this.Phonemes.ForEach(phoneme => phoneme.IsSensitive = value);
            }
        }

        public override Boolean HasModified
        {
            get
            {
                // True when the base unit, the direction or any phoneme reports a change since the
                // last CommitSensing.
                return base.HasModified
                    || this.Direction.HasModified
                    || this.Phonemes.Any(phoneme => phoneme.HasModified);
            }
        }

        /// <summary>
        /// Commits the same three layers that HasModified asks, in the same order of base,
        /// direction, phonemes.
        /// </summary>
        public override void CommitSensing()
        {
            base.CommitSensing();
            this.Direction.CommitSensing();
            this.Phonemes.ForEach(phoneme => phoneme.CommitSensing());
        }

        #endregion

        #region Properties [Personality]

        /// <summary>
        /// Loads only while the cache is null and then serves the cached collection; later edits to
        /// the file are seen only through ReloadPersonalities. If every attempt fails the exception
        /// propagates and the cache stays null, so the next read tries again.
        /// </summary>
        public static IEnumerable<Personality> Personalities
        {
            get
            {
                if (personalities == null)
                {
                    // The per-user folder is built from LocalApplicationData and the executing
                    // assembly's name, and is created if missing before the file is touched.
                    var directory = string.Format(@"{0}\CytaVan\{1} (x64)",
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        Assembly.GetExecutingAssembly().GetName().Name);

                    Directory.CreateDirectory(directory);

                    var path = Path.Combine(directory, "Personality.xml");
                    // Allows three attempts in total: each failure decrements trial, leaving it at
                    // 1, then 0, and the third failure takes it below zero and rethrows.
                    var trial = 2;
                    for (; ; )
                    {
                        try
                        {
                            // With no file yet, the embedded resource is written out as the user's
                            // preset file and then read like any existing one.
                            if (!File.Exists(path))
                            {
                                using (var writer = new StreamWriter(File.Open(path, FileMode.Create, FileAccess.Write, FileShare.Read)))
                                {
                                    writer.Write(Resources.Personality);
                                }

                                Logger.WriteLog(TraceEventType.Information, "プリセットファイル作成");
                            }
                            else
                            {
                                // Each listed Id that the user's file lacks is copied over from
                                // the embedded resource, so those presets are added without
                                // touching the user's own entries.
                                var forcedMigrationIds = new[] { "ONE", "CTV-JPF-FP2", "CTV-ENF-R1", "CTV-ENM-R1", "CTV-ZHF-VCP1", "TSTV-00" };
                                var instance = XElement.Load(path);
                                var instanceResource = XElement.Parse(Resources.Personality);
                                var isUpdated = false;
                                foreach (var id in forcedMigrationIds)
                                {
                                    var target = instance.Elements("Personality").Any(item => item.AttributeOf("Id") == id);
                                    if (!target)
                                    {
                                        var resource = instanceResource.Elements("Personality").FirstOrDefault(item => item.AttributeOf("Id") == id);
                                        instance.Add(resource);
                                        isUpdated = true;
                                    }
                                }
                                // <Feeling Name="元気">を"<Feeling Name="High 100%">へ、
                                // <Feeling Name="おっとり">を"<Feeling Name="Normal 100%">へ、
                                // <Feeling Name="不機嫌">を  "<Feeling Name="Low 100%">へ、
                                // <Feeling Name="悲しみ">を  "<Feeling Name="Bad 100%">へ
                                var personalityFp2 = instance.Elements("Personality").FirstOrDefault(item => item.AttributeOf("Id") == "CTV-JPF-FP2");
                                // The Revised attribute marks the feeling rename as done, so it
                                // runs at most once per file; the file is saved only if this step
                                // or the Id copying changed something.
                                if (personalityFp2 != null && personalityFp2.Attribute("Revised") == null)
                                {
                                    var elem = personalityFp2.XPathSelectElement("./Feeling[@Name='元気']");
                                    if (elem != null)
                                    {
                                        elem.Attribute("Name").Value = "High 100%";
                                    }
                                    elem = personalityFp2.XPathSelectElement("./Feeling[@Name='おっとり']");
                                    if (elem != null)
                                    {
                                        elem.Attribute("Name").Value = "Normal 100%";
                                    }
                                    elem = personalityFp2.XPathSelectElement("./Feeling[@Name='不機嫌']");
                                    if (elem != null)
                                    {
                                        elem.Attribute("Name").Value = "Low 100%";
                                    }
                                    elem = personalityFp2.XPathSelectElement("./Feeling[@Name='悲しみ']");
                                    if (elem != null)
                                    {
                                        elem.Attribute("Name").Value = "Bad 100%";
                                    }
                                    personalityFp2.Add(new XAttribute("Revised", true));
                                    isUpdated = true;
                                }
                                if (isUpdated)
                                {
                                    instance.Save(path);
                                }
                            }

                            personalities = Personality.FromFile(path);
                            Logger.WriteLog(TraceEventType.Information, "プリセット読み込み");
                        }
                        catch (Exception ex)
                        {
                            // On the last allowed failure the exception is logged and rethrown;
                            // earlier failures fall through to renaming the file and retrying.
                            if (--trial < 0)
                            {
                                Logger.WriteErrorLog(ex, "プリセット読み込みが尽く失敗");
                                throw;
                            }

                            Logger.WriteErrorLog(ex, "プリセット読み込みが失敗したため、既定のプリセットでリトライ");
                            // The failing file is moved aside under a name prefixed with "[ERROR_"
                            // and the current tick count, so the next attempt finds no file and
                            // rewrites it from the resource; when that name is taken, the loop
                            // waits 10 ms and builds a new one.
                            if (File.Exists(path))
                            {
                                string fail;
                                while (true)
                                {
                                    fail = Path.Combine(
                                        Path.GetDirectoryName(path),
                                        string.Format("[ERROR_{0}] {1}", DateTime.Now.Ticks, Path.GetFileName(path)));

                                    if (!File.Exists(fail))
                                    {
                                        break;
                                    }

                                    Thread.Sleep(10);
                                }

                                File.Move(path, fail);
                            }

                            // continue restarts the attempt; the break after the try is reached
                            // only after a successful load.
                            continue;
                        }

                        break;
                    }

                    // trial below 2 means at least one attempt failed, so the user gets a warning
                    // even when a later attempt succeeded.
                    if (trial < 2)
                    {
                        Notice.ShowWarning(Resources.Message_Warning_PresetSettingLoadingFault);
                    }
                }

                return personalities;
            }
        }

        #endregion

        Guid? IPhraseClipLinkage.ClipId
        {
            get { return this.phraseClipId; }
            set { this.phraseClipId = value; }
        }

        /// <summary>
        /// Read-only view of the same clip id, for callers that only read it.
        /// </summary>
        public Guid? PhraseClipId
        {
            get { return this.phraseClipId; }
        }

        /// <summary>
        /// Holds either EmptyTSAnalyzedData or a wrapper owned by this unit; the methods that
        /// replace an owned wrapper call Destroy on it first.
        /// </summary>
        public TaggedTextWrapper TSAnalyzedDataEditor
        {
            get;
            private set;
        }

        /// <summary>
        /// Takes cast and direction from the product's initial talk source; Language is not
        /// assigned here and keeps its default value. Text is already empty, so its setter raises
        /// no notification.
        /// </summary>
        public TextVocal()
        {
            this.Text = string.Empty;

            var source = ObjectHolder.ProductLibrary.InitialTalkVocalSource;
            this.castId = source.Id;
            this.direction = new StageDirection(source);
            this.Phonemes = Enumerable.Empty<Phoneme>();
            this.TSAnalyzedDataEditor = EmptyTSAnalyzedData;
        }

        /// <summary>
        /// Stores the cast in the field, bypassing the CastId setter, then builds the direction
        /// from that cast's source, or from the initial source when the cast is unavailable.
        /// </summary>
        public TextVocal(string castId)
        {
            this.castId = castId;
            this.Text = string.Empty;
            this.Phonemes = Enumerable.Empty<Phoneme>();
            this.TSAnalyzedDataEditor = EmptyTSAnalyzedData;

            var setting = ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(castId)
                ?? ObjectHolder.ProductLibrary.InitialTalkVocalSource;
            this.Language = setting.Language;
            this.direction = new StageDirection(setting);

            // Each DirectionMap entry pairs a personality Id with a feeling name. When the entry
            // names this cast's personality, the feeling's five basic values are copied; for any
            // found feeling, the components whose Group equals the entry's key are copied too.
            // Reading Personalities here triggers the lazy preset load on first use.
            foreach (var definition in ObjectHolder.RuntimeSettings.TalkingService.DirectionMap)
            {
                var personality = Personalities.FirstOrDefault(item => item.Id == definition.Key);
                if (personality != null)
                {
                    var feeling = personality.FirstOrDefault(item => item.Name == definition.Value);
                    if (feeling != null)
                    {
                        if (personality.Id == castId)
                        {
                            this.direction.Volume.Value = feeling.Direction.Volume.Value;
                            this.direction.Speed.Value = feeling.Direction.Speed.Value;
                            this.direction.Tone.Value = feeling.Direction.Tone.Value;
                            this.direction.Alpha.Value = feeling.Direction.Alpha.Value;
                            this.direction.LogF0Scale.Value = feeling.Direction.LogF0Scale.Value;
                        }

                        // Both sides are ordered by ComponentId and paired by Zip, which stops at
                        // the shorter list, so extra components on either side keep their values.
                        var attributes1 = this.direction.Components
                            .Where(item => item.Group == definition.Key)
                            .OrderBy(item => item.ComponentId);

                        var attributes2 = feeling.Direction.Components
                            .Where(item => item.Group == definition.Key)
                            .OrderBy(item => item.ComponentId);

                        attributes1.Zip(attributes2, (lhs, rhs) => new { lhs, rhs }).ForEach(item =>
                        {
                            item.lhs.Value = item.rhs.Value;
                        });
                    }
                }
            }
        }

        public TextVocal(XElement element)
            : base(element)
        {
            // Any failure is only logged. Phonemes and the direction then fall back to defaults;
            // an analysis not yet read stays null, so the circuit analyses the text again.
            try
            {
                // Text goes through the property setter and so raises a change notification during
                // loading; the cast goes into the field without the setter's side effects.
                this.Text = element.AttributeOf("Text");
                this.castId = element.AttributeOf("CastId");

                // The direction is read from the Direction child using the cast's talk source.
                this.direction = new StageDirection(
                    element.ElementOf("Direction"),
                    ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(this.CastId));

                Language language;
                // An absent or unknown Language attribute leaves the enum's default value.
                this.Language = Enum.TryParse(element.AttributeOf("Language"), out language) ? language : default(Language);

                // The stored phonemes pass through the TSTalker2 adjustment, with a flag for text
                // ending in a full-width question mark; ToXElement applies the TSTalker adjustment
                // when saving.
                this.Phonemes = Phoneme.AdjustPhonemesForTSTalker2(
                    element.ElementOf("Phonemes")
                    .Elements("Phoneme")
                    .Select(item => new Phoneme(item))
                    .ToArray(),
                    this.Text.EndsWith("？"));

                // Metadata holds one Base64 definition, or an original and an edited one separated
                // by ';', as ToXElement writes them; Base64 text never contains ';', so the split
                // is unambiguous.
                var elemMeta = element.Element("Metadata");
                if (elemMeta != null && !string.IsNullOrWhiteSpace(elemMeta.Value))
                {
                    var values = elemMeta.Value.Split(';');
                    if (!string.IsNullOrWhiteSpace(values[0]))
                    {
                        // With one value, or an empty second value, the same decoded definition
                        // serves as both the original and the edited analysis.
                        if (values.Length == 1 || string.IsNullOrWhiteSpace(values[1]))
                        {
                            var definition = NormalizeMetadata(values[0]);
                            // For text ending in a full-width question mark, a definition whose
                            // last word is not silence gets a leading silence word and a trailing
                            // silence word that carries the question mark.
                            if (this.Text.EndsWith("？"))
                            {
                                var lastWord = XElement.Parse("<root>" + definition + "</root>").LastNode as XElement;
                                if (lastWord.AttributeOf("phoneme") != "sil")
                                {
                                    definition = "<word phoneme=\"sil\" />"
                                        + definition
                                        + "<word phoneme=\"sil\" pronunciation=\"？\">？</word>";
                                }
                            }

                            this.TSAnalyzedDataEditor = new TaggedTextWrapper(definition, definition, true);
                        }
                        else
                        {
                            var definition1 = NormalizeMetadata(values[0]);
                            var definition2 = NormalizeMetadata(values[1]);
                            // The same question-mark wrapping is checked separately for each
                            // definition, so one can be wrapped while the other is not.
                            if (this.Text.EndsWith("？"))
                            {
                                var lastWord1 = XElement.Parse("<root>" + definition1 + "</root>").LastNode as XElement;
                                if (lastWord1.AttributeOf("phoneme") != "sil")
                                {
                                    definition1 =
                                        "<word phoneme=\"sil\" />"
                                        + definition1
                                        + "<word phoneme=\"sil\" pronunciation=\"？\">？</word>";
                                }
                                var lastWord2 = XElement.Parse("<root>" + definition2 + "</root>").LastNode as XElement;
                                if (lastWord2.AttributeOf("phoneme") != "sil")
                                {
                                    definition2 = "<word phoneme=\"sil\" />"
                                        + definition2
                                        + "<word phoneme=\"sil\" pronunciation=\"？\">？</word>";
                                }
                            }

                            this.TSAnalyzedDataEditor = new TaggedTextWrapper(definition1, definition2, true);
                        }
                    }
                    else
                    {
                        // An empty first value means there is no stored analysis, so the text is
                        // analysed again on the cast's editing vocalizer after its embedded
                        // directives are converted.
                        var cluster = GetVocalizer(this.castId).CreatePhonemeCluster(
                                TalkerEmbeddedDirective.ReplaceToTSMetaText(this.castId, this.Text));
                        this.TSAnalyzedDataEditor = new TaggedTextWrapper(
                            cluster.GetWordwiseDescription(), true);
                    }
                }
                else
                {
                    // Without Metadata, empty text gets the shared sentinel instead of an
                    // analysis.
                    if (string.IsNullOrEmpty(this.Text))
                    {
                        this.TSAnalyzedDataEditor = EmptyTSAnalyzedData;
                    }
                    else
                    {
                        var cluster = GetVocalizer(this.castId).CreatePhonemeCluster(
                                TalkerEmbeddedDirective.ReplaceToTSMetaText(this.castId, this.Text));
                        this.TSAnalyzedDataEditor = new TaggedTextWrapper(
                            cluster.GetWordwiseDescription(), true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
                this.Phonemes = this.Phonemes ?? Enumerable.Empty<Phoneme>();
                this.direction = this.direction ?? new StageDirection(ObjectHolder.ProductLibrary.InitialTalkVocalSource);
            }
        }

        #region Overriden Members

        /// <summary>
        /// Writes the attributes and children that the loading constructor reads; Text and CastId
        /// are left out when empty, while Language is always written.
        /// </summary>
        public override XElement ToXElement()
        {
            var element = base.ToXElement();

            if (!string.IsNullOrWhiteSpace(this.Text))
            {
                element.Add(new XAttribute("Text", this.Text));
            }

            if (!string.IsNullOrEmpty(this.CastId))
            {
                element.Add(new XAttribute("CastId", this.CastId));
            }

            element.Add(new XAttribute("Language", this.Language));

            // Metadata is written only for an owned, non-sentinel editor. Both definitions are
            // encoded with TransformMetadata, and a single value is written when the two match,
            // which the loader reads as original equal to edited.
            if (this.TSAnalyzedDataEditor != null && this.TSAnalyzedDataEditor != EmptyTSAnalyzedData)
            {
                var definition1 = this.TSAnalyzedDataEditor.GetOriginalDefinition();
                var definition2 = this.TSAnalyzedDataEditor.GetEditedDefinition();
                definition1 = TransformMetadata(definition1);
                definition2 = TransformMetadata(definition2);
                element.Add(new XElement("Metadata",
                    (definition1 == definition2) ? definition2 : string.Join(";", new[] { definition1, definition2 })));
            }

            element.Add(this.direction.ToXElement());

            // Phonemes get the TSTalker adjustment on the way out, while the loader applies the
            // TSTalker2 adjustment on the way in.
            element.Add(new XElement("Phonemes",
                Phoneme.AdjustPhonemesForTSTalker(this.Phonemes).Select(item => item.ToXElement())));

            return element;
        }

        #endregion

        /// <summary>
        /// Rereads the preset file into the cache when it exists, without the seeding, migration
        /// and retry steps of Personalities; with no file the cache is left as it is. The variable
        /// named directory holds the full file path.
        /// </summary>
        public static void ReloadPersonalities()
        {
            var directory = string.Format(@"{0}\CytaVan\{1} (x64)\Personality.xml",
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        Assembly.GetExecutingAssembly().GetName().Name);

            if (File.Exists(directory))
            {
                personalities = Personality.FromFile(directory);
            }
        }

        /// <summary>
        /// Passes the preset file path and the current cache to Personality.ResetPersonalities;
        /// nothing happens when the file does not exist.
        /// </summary>
        public static void ReloadPersonalitiesForPersonalitySaving()
        {
            var directory = string.Format(@"{0}\CytaVan\{1} (x64)\Personality.xml",
                        Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        Assembly.GetExecutingAssembly().GetName().Name);

            if (File.Exists(directory))
            {
                Personality.ResetPersonalities(directory, personalities);
            }
        }

        /// <summary>
        /// Handles three cases: empty input drops an owned editor back to the sentinel, a unit
        /// without an editor gets a new one, and an existing editor is rebased in place with
        /// ChangeBase.
        /// </summary>
        public void UpdateTSAnalyzedData(string newData)
        {
            if (string.IsNullOrEmpty(newData))
            {
                // The sentinel is shared and is never destroyed; only a wrapper owned by this unit
                // is.
                if (this.TSAnalyzedDataEditor != null && this.TSAnalyzedDataEditor != EmptyTSAnalyzedData)
                {
                    this.TSAnalyzedDataEditor.Destroy();
                    this.TSAnalyzedDataEditor = EmptyTSAnalyzedData;
                }

                return;
            }

            if (this.TSAnalyzedDataEditor == null || this.TSAnalyzedDataEditor == EmptyTSAnalyzedData)
            {
                this.TSAnalyzedDataEditor = new TaggedTextWrapper(newData, true);
                return;
            }

            this.TSAnalyzedDataEditor.ChangeBase(newData, true);
        }

        /// <summary>
        /// Snapshots the current analysis to a temp file and returns its path for later redo and
        /// restore calls, or returns null when there is only the sentinel to save.
        /// </summary>
        public string SaveTSAnalyzedDataForUndo(IEnumerable<Phoneme> phonemes = null)
        {
            try
            {
                if (this.TSAnalyzedDataEditor == null || this.TSAnalyzedDataEditor == EmptyTSAnalyzedData)
                {
                    return null;
                }

                // The file sits in the temp folder's CytaVan\Undo subfolder, and its name carries
                // the current time down to milliseconds.
                var backupPath = Path.Combine(
                    Path.GetTempPath(),
                    string.Format(@"CytaVan\Undo\EditAccent@{0:yyyyMMddHHmmssfff}", DateTime.Now));

                Directory.CreateDirectory(Path.GetDirectoryName(backupPath));

                // Each definition is a run of word elements, so it is wrapped in original or
                // edited tags to parse as one element; a definition that is not well-formed XML
                // makes Parse throw, which is logged and rethrown.
                var element = new XElement("root",
                        new XElement("state",
                            new XAttribute("operation", "Undo"),
                            XElement.Parse(string.Format("<original>{0}</original>", this.TSAnalyzedDataEditor.GetOriginalDefinition())),
                            XElement.Parse(string.Format("<edited>{0}</edited>", this.TSAnalyzedDataEditor.GetEditedDefinition()))));

                // Phonemes are stored only when given and non-empty, inside the same Undo state.
                if (!phonemes.IsNullOrEmpty())
                {
                    element.Element("state").Add(
                        new XElement("phonemes",
                            phonemes.Select(item => item.ToXElement())));
                }

                element.Save(backupPath);

                return backupPath;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "アクセント操作子の状態保存時（アンドゥ向け）");
                throw;
            }
        }

        /// <summary>
        /// Adds a Redo state beside the Undo one in the same file, or creates the file with only
        /// the Redo state; here failures are only logged, while the undo side rethrows them.
        /// </summary>
        public void SaveTSAnalyzedDataForRedo(string backupPath)
        {
            try
            {
                if (string.IsNullOrEmpty(backupPath))
                {
                    return;
                }

                var element = new XElement("state",
                    new XAttribute("operation", "Redo"),
                    XElement.Parse(string.Format("<original>{0}</original>", this.TSAnalyzedDataEditor.GetOriginalDefinition())),
                    XElement.Parse(string.Format("<edited>{0}</edited>", this.TSAnalyzedDataEditor.GetEditedDefinition())));

                if (File.Exists(backupPath))
                {
                    var xml = XElement.Load(backupPath);
                    xml.Add(element);
                    xml.Save(backupPath);
                }
                else
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(backupPath));

                    new XElement("root", element).Save(backupPath);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "アクセント操作子の状態保存時（リドゥ向け）");
            }
        }

        /// <summary>
        /// Rebuilds the analysis editor from the first state whose operation matches Undo or Redo
        /// and returns true; false means no path, no file, no such state, or an error that was
        /// logged.
        /// </summary>
        public bool RestoreTSAnalyzedData(string backupPath, bool forUndoing, out IEnumerable<Phoneme> phonemes)
        {
            phonemes = null;
            try
            {
                if (string.IsNullOrEmpty(backupPath) || !File.Exists(backupPath))
                {
                    return false;
                }

                var element = XElement.Load(backupPath)
                    .XPathSelectElement(string.Format("state[@operation='{0}']", forUndoing ? "Undo" : "Redo"));
                if (element == null)
                {
                    return false;
                }

                var elementOriginal = element.ElementOf("original");
                var elementEdited = element.ElementOf("edited");
                // Children are serialised again without formatting and concatenated, giving a flat
                // string of word elements with no added whitespace.
                var definitionOriginal = string.Join(string.Empty, elementOriginal.Elements().Select(item => item.ToString(SaveOptions.DisableFormatting)));
                var definitionEdited = string.Join(string.Empty, elementEdited.Elements().Select(item => item.ToString(SaveOptions.DisableFormatting)));

                // The old owned wrapper is destroyed before it is replaced; the sentinel is
                // skipped.
                if (this.TSAnalyzedDataEditor != null && this.TSAnalyzedDataEditor != EmptyTSAnalyzedData)
                {
                    this.TSAnalyzedDataEditor.Destroy();
                }
                this.TSAnalyzedDataEditor = new TaggedTextWrapper(definitionOriginal, definitionEdited, true);

                // The phonemes come from the state's phonemes child and are handed back through
                // the out parameter for the caller to apply; Phonemes itself is not changed.
                phonemes = element.ElementOf("phonemes").Elements("Phoneme")
                    .Select(item => new Phoneme(item))
                    .ToArray();

                return true;
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "アクセント操作子の状態復元時");
            }

            return false;
        }

        /// <summary>
        /// Reuses the vocalizer labelled with the cast id plus "_ForEdit", stopping it first, or
        /// creates a primary one under that label, so analysis for editing runs on its own instance
        /// per cast.
        /// </summary>
        static IVocalizer GetVocalizer(string castId)
        {
            // NOTE クリアしない変換器を作成して解析に用いる。
            var labelEdit = castId + "_ForEdit";
            var vocalizer = VocalizerCoordinator.Get(tag => tag.Label == labelEdit);
            if (vocalizer == null) {
                vocalizer = VocalizerCoordinator.Create(VocalizerLevel.Primary, castId, labelEdit, true);
            } else {
                vocalizer.Stop();
            }
            return vocalizer;
        }

        /// <summary>
        /// Encodes a word-element definition into the compact Metadata form: phrases joined by
        /// phraseDelimitter, each holding accent position, words, pronunciations, phonemes, sbd and
        /// sbc joined by groupDelimitter, all encoded as UTF-8 and then Base64. Returns null after
        /// logging any error.
        /// </summary>
        static string TransformMetadata(string value)
        {
            try
            {
                var elements = XElement.Parse(string.Format("<root>{0}</root>", value)).Elements().ToArray();
                var buff = new List<string>();
                var words = new List<string>();
                var pronOrgs = new List<string>();
                var phonemes = new List<string>();
                var hls = new List<string>();
                var sbds = new List<string>();
                var sbcs = new List<string>();
                // Walks the words backwards; a word whose chain is empty or "0" starts a phrase,
                // so reaching it closes the group gathered so far, which is then reversed into
                // reading order.
                for (var n = elements.Length - 1; n >= 0; n--)
                {
                    var element = elements[n];
                    var phoneme = element.AttributeOf("phoneme");

                    words.Add(element.Value);
                    pronOrgs.Add(element.AttributeOf("pronunciation"));
                    phonemes.Add(phoneme);
                    // hl is gathered for each word but stored only as the single accent position
                    // computed below.
                    hls.Add(element.AttributeOf("hl"));

                    var sbd = element.AttributeOf("sbd");
                    sbds.Add(string.IsNullOrEmpty(sbd) ? sbdPlaceHolder : sbd);

                    var sbc = element.AttributeOf("sbc");
                    sbcs.Add(string.IsNullOrEmpty(sbc) ? sbdPlaceHolder : sbc);

                    var chain = element.AttributeOf("chain");
                    if (string.IsNullOrEmpty(chain) || chain == "0")
                    {
                        words.Reverse();
                        pronOrgs.Reverse();
                        phonemes.Reverse();
                        hls.Reverse();
                        sbds.Reverse();
                        sbcs.Reverse();

                        // The accent position is one past the last 'h' in the phrase, or 0 when
                        // the last 'h' is the final mora or there is none. For example, hl values
                        // "lh" and "hl" give "lhhl", whose last 'h' is at index 2, so the position
                        // is 3; "lhhh" gives 0.
                        var mora = string.Join(string.Empty, hls);
                        var firstSharp = mora.LastIndexOf('h');
                        firstSharp = firstSharp == mora.Length - 1 ? 0 : firstSharp + 1;

                        buff.Add(
                            string.Format(
                                "{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}",
                                groupDelimitter,
                                firstSharp,
                                string.Join(wordDelimitter, words),
                                string.Join(wordDelimitter, pronOrgs),
                                string.Join(wordDelimitter, phonemes),
                                string.Join(wordDelimitter, sbds),
                                string.Join(wordDelimitter, sbcs)));

                        words.Clear();
                        pronOrgs.Clear();
                        phonemes.Clear();
                        hls.Clear();
                        sbds.Clear();
                        sbcs.Clear();
                    }
                }
                // Phrases were added last-first, so reversing restores their order.
                buff.Reverse();

                var definition = string.Join(phraseDelimitter, buff);
                return Convert.ToBase64String(Encoding.UTF8.GetBytes(definition));
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "Metadata Transformation");
            }

            return null;
        }

        /// <summary>
        /// Decodes Metadata produced by TransformMetadata back into word elements, rebuilding each
        /// word's hl from the phrase's accent position; returns null after logging any error,
        /// including bad Base64 or too few fields.
        /// </summary>
        static string NormalizeMetadata(string value)
        {
            try
            {
                var buff = new List<string>();
                value = Encoding.UTF8.GetString(Convert.FromBase64String(value));
                foreach (var phrase in value.Split(new[] { phraseDelimitter }, StringSplitOptions.None))
                {
                    var components = phrase.Split(new[] { groupDelimitter }, StringSplitOptions.None);
                    var firstSharp = components[0];

                    var words = components[1].Split(new[] { wordDelimitter }, StringSplitOptions.None);
                    var pronOrgs = components[2].Split(new[] { wordDelimitter }, StringSplitOptions.None);
                    var phonemes = components[3].Split(new[] { wordDelimitter }, StringSplitOptions.None);
                    var sbds = components[4].Split(new[] { wordDelimitter }, StringSplitOptions.None);
                    // Only the sixth field, sbc, is optional; a phrase with five fields yields no
                    // sbc attributes.
                    var sbcs = components.Length >= 6 ? components[5].Split(new[] { wordDelimitter }, StringSplitOptions.None) : null;

                    // A phrase that starts with a silence or pause word is rebuilt as that single
                    // word, without hl or chain; any further words in it are not written.
                    if (phonemes[0] == "sil")
                    {
                        var element = new XElement("word",
                            new XAttribute("phoneme", phonemes[0]),
                            new XAttribute("pronunciation", pronOrgs[0]))
                        { Value = words[0] };
                        buff.Add(element.ToString());
                    }
                    else if (phonemes[0] == "pau")
                    {
                        var element = new XElement("word", new XAttribute("phoneme", phonemes[0])) { Value = words[0] };
                        buff.Add(element.ToString());
                    }
                    else
                    {
                        int sharpToken;
                        // An accent position that is not a number counts as 0.
                        if (!int.TryParse(firstSharp, out sharpToken)) sharpToken = 0;

                        // Each word's mora count is its number of '|'-separated parts, and the
                        // phrase's hl string spans all of the morae.
                        var counts = phonemes.Select(phoneme => phoneme.Split('|').Length).ToArray();
                        var totalCount = counts.Sum();

                        // Rebuilds the pattern: position 0 makes everything from the second mora
                        // to the end high, position k makes the second mora through mora k high,
                        // and position 1 makes only the first mora high. With 4 morae, 0 gives
                        // "lhhh", 3 gives "lhhl" and 1 gives "hlll".
                        var hl = sharpToken == 0 ? totalCount - 1 : sharpToken - 1;
                        var builder = new StringBuilder(hl == 0 ? "h" : "l");
                        for (var n = 1; n < totalCount; n++)
                        {
                            builder.Append(n <= hl ? "h" : "l");
                        }

                        var start = 0;
                        // The hl string is cut into consecutive slices by mora count, so counts 2
                        // and 2 on "lhhl" give "lh" and "hl"; the first word gets chain "0" and
                        // the rest get "1", which is how TransformMetadata finds phrase starts.
                        for (var n = 0; n < words.Length; n++)
                        {
                            var value1 = builder.ToString(start, counts[n]);
                            start += counts[n];

                            var element = new XElement("word",
                                new XAttribute("phoneme", phonemes[n]),
                                new XAttribute("pronunciation", pronOrgs[n]),
                                new XAttribute("hl", value1),
                                new XAttribute("chain", n == 0 ? "0" : "1"))
                            { Value = words[n] };

                            // The placeholder marks an absent attribute, so only real values are
                            // written back.
                            if (sbds[n] != sbdPlaceHolder)
                            {
                                element.Add(new XAttribute("sbd", sbds[n]));
                            }

                            if (sbcs != null && sbcs[n] != sbdPlaceHolder)
                            {
                                element.Add(new XAttribute("sbc", sbcs[n]));
                            }

                            buff.Add(element.ToString());
                        }
                    }
                }

                return string.Join(string.Empty, buff);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, "Metadata Normalization");
            }

            return null;
        }

        /// <summary>
        /// Takes a freshly analysed word-element string and reapplies the user's merges (sbd) and
        /// splits (sbc) from the current editor, putting the editor's original-definition words in
        /// place of the matched source words; returns the adjusted string, or null after logging an
        /// error.
        /// </summary>
        public string AdaptWordsForDividingAndCombining(string source)
        {
            try
            {
                // 源泉テキストをXMLに変提
                var sourceElements = XElement.Parse("<root>" + source + "</root>").Elements().ToList();

                // アクション前の中身
                var state0 = new
                {
                    baseElements = XElement.Parse("<root>" + TSAnalyzedDataEditor.GetOriginalDefinition() + "</root>").Elements().ToArray(),
                    editedElements = XElement.Parse("<root>" + TSAnalyzedDataEditor.GetEditedDefinition() + "</root>").Elements().ToArray()
                };

                // 意図的結合部を調整
                var index1 = 0;
                // Edited words that share an sbd value form one merge group, in order of first
                // appearance; their phonemes are joined, lowercased and stripped of ',' and '|',
                // then compared with single source words.
                foreach (var group in Array.FindAll(state0.editedElements, element => element.Attribute("sbd") != null)
                    .GroupBy(element => element.Attribute("sbd").Value,
                        element => new { Element = element, Index = Array.IndexOf(state0.editedElements, element) }))
                {
                    var phonemeValue = Regex.Replace(string.Join(string.Empty, group.Select(item => item.Element.AttributeOf("phoneme"))).ToLower(), "[,|]", string.Empty);

                    // The search resumes where the previous group matched, so groups match in
                    // order. On a match the one source word is replaced by the group's original
                    // words and the index moves past them; a group with no match leaves the index
                    // at the end, so no later group matches either.
                    for (; index1 < sourceElements.Count; index1++)
                    {
                        if (Regex.Replace(sourceElements[index1].AttributeOf("phoneme").ToLower(), "[,|]", string.Empty) == phonemeValue)
                        {
                            var elements = group.Select(item => state0.baseElements[item.Index]).ToArray();

                            sourceElements.RemoveAt(index1);
                            sourceElements.InsertRange(index1, elements);
                            index1 += elements.Length;

                            break;
                        }
                    }
                }

                // 意図的分割部を調整
                index1 = 0;
                // Each edited word with sbc is matched against the source words in order, resuming
                // after the previous match.
                foreach (var item1 in Array.FindAll(state0.editedElements, element => element.Attribute("sbc") != null)
                    .Select(element => new { Element = element, Index = Array.IndexOf(state0.editedElements, element) }))
                {
                    var phonemeValue = Regex.Replace(item1.Element.AttributeOf("phoneme").ToLower(), "[,|]", string.Empty);

                    var start = -1;
                    for (; index1 < sourceElements.Count; index1++)
                    {
                        var value1 = Regex.Replace(sourceElements[index1].AttributeOf("phoneme").ToLower(), "[,|]", string.Empty);
                        // Pause words and words with empty phonemes are skipped, and start
                        // remembers where such a run began.
                        if (value1 == "pau" || value1 == string.Empty)
                        {
                            if (start == -1)
                            {
                                start = index1;
                            }

                            continue;
                        }

                        // A word that does not match clears any pending pause run.
                        if (value1 != phonemeValue)
                        {
                            start = -1;
                            continue;
                        }

                        // With a pending run, the run and the matched word are removed and the
                        // original word goes in where the run began. For source [pau, X] with X
                        // matching at index 1, start is 0 and count is 1, so two items are removed
                        // and the original word lands at index 0; without a run, only the matched
                        // word is replaced.
                        if (start != -1)
                        {
                            var count = index1 - start;
                            sourceElements.RemoveRange(start, count + 1);

                            index1 -= count;
                            sourceElements.Insert(index1, state0.baseElements[item1.Index]);
                            start = -1;
                        }
                        else
                        {
                            sourceElements.RemoveAt(index1);
                            sourceElements.Insert(index1, state0.baseElements[item1.Index]);
                        }

                        index1++;
                        break;
                    }
                }

                // The elements are joined through their string form into one fragment.
                return string.Join(string.Empty, sourceElements);
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
            }

            return null;
        }
    }
}
