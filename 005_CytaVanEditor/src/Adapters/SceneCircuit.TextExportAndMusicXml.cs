/*
 * Exports a text-vocal group's valid lines as "cast,text" rows to a user-chosen file, and imports
 * a MusicXML file into a singer-song track. The import picks a destination track: the base group
 * if it is an empty song track, otherwise the next group if that one is, otherwise a new track
 * inserted after the base group with one two-second song unit. It then switches the song editor to
 * that track, loads the XML and sizes the unit to the song's length. Undo and redo are recorded
 * from state snapshots saved before and after the change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
	/// <summary>プロジェクト中の、時間長を持つ単位を列挙して表現します。</summary>
	public sealed partial class SceneCircuit : ViewModelBase
	{
		/// <summary>指定したトークグループ中の、有効なセリフのテキストを、台詞の走る順に、空白無しのカンマ区切りで出力します。</summary>
		public void コンテキストメニューからExportTextVocalsAsText()
		{
			try
			{
				if (SelectedGroup == null || SelectedGroup.Category != UnitCategory.TextVocal)
					return;// 本来メニュー項目が非表示にされているのでフェールセーフであるが、出力に適合する単位をコンストラクタで検証するため、それを破った場合には例外発生を伴う。

				// Cast throws if any matching unit is not a TextVocalCircuit; the catch below then
				// logs it and shows a warning.
				var textVocalCircuits = Units.Where(unit => unit.GroupId == SelectedGroup.Id && unit.IsValid).Cast<TextVocalCircuit>().OrderBy(item => item.StartTime).ToArray();

				// A group with no valid lines returns before any dialog is shown.
				if (!textVocalCircuits.Any())
					return;

				var dialog = new Microsoft.Win32.SaveFileDialog
				{
					Title = Resources.Dialog_Export_Text_Title,
					InitialDirectory = ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(),
					Filter = Resources.Dialog_FileFilter_TextOrCSVFile,
					FileName = SelectedGroup.Name
				};

				if (dialog.ShowDialog(App.Current.MainWindow).GetValueOrDefault())
				{
					ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = Path.GetDirectoryName(dialog.FileName);
					// FileMode.Create overwrites an existing file, and FileShare.Read lets other
					// readers open it during the write.
					using (var writer = new StreamWriter(File.Open(dialog.FileName, FileMode.Create, FileAccess.Write, FileShare.Read), ObjectHolder.RuntimeSettings.TalkEditor.OutputEncoding))
					{
						foreach (var textVocalCircuit in textVocalCircuits)
							writer.WriteLine("{0},{1}", textVocalCircuit.CastName, textVocalCircuit.Text);
					}

					if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
						完了メッセージ.Showエクスポート完了(string.Format("{0}\r\n\r\n{1}", Resources.Message_Export_Text_File, dialog.FileName), dialog.FileName);
				}
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception, "セリフテキスト出力時");
				Notice.ShowWarning(Resources.Message_Error_OutputFile);
			}
		}

		/// <summary>MusicXMLをインポートします。</summary>
		/// <param name="baseGroup">適切と思われるトラックがない場合に、挿入するトラックの位置を特定するために使われます。</param>
		public void ImportMusicXml(string sourcePath, UnitGroupCircuit baseGroup)
		{
			// ToLower makes ".XML" match; any other extension returns without doing anything.
			if (Path.GetExtension(sourcePath).ToLower().In(new[] { ".xml", ".musicxml" }))
			{
				try
				{
					// Snapshots every song group and song unit before the change;
					// Undo_ImportMusicXml receives this snapshot.
					var pathForUndo = this.SaveStatesForGroupwiseUndo(UnitGroups.Where(item => item.Category == UnitCategory.SingerSong).Select(item => item.Data), Units.Where(item => item.Category == UnitCategory.SingerSong).Select(item => item.Data), "BeforeImportMusicXml");

					if (baseGroup == null || baseGroup.Category == UnitCategory.OuterAudio)
					{
						// This may still leave baseGroup null when there is no empty song track.
						baseGroup = UnitGroups.FirstOrDefault(item => item.Category == UnitCategory.SingerSong && !item.HasValidUnits);
					}

					// For example, a base group at index 2 gives insertionPoint 3; a null base
					// group appends at the end.
					var insertionPoint = baseGroup == null ? UnitGroups.Count : UnitGroups.IndexOf(baseGroup) + 1;
					var destinationGroup = baseGroup;
					string nameBeforeRecycling = null;

					if (baseGroup == null || baseGroup.Category != UnitCategory.SingerSong || !ObjectHolder.SongEditor.CheckSongEmpty(baseGroup.Id))
					{// 再利用できないなら
						// ElementAtOrDefault gives null when insertionPoint equals the count, so
						// nothing is reused there.
						var nextGroup = UnitGroups.ElementAtOrDefault(insertionPoint);

						if (nextGroup != null && nextGroup.Category == UnitCategory.SingerSong && ObjectHolder.SongEditor.CheckSongEmpty(nextGroup.Id))
						{// 次のグループが再利用可能ならば
							destinationGroup = nextGroup;
							// The reused track's old name is kept so undo can restore it.
							nameBeforeRecycling = destinationGroup.Name;
						}
						else
						{// 再利用できなかったなら
							// Adding a track would pass the song-track limit, so the import stops
							// here.
							if (UnitGroups.Count(item => item.Category == UnitCategory.SingerSong) >= ObjectHolder.MaxGroupCountMap[UnitCategory.SingerSong])
							{
								Notice.ShowInformation(Resources.Message_Warning_ExceededTrackCount_AddTrack, Resources.Fragment_SongTrack);// ここが走ることは稀。
								return;
							}
							// The new track keeps the base group's cast only when the base group
							// is a song track.
							destinationGroup = new UnitGroupCircuit(this, baseGroup != null && baseGroup.Category == UnitCategory.SingerSong ? new CytaVan.Editor.Data.UnitGroup(UnitCategory.SingerSong, null, baseGroup.CastId) : new CytaVan.Editor.Data.UnitGroup(UnitCategory.SingerSong))
							{
								Height = 96 * GroupListHeightRate
							};// 高さの指定により、トラックの高さはユーザが決めた高さを表示する。

							if (!destinationGroup.IsValid)
							{// ここに来ることはない。
								Notice.ShowInformation(Resources.Message_Error_ImportMusicXml);
								return;
							}

							UnitGroups.Insert(insertionPoint, destinationGroup);

							// The placeholder two seconds is replaced by the loaded song's length
							// further down.
							var unitCircuit = new SingerSongCircuit(this)
							{
								GroupId = destinationGroup.Id,
								StartTime = TimeSpan.Zero,
								Duration = TimeSpan.FromSeconds(2)
							};

							Units.Add(unitCircuit);
						}
					}
					else
						nameBeforeRecycling = destinationGroup.Name;

					// The control makes a track's score when it is first switched to; LoadFromXml
					// finds none for a track never shown.
					ObjectHolder.SongEditor.ChangeSong(destinationGroup.Id);
					// Gives the track's cast to each of its song units before loading.
					if (destinationGroup.CastId != null) destinationGroup.Units.OfType<SingerSongCircuit>().ForEach(item => item.CastId = destinationGroup.CastId);
					ObjectHolder.SongEditor.AnalyzeMode = 0;
					string innerName = ObjectHolder.SongEditor.LoadFromXml(destinationGroup.Id, sourcePath);

					// A null name from LoadFromXml skips the unit update, and a blank name leaves
					// InnerName unchanged.
					if (innerName != null)
					{
						if (!string.IsNullOrWhiteSpace(innerName))
							destinationGroup.InnerName = innerName;

						// The track's song unit (a newly added track gets one above); the view's
						// current item is not set for a unit added after the view was made.
						var unitCircuit = destinationGroup.Units.OfType<SingerSongCircuit>().First();
						unitCircuit.Duration = ObjectHolder.SongEditor.GetSongLength(destinationGroup.Id);

						// A null song length extends the timeline by zero.
						this.ExtendDuration(unitCircuit.Duration ?? TimeSpan.Zero);
						destinationGroup.Perform();

						// BeginInvoke queues the selection on the dispatcher instead of setting it
						// during the import.
						Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								SelectedGroup = destinationGroup;
							}));
					}

					// Both records inside this section form one undo step.
					using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
					{
						ObjectHolder.UndoBuffer.Record(new SongEditorActionHolder(null));
						var pathForRedo = this.SaveStatesForGroupwiseUndo(new CytaVan.Editor.Data.UnitGroup[] { destinationGroup.Data }, this.Units.Where(item => item.GroupId == destinationGroup.Id).Select(item => item.Data), "ImportMusicXml");

						// Redo restores the after-import snapshot at insertionPoint. Undo gets the
						// track id, the name from before reuse and the pre-import snapshot.
						ObjectHolder.UndoBuffer.Record(
							_ => Redo_ImportMusicXml(insertionPoint, pathForRedo),
							id => Undo_ImportMusicXml(id, nameBeforeRecycling, pathForUndo),
							destinationGroup.Id);
					}
				}
				catch (Exception exception)
				{
					// Import errors are only logged, with no message to the user.
					Logger.WriteErrorLog(exception);
				}
			}
		}
	}
}
