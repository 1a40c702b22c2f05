using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Xml.Linq;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
	/// <summary>
	/// The scene's construction from its data, its commands (tracks, ruler, portrait, import and
	/// export) and the groupwise undo of the MusicXML import.
	/// </summary>
	public sealed partial class SceneCircuit : ViewModelBase
	{
		public SongEditorCircuit SongEditor { get; private set; }

		// File ▸ Import audio/text, File ▸ Export track and Talk ▸ Input sentence, over the scene's own jobs (the main window's menu has the other exports)
		public ICommand ImportAudioCommand { get; private set; }
		public ICommand ImportTextCommand { get; private set; }
		public ICommand ImportAozoraBunkoTextCommand { get; private set; }
		public ICommand InputSentenceCommand { get; private set; }
		public ICommand ExportTrackCommand { get; private set; }
		/// <summary>File ▸ Export ▸ Waveform for each text and a talk lane's menu: WaveformsExportDialogForTalkTrack for the given talk track (the selected one from the main menu).</summary>
		public ICommand ExportWaveformForEachTextCommand { get; private set; }

		/// <summary>
		/// Builds the scene over <paramref name="data"/>; without data a new scene is made with the
		/// tracks of the initial track setting (one talk track when none is set).
		/// </summary>
		public SceneCircuit(Scene data)
		{
			var isNew = data == null;
			Data = data ?? new Scene();
			// A track's unit list is a view over Units, and a unit finds its track among UnitGroups:
			// the tracks come first over an empty Units, then the units.
			Units = new ObservableCollection<UnitCircuit>();
			UnitGroups = new ObservableCollection<UnitGroupCircuit>(Data.UnitGroups.Select(item => new UnitGroupCircuit(this, item)));
			foreach (var item in Data.Units) Units.Add(CreateUnitCircuit(item));
			groupSynchronizer = ObservableCollectionSynchronizer.Create(Data.UnitGroups, UnitGroups, item => new UnitGroupCircuit(this, item), item => item.Data);
			unitSynchronizer = ObservableCollectionSynchronizer.Create(Data.Units, Units, CreateUnitCircuit, item => item.Data);
			TalkEditor = new TalkEditorCircuit(this);
			AudioControl = new AudioControlCircuit(this, Data.AudioControl);
			SongEditor = new SongEditorCircuit(this);
			// The song editor's tool and mode saved with the scene apply at the next song track selection.
			SongEditor.SetPreservedState(Data);

			if (isNew)
			{
				var definitions = ObjectHolder.RuntimeSettings.Track.InitialTracks.Any()
					? ObjectHolder.RuntimeSettings.Track.InitialTracks
					: new List<TrackDefinition> { new TrackDefinition(UnitCategory.TextVocal) { IsSelected = true } };
				foreach (var definition in definitions)
				{
					var group = new UnitGroupCircuit(this, new UnitGroup(definition.Category, string.IsNullOrEmpty(definition.Name) ? null : definition.Name, definition.CastId)) { Height = 96d * GroupListHeightRate };
					UnitGroups.Add(group);
					if (group.Category == UnitCategory.SingerSong) AddSongUnit(group);
					if (definition.IsSelected) SelectedGroup = group;
				}
			}
			UnitGroups.Where(item => item.Category == UnitCategory.TextVocal).ToArray().ForEach(item => TextVocal要素が無かったら補充(item.Id));
			ExtendDuration(ContentDuration);
			if (SelectedGroup == null) SelectedGroup = UnitGroups.FirstOrDefault();
			// The portrait chosen last (ModifyPortraitImageSetting keeps it in the settings) while the selection chose none.
			if (portraitImageSetting == null && !string.IsNullOrWhiteSpace(ObjectHolder.RuntimeSettings.Ambient.PortraitImage))
				portraitImageSetting = ObjectHolder.PortraitImageServer.FirstOrDefault(item => item.PreservableImagePath == ObjectHolder.RuntimeSettings.Ambient.PortraitImage);

			AddGroupCommand = DelegateCommand.Create<UnitCategory>(category => AddGroup(category, UnitGroups.Count), IsAddable);
			AddGroupToAboveCommand = DelegateCommand.Create<UnitGroupCircuit>(group => AddGroupBeside(group, false), group => IsAddable((group ?? SelectedGroup)?.Category ?? UnitCategory.TextVocal));
			AddGroupToBelowCommand = DelegateCommand.Create<UnitGroupCircuit>(group => AddGroupBeside(group, true), group => IsAddable((group ?? SelectedGroup)?.Category ?? UnitCategory.TextVocal));
			QueryAddableTracksCommand = DelegateCommand.Create(() => AddableTracks = EnumerateAddableTracks().ToArray());
			ShowAddableTrackListCommand = DelegateCommand.Create(ShowAddableTrackList);
			RearrangeGroupContentsCommand = DelegateCommand.Create<UnitGroupCircuit>(group => RearrangeGroupContents(group ?? SelectedGroup));
			ClearGroupContentsCommand = DelegateCommand.Create<UnitGroupCircuit>(group => ClearGroupContents(group ?? SelectedGroup));
			MoveGroupUpCommand = DelegateCommand.Create<UnitGroupCircuit>(group => MoveGroup(group ?? SelectedGroup, -1));
			MoveGroupDownCommand = DelegateCommand.Create<UnitGroupCircuit>(group => MoveGroup(group ?? SelectedGroup, +1));
			DuplicateGroupCommand = DelegateCommand.Create<UnitGroupCircuit>(group => DuplicateGroup(group ?? SelectedGroup));
			SongDurationChangedCommand = DelegateCommand.Create(UpdateSongDurations);
			RulerClickCommand = DelegateCommand.Create<double>(seconds => PlaybackTime = TimeSpan.FromSeconds(seconds));
			RulerDoubleClickCommand = DelegateCommand.Create<double>(seconds =>
			{
				AudioControl.Stop();
				PlaybackTime = TimeSpan.FromSeconds(seconds);
				AudioControl.Play(false);
			});
			CharacterPortrait_ChangeImageCommand = DelegateCommand.Create(ChangePortraitImage);
			CharacterPortrait_OpenFolderCommand = DelegateCommand.Create(() =>
			{
				Directory.CreateDirectory(PortraitImageServer.UserFolderPath);
				Process.Start(PortraitImageServer.UserFolderPath);
			});
			ImportAudioCommand = DelegateCommand.Create(ImportAudio);
			ImportTextCommand = DelegateCommand.Create(() => ImportText(false));
			ImportAozoraBunkoTextCommand = DelegateCommand.Create(() => ImportText(true));
			InputSentenceCommand = DelegateCommand.Create(InputSentence);
			ExportTrackCommand = DelegateCommand.Create(Execute_ExportTrack, () => UnitGroups.Any(item => item.Category == UnitCategory.SingerSong));
			ExportWaveformForEachTextCommand = DelegateCommand.Create<UnitGroupCircuit>(
				group => new WaveformsExportDialogForTalkTrack { Owner = App.Current.MainWindow, DataContext = new WaveformsExportDialogCircuitForTalkTrack(group ?? SelectedGroup) }.ShowDialog(),
				group => (group ?? SelectedGroup)?.Category == UnitCategory.TextVocal);
		}

		private GroupCastSetterCircuit[] groupCastSetters;
		private UnitGroupCircuit groupCastSettersOwner;

		/// <summary>
		/// Track ▸ Cast: a checkable item for each cast the selected track can take
		/// (GroupCastSetterCircuit puts it on the selected track), made anew for another selected
		/// track; none for an audio track.
		/// </summary>
		public IEnumerable<GroupCastSetterCircuit> GroupCastSetters
		{
			get
			{
				if (groupCastSetters == null || groupCastSettersOwner != SelectedGroup)
				{
					GroupCastSetterCircuit[] setters = null;
					setters = (SelectedGroup?.AvailableCasts ?? new VocalizerSetting[0]).Select(item => new GroupCastSetterCircuit(() => setters, item.Name, item.Id)).ToArray();
					groupCastSetters = setters;
					groupCastSettersOwner = SelectedGroup;
				}
				return groupCastSetters;
			}
		}

		private UnitCircuit CreateUnitCircuit(Unit data)
		{
			switch (data.Category)
			{
				case UnitCategory.TextVocal: return new TextVocalCircuit(this, data as TextVocal);
				case UnitCategory.SingerSong: return new SingerSongCircuit(this, data as SingerSong);
				case UnitCategory.OuterAudio: return new OuterAudioCircuit(this, data as OuterAudio);
				default: throw new ArgumentException(data.Category.ToString());
			}
		}

		/// <summary>Lets go of the scene: playback, the collections' links and the units.</summary>
		public void Clear()
		{
			AudioControl.Close();
			SongEditor.Dispose();
			UnitGroups.Where(item => item.Category == UnitCategory.SingerSong).ForEach(item => ObjectHolder.SongEditor.RemoveSong(item.Id));
			unitSynchronizer.Dispose();
			groupSynchronizer.Dispose();
			Units.ForEach(item => item.Destroy());
		}

		/// <summary>Refreshes the unit lists of every track and the talk editor.</summary>
		public void UpdateUnitList()
		{
			UnitGroups.ForEach(item => item.UpdateUnitList());
			TalkEditor.RefreshList();
		}

		private void HandleUnexpectedException(Exception exception)
		{
			Logger.WriteErrorLog(exception);
			Notice.ShowError(exception);
		}

		// トラック操作

		/// <summary>
		/// Whether the licence lets a track of <paramref name="category"/> be added: a talk or song
		/// track needs that editor's feature (ProductLibrary.TalkIsAvailable/SongIsAvailable). The
		/// Add commands and the track list (EnumerateAddableTracks) take this one rule.
		/// </summary>
		private static bool IsAddable(UnitCategory category)
		{
			switch (category)
			{
				case UnitCategory.TextVocal: return ObjectHolder.ProductLibrary.TalkIsAvailable;
				case UnitCategory.SingerSong: return ObjectHolder.ProductLibrary.SongIsAvailable;
				default: return true;
			}
		}

		private IEnumerable<AddTrackDataList> EnumerateAddableTracks()
		{
			if (IsAddable(UnitCategory.TextVocal))
				yield return new AddTrackDataList(UnitCategory.TextVocal, null, Resources.Fragment_TalkTrack);
			if (IsAddable(UnitCategory.SingerSong))
				foreach (var cast in ObjectHolder.ProductLibrary.AvailableSongVocalSourcesWithConsiderTrial)
					yield return new AddTrackDataList(UnitCategory.SingerSong, cast.Id, cast.Name);
			yield return new AddTrackDataList(UnitCategory.OuterAudio, null, Resources.Fragment_AudioTrack);
		}

		/// <summary>
		/// Track ▸ Add ▸ Track list: TrackAddingDialog lists the tracks that can be added
		/// (QueryAddableTracksCommand); the chosen one is added at the end with its cast.
		/// </summary>
		private void ShowAddableTrackList()
		{
			AddableTracks = EnumerateAddableTracks().ToArray();
			AddableTrackListIsOpened = true;
			var dialog = new TrackAddingDialog { Owner = App.Current.MainWindow, DataContext = this };
			var chosen = dialog.ShowDialog().GetValueOrDefault() ? dialog.SelectedTrack : null;
			AddableTrackListIsOpened = false;
			if (chosen != null) AddGroup(chosen.Category, UnitGroups.Count, chosen.CastId);
		}

		private void AddGroupBeside(UnitGroupCircuit baseGroup, bool below)
		{
			baseGroup = baseGroup ?? SelectedGroup;
			var index = baseGroup == null ? UnitGroups.Count : UnitGroups.IndexOf(baseGroup) + (below ? 1 : 0);
			AddGroup(baseGroup?.Category ?? UnitCategory.TextVocal, index, baseGroup?.Category == UnitCategory.SingerSong ? baseGroup.CastId : null);
		}

		/// <summary>Inserts a new track of <paramref name="category"/> at <paramref name="index"/> (as one undo step) and selects it.</summary>
		public UnitGroupCircuit AddGroup(UnitCategory category, int index, string castId = null)
		{
			if (UnitGroups.Count(item => item.Category == category) >= ObjectHolder.MaxGroupCountMap[category])
			{
				Notice.ShowInformation(Resources.Message_Warning_ExceededTrackCount_AddTrack, category == UnitCategory.TextVocal ? Resources.Fragment_TalkTrack : category == UnitCategory.SingerSong ? Resources.Fragment_SongTrack : Resources.Fragment_AudioTrack);
				return null;
			}
			var group = new UnitGroupCircuit(this, new UnitGroup(category, null, castId)) { Height = 96d * GroupListHeightRate, IsMuted = CurrentSoloGroup != null };
			var former = SelectedGroup;
			using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
			{
				ObjectHolder.UndoBuffer.Record(() => { UnitGroups.Insert(index, group); SelectedGroup = group; }, () => { SelectedGroup = former; UnitGroups.Remove(group); });
				UnitGroups.Insert(index, group);
				if (category == UnitCategory.TextVocal) TextVocal要素が無かったら補充(group.Id);
				if (category == UnitCategory.SingerSong)
				{
					var unit = AddSongUnit(group);
					ObjectHolder.UndoBuffer.Record(() => Units.Add(unit), () => Units.Remove(unit));
				}
			}
			SelectedGroup = group;
			AddableTrackListIsOpened = false;
			return group;
		}

		/// <summary>
		/// Adds a song track's one unit, from the start of the timeline. The control makes the
		/// track's score when it is first switched to; the mute and the track's voice (when that
		/// cast is available) go into it.
		/// </summary>
		private SingerSongCircuit AddSongUnit(UnitGroupCircuit group)
		{
			var unit = new SingerSongCircuit(this) { GroupId = group.Id, StartTime = TimeSpan.Zero, Duration = TimeSpan.FromSeconds(2) };
			Units.Add(unit);
			ObjectHolder.SongEditor.ChangeSong(group.Id);
			ObjectHolder.SongEditor.SetMute(group.Id, group.IsMuted);
			if (group.CastId != null && ObjectHolder.ProductLibrary.GetAvailableSongVocalSource(group.CastId) != null) unit.CastId = group.CastId;
			return unit;
		}

		private void MoveGroup(UnitGroupCircuit group, int offset)
		{
			if (group == null) return;
			var from = UnitGroups.IndexOf(group);
			var to = from + offset;
			if (from < 0 || to < 0 || to >= UnitGroups.Count) return;
			ObjectHolder.UndoBuffer.Record(() => UnitGroups.Move(from, to), () => UnitGroups.Move(to, from));
			UnitGroups.Move(from, to);
		}

		/// <summary>Lines up the units of the track from its first one, the alignment interval apart.</summary>
		private void RearrangeGroupContents(UnitGroupCircuit group)
		{
			if (group == null) return;
			var units = Units.OfType<TimedUnitCircuit>().Where(item => item.GroupId == group.Id && item.IsValid && item.StartTime.HasValue).OrderBy(item => item.StartTime).ToArray();
			if (!units.Any()) return;
			var before = units.Select(item => item.StartTime).ToArray();
			var location = units.First().StartTime.Value;
			var after = new TimeSpan?[units.Length];
			for (var i = 0; i < units.Length; ++i)
			{
				after[i] = location;
				location += (units[i].Duration ?? TimeSpan.Zero) + AutoAlignmentIntervalOf(group.Category);
			}
			Action<TimeSpan?[]> apply = times =>
			{
				for (var i = 0; i < units.Length; ++i) units[i].StartTime = times[i];
				TalkEditor.RefreshList();
			};
			ObjectHolder.UndoBuffer.Record(() => apply(after), () => apply(before));
			apply(after);
			ExtendDuration(units.Last().EndTime ?? TimeSpan.Zero);
		}

		/// <summary>
		/// Removes every unit of the track (a talk track keeps one empty line); a song track keeps
		/// its unit and its score is emptied (undone from the score as it was).
		/// </summary>
		private void ClearGroupContents(UnitGroupCircuit group)
		{
			if (group == null) return;
			group.UnfreezeForcibly();
			if (group.Category == UnitCategory.SingerSong)
			{
				XElement song = ObjectHolder.SongEditor.GetSongXml(group.Id);
				Action clear = () =>
				{
					ObjectHolder.SongEditor.ClearSong(group.Id);
					UpdateSongDurations();
				};
				ObjectHolder.UndoBuffer.Record(clear, () =>
				{
					if (song != null && ObjectHolder.SongEditor.SetSongXml(group.Id, song, false) < 0) Notice.ShowError(Resources.Message_Error_ClearSong_Undo);
					UpdateSongDurations();
				});
				clear();
				return;
			}
			using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
			{
				RemoveUnits(Units.Where(item => item.GroupId == group.Id).ToArray());
				if (group.Category == UnitCategory.TextVocal) TextVocal要素が無かったら補充(group.Id);
			}
		}

		/// <summary>Adds a copy of the track and of its talk and audio units below it.</summary>
		private void DuplicateGroup(UnitGroupCircuit group)
		{
			if (group == null || group.Category == UnitCategory.SingerSong) return;
			if (UnitGroups.Count(item => item.Category == group.Category) >= ObjectHolder.MaxGroupCountMap[group.Category])
			{
				Notice.ShowInformation(Resources.Message_Warning_ExceededTrackCount_DuplicateTrack);
				return;
			}
			var copy = new UnitGroupCircuit(this, new UnitGroup(group.Category, group.Name, group.CastId)) { Height = group.Height, Volume = group.Volume, Pan = group.Pan };
			var units = Units.Where(item => item.GroupId == group.Id && item.IsValid).Select(item => CreateUnitCircuit(CopyData(item.Data))).ToArray();
			var index = UnitGroups.IndexOf(group) + 1;
			Action redo = () =>
			{
				UnitGroups.Insert(index, copy);
				units.ForEach(item => { Units.Add(item); item.GroupId = copy.Id; });
				copy.UpdateUnitList();
				TalkEditor.RefreshList();
			};
			ObjectHolder.UndoBuffer.Record(redo, () =>
			{
				units.ForEach(item => Units.Remove(item));
				UnitGroups.Remove(copy);
				TalkEditor.RefreshList();
			});
			redo();
			if (copy.Category == UnitCategory.TextVocal) TextVocal要素が無かったら補充(copy.Id);
			SelectedGroup = copy;
		}

		/// <summary>A copy of a unit's data with an Id of its own.</summary>
		private static Unit CopyData(Unit data)
		{
			var element = data.ToXElement();
			element.SetAttributeValue("Id", Guid.NewGuid().ToString());
			switch (data.Category)
			{
				case UnitCategory.TextVocal: return new TextVocal(element);
				case UnitCategory.OuterAudio: return new OuterAudio(element);
				default: return new SingerSong(element);
			}
		}

		/// <summary>A song unit lasts as long as the song the song editor holds for its track.</summary>
		private void UpdateSongDurations()
		{
			foreach (var unit in Units.OfType<SingerSongCircuit>().Where(item => item.Group != null))
			{
				unit.Duration = ObjectHolder.SongEditor.GetSongLength(unit.Group.Id);
				ExtendDuration(unit.EndTime ?? TimeSpan.Zero);
			}
		}

		private void ChangePortraitImage()
		{
			var circuit = new PortraitImageMappingCircuit(ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap);
			var dialog = new PortraitImageMappingDialog { Owner = App.Current.MainWindow, DataContext = circuit };
			if (dialog.ShowDialog().GetValueOrDefault() && circuit.SelectedPortraitImageSetting != null)
				ModifyPortraitImageSetting(circuit.SelectedPortraitImageSetting, circuit.PortraitImageMap, null);
		}

		// 取り込み

		/// <summary>Asks for WAV files and puts them on the selected audio track (a new one without) from the cursor on.</summary>
		private void ImportAudio()
		{
			var dialog = new Microsoft.Win32.OpenFileDialog
			{
				Title = Resources.MainMenu_File_Import_Audio,
				Filter = Resources.Dialog_FileFilter_WaveFile,
				Multiselect = true
			};
			if (dialog.ShowDialog(App.Current.MainWindow).GetValueOrDefault())
				ImportAudio(dialog.FileNames, SelectedGroup, PlaybackTime);
		}

		/// <summary>
		/// Puts the audio files on <paramref name="group"/> (a new audio track when it is none) one after
		/// the other from <paramref name="location"/>; each is resampled to 48 kHz in the background.
		/// </summary>
		public OuterAudioCircuit[] ImportAudio(IEnumerable<string> filePaths, UnitGroupCircuit group, TimeSpan location)
		{
			var result = new List<OuterAudioCircuit>();
			using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
			{
				if (group == null || group.Category != UnitCategory.OuterAudio)
					group = AddGroup(UnitCategory.OuterAudio, group == null ? UnitGroups.Count : UnitGroups.IndexOf(group) + 1);
				if (group == null) return result.ToArray();
				foreach (var filePath in filePaths)
				{
					var unit = new OuterAudioCircuit(this) { GroupId = group.Id, StartTime = location };
					Units.Add(unit);
					unit.FilePath = filePath;
					if (!unit.IsValid)
					{
						Units.Remove(unit);
						continue;
					}
					ObjectHolder.UndoBuffer.Record(() => Units.Add(unit), () => Units.Remove(unit));
					result.Add(unit);
					location = (unit.EndTime ?? location) + AutoAlignmentIntervalOf(UnitCategory.OuterAudio);
				}
				group.UpdateUnitList();
			}
			if (result.Any()) ExtendDuration(result.Last().EndTime ?? location);
			return result.ToArray();
		}

		/// <summary>Asks for a sentence (TextInputDialog) and adds its lines after the selected line (TextInputDialogCircuit.SubmitCommand).</summary>
		private void InputSentence()
		{
			new TextInputDialog { Owner = App.Current.MainWindow, DataContext = new TextInputDialogCircuit(TalkEditor.SelectedUnit as TextVocalCircuit) }.ShowDialog();
		}

		/// <summary>Asks for a text file and makes talk lines of its lines (see CreateAndAddVocalsByInputText).</summary>
		private void ImportText(bool asAozoraBunko)
		{
			var dialog = new Microsoft.Win32.OpenFileDialog
			{
				Title = Resources.Dialog_Import_Text_Title,
				Filter = Resources.Dialog_FileFilter_TextOrCSVFile
			};
			if (!dialog.ShowDialog(App.Current.MainWindow).GetValueOrDefault()) return;
			// An Aozora Bunko file (chosen as one, or told by its footer) is Shift-JIS, and its notes (［＃…］) are dropped.
			var isAozoraBunko = asAozoraBunko || TalkerEmbeddedDirective.Is青空文庫(dialog.FileName);
			var lines = File.ReadAllLines(dialog.FileName, isAozoraBunko ? System.Text.Encoding.GetEncoding("shift-jis") : ObjectHolder.RuntimeSettings.TalkEditor.OutputEncoding);
			if (isAozoraBunko) lines = lines.Select(TalkerEmbeddedDirective.TrimCommentFor青空文庫).ToArray();
			var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
			busyIndicator.Begin(Resources.Message_Information_LoadingText, false, lines.Length);
			busyIndicator.Attachment = lines;
			CreateAndAddVocalsByInputText(busyIndicator, null);
		}

		// 書き出し

		/// <summary>Asks which song tracks to write, then writes each as a WAV (see ExportTrack).</summary>
		private void Execute_ExportTrack()
		{
			var data = new TrackExportDialogCircuit(Resources.MainMenu_File_Export_WaveformOfSong, "$トラック名$.wav", UnitGroups, item => item.Category == UnitCategory.SingerSong);
			var dialog = new TrackExportDialog { Owner = App.Current.MainWindow, DataContext = data };
			if (!dialog.ShowDialog().GetValueOrDefault()) return;
			var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
			busyIndicator.Begin(Resources.Message_Information_CreatingFile, false, data.SelectedTracks.Count());
			ExportTrack(data, busyIndicator);
		}

		// MusicXML 取り込みのグループ単位のアンドゥ

		/// <summary>Writes the tracks and units as they are now to a work file; the undo reads them back from it.</summary>
		private string SaveStatesForGroupwiseUndo(IEnumerable<UnitGroup> groups, IEnumerable<Unit> units, string purpose)
		{
			var path = Path.Combine(App.Current.GenericWorkAreaPath, string.Format("{0}_{1}.xml", purpose, Guid.NewGuid().ToString("N")));
			new XElement("States",
				new XElement("Groups", groups.Select(item => item.ToXElement()).ToArray()),
				new XElement("Units", units.Select(item => item.ToXElement()).ToArray())).Save(path);
			return path;
		}

		/// <summary>Puts the saved tracks and units back in place of those of the same Id (the tracks at their positions, after <paramref name="insertionPoint"/> when new).</summary>
		private void RestoreStatesForGroupwiseUndo(string path, int insertionPoint)
		{
			var states = XElement.Load(path);
			foreach (var element in states.ElementOf("Groups").Elements())
			{
				var data = new UnitGroup(element);
				var existing = GroupOf(data.Id);
				if (existing != null)
				{
					existing.InnerName = data.Name;
					continue;
				}
				UnitGroups.Insert(Math.Min(insertionPoint++, UnitGroups.Count), new UnitGroupCircuit(this, data) { Height = data.Height });
			}
			foreach (var element in states.ElementOf("Units").Elements())
			{
				var data = new SingerSong(element);
				Units.Where(item => item.Id == data.Id).ToArray().ForEach(item => Units.Remove(item));
				Units.Add(CreateUnitCircuit(data));
			}
			UpdateUnitList();
		}

		private void Redo_ImportMusicXml(int insertionPoint, string pathForRedo)
		{
			RestoreStatesForGroupwiseUndo(pathForRedo, insertionPoint);
		}

		/// <summary>Takes back the import: the song tracks and units return to how they were saved before it.</summary>
		private void Undo_ImportMusicXml(Guid destinationId, string nameBeforeRecycling, string pathForUndo)
		{
			var saved = XElement.Load(pathForUndo);
			var savedGroupIds = saved.ElementOf("Groups").Elements().Select(item => new UnitGroup(item).Id).ToArray();
			var destination = GroupOf(destinationId);
			if (destination != null && !savedGroupIds.Contains(destinationId))
			{
				Units.Where(item => item.GroupId == destinationId).ToArray().ForEach(item => Units.Remove(item));
				UnitGroups.Remove(destination);
			}
			else if (destination != null && nameBeforeRecycling != null)
			{
				destination.InnerName = nameBeforeRecycling;
			}
			RestoreStatesForGroupwiseUndo(pathForUndo, UnitGroups.Count);
		}
	}
}
