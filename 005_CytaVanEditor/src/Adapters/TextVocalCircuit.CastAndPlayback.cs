using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using Language = CytaVan.Editor.Language;
using Phoneme = CytaVan.Editor.Data.Phoneme;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 台詞を再生する時の指定です。
    /// </summary>
    public sealed class PlayCommandRequirements
    {
        /// <summary>
        /// True when a playing line is stopped and played again, false when it toggles.
        /// </summary>
        public bool Restarts { get; private set; }

        public bool IsLooping { get; private set; }

        /// <summary>
        /// The part to play in seconds; 0 to 0 is the whole line.
        /// </summary>
        public double BeginSeconds { get; private set; }

        public double EndSeconds { get; private set; }

        public static PlayCommandRequirements ForRestarting(bool IsLooping, double beginSeconds = 0, double endSeconds = 0)
        {
            return new PlayCommandRequirements { Restarts = true, IsLooping = IsLooping, BeginSeconds = beginSeconds, EndSeconds = endSeconds };
        }
    }

    public sealed partial class TextVocalCircuit
    {
        private IPhonemeCluster phonemeCluster;
        private XElement previousPhonemeDescription;
        private SoundBuffer soundSource;
        private IEnumerable<Phoneme> basePhonemes;
        private bool isInScheduledPlayback;
        private bool isMarkedForTargeting;
        private bool graphIsBeingModified;
        private bool requestsStop;
        private bool isPlaying;
        private bool isLooping;
        private bool? autoPlayback;
        private int playbackSession;
        private string castName;
        private Personality feelings;
        private Feeling selectedFeeling = Feeling.Null;
        private double[] columnWidths = new double[0];

        private static Lazy<Queue<TextVocalCircuit>> playingQueue;

        /// <summary>
        /// 一行に入力できる文字数（20〜2000）。
        /// </summary>
        public static int MaxTextLength { get; private set; }

        /// <summary>
        /// 台詞のデータを取得します。
        /// </summary>
        public new TextVocal Data => base.Data as TextVocal;

        // 話者

        /// <summary>
        /// 話者を取得または設定します。変えると音素を作り直します。
        /// </summary>
        public string CastId
        {
            get => this.Data.CastId;
            set
            {
                if (this.Data.CastId != value)
                {
                    this.Data.CastId = value;
                    this.NotifyCastChanged();
                    if (this.IsValid) this.RebuildPhonemes();
                    this.Group?.IfNotNull(group => group.UnfreezeForcibly());
                }
            }
        }

        public Language Language => this.Data.Language;

        public string CastName
        {
            get => this.castName;
            private set
            {
                if (this.castName != value)
                {
                    this.castName = value; NotifyPropertyChanged(nameof(CastName));
                }
            }
        }

        /// <summary>
        /// Takes up a change of cast: its name, its presets and the components shown.
        /// </summary>
        public void NotifyCastChanged()
        {
            CastName = ObjectHolder.ProductLibrary.AvailableTalkVocalSources.SingleOrDefault(item => item.Id == CastId).IfNotNull(item => item.Name, null);
            Feelings = TextVocal.Personalities.FirstOrDefault(item => item.Id == CastId);
            PersonalAttributesView?.Refresh();
            SelectFeelingFromEachAttributes();
            NotifyPropertyChanged(nameof(CastId), nameof(Language));
        }

        /// <summary>
        /// The vocalizer of this line's cast, shared by the lines of that cast (labelled with the
        /// cast id), set to this line's voice attributes; with createsIfMissing false, null when
        /// none was made yet.
        /// </summary>
        public IVocalizer GetVocalizer(bool createsIfMissing)
        {
            var castId = CastId;
            var vocalizer = VocalizerCoordinator.Get(tag => tag.Label == castId);
            if (vocalizer == null && createsIfMissing)
            {
                vocalizer = VocalizerCoordinator.Create(VocalizerLevel.Ordinary, castId, castId, true);
            }
            if (vocalizer != null)
            {
                vocalizer.Volume = Data.Volume.Value;
                vocalizer.Speed = Data.Speed.Value;
                vocalizer.Tone = Data.Tone.Value;
                vocalizer.Alpha = Data.Alpha.Value;
                vocalizer.LogF0Scale = Data.LogF0Scale.Value;
                vocalizer.Components.UpdateBy(Data.Components.Where(item => item.Group == castId).ToDictionary(item => item.ComponentId, item => item.Value));
            }
            return vocalizer;
        }

        /// <summary>
        /// Builds the cluster of a saved line (a phrase clip) with its phoneme edits applied.
        /// </summary>
        public static IPhonemeCluster CreatePhonemesFromOuterSource(IVocalizer vocalizer, TextVocal source)
        {
            var cluster = vocalizer.CreatePhonemeCluster(source.TSAnalyzedDataEditor != null ? source.TSAnalyzedDataEditor.GetEditedDefinition() : TalkerEmbeddedDirective.ReplaceToTSMetaText(source.CastId, source.Text));
            if (source.Phonemes != null)
            {
                source.Phonemes.Take(cluster.Count).ForEach((item, index) =>
                {
                    var target = cluster[(uint)index];
                    target.Volume = SaturateVolumeForTA(target.Volume + item.Volume);
                    target.Speed = SaturateSpeedForTA(target.Speed + item.Speed);
                    target.Tone = SaturateToneForTA(target.Tone + item.Tone);
                });
            }
            return cluster;
        }

        // 状態

        /// <summary>
        /// A line with text to speak.
        /// </summary>
        public override bool IsValid => !string.IsNullOrWhiteSpace(Text);

        /// <summary>
        /// A line placed on its track: it has text and a start time.
        /// </summary>
        public bool IsValidOnList => IsValid && StartTime.HasValue;

        public bool IsPlayable => IsValid && Duration > TimeSpan.Zero;

        /// <summary>
        /// Length of the line plus the interval that follows it on a track; a blank line takes none.
        /// </summary>
        public TimeSpan? TotalAvailableDuration => IsValid ? Duration + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval : TimeSpan.Zero;

        /// <summary>
        /// Made for a batch of new lines: the last is the blank line left for further input.
        /// </summary>
        public void AssertToBeLastOne()
        {
            Debug.Assert(!IsValid, "the last of the new lines is blank");
        }

        /// <summary>
        /// Per phoneme, the length in seconds synthesized so far (progress of an export).
        /// </summary>
        public double[] ColumnWidths
        {
            get
            {
                var count = phonemeCluster == null ? 0 : phonemeCluster.Count;
                if (columnWidths.Length != count) columnWidths = new double[count];
                return columnWidths;
            }
        }

        // 感情

        public Personality Feelings
        {
            get => this.feelings;
            set
            {
                if (this.feelings != value)
                {
                    this.feelings = value; NotifyPropertyChanged(nameof(Feelings), nameof(SelectedIndexOfFeeling));
                }
            }
        }

        /// <summary>
        /// The preset matching the attributes. Choosing one sets its values on the line; choosing
        /// the add entry (Feeling.Marker) keeps the line's values as a new preset.
        /// </summary>
        public Feeling SelectedFeeling
        {
            get => this.selectedFeeling;
            set
            {
                if (this.selectedFeeling == value) return;
                if (value != null && value.IsMarker)
                {
                    // After the list has taken the choice: it shows the kept preset, or again the
                    // former one when the name is not given.
                    App.Current.Dispatcher.BeginInvoke(new Action(AddFeeling));
                    return;
                }
                this.selectedFeeling = value ?? Feeling.Null;
                NotifyPropertyChanged(nameof(SelectedFeeling), nameof(SelectedIndexOfFeeling));
                if (this.selectedFeeling.Direction != null) ApplyFeeling(this.selectedFeeling.Direction);
            }
        }

        public int SelectedIndexOfFeeling
        {
            get => Feelings == null ? -1 : Feelings.IndexOf(SelectedFeeling);
            set => SelectedFeeling = Feelings?.ElementAtOrDefault(value);
        }

        private void SelectFeelingFromEachAttributes()
        {
            var found = Feelings?.FirstOrDefault(item => !item.IsMarker && item.Direction != null && item.Direction.IsEqualTo(Data.Direction)) ?? Feeling.Null;
            if (this.selectedFeeling != found)
            {
                this.selectedFeeling = found;
                NotifyPropertyChanged(nameof(SelectedFeeling), nameof(SelectedIndexOfFeeling));
            }
        }

        /// <summary>
        /// Asks a name (PresetNameDialog; an existing name is overwritten only when confirmed) and
        /// saves the line's values under it among the presets of its cast.
        /// </summary>
        private void AddFeeling()
        {
            var feelings = Feelings;
            var dialog = new PresetNameDialog(SelectedFeeling.Name ?? string.Empty, name =>
                feelings.Any(item => !item.IsMarker && item.Name == name) && Notice.ShowQuestion(Properties.Resources.Message_Confirm_OverwritePreset, name) != MessageBoxResult.Yes);
            if (dialog.ShowDialog() == true)
            {
                var feeling = feelings.AddFeeling(dialog.Text, Data.Volume, Data.Speed, Data.Tone, Data.Alpha, Data.LogF0Scale, Data.Components.Where(item => item.Group == CastId));
                if (feelings.Save()) this.selectedFeeling = feeling;
            }
            NotifyPropertyChanged(nameof(SelectedFeeling), nameof(SelectedIndexOfFeeling));
        }

        private void ApplyFeeling(StageDirection direction)
        {
            var values = new[] { direction.Volume, direction.Speed, direction.Tone, direction.Alpha, direction.LogF0Scale };
            // The voice editor is told each value; the line reacts once, below.
            graphIsBeingModified = true;
            try
            {
                RegulatedAttributes.Zip(values, (lhs, rhs) => new { lhs, rhs }).ForEach(item => item.lhs.UpdateValue(item.rhs.Value, false));
                PersonalAttributes.Values.Where(item => item.Group == CastId).ForEach(item =>
                    direction.Components.Where(component => component.Name == item.Name).ForEach(component => item.UpdateValue(component.Value, false)));
            }
            finally
            {
                graphIsBeingModified = false;
            }
            if (IsValid)
            {
                RebuildPhonemes();
                PerformAutoPlayback();
            }
            VoiceAttributeStorage.Save(this);
            Group?.IfNotNull(group => group.UnfreezeForcibly());
        }

        // 再生

        public bool IsPlaying
        {
            get => this.isPlaying;
            private set
            {
                if (this.isPlaying != value)
                {
                    this.isPlaying = value; NotifyPropertyChanged(nameof(IsPlaying));
                }
            }
        }

        public bool IsLooping
        {
            get => this.isLooping;
            set
            {
                if (this.isLooping != value)
                {
                    this.isLooping = value; NotifyPropertyChanged(nameof(IsLooping));
                }
            }
        }

        /// <summary>
        /// Plays the line after an edit; follows the setting unless set on the line.
        /// </summary>
        public bool AutoPlayback
        {
            get => this.autoPlayback ?? ObjectHolder.RuntimeSettings.TalkEditor.AutoPlaybackAfterEdit;
            set => this.autoPlayback = value;
        }

        private ICommand playCommand;

        /// <summary>
        /// Without a parameter it starts or stops the line; with <see cref="PlayCommandRequirements"/>
        /// it plays the given part from the start.
        /// </summary>
        public ICommand PlayCommand => this.playCommand ?? (this.playCommand = DelegateCommand.Create<PlayCommandRequirements>(requirements =>
        {
            if (requirements == null && IsPlaying)
            {
                Stop();
                return;
            }
            Play(requirements?.BeginSeconds ?? 0, requirements?.EndSeconds ?? 0, requirements?.IsLooping ?? IsLooping);
        }, _ => IsPlayable));

        private ICommand requestPlayPhonemesCommand;

        /// <summary>
        /// From the analysis control: (begin, end, auto) in seconds; a part is played only when the
        /// setting asks for partial playback, an automatic request only when auto playback is on.
        /// </summary>
        public ICommand RequestPlayPhonemesCommand => this.requestPlayPhonemesCommand ?? (this.requestPlayPhonemesCommand = DelegateCommand.Create<Tuple<double, double, bool>>(request =>
        {
            if (request.Item3 && !AutoPlayback) return;
            var partial = ObjectHolder.RuntimeSettings.TalkEditor.PartialPhonemesPlayback;
            PlayCommand.Execute(PlayCommandRequirements.ForRestarting(IsLooping, partial ? request.Item1 : 0, partial ? request.Item2 : 0));
        }));

        private ICommand phonemesModifiedByOperationCommand;

        /// <summary>
        /// From the analysis control after an edit of the phonemes: the length is taken again.
        /// </summary>
        public ICommand PhonemesModifiedByOperationCommand => this.phonemesModifiedByOperationCommand ?? (this.phonemesModifiedByOperationCommand = DelegateCommand.Create(() =>
        {
            Duration = TimeSpan.FromSeconds(GetVocalizer(true).GetDuration(BuildPhonemeCluster()));
            Group?.IfNotNull(group => group.UnfreezeForcibly());
        }));

        /// <summary>
        /// Talk ▸ Phoneme graph ▸ Reset: the accent phrases go back to the analysis (ClearEditedStates, whose
        /// record OnOperationNotice merges with the next one) and the graph's pitch, volume and length edits
        /// are cleared, both in one undo step.
        /// </summary>
        public void ResetPhonemeGraph()
        {
            var before = Phonemes;
            Data.TSAnalyzedDataEditor.ClearEditedStates();
            var after = BasePhonemes.Select(item => new Phoneme { Data = item.Data, AccentGroupMark = item.AccentGroupMark, AccentState = item.AccentState }).ToArray();
            NormalizePauseDuration(after, null);
            // The length is taken again and the track unfrozen, as after the graph's own edits.
            Action<IEnumerable<Phoneme>> apply = phonemes =>
            {
                Phonemes = phonemes;
                PhonemesModifiedByOperationCommand.Execute(null);
            };
            apply(after);
            ObjectHolder.UndoBuffer.Record(() => apply(after), () => apply(before));
        }

        /// <summary>
        /// Synthesizes the part and plays it on the scene's player as the samples come; a looping
        /// line starts again when it ends, until stopped.
        /// </summary>
        private void Play(double beginSeconds, double endSeconds, bool looping)
        {
            Parent.AudioControl.Stop();
            Stop();
            var player = Parent.AudioControl.SoundPlayer;
            var vocalizer = GetVocalizer(true);
            var volume = (float)Group.ActualVolume;
            var pan = (float)Group.ActualPan;
            var started = false;
            requestsStop = false;
            IsPlaying = true;
            Parent.CurrentlyPlayingTextVocal = this;
            // The end of a playback replaced by a later one changes nothing.
            var session = ++playbackSession;
            FeedbackHandler ended = (subject, progress, whole) => App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (session != playbackSession) return;
                if (looping && !requestsStop && IsPlaying)
                {
                    IsPlaying = false;
                    Play(beginSeconds, endSeconds, true);
                    return;
                }
                IsPlaying = false;
                if (Parent != null && Parent.CurrentlyPlayingTextVocal == this) Parent.CurrentlyPlayingTextVocal = null;
            }));
            vocalizer.BeginTextToSamples(BuildPhonemeCluster(), beginSeconds, endSeconds, (subject, tag, appendix) =>
            {
                if (requestsStop || session != playbackSession) return;
                if (subject == VocalizerCallbackSubject.Synthesized)
                {
                    if (!started) player.PlaySamples(appendix as double[], volume, pan, ended);
                    else player.ContinueToPlaySamples(appendix as double[], volume, pan);
                    started = true;
                }
                else if ((subject == VocalizerCallbackSubject.Completed || subject == VocalizerCallbackSubject.ErrorOccurred) && !started)
                {
                    ended(FeedbackSubject.PlaybackCompleted, 0, 0);
                }
            }, null);
        }

        // 編集

        /// <summary>
        /// The engine's wordwise description of a text in this line's cast.
        /// </summary>
        private string AnalyzeWordwise(string text)
        {
            var cluster = GetVocalizer(true).CreatePhonemeCluster(TalkerEmbeddedDirective.ReplaceToTSMetaText(CastId, text));
            try { return cluster.GetWordwiseDescription(); }
            finally { cluster.Destroy(); }
        }

        /// <summary>
        /// Sets the phonemes of the analysis control as they stand now.
        /// </summary>
        private void TalkAnalyzeControl_Commit()
        {
            ObjectHolder.TalkAnalyze.Dispatcher.Invoke(() => ObjectHolder.TalkAnalyze.Commit());
        }

        /// <summary>
        /// After the pause lengths were changed in the settings: pauses still at the length the
        /// old settings gave take the new one; pauses set by hand stay.
        /// </summary>
        public void ポーズ長設定後の既存テキストへの反映(Dictionary<Language, Dictionary<string, double>> 変更前のPauseDurationMap)
        {
            if (!IsValid || Phonemes == null) return;
            NormalizePauseDuration(Phonemes, 変更前のPauseDurationMap);
            NotifyPropertyChanged(nameof(Phonemes));
            Duration = TimeSpan.FromSeconds(GetVocalizer(true).GetDuration(BuildPhonemeCluster()));
        }

        // IEditableObject: 一覧の行の編集（値は入力の都度反映されるので、区切りはありません）

        void System.ComponentModel.IEditableObject.BeginEdit() { }

        void System.ComponentModel.IEditableObject.CancelEdit() { }

        void System.ComponentModel.IEditableObject.EndEdit() { }
    }
}
