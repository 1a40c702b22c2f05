/*
 * Imports the checked tracks of a MIDI file as new song tracks, and exports song tracks as MIDI or
 * MusicXML, doing all score work through the song editor control. ImportMidi snapshots every song
 * track and unit first. It then inserts one group and one placeholder unit per checked track,
 * loads the MIDI into them, sizes each unit from its loaded song length, and records a redo/undo
 * pair in one recording section. Undo_ImportMidi is the undo half of that pair. Both exports turn
 * a false result from the song editor into an IOException, so their catch logs it and shows a
 * warning.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
	/// <summary>ソングトラックの MIDI 取り込み（とその取り消し）、MIDI と MusicXML への書き出し。</summary>
	public sealed partial class SceneCircuit : ViewModelBase
	{
		/// <summary>MIDIファイルの選んだトラックを、新しいソングトラックとして取り込みます。</summary>
		/// <param name="baseGroup">新しいトラックを、このトラックの直後に挿入します。null なら末尾に追加します。</param>
		public void ImportMidi(string sourcePath, UnitGroupCircuit baseGroup)
		{
			try
			{
				// The track dialog lets the user check at most as many tracks as can still be added.
				var capacity = ObjectHolder.MaxGroupCountMap[UnitCategory.SingerSong] - UnitGroups.Count(item => item.Category == UnitCategory.SingerSong);
				// For example, a limit of 8 with 3 existing song tracks leaves 5; zero or less
				// stops here, before the dialog opens.
				if (capacity <= 0)
				{
					Notice.ShowInformation(Resources.Message_Warning_ImportMidiSequence_ExceededTrackCount);
					return;
				}
				var midi = ObjectHolder.SongEditor.MidiTrackDialog(App.Current.MainWindow, sourcePath, capacity);
				// A null result means the dialog was cancelled, and nothing has changed yet.
				if (midi == null)
					return;

				// The snapshot is taken before any group is inserted, so undo can return to the
				// song state from before the import.
				var pathForUndo = this.SaveStatesForGroupwiseUndo(UnitGroups.Where(item => item.Category == UnitCategory.SingerSong).Select(item => item.Data), Units.Where(item => item.Category == UnitCategory.SingerSong).Select(item => item.Data), "BeforeImportMidi");
				var insertionPoint = baseGroup == null ? UnitGroups.Count : UnitGroups.IndexOf(baseGroup) + 1;
				// The cast is inherited only from a song base track; otherwise it stays null and
				// new units keep their default cast.
				var castId = baseGroup != null && baseGroup.Category == UnitCategory.SingerSong ? baseGroup.CastId : null;

				var groups = new List<UnitGroupCircuit>();
				foreach (var track in midi.Tracks)
				{
					if (!track.IsChecked)
						continue;
					var group = new UnitGroupCircuit(this, new CytaVan.Editor.Data.UnitGroup(UnitCategory.SingerSong, (string)track.Title, castId)) { Height = 96 * GroupListHeightRate };
					// Adding groups.Count keeps the checked tracks in MIDI order: with the base
					// track at index 2, the third checked track lands at 5.
					UnitGroups.Insert(insertionPoint + groups.Count, group);
					// The 2 s duration is a placeholder; it is replaced with the loaded song
					// length below.
					var unit = new SingerSongCircuit(this) { GroupId = group.Id, StartTime = TimeSpan.Zero, Duration = TimeSpan.FromSeconds(2) };
					Units.Add(unit);
					// The control makes a track's score when it is first switched to.
					ObjectHolder.SongEditor.ChangeSong(group.Id);
					if (castId != null) unit.CastId = castId;
					groups.Add(group);
				}

				ObjectHolder.SongEditor.AnalyzeMode = 0;
				// A failed load only warns; the groups stay, and the undo record is still written.
				if (!ObjectHolder.SongEditor.LoadFromMidi(groups.Select(item => item.Id).ToArray(), midi))
					Notice.ShowWarning(Resources.Message_Error_ImportMidi);

				foreach (var group in groups)
				{
					// First relies on each group having been given exactly one unit in the loop
					// above.
					var unit = Units.OfType<SingerSongCircuit>().First(item => item.GroupId == group.Id);
					unit.Duration = ObjectHolder.SongEditor.GetSongLength(group.Id);
					this.ExtendDuration(unit.Duration ?? TimeSpan.Zero);
					group.Perform();
				}
				// Selecting the first imported track is deferred to the dispatcher so it runs
				// after the UI has taken in the inserted groups.
				if (groups.Any())
					Application.Current.Dispatcher.BeginInvoke(new Action(() => SelectedGroup = groups[0]));

				using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
				{
					ObjectHolder.UndoBuffer.Record(new SongEditorActionHolder(null));
					var ids = groups.Select(item => item.Id).ToArray();
					// The redo snapshot covers only the imported groups and their units, taken
					// after loading.
					var pathForRedo = this.SaveStatesForGroupwiseUndo(groups.Select(item => item.Data), Units.Where(item => item.GroupId.HasValue && ids.Contains(item.GroupId.Value)).Select(item => item.Data), "ImportMidi");
					// Redo restores the imported groups at insertionPoint, and undo receives their
					// ids.
					ObjectHolder.UndoBuffer.Record(
						_ => RestoreStatesForGroupwiseUndo(pathForRedo, insertionPoint),
						addedIds => Undo_ImportMidi(addedIds, pathForUndo),
						ids);
				}
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				Notice.ShowWarning(Resources.Message_Error_ImportMidi);
			}
		}

		/// <summary>ソングトラックを MusicXML に書き出します。</summary>
		public void ExportSongAsMusicXml(UnitGroupCircuit group)
		{
			if (group == null || group.Category != UnitCategory.SingerSong)
				return;
			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				Title = Resources.Dialog_Export_MusicXML_Title,
				InitialDirectory = ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(),
				Filter = Resources.Dialog_FileFilter_MusicXMLFile,
				FileName = group.Name
			};
			if (!dialog.ShowDialog(App.Current.MainWindow).GetValueOrDefault())
				return;
			// The folder is remembered before saving, so it is kept even if the save fails.
			ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = Path.GetDirectoryName(dialog.FileName);
			try
			{
				if (!ObjectHolder.SongEditor.SaveToMusicXML(group.Id, dialog.FileName))
					throw new IOException(dialog.FileName);
				if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
					完了メッセージ.Showエクスポート完了(string.Format("{0}\r\n\r\n{1}", Resources.Message_Export_MusicXML_File, dialog.FileName), dialog.FileName);
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				Notice.ShowWarning(Resources.Message_Error_ExportMusicXml);
			}
		}

		/// <summary>ソングトラックを一つの MIDI ファイルに書き出します。トラックと書き出し先は TracksAndFileDecisionDialog で選びます。</summary>
		/// <param name="group">このトラックだけを候補にします。null ならすべてのソングトラックを候補にし、並び順に書き出します。</param>
		public void ExportSongAsMidi(UnitGroupCircuit group)
		{
			// With no group given, every group is passed in, and the dialog's predicate limits the
			// choice to song tracks.
			var groups = group != null ? new[] { group } : UnitGroups.ToArray();
			if (!groups.Any(item => item.Category == UnitCategory.SingerSong))
				return;
			// Only song tracks can be chosen; the selected one starts checked. Its submit keeps the folder and adds the extension.
			var circuit = new TracksAndFileDecisionDialogCircuit(Resources.Dialog_Export_Midi_Title, Resources.Dialog_FileFilter_MidiFile, (group ?? SelectedGroup)?.Name ?? Resources.Fragment_Untitled, "mid", groups, item => item.Category == UnitCategory.SingerSong);
			if (new UIs.TracksAndFileDecisionDialog { Owner = App.Current.MainWindow, DataContext = circuit }.ShowDialog() != true)
				return;
			var ids = circuit.SelectedTracks.Select(item => item.Id).ToArray();
			var path = circuit.OutputPath;
			try
			{
				// Names are pushed to the song editor before saving, so the MIDI tracks carry
				// them; unnamed tracks are skipped.
				groups.Where(item => ids.Contains(item.Id) && item.Name != null).ForEach(item => ObjectHolder.SongEditor.SetTrackName(item.Id, item.Name));
				if (!ObjectHolder.SongEditor.SaveToMidi(ids, path))
					throw new IOException(path);
				if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
					完了メッセージ.Showエクスポート完了(string.Format("{0}\r\n\r\n{1}", Resources.Message_Export_Midi, path), path);
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				Notice.ShowWarning(Resources.Message_Error_OutputFile);
			}
		}

		/// <summary>取り込みを取り消します。加えたトラックを除き、ソングトラックとユニットを取り込み前に戻します。</summary>
		private void Undo_ImportMidi(Guid[] addedIds, string pathForUndo)
		{
			foreach (var group in UnitGroups.Where(item => addedIds.Contains(item.Id)).ToArray())
			{
				// ToArray copies the matches first, so removing from Units does not disturb the
				// enumeration.
				Units.Where(item => item.GroupId == group.Id).ToArray().ForEach(item => Units.Remove(item));
				UnitGroups.Remove(group);
			}
			// After the added groups are gone, the snapshot restores the earlier song tracks,
			// appended at the end of the list.
			RestoreStatesForGroupwiseUndo(pathForUndo, UnitGroups.Count);
		}
	}
}
