using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
	/// <summary>
	/// The scene's state: its tracks and units over the Scene data, the selected track, the talk
	/// editor and the playback control, the playback cursor and the repeat and dead-end points.
	/// </summary>
	public sealed partial class SceneCircuit : ViewModelBase
	{
		private TextVocalCircuit currentlyPlayingTextVocal;
		private IEnumerable<AddTrackDataList> addableTracks;
		private bool addableTrackListIsOpened;
		private RelativeTimeInputDialogCircuit relativeTimeInputDialogCircuit;
		private PortraitImageSetting portraitImageSetting;
		private UnitGroupCircuit selectedGroup;
		private TimeSpan playbackTime;
		private SongMeter meter;
		private TimeSpan duration;
		private TimeSpan deadEnd;
		private TimeSpan repeatPoint;
		private bool specifiesDeadEnd;
		private bool specifiesRepeatPoint;
		private TimeBase timeBase;
		private double lengthPerSecond = 100d;
		private double scaleFactor = 1d;
		private double groupListHeightRate = 1d;
		private readonly IHolder unitSynchronizer;
		private readonly IHolder groupSynchronizer;

		public Scene Data { get; private set; }

		/// <summary>All units of the scene, of every track; kept in step with Data.Units.</summary>
		public ObservableCollection<UnitCircuit> Units { get; private set; }

		/// <summary>The tracks from top to bottom; kept in step with Data.UnitGroups.</summary>
		public ObservableCollection<UnitGroupCircuit> UnitGroups { get; private set; }

		public TalkEditorCircuit TalkEditor { get; private set; }

		/// <summary>The guide in the editor area, active while the selected track has neither the talk nor the song editor (none, or an audio track).</summary>
		public EditorGuideCircuit EditorGuide { get; } = new EditorGuideCircuit();

		public AudioControlCircuit AudioControl { get; private set; }

		public UnitGroupCircuit SelectedGroup
		{
			get { return selectedGroup; }
			set
			{
				if (selectedGroup == value) return;
				var former = selectedGroup;
				selectedGroup = value;
				if (former != null) former.IsSelected = false;
				if (value != null) value.IsSelected = true;
				Units.ForEach(item => item.NotifySelectedGroupChanged());
				NotifyPropertyChanged(nameof(SelectedGroup), nameof(SelectedGroupId));
				if (value != null) ChangePortraitToTypicalImage(value.Category, value.CastId);
				if (value?.Category == UnitCategory.TextVocal || value?.Category == UnitCategory.SingerSong) EditorGuide.Deactivate(); else EditorGuide.Activate();
			}
		}

		/// <summary>The Id of the selected track (Guid.Empty while none is); setting it selects the track of that Id.</summary>
		public Guid SelectedGroupId
		{
			get { return selectedGroup?.Id ?? Guid.Empty; }
			set { SelectedGroup = GroupOf(value); }
		}

		/// <summary>The track that soloes, null when none does.</summary>
		public UnitGroupCircuit CurrentSoloGroup => UnitGroups.FirstOrDefault(item => item.IsSolo);

		/// <summary>The playback cursor.</summary>
		public TimeSpan PlaybackTime
		{
			get { return playbackTime; }
			set
			{
				if (value < TimeSpan.Zero) value = TimeSpan.Zero;
				if (playbackTime == value) return;
				playbackTime = value;
				NotifyPropertyChanged(nameof(PlaybackTime), nameof(Bars), nameof(Tempo));
				// While playing, the line under the cursor is highlighted.
				if (AudioControl != null && AudioControl.IsPlaying)
					TextVocalの再生時ハイライトをアシストします.SceneCircuitのPlaybackTimeの更新とともに(this, value);
			}
		}

		/// <summary>
		/// The song's tempo and bars, which the toolbar, the ruler and the location dialog count by; read again when
		/// the song editor reports an edit or a cleared history, and after an undo or a redo (NotifySongMeterChanged).
		/// </summary>
		public SongMeter Meter => meter ?? (meter = SongMeter.OfSong());

		/// <summary>The song's tempo at the playback cursor.</summary>
		public double Tempo => Meter.TempoAt(PlaybackTime);

		/// <summary>
		/// The playback cursor as the toolbar's bars display shows it: the song's bar (from 0, as the song editor and
		/// the location dialog count), the beat (from 1) and the clock within the beat.
		/// </summary>
		public int[] Bars => Meter.LocationAt(PlaybackTime);

		public void NotifySongMeterChanged()
		{
			meter = null;
			NotifyPropertyChanged(nameof(Meter), nameof(Tempo), nameof(Bars));
		}

		/// <summary>The length of the timeline; it grows with ExtendDuration and never below the content.</summary>
		public TimeSpan Duration
		{
			get { return duration; }
			private set
			{
				if (duration == value) return;
				duration = value;
				NotifyPropertyChanged(nameof(Duration), nameof(TimelineWidth));
			}
		}

		/// <summary>The end of the last unit of any track.</summary>
		public TimeSpan ContentDuration => Units.OfType<TimedUnitCircuit>().Where(item => item.IsValid && item.EndTime.HasValue).Select(item => item.EndTime.Value).DefaultIfEmpty(TimeSpan.Zero).Max();

		public TimeSpan DeadEnd
		{
			get { return deadEnd; }
			set
			{
				if (deadEnd == value) return;
				deadEnd = value;
				NotifyPropertyChanged(nameof(DeadEnd));
			}
		}

		public bool SpecifiesDeadEnd
		{
			get { return specifiesDeadEnd; }
			set
			{
				if (specifiesDeadEnd == value) return;
				specifiesDeadEnd = value;
				NotifyPropertyChanged(nameof(SpecifiesDeadEnd));
			}
		}

		public TimeSpan RepeatPoint
		{
			get { return repeatPoint; }
			set
			{
				if (repeatPoint == value) return;
				repeatPoint = value;
				NotifyPropertyChanged(nameof(RepeatPoint));
			}
		}

		public bool SpecifiesRepeatPoint
		{
			get { return specifiesRepeatPoint; }
			set
			{
				if (specifiesRepeatPoint == value) return;
				specifiesRepeatPoint = value;
				NotifyPropertyChanged(nameof(SpecifiesRepeatPoint));
			}
		}

		/// <summary>Whether the ruler counts in time or in bars.</summary>
		public TimeBase TimeBase
		{
			get { return timeBase; }
			set
			{
				if (timeBase == value) return;
				timeBase = value;
				NotifyPropertyChanged(nameof(TimeBase));
			}
		}

		/// <summary>The ruler's length of one second in pixels at scale 1 (the timeline binds the ruler to it).</summary>
		public double LengthPerSecond
		{
			get { return lengthPerSecond; }
			set
			{
				if (lengthPerSecond == value || value <= 0) return;
				lengthPerSecond = value;
				NotifyPropertyChanged(nameof(LengthPerSecond), nameof(TimelineWidth));
			}
		}

		/// <summary>The timeline's zoom.</summary>
		public double ScaleFactor
		{
			get { return scaleFactor; }
			set
			{
				if (scaleFactor == value || value <= 0) return;
				scaleFactor = value;
				NotifyPropertyChanged(nameof(ScaleFactor), nameof(TimelineWidth));
			}
		}

		/// <summary>
		/// The timeline's vertical zoom (the lanes' vertical slider, タイムライン縦ズーム用ScaleRateConverter):
		/// every track is 96 pixels times this rate high, the new ones too.
		/// </summary>
		public double GroupListHeightRate
		{
			get { return groupListHeightRate; }
			set
			{
				if (groupListHeightRate == value || value <= 0) return;
				groupListHeightRate = value;
				UnitGroups.ForEach(item => item.Height = 96d * value);
				NotifyPropertyChanged(nameof(GroupListHeightRate));
			}
		}

		public bool ShowsCharacterVisual => ObjectHolder.RuntimeSettings.Ambient.ShowsCharacterVisual;

		public PortraitImageSetting PortraitImageSetting
		{
			get { return portraitImageSetting; }
			set
			{
				if (portraitImageSetting == value) return;
				portraitImageSetting = value;
				NotifyPropertyChanged(nameof(PortraitImageSetting), nameof(UpsideRightWidth));
			}
		}

		/// <summary>The width of the portrait column beside the editors; none while no portrait is shown.</summary>
		public double UpsideRightWidth => ShowsCharacterVisual && portraitImageSetting != null ? double.NaN : 0d;

		public double PixelsToSeconds(double pixels) => pixels / (LengthPerSecond * ScaleFactor);

		public double SecondsToPixels(double seconds) => seconds * LengthPerSecond * ScaleFactor;

		/// <summary>The lanes' width: the timeline's length at the present scale.</summary>
		public double TimelineWidth => SecondsToPixels(Duration.TotalSeconds);

		public UnitGroupCircuit GroupOf(Guid? id) => id.HasValue ? UnitGroups.SingleOrDefault(item => item.Id == id) : null;

		/// <summary>Lengthens the timeline to hold <paramref name="endTime"/>; it is never shortened here.</summary>
		public void ExtendDuration(TimeSpan endTime)
		{
			if (endTime > Duration) Duration = endTime;
		}

		/// <summary>The gap the automatic alignment leaves between units of a track of this kind.</summary>
		public TimeSpan AutoAlignmentIntervalOf(UnitCategory category) => category == UnitCategory.SingerSong ? TimeSpan.Zero : ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval;

		/// <summary>
		/// Whether moving units across tracks takes <paramref name="unit"/> along: every valid timed
		/// unit but song units (a song keeps its place), and frozen tracks only when
		/// <paramref name="includesFrozen"/>.
		/// </summary>
		public bool トラック横断整列による移動対象か(TimedUnitCircuit unit, bool includesFrozen)
		{
			if (unit == null || unit.Category == UnitCategory.SingerSong) return false;
			var group = unit.Group;
			return group != null && (includesFrozen || !group.IsFrozen);
		}

		// 単位の追加・削除

		/// <summary>Removes the units from the scene as one undo step.</summary>
		public void RemoveUnits(IEnumerable<UnitCircuit> targets)
		{
			var removed = targets.Where(item => Units.Contains(item)).ToArray();
			if (!removed.Any()) return;
			var groups = removed.Select(item => item.Group).Where(item => item != null).Distinct().ToArray();
			ObjectHolder.UndoBuffer.Record(() => RemoveUnitsCore(removed, groups), () =>
			{
				removed.ForEach(item => Units.Add(item));
				RefreshGroups(groups);
			});
			RemoveUnitsCore(removed, groups);
		}

		public void RemoveUnit(UnitCircuit target) => RemoveUnits(new[] { target });

		private void RemoveUnitsCore(UnitCircuit[] removed, UnitGroupCircuit[] groups)
		{
			removed.ForEach(item => Units.Remove(item));
			RefreshGroups(groups);
		}

		private void RefreshGroups(IEnumerable<UnitGroupCircuit> groups)
		{
			foreach (var group in groups)
			{
				group.UnfreezeForcibly();
				group.UpdateUnitList();
				group.NotifyCastChanged();
			}
			TalkEditor.RefreshList();
		}

		/// <summary>Adds an empty line to the talk track of <paramref name="baseUnit"/> (the selected track without one), above or below it.</summary>
		public void AddTextVocal(UnitCircuit baseUnit, bool belowBase) => AddTextVocal(baseUnit as TextVocalCircuit, belowBase, null, null);

		/// <summary>
		/// Adds a line with <paramref name="text"/> and <paramref name="castId"/> (an empty line when
		/// both are null) to the talk track of <paramref name="baseUnit"/>, or of the selected track,
		/// above or below the base line; the lines after it move back by the new line's length.
		/// </summary>
		public TextVocalCircuit AddTextVocal(TextVocalCircuit baseUnit, bool belowBase, string text, string castId)
		{
			var group = baseUnit?.Group ?? SelectedGroup;
			if (group == null || group.Category != UnitCategory.TextVocal) return null;
			var unit = TextVocalCircuit.CreateInheritedEmpty(this, group, belowBase ? null : baseUnit);
			if (castId != null) unit.CastId = castId;
			if (belowBase && baseUnit != null) unit.StartTime = baseUnit.EndTime + AutoAlignmentIntervalOf(UnitCategory.TextVocal);
			TalkEditor.AddUnits(new[] { unit });
			if (text != null) unit.Text = text;
			return unit;
		}

		/// <summary>
		/// Adds the lines of <paramref name="text"/> spoken by <paramref name="castId"/> from
		/// <paramref name="startTime"/> to the talk track of <paramref name="baseUnit"/> or the
		/// selected one (a new track when there is none); with <paramref name="appliesAutoAlignment"/>
		/// the units they meet move back.
		/// </summary>
		public void AddTextVocalsAt(string text, string castId, TimeSpan startTime, TextVocalCircuit baseUnit, bool appliesAutoAlignment)
		{
			AddTextVocalsAt(text, castId, startTime, baseUnit?.Group, appliesAutoAlignment);
		}

		public void AddTextVocalsAt(string text, string castId, TimeSpan startTime, UnitGroupCircuit entryGroup, bool appliesAutoAlignment)
		{
			var group = entryGroup ?? SelectedGroup;
			using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
			{
				if (group == null || group.Category != UnitCategory.TextVocal)
				{
					var newGroup = new UnitGroupCircuit(this, new UnitGroup(UnitCategory.TextVocal)) { Height = 96d * GroupListHeightRate, IsMuted = (CurrentSoloGroup != null) };
					var index = group == null ? UnitGroups.Count : UnitGroups.IndexOf(group) + 1;
					ObjectHolder.UndoBuffer.Record(() => UnitGroups.Insert(index, newGroup), () => UnitGroups.Remove(newGroup));
					UnitGroups.Insert(index, newGroup);
					group = newGroup;
				}
				var units = CreateTextVocalsFromSentence(text, castId, startTime, group, false);
				if (!units.Any()) return;
				units.ForEach(item => item.GroupId = group.Id);
				if (appliesAutoAlignment)
				{
					// The units of the track from the start time on move back so that they begin one
					// interval after the new lines.
					var following = Units.OfType<TimedUnitCircuit>().Where(item => item.GroupId == group.Id && item.IsValid && item.StartTime >= startTime).OrderBy(item => item.StartTime).ToArray();
					var end = (units.Last().EndTime ?? startTime) + AutoAlignmentIntervalOf(UnitCategory.TextVocal);
					if (following.Any() && following.First().StartTime < end)
					{
						var shift = end - following.First().StartTime.Value;
						ObjectHolder.UndoBuffer.Record(() => following.ForEach(item => item.StartTime += shift), () => following.ForEach(item => item.StartTime -= shift));
						following.ForEach(item => item.StartTime += shift);
						ExtendDuration(following.Last().EndTime ?? end);
					}
				}
				ObjectHolder.UndoBuffer.Record(values => TalkEditor.AddUnits(values), values => TalkEditor.RemoveUnits(values), units);
				TalkEditor.AddUnits(units);
				SelectedGroup = group;
				group.NotifyCastChanged();
				ExtendDuration(units.Last().EndTime ?? startTime);
			}
		}

		/// <summary>
		/// One talk unit per line of <paramref name="sentence"/> for <paramref name="castId"/>, laid
		/// end to end from <paramref name="startTime"/> at the alignment interval (unpronounceable
		/// lines are skipped).
		/// </summary>
		private TextVocalCircuit[] CreateTextVocalsFromSentence(string sentence, string castId, TimeSpan startTime, UnitGroupCircuit group, bool suppressesNotice)
		{
			var result = new List<TextVocalCircuit>();
			var location = startTime;
			foreach (var line in (sentence ?? string.Empty).Split(new[] { "\r\n", "\n", "\r" }, StringSplitOptions.RemoveEmptyEntries).Where(item => item.IsPronounceable()))
			{
				var unit = new TextVocalCircuit(this, new TextVocal(castId) { GroupId = group?.Id, StartTime = location });
				unit.InnerText = line;
				result.Add(unit);
				location = (unit.EndTime ?? location) + AutoAlignmentIntervalOf(UnitCategory.TextVocal);
			}
			return result.ToArray();
		}

		/// <summary>The silence a field of only pauses ("、" "。" or a length in seconds) stands for.</summary>
		private static TimeSpan SilenceToInterval(string token)
		{
			double seconds;
			if (double.TryParse(token, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds) && seconds >= 0)
				return TimeSpan.FromSeconds(seconds);
			return TimeSpan.FromTicks(ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval.Ticks * Math.Max(1, token.Length));
		}

		/// <summary>A talk track always keeps one empty line to type into.</summary>
		public void TextVocal要素が無かったら補充(Guid? groupId)
		{
			var group = GroupOf(groupId);
			if (group == null || group.Category != UnitCategory.TextVocal) return;
			if (Units.OfType<TextVocalCircuit>().Any(item => item.GroupId == groupId && !item.IsValidOnList)) return;
			Units.Add(TextVocalCircuit.CreateInheritedEmpty(this, group));
			group.UpdateUnitList();
		}

		/// <summary>Lengthens the timeline when an edited line now ends beyond it.</summary>
		public void BringIntoTimeline(TimedUnitCircuit unit)
		{
			if (unit != null && unit.IsValid && unit.EndTime.HasValue) ExtendDuration(unit.EndTime.Value);
		}

		// 音声・辞書の更新

		/// <summary>Lets the tracks and lines read the cast lists again (after a voice was added or removed).</summary>
		public void UpdateVocalList()
		{
			UnitGroups.ForEach(item => item.NotifyCastChanged());
			NotifyPropertyChanged(nameof(AddableTracks));
		}

		/// <summary>Shows the portrait of the selected track's cast again once a product was authorised.</summary>
		public void UpdatePortraitImage(Guid? packageCode)
		{
			if (SelectedGroup != null) ChangePortraitToTypicalImage(SelectedGroup.Category, SelectedGroup.CastId);
		}

		/// <summary>Takes in the voices and features of products installed while the editor runs.</summary>
		public void 起動後にインストールされた製品を認識するための儀式()
		{
			VocalizerCoordinator.ReloadAll();
			UpdateVocalList();
			NotifyNewFeatureAddtion();
		}

		/// <summary>While a line plays, its track shows the line's cast.</summary>
		public void ChangeGroupIconToTypicalImage(TextVocalCircuit unit)
		{
			unit?.Group?.ResetGroupIconSetting(unit.CastId);
		}
	}
}
