using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs.Fragments.Timeline;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// トラック（ユニットのグループ）一つ分を示します。
    /// </summary>
    public class UnitGroupCircuit : ViewModelBase
    {
        /// <summary>
        /// The point of the last context menu opened on a track lane; menu commands that add a
        /// unit there read its X as the location.
        /// </summary>
        public static Point LastContextMenuPosition { get; set; }

        private readonly SceneCircuit parent;
        private bool isSelected;
        private bool isValid = true;
        private string frozenSoundPath;
        private ICommand freezeCommand;
        private ICommand volumeEditedCommand;
        private ICommand panEditedCommand;

        public UnitGroup Data { get; private set; }

        /// <summary>
        /// The scene of the track (the track header's context menu reaches the scene's track
        /// commands through it).
        /// </summary>
        public SceneCircuit Parent => this.parent;

        public Guid Id => this.Data.Id;

        public UnitCategory Category => this.Data.Category;

        public string Name
        {
            get { return this.Data.Name; }
            set
            {
                if (this.Data.Name != value)
                {
                    this.Data.Name = value; this.NotifyPropertyChanged(nameof(this.Name));
                }
            }
        }

        /// <summary>
        /// The name the song editor gives the loaded score; it becomes the track's name.
        /// </summary>
        public string InnerName
        {
            get { return this.Name; }
            set { this.Name = value; }
        }

        /// <summary>
        /// The track's cast, chosen in the track header's cast list or Track ▸ Cast: a song track's
        /// unit sings with it, and a talk track's lines (the new ones too) speak with it.
        /// </summary>
        public string CastId
        {
            get { return this.Data.CastId; }
            set
            {
                // A list that loses its choice hands back null; a track keeps its cast then.
                if (this.Data.CastId != value && value != null)
                {
                    this.Data.CastId = value;
                    // A song track's voice is its song unit's voice, changed through the unit.
                    if (this.Category == UnitCategory.SingerSong)
                    {
                        this.OwnUnits.OfType<SingerSongCircuit>().ForEach(item => item.CastId = value);
                    }
                    if (this.Category == UnitCategory.TextVocal)
                    {
                        this.OwnUnits.OfType<TextVocalCircuit>().ToArray().ForEach(item => item.CastId = value);
                    }
                    this.NotifyCastChanged();
                    this.UnfreezeForcibly();
                }
            }
        }

        /// <summary>
        /// The casts the track can take: talk or song voices by its kind, as the lists of new tracks
        /// give them (trial casts considered); none for an audio track.
        /// </summary>
        public VocalizerSetting[] AvailableCasts
        {
            get
            {
                switch (this.Category)
                {
                    case UnitCategory.TextVocal: return ObjectHolder.ProductLibrary.AvailableTalkVocalSourcesWithConsiderTrial.ToArray();
                    case UnitCategory.SingerSong: return ObjectHolder.ProductLibrary.AvailableSongVocalSourcesWithConsiderTrial.ToArray();
                    default: return new VocalizerSetting[0];
                }
            }
        }

        /// <summary>
        /// The track header's cast button: the name of the cast the track's talk lines speak with
        /// (TrackHeader_CastButton_CastName_Multiple when they speak with several), else of the
        /// track's own cast; null while it has none.
        /// </summary>
        public string CastName
        {
            get
            {
                var castIds = this.OwnUnits.OfType<TextVocalCircuit>().Where(item => item.IsValid).Select(item => item.CastId).Distinct().ToArray();
                if (castIds.Length > 1) return Resources.TrackHeader_CastButton_CastName_Multiple;
                var castId = castIds.FirstOrDefault() ?? this.CastId;
                return this.AvailableCasts.FirstOrDefault(item => item.Id == castId)?.Name;
            }
        }

        public double Volume
        {
            get { return this.Data.Volume; }
            set
            {
                if (this.Data.Volume != value)
                {
                    this.Data.Volume = value; this.NotifyPropertyChanged(nameof(this.Volume), nameof(this.ActualVolume));
                }
            }
        }

        public double Pan
        {
            get { return this.Data.Pan; }
            set
            {
                if (this.Data.Pan != value)
                {
                    this.Data.Pan = value; this.NotifyPropertyChanged(nameof(this.Pan), nameof(this.ActualPan));
                }
            }
        }

        /// <summary>
        /// The level in dB the track sounds at: its own volume on top of the master volume.
        /// </summary>
        public double ActualVolume => this.Volume + this.parent.AudioControl.MasterVolume;

        public double ActualPan => this.Pan;

        public bool IsMuted
        {
            get { return this.Data.IsMuted; }
            set
            {
                if (this.Data.IsMuted != value)
                {
                    this.Data.IsMuted = value; this.NotifyPropertyChanged(nameof(this.IsMuted), nameof(this.IsMutedOrSilent));
                    if (this.Category == UnitCategory.SingerSong) ObjectHolder.SongEditor.SetMute(this.Id, value);
                }
            }
        }

        /// <summary>
        /// Solo mutes every other track of the scene; clearing it unmutes them all.
        /// </summary>
        public bool IsSolo
        {
            get { return this.Data.IsSolo; }
            set
            {
                if (this.Data.IsSolo == value) return;

                this.Data.IsSolo = value; this.NotifyPropertyChanged(nameof(this.IsSolo));
                if (value)
                {
                    foreach (var other in this.parent.UnitGroups.Where(item => item != this))
                    {
                        other.IsSolo = false;
                        other.IsMuted = true;
                    }
                    this.IsMuted = false;
                }
                else if (!this.parent.UnitGroups.Any(item => item.IsSolo))
                {
                    this.parent.UnitGroups.ForEach(item => item.IsMuted = false);
                }
            }
        }

        /// <summary>
        /// True when the track gives no sound: muted, or holding no valid unit.
        /// </summary>
        public bool IsMutedOrSilent => this.IsMuted || !this.HasValidUnits;

        public bool IsSelected
        {
            get { return this.isSelected; }
            set
            {
                if (this.isSelected != value)
                {
                    this.isSelected = value; this.NotifyPropertyChanged(nameof(this.IsSelected));
                    if (value)
                    {
                        this.parent.SelectedGroup = this;
                    }
                    // Track ▸ Cast lists the casts of the selected track.
                    this.parent.NotifyPropertyChanged(nameof(SceneCircuit.GroupCastSetters));
                }
            }
        }

        /// <summary>
        /// False while the track's voice is not available (a song track whose cast was not
        /// accepted); its units then read as invalid.
        /// </summary>
        public bool IsValid
        {
            get { return this.isValid; }
            set
            {
                if (this.isValid != value)
                {
                    this.isValid = value; this.NotifyPropertyChanged(nameof(this.IsValid));
                }
            }
        }

        public double Height
        {
            get { return this.Data.Height; }
            set
            {
                if (this.Data.Height != value)
                {
                    this.Data.Height = value; this.NotifyPropertyChanged(nameof(this.Height));
                }
            }
        }

        /// <summary>
        /// The units of this track, as a view over the scene's units.
        /// </summary>
        public ICollectionView Units { get; private set; }

        public bool HasValidUnits => this.OwnUnits.Any(item => item.IsValid);

        /// <summary>
        /// The end of the last unit of the track; null when it has no timed unit.
        /// </summary>
        public TimeSpan? Duration => this.OwnUnits.OfType<TimedUnitCircuit>().Max(item => item.EndTime);

        /// <summary>
        /// Where a unit appended to the track goes: after its last unit, at the alignment interval.
        /// </summary>
        public TimeSpan ExpectedNextLocation => this.Duration.HasValue ? this.Duration.Value + ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval : TimeSpan.Zero;

        public bool IsFrozen => this.frozenSoundPath != null;

        public Performance Performance { get; private set; }

        /// <summary>
        /// The track header's icon: the portrait the image map holds for the given cast, or for
        /// the track's own cast when none is given.
        /// </summary>
        public PortraitImageSetting GroupIconSetting { get; private set; }

        public void ResetGroupIconSetting(string castId)
        {
            this.GroupIconSetting = ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap[this.Category, castId ?? this.CastId];
            this.NotifyPropertyChanged(nameof(GroupIconSetting));
        }

        // The commands of the track's lane (Lane)

        /// <summary>Units dragged onto the lane move to this track, the grabbed one to the drop point.</summary>
        public ICommand ReceivedWalkerCommand { get; private set; }

        /// <summary>Units dropped on units of their own lane (the lane asked first) move to a new track below.</summary>
        public ICommand WalkersCollidedCommand { get; private set; }

        /// <summary>A song unit is not dragged: a song keeps its place.</summary>
        public ICommand QueryDragCommand { get; private set; }

        /// <summary>WAV files dropped on the lane are imported from the drop point (on this track when it is an audio track).</summary>
        public ICommand DropFilesCommand { get; private set; }

        /// <summary>
        /// The lane menu's Input sentence (and Enter on the menu) on a talk track: TextInputDialog2 adds the
        /// lines to this track from the menu's point (LastContextMenuPosition); null on other tracks.
        /// </summary>
        public ICommand InputSentenceCommand { get; private set; }

        /// <summary>
        /// The lane menu's Move: the track's targeted units, in start-time order, move where RelativeTimeInputDialog
        /// says (SceneCircuit.RelocateUnits), pushing the units in their way while the auto alignment of the track's
        /// kind is on. A song keeps its place, as it isn't dragged.
        /// </summary>
        public ICommand MoveUnitsCommand { get; private set; }

        public UnitGroupCircuit(SceneCircuit parent, UnitGroup data)
        {
            if (parent == null || data == null)
                throw new ArgumentException();

            this.parent = parent;
            this.Data = data;
            this.Performance = new Redrawing();
            this.Units = new ListCollectionView((IList)parent.Units) { Filter = item => (item as UnitCircuit).GroupId == this.Id };

            this.ReceivedWalkerCommand = DelegateCommand.Create<ReceivedWalkerCommandParameter>(parameter => this.Receive(this, parameter));
            this.WalkersCollidedCommand = DelegateCommand.Create<ReceivedWalkerCommandParameter>(parameter =>
            {
                using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
                {
                    var group = this.parent.AddGroup(this.Category, this.parent.UnitGroups.IndexOf(this) + 1);
                    if (group != null) this.Receive(group, parameter);
                }
            });
            this.QueryDragCommand = DelegateCommand.Create<GeneralQuery>(query => query.Result = query.Material is SingerSongCircuit);
            this.DropFilesCommand = DelegateCommand.Create<object[]>(parameter =>
            {
                var filePaths = (parameter[0] as string[] ?? new string[0]).Where(item => string.Equals(Path.GetExtension(item), ".wav", StringComparison.OrdinalIgnoreCase)).ToArray();
                if (filePaths.Any()) this.parent.ImportAudio(filePaths, this, TimeSpan.FromSeconds(this.parent.PixelsToSeconds(((Point)parameter[1]).X)));
            });
            this.MoveUnitsCommand = DelegateCommand.Create(() => this.parent.RelocateUnits(
                this.OwnUnits.OfType<TimedUnitCircuit>().Where(item => item.IsTargeted && item.StartTime != null).OrderBy(item => item.StartTime).ToArray(),
                this.Category == UnitCategory.OuterAudio ? ObjectHolder.RuntimeSettings.Track.AllowsInterruptForAudio : ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt),
                () => this.Category != UnitCategory.SingerSong);
            if (data.Category == UnitCategory.TextVocal)
                this.InputSentenceCommand = DelegateCommand.Create(() => new UIs.TextInputDialog2 { Owner = App.Current.MainWindow, DataContext = new TextInputDialog2Circuit(this) }.ShowDialog());
        }

        /// <summary>
        /// Moves the dragged units to <paramref name="group"/> (a track of their kind only): the
        /// grabbed one starts at the drop point (seconds), the others keep their distance to it.
        /// </summary>
        private void Receive(UnitGroupCircuit group, ReceivedWalkerCommandParameter parameter)
        {
            var units = parameter.WalkerData.OfType<TimedUnitCircuit>().ToArray();
            if (!units.Any() || units.Any(item => item.Category != group.Category)) return;
            var destination = TimeSpan.FromSeconds(parameter.Location) - (units[parameter.BaseWalkerIndex].StartTime.Value - units.First().StartTime.Value);
            // A frozen track's sound no longer matches once its units move.
            UnfreezeAllOf(group => units.Any(item => item.GroupId == group.Id), false);
            this.parent.RelocateUnits(units, group.Id, destination, false);
        }

        private System.Collections.Generic.IEnumerable<UnitCircuit> OwnUnits => this.parent.Units.Where(item => item.GroupId == this.Id);

        public void Perform(object direction = null)
        {
            this.Performance.Cue(direction);
        }

        public void UpdateUnitList()
        {
            this.Units.Refresh();
            this.NotifyPropertyChanged(nameof(this.Units), nameof(this.HasValidUnits), nameof(this.IsMutedOrSilent));
        }

        public void NotifyCastChanged()
        {
            this.NotifyPropertyChanged(nameof(this.CastId), nameof(this.CastName));
            this.OwnUnits.OfType<TextVocalCircuit>().ForEach(item => item.NotifyCastChanged());
            if (this.IsSelected) this.parent.GroupCastSetters.ForEach(item => item.Refresh());
        }

        /// <summary>
        /// From the track header's volume knob (KnobControlAdaptation.EditedCommand) when an edit
        /// ends, with the value before and after it: the change becomes one undo step.
        /// </summary>
        public ICommand VolumeEditedCommand => this.volumeEditedCommand ?? (this.volumeEditedCommand = CreateEditedCommand(value => this.Volume = value));

        /// <summary>
        /// From the track header's pan knob, as <see cref="VolumeEditedCommand"/>.
        /// </summary>
        public ICommand PanEditedCommand => this.panEditedCommand ?? (this.panEditedCommand = CreateEditedCommand(value => this.Pan = value));

        // フリーズ

        /// <summary>
        /// Track ▸ Freeze and the track header's freeze button: a track is frozen after
        /// Message_Confirm_FreezeTrack (an empty one can't be), a frozen one unfrozen after
        /// Message_Confirm_UnfreezeTrack. A song track isn't frozen: its units give no sound of their
        /// own (the song editor plays them), so its frozen sound would be silence.
        /// </summary>
        public ICommand FreezeCommand => this.freezeCommand ?? (this.freezeCommand = DelegateCommand.Create(() =>
        {
            if (this.IsFrozen)
            {
                if (Notice.ShowQuestion(Resources.Message_Confirm_UnfreezeTrack) == MessageBoxResult.Yes) this.UnfreezeForcibly();
            }
            else if (!this.HasValidUnits)
            {
                Notice.ShowInformation(Resources.Message_Information_CanNotFreezeEmptyTrack);
            }
            else if (Notice.ShowQuestion(Resources.Message_Confirm_FreezeTrack) == MessageBoxResult.Yes)
            {
                this.parent.AudioControl.Stop();
                try
                {
                    this.Freeze();
                }
                catch (Exception exception)
                {
                    Logger.WriteErrorLog(exception);
                    Notice.ShowError(Resources.Message_Error_FreezeTrack);
                }
            }
            // The header's toggle button shows the track's state again when it was not changed.
            this.NotifyPropertyChanged(nameof(this.IsFrozen));
        }, () => this.Category != UnitCategory.SingerSong));

        /// <summary>
        /// Renders the track once into a work file; from then on playback and mixdown take that
        /// sound instead of its units.
        /// </summary>
        public void Freeze()
        {
            if (this.IsFrozen) return;

            var path = Path.Combine(App.Current.GenericWorkAreaPath, this.Id.ToString("N") + ".wav");
            using (var player = new SoundPlayer())
            {
                foreach (var unit in this.OwnUnits.OfType<TimedUnitCircuit>().Where(item => item.IsValid))
                {
                    unit.Schedule(player, TimeSpan.Zero, null);
                }
                player.SaveSchedule(path);
            }
            this.frozenSoundPath = path;
            this.NotifyPropertyChanged(nameof(this.IsFrozen));
        }

        public void UnfreezeForcibly()
        {
            if (!this.IsFrozen) return;

            this.EndPlaying();
            try { File.Delete(this.frozenSoundPath); } catch (IOException) { }
            this.frozenSoundPath = null;
            this.NotifyPropertyChanged(nameof(this.IsFrozen));
        }

        /// <summary>
        /// Unfreezes the frozen tracks of the current scene that match; true when one was.
        /// </summary>
        public static bool UnfreezeAllOf(Func<UnitGroupCircuit, bool> predicate, bool redraws)
        {
            var targets = App.Current.MainWindowCircuit.CurrentScene.UnitGroups.Where(item => item.IsFrozen && predicate(item)).ToArray();
            foreach (var target in targets)
            {
                target.UnfreezeForcibly();
                if (redraws) target.Perform();
            }
            return targets.Any();
        }

        private SoundBuffer frozenSound;

        /// <summary>
        /// Schedules the frozen sound from startLine, up to deadEnd when one is given. The units
        /// were rendered with the track's volume and pan (Freeze), so the sound plays as it is.
        /// </summary>
        public void ScheduleForPlaying(SoundPlayer player, TimeSpan startLine = default(TimeSpan), TimeSpan? deadEnd = null)
        {
            if (!this.IsFrozen) return;

            var end = deadEnd ?? this.Duration ?? TimeSpan.Zero;
            if (end <= startLine) return;

            this.EndPlaying();
            this.frozenSound = new SoundBuffer(48000u, 2u);
            this.frozenSound.StoreFile(this.frozenSoundPath, startLine, end - startLine);
            player.Schedule(new GeneralDescription(TimeSpan.Zero, end - startLine, this.frozenSound));
        }

        /// <summary>
        /// Releases the sound scheduled by ScheduleForPlaying.
        /// </summary>
        public void EndPlaying()
        {
            if (this.frozenSound != null)
            {
                this.frozenSound.Dispose();
                this.frozenSound = null;
            }
        }
    }
}
