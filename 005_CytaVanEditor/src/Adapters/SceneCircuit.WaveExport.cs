/*
 * Exports audio to WAV in two ways. One path writes each selected song track as its own file,
 * filling a hand-built RIFF header with samples that the song editor renders. The other path mixes
 * every playable unit and frozen group into a single file through a SoundPlayer schedule. Both
 * exports gather settings through dialogs on the UI thread, then run the writing on a background
 * task through TaskInNoticeIfNecessary. That task's completion callback ends the shared busy
 * indicator, logs any exception and shows a notice. ReduceDuration shifts the timed units of one
 * group later, relative to a base unit.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows;
using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
	public sealed partial class SceneCircuit : ViewModelBase
	{
		/// <summary>
		/// Asks for song tracks and their output paths, then writes one 16-bit mono 48 kHz WAV per
		/// track, plus a LAB file beside each when requested.
		/// </summary>
		internal void Execute_ExportTrackWaveList()
		{
			var data = new TrackExportDialogCircuit(Resources.MainMenu_File_Export_WaveformOfSong, "$トラック名$.wav", UnitGroups, item => item.Category == UnitCategory.SingerSong, inquiresForOutputLAB: true);
			var dialog = new TrackExportDialog { Owner = App.Current.MainWindow, DataContext = data };
			if (dialog.ShowDialog() is not true)
				return;

			// 0.設定情報準備
			// Each selected song track, with the length of its song in 48 kHz samples.
			var tracks = data.SelectedTracks
				.Select(item => new { Index = (Int32)ObjectHolder.SongEditor.GetTrackIndex(item.Id), Id = item.Id, OutputPath = item.OutputPath, SamplesInDuration = (Int32)(48000 * ObjectHolder.SongEditor.GetSongLength(item.Id).TotalSeconds) })
				.ToArray();
			var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
			// Tracks the song editor could not render: reported when the export ends.
			var failures = 0;

			// 1.音声生成・保存
			new Func<Int32>(() =>
			{
				var overwriteResultCode = 上書き確認Dialog.ResultCode.None;
				var count = 0;
				foreach (var track in tracks)
				{
					if (File.Exists(track.OutputPath))
					{
						// The last answer is kept across tracks. Once it carries ApplyAll, no
						// prompt appears again: NotOverwriteAll skips every later existing file,
						// and any other held answer overwrites it.
						if (!overwriteResultCode.HasFlag(上書き確認Dialog.ResultCode.ApplyAll))
						{
							// 完了メッセージ asks on the UI thread.
							overwriteResultCode = 完了メッセージ.Show上書き確認(String.Format(Resources.Message_Confirm_Overwrite, track.OutputPath));
							if (overwriteResultCode.HasFlag(上書き確認Dialog.ResultCode.NotOverwrite))
								continue;

							// Returning here stops before the remaining tracks and before the LAB
							// step.
							if (overwriteResultCode == 上書き確認Dialog.ResultCode.Cancel)
								return count;
						}
						else if (overwriteResultCode == 上書き確認Dialog.ResultCode.NotOverwriteAll)
						{
							continue;
						}
					}

					// A fresh event per track; the song sequence callback signals completion so
					// the loop waits before closing the writer and moving on. A track whose
					// sequence does not start, or ends unsuccessfully, is removed and skipped.
					using var signal = new ManualResetEventSlim();
					var rendered = false;
					using (var writer = new BinaryWriter(File.Open(track.OutputPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
					{
						// The progress text shows the song editor's track index over the number of
						// selected tracks.
						busyIndicator.Message = $"{Resources.Message_Information_CreatingFile}（{track.Index} / {tracks.Count()}）";
						var unitGroup = UnitGroups.SingleOrDefault(item => item.Id == track.Id);
						// Converts decibels to a linear gain: the group volume (0 when no group
						// matches) plus the master volume, so −3 + −3 = −6 dB gives 10^(−0.3) ≈
						// 0.501.
						var volumeRate = Math.Pow(10, (unitGroup.IfNotNull(a => a.Volume, 0d) + AudioControl.MasterVolume) / 20d);
						// The data size is fixed from the song length read before the loop, at two
						// bytes per mono sample, so a 10 s song is 480000 samples and 960000
						// bytes.
						var header = new RIFFHeaderAssistant(1, 16, 48000, (UInt32)(track.SamplesInDuration * 2));
						writer.Write(header.ToBytes());
						// The song editor is a control: its sequence is started on the UI thread.
						if (App.Current.Dispatcher.Invoke(() => (Boolean)ObjectHolder.SongEditor.GetSongSequence(track.Id, new Action<Double[]>(values =>
						{
							// Each sample is scaled by the gain, cast to Int16 and written as two
							// bytes; the writer stays open because the loop blocks until the
							// completion callback sets the signal.
							Array.ConvertAll(values, value => BitConverter.GetBytes((Int16)(value * volumeRate)))
							.ForEach(item => writer.Write(item));
							busyIndicator.Advance(values.Length);
						}), new Action<Boolean>(isSucceeded => { rendered = isSucceeded; signal.Set(); }))))
						{
							// The loop waits only when the sequence started; otherwise rendered
							// stays false and the track is treated as failed.
							signal.Wait();
						}
					}
					// This check comes after the using block, so the writer has closed the file
					// before it is deleted.
					if (!rendered)
					{
						Logger.WriteLog(System.Diagnostics.TraceEventType.Error, $"ソングトラックのWave出力失敗：{track.OutputPath}");
						File.Delete(track.OutputPath);
						failures++;
						continue;
					}
					count++;
				}

				if (data.RequiresToOutputLAB)
				{
					// The LAB files are saved on the UI thread for every selected track, whether
					// or not its WAV was written above.
					App.Current.Dispatcher.Invoke(() => tracks.ForEach(track => ObjectHolder.SongEditor.SaveSongLab(track.Id, Path.ChangeExtension(track.OutputPath, "lab"))));
				}

				return count;
			})
			.TaskInNoticeIfNecessary(String.Empty, true, task =>
			{
				// This callback runs whether the task succeeded or threw.
				busyIndicator.End();

				// 2.データ提供
				if (task.Exception is null)
				{
					// The completion notice appears only if at least one file was written and
					// none failed.
					if (failures > 0)
						失敗メッセージ.Show(Resources.Message_Export_AtLeastOneToBeFailed);
					else if (task.Result > 0 && ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
						完了メッセージ.Showエクスポート完了($"{Resources.Message_Export_WaveformOfSong}\r\n\r\n{data.OutputFolder}", data.OutputFolder);
				}
				else
				{
					// On an exception, the failures counter is not reported.
					Logger.WriteErrorLog(task.Exception);
					Notice.ShowInformation(Resources.Message_Error_Abort);
				}

				App.Current.IndependentProperties.ResetActivityLevel();
			});
		}

		/// <summary>
		/// Shifts later the units of the base unit's group that start at or after the base unit's
		/// start. baseUnit must have both a start and an end, since .Value is read directly.
		/// </summary>
		private void ReduceDuration(TimedUnitCircuit baseUnit, Boolean affectsBaseToo, TimeSpan quantity)
		{
			// Text vocals are filtered by IsValidOnList and the other timed units by IsValid. The
			// base unit itself is excluded unless affectsBaseToo is set.
			var affectedUnits = Units
				.OfType<TextVocalCircuit>()
				.Where(item =>
								item.IsValidOnList &&
								item.GroupId == baseUnit.GroupId &&
								item.StartTime is not null
				)
				.AsEnumerable<TimedUnitCircuit>()
				.Concat(
					Units.OfType<TimedUnitCircuit>()
						.Where(item =>
										item is not TextVocalCircuit &&
										item.IsValid &&
										item.GroupId == baseUnit.GroupId &&
										item.StartTime is not null
						))
				.Where(item =>
								item.StartTime >= baseUnit.StartTime &&
								(affectsBaseToo || item != baseUnit)
				)
				.ToArray();
			var targetUnits = affectedUnits
				.Where(item => item.StartTime < baseUnit.StartTime)
				.Where(item =>
								baseUnit.StartTime.Value + quantity < item.EndTime &&
								item.EndTime <= baseUnit.StartTime
				)
				.ToArray();
			// The shift is how far start + quantity passes the current end: with start 2 s, end 5
			// s and quantity 4 s, it is 1 s. A shift of zero or less changes nothing.
			var affectionImpact = (baseUnit.StartTime.Value + quantity) - baseUnit.EndTime.Value;
			if (affectionImpact > TimeSpan.Zero &&
					baseUnit.EndTime > baseUnit.StartTime)
			{
				// The base unit's group is selected before its units move, and the list is
				// refreshed after.
				SelectedGroup = baseUnit.Group;
				targetUnits.ForEach(item => item.StartTime += quantity);
				if (affectedUnits.Any())
					affectedUnits.ForEach(item => item.StartTime += affectionImpact);

				TalkEditor.RefreshList();
			}
		}

		/// <summary>
		/// Mixes all playable units into one WAV, saved at a path the user chooses.
		/// </summary>
		internal void Execute_ExportMixDown()
		{
			// 0.設定情報準備
			// The WAV is named after the project (MixDown_<project>.wav) in the export folder.
			var projectPath = App.Current.MainWindowCircuit.ProjectFilePath;
			var result = Notice.Show("ミックスダウン", "ミックスダウンを開始する前に、作成したWaveファイルのパスを変更しておくことをお勧めします。", MessageBoxButton.OKCancel);
			if (result == MessageBoxResult.Cancel)
				return;

			var dialog = new Microsoft.Win32.SaveFileDialog
			{
				Title = Resources.MainMenu_File_Export_MixedWaveform,
				InitialDirectory = ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(),
				Filter = Resources.Dialog_FileFilter_WaveFile,
				FileName = $"MixDown_{(string.IsNullOrEmpty(projectPath) ? Resources.Fragment_Untitled : Path.GetFileNameWithoutExtension(projectPath))}.wav"
			};
			if (!dialog.ShowDialog(App.Current.MainWindow).GetValueOrDefault())
				return;

			var outputPath = dialog.FileName;
			// The export folder is remembered as soon as a path is picked, even if the mix-down
			// later fails.
			ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = Path.GetDirectoryName(outputPath);
			var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;

			// 1.ミックスダウン・保存
			new Action(() =>
			{
				Thread.Sleep(1000);
				using var player = new SoundPlayer();

				// Units of muted, silent or frozen groups are left out here, as are castables
				// whose cast is in trial.
				var validUnits = Units
					.OfType<TimedUnitCircuit>()
					.Where(item =>
									item.IsValid &&
									!item.Group.IsMutedOrSilent &&
									!item.Group.IsFrozen &&
									(item is not ICastable || !(item as ICastable).CastIsInTrial()) 
					)
					.ToArray();
				// Frozen groups are scheduled whole through ScheduleForPlaying rather than unit by
				// unit; this query is evaluated both for the count and for the loop.
				var frozenGroups = UnitGroups
					.Where(item => item.IsFrozen && !item.IsMutedOrSilent);
				// The busy total counts each scheduled unit and each frozen group.
				busyIndicator.Begin(Resources.Message_Information_CreatingFile, false, validUnits.Count() + frozenGroups.Count());

				// 1-01.フリーズしていないユニットを収録
				foreach (var unit in validUnits.Cast<IPlaybackDescription>())
				{
					// Outer audio schedules itself with a zero offset; each other unit has its
					// SoundSource cleared before the player schedules it.
					if (unit is OuterAudioCircuit)
						(unit as OuterAudioCircuit).Schedule(player, TimeSpan.Zero, null, null);
					else
					{
						unit.SoundSource = null;
						player.Schedule(unit);
					}
				}

				// 1-02.テキストボーカルの末尾部分無音途切れ対策
				var baseStartTime = Units
					.OfType<TextVocalCircuit>()
					.IfNotEmpty(sequence =>
						sequence
							.Max(item => item.StartTime + item.Duration),
						null);
				// A one-second buffer is placed at the latest text-vocal end: a vocal starting at
				// 12 s and lasting 3 s puts it at 15 s. It is skipped when there are no text
				// vocals or no end can be computed.
				if (baseStartTime.HasValue)
				{
					var buffer = new SoundBuffer(TimeSpan.FromSeconds(1));
					player.Schedule(new GeneralDescription(baseStartTime.Value, buffer.Duration, buffer));
				}

				// 1-03.フリーズグループを収録
				foreach (var unitGroup in frozenGroups)
				{
					unitGroup.ScheduleForPlaying(player);
				}

				// 2.保存
				player.SaveSchedule(outputPath);
			})
			.TaskInNoticeIfNecessary(String.Empty, true, task =>
			{
				// Playback is stopped, the busy indicator ended and the activity level reset,
				// whether the task succeeded or threw.
				ObjectHolder.SongEditor.IsPlay = false;
				busyIndicator.End();
				App.Current.IndependentProperties.ResetActivityLevel();

				// 3.データ提供
				if (task.Exception is null)
				{
					if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
						完了メッセージ.Showエクスポート完了($"{Resources.Message_Export_MixedWaveform}\r\n\r\n{outputPath}", outputPath);
				}
				else
				{
					Logger.WriteErrorLog(task.Exception, "ミックスダウンWave出力時");
					Notice.ShowInformation(Resources.Message_Error_Abort);
				}

			});
		}
	}
}
