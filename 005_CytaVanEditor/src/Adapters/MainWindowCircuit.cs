/*
 * Routes the editor's edit commands (cut, copy, paste, insert, select all, delete, begin edit) by
 * the category of the current scene's selected group. Text-vocal groups go to the scene's
 * TalkEditor, and singer-song groups go to routed commands run against ObjectHolder.SongEditor.
 * Only delete handles outer-audio groups, and it can then shift later units to close the gap. The
 * file also applies a phoneme-graph layout, asks a service for the time, places a window at the
 * click point, and creates, deletes or checks a hidden read-only marker file at
 * blackCertificateFilePath.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.ServiceReference;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Xml.Linq;

namespace CytaVan.Editor.Adapters
{
    public sealed partial class MainWindowCircuit : ViewModelBase
    {
        private void EditorialCut()
        {
            // Every edit router returns at once when there is no scene or no selected group, so
            // later code can rely on both being set.
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;

            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    CurrentScene.TalkEditor.CutUnits();
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.CutCommand).Execute(null, ObjectHolder.SongEditor);
                    break;

            }
        }
        private void EditorialCopy()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;

            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    CurrentScene.TalkEditor.CopyUnits();
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.CopyCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
            }
        }
        private void EditorialPaste()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;

            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    CurrentScene.TalkEditor.PasteUnits();
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.PasteCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
            }
        }
        private void EditorialInsert()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;

            switch (CurrentScene.SelectedGroup.Category)
            {
                // Only text-vocal groups support insert, and other categories do nothing.
                case UnitCategory.TextVocal:
                    CurrentScene.TalkEditor.InsertUnits();
                    break;
            }
        }
        private void EditorialSelectAll()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;

            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    CurrentScene.TalkEditor.TargetAllUnits();
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.SelectAllCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
            }
        }
        private void EditorialDelete()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;

            // Both kinds of playback stop before anything is removed, so no unit is still playing
            // while it is deleted.
            CurrentScene.StopTextVocalPlayback();
            CurrentScene.AudioControl.Stop();

            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    CurrentScene.TalkEditor.RemoveUnits();
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.DeleteCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
                case UnitCategory.OuterAudio:
                    // Takes the units in the selected group that are targeted, in the order they
                    // appear in Units.
                    var targetedUnits = CurrentScene.Units.OfType<OuterAudioCircuit>().Where(item => item.IsInSelectedGroup && item.IsTargeted).ToArray();

                    // With exactly one unit the delete goes ahead without a prompt, and with
                    // several the user must confirm. With zero units both tests fail and nothing
                    // happens.
                    if (targetedUnits.Length == 1 || targetedUnits.Length > 1 && Notice.ShowQuestion(Properties.Resources.Message_Confirm_DeleteAudio) == MessageBoxResult.Yes)
                    {
                        // The removal and any relocation that follows run inside one recording
                        // section of the undo buffer, which ends when the using block disposes it.
                        using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
                        {
                            CurrentScene.RemoveUnits(targetedUnits);

                            if (ObjectHolder.RuntimeSettings.Track.AllowsInterruptForAudio)
                            {
                                IEnumerable<IGrouping<Guid?, TimedUnitCircuit>> candidateGroups;
                                TimeSpan diff;

                                // When editing affects other tracks, every track's later units
                                // move together. Otherwise only outer audio in the selected group
                                // moves.
                                if (ObjectHolder.RuntimeSettings.TalkEditor.EditingAffectsOtherTracksToo)
                                {
                                    // This query is deferred, so Any, Min and the foreach each run
                                    // it again against CurrentScene.Units. It keeps units at or
                                    // after the first deleted unit's start that pass the
                                    // cross-track check and are valid (text vocal uses
                                    // IsValidOnList), ordered by start and grouped by GroupId.
                                    candidateGroups = CurrentScene.Units.OfType<TimedUnitCircuit>()
                                        .Where(item => CurrentScene.トラック横断整列による移動対象か(item, false) && (item.Category == UnitCategory.TextVocal ? ((TextVocalCircuit)item).IsValidOnList : item.IsValid) && item.StartTime >= targetedUnits.First().StartTime)
                                        .OrderBy(item => item.StartTime)
                                        .GroupBy(item => item.GroupId);

                                    if (candidateGroups.Any(group => group.Any()))
                                    {
                                        // An empty group yields TimeSpan.MaxValue, so it never
                                        // wins the minimum. The test below then skips the shift if
                                        // no group has a unit.
                                        var candidateTime = candidateGroups.Min(item => item.FirstOrDefault().IfNotNull(a => a.StartTime.Value, TimeSpan.MaxValue));

                                        if (candidateTime != TimeSpan.MaxValue)
                                        {
                                            // For example, if the deleted unit started at 10 s and
                                            // the earliest later unit starts at 14 s, diff is 4 s.
                                            diff = candidateTime - targetedUnits.First().StartTime.Value;

                                            // Each group is moved so that its first unit starts
                                            // diff earlier. With diff at 4 s, a group whose first
                                            // unit starts at 20 s moves to 16 s.
                                            foreach (var candidates in candidateGroups)
                                                CurrentScene.RelocateUnits(candidates, null, candidates.First().StartTime.Value - diff, false, false);
                                        }
                                    }
                                }
                                else
                                {
                                    // Picks the valid outer-audio unit in the selected group that
                                    // starts earliest at or after the first deleted unit.
                                    var candidateUnit = CurrentScene.Units.OfType<OuterAudioCircuit>()
                                        .Where(item => item.IsInSelectedGroup && item.IsValid && item.StartTime >= targetedUnits.First().StartTime).OrderBy(item => item.StartTime).FirstOrDefault();

                                    // The offset is negative: with the deleted start at 10 s and
                                    // the candidate at 14 s, the candidate and the units after it
                                    // shift by -4 s.
                                    if (candidateUnit != null)
                                        CurrentScene.RelocateFollowingUnits(candidateUnit, targetedUnits.First().StartTime.Value - candidateUnit.StartTime.Value, false, true);
                                }
                            }
                        }
                    }
                    break;
            }
        }
        private void BeginEdit()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;
            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    // Searches the main window's visual tree for the first 局地戦用DataGrid, and does
                    // nothing if there is none.
                    var dataGrid = (Utility.FindFirstElement(App.Current.MainWindow, item => item is 局地戦用DataGrid) as 局地戦用DataGrid);

                    if (dataGrid != null)
                    {
                        Keyboard.Focus(dataGrid);
                        // The cell comes from the current item, or the selected one if there is
                        // none. Its column is the current column, or the column at index 1 if
                        // there is none.
                        dataGrid.CurrentCell = new DataGridCellInfo(dataGrid.CurrentItem ?? dataGrid.SelectedItem, dataGrid.CurrentColumn ?? dataGrid.Columns[1]);
                        dataGrid.BeginEdit();
                    }

                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.CurrentLyricCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
            }
        }
        private void BeginEditNextUnit()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;
            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    // Text-vocal groups have no next-unit edit, so only singer-song groups act
                    // here and in BeginEditPreviousUnit.
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.NextLyricCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
            }
        }
        private void BeginEditPreviousUnit()
        {
            if (CurrentScene == null || CurrentScene.SelectedGroup == null) return;
            switch (CurrentScene.SelectedGroup.Category)
            {
                case UnitCategory.TextVocal:
                    break;

                case UnitCategory.SingerSong:
                    ((RoutedCommand)SongEditorControl.SongEditorControl.PrevLyricCommand).Execute(null, ObjectHolder.SongEditor);
                    break;
            }
        }
        private void ApplyPhonemeGraphPlacementPattern(PhonemeGraphPlacementPatternCircuit value)
        {
            CurrentScene.TalkEditor.Resetペイン縦方向描画配分(value.AttributeEditorRatio, value.PhonemeGraphRatio, value.PhonemeGraphPlacementPattern);
            // Raised after the pane ratios change, so bindings to these three properties read them
            // again.
            NotifyPropertyChanged(nameof(ShowsAttributeEditor), nameof(ShowsPhonemeGraph), nameof(ShowsOuterPhonemeGraph));
        }
        private void ResetSelectionState_PhonemeGraphPlacementPattern()
        {
            // SingleOrDefault throws if more than one pattern matches the saved setting.
            var placementPattern = PhonemeGraphPlacementPatterns.SingleOrDefault(item => item.PhonemeGraphPlacementPattern == ObjectHolder.RuntimeSettings.TalkEditor.PhonemeGraphPlacementPattern);

            // With no match, the first pattern is selected. First throws if
            // PhonemeGraphPlacementPatterns is empty.
            if (placementPattern == null) placementPattern = PhonemeGraphPlacementPatterns.First();

            placementPattern.IsSelected = true;
        }
        private DateTime? GetDateTimeOnServer()
        {
            try
            {
                // The time zone is looked up inside the service call, so a failed lookup is caught
                // below along with service errors.
                return Authorizer.InvokeService(client => { return client.CurrentDateTimeOf(TimeZoneInfo.FindSystemTimeZoneById("Tokyo Standard Time")); });
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex, @"日時問い合わせ時のエラー");
                // Callers get null for any failure, after it has been logged.
                return null;
            }
        }
        private static void クリック位置からスマート表示(Window target)
        {
            // Only windows whose startup location is Manual are moved, so other placement settings
            // are left alone.
            if (target.WindowStartupLocation != WindowStartupLocation.Manual) return;

            // The mouse position is read relative to the main window and turned into screen
            // coordinates when this method is called, not when the window loads.
            Point clickedAt = App.Current.MainWindow.PointToScreen(Mouse.GetPosition(Application.Current.MainWindow));

            RoutedEventHandler loaded = null;
            loaded = (a, b) =>
            {
                Utility.AdjustWindowLocation(target, clickedAt.X, clickedAt.Y);
                // The handler removes itself so the window is placed once, even if Loaded fires
                // again.
                target.Loaded -= loaded;
            };

            // A window that has already loaded never raises Loaded again, so the placement runs at
            // once instead.
            if (target.IsLoaded)
                loaded(null, null);
            else
                target.Loaded += loaded;
        }
        private void 起動マーキング()
        {
            try
            {
                // The backup folder may not exist yet on a first start.
                System.IO.Directory.CreateDirectory(BackupPath);
                // An existing marker keeps the ReadOnly and Hidden flags set below, and
                // File.Create fails on such a file. Its attributes are therefore cleared first.
                if (System.IO.File.Exists(blackCertificateFilePath))
                    System.IO.File.SetAttributes(blackCertificateFilePath, System.IO.FileAttributes.Normal);

                // Creates or truncates the file to zero bytes and closes it at once, so only its
                // presence matters.
                using (System.IO.File.Create(blackCertificateFilePath))
                {
                }

                // Any failure in these steps is swallowed, so startup goes on without the marker.
                System.IO.File.SetAttributes(blackCertificateFilePath, System.IO.FileAttributes.ReadOnly | System.IO.FileAttributes.Hidden | System.IO.FileAttributes.System);
            }
            catch (Exception)
            {
            }
        }
        private void 起動マーク消去()
        {
            try
            {
                if (System.IO.File.Exists(blackCertificateFilePath))
                {
                    // File.Delete fails on a read-only file, so its attributes are reset before
                    // deleting.
                    System.IO.File.SetAttributes(blackCertificateFilePath, System.IO.FileAttributes.Normal);
                    System.IO.File.Delete(blackCertificateFilePath);
                }
            }
            catch (Exception)
            {
            }
        }
        private bool まだ起動マーキングしてないのに既に起動マークがあるぞ()
        {
            try
            {
                // Only whether the file exists counts, not its contents, and any exception is
                // treated as absent.
                return System.IO.File.Exists(blackCertificateFilePath);
            }
            catch (Exception)
            {
            }

            return false;
        }
    }
}
