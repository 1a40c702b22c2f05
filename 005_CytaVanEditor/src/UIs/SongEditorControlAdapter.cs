using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.UIs
{
    public sealed class SongEditorControlAdapter : Decorator
    {
        /// <summary>
        /// Holds the last non-empty id set through PresentationId; the Edited handler records undo
        /// entries against it, so an edit made after the id is cleared to empty still records the
        /// previous id.
        /// </summary>
        private static Guid currentPresentationId;

        /// <summary>
        /// When the id changes, a non-empty new id is stored and its group is performed first. The
        /// new id, even an empty one, is then passed to ChangeSong. Last, the old id's group is
        /// performed if the old id was non-empty.
        /// </summary>
        public static readonly DependencyProperty PresentationIdProperty =
            DependencyProperty.Register(
                nameof(PresentationId), typeof(Guid), typeof(SongEditorControlAdapter), new PropertyMetadata(Guid.Empty,
                    (o, e) =>
                    {
                        var newId = (Guid)e.NewValue;
                        if (newId != Guid.Empty)
                        {
                            currentPresentationId = newId;
                            App.Current.MainWindowCircuit.CurrentScene.GroupOf(newId)?.Perform();
                        }
                        // 編集対象を設定。
                        core.Value.ChangeSong(newId);
                        var oldId = (Guid)e.OldValue;
                        if (oldId != Guid.Empty)
                        {
                            App.Current.MainWindowCircuit.CurrentScene.GroupOf(oldId)?.Perform();
                        }
                    }));

        public Guid PresentationId
        {
            get { return (Guid)GetValue(PresentationIdProperty); }
            set { SetValue(PresentationIdProperty, value); }
        }

        /// <summary>
        /// Builds the shared editor on first access and subscribes its static events inside the
        /// factory, so each handler is attached only once and is not detached anywhere here.
        /// </summary>
        static Lazy<dynamic> core = new Lazy<dynamic>(() =>
        {
            var core = SongEditorControl.SongEditorControl.Instance;
            SongEditorControl.SongEditorControl.Edited += (_, e) =>
            {
                // Every edit records an undo entry before the modification flag is updated.
                ObjectHolder.UndoBuffer.Record(new SongEditorActionHolder(currentPresentationId));
                dynamic args = e;
                // 変更フラグを立てる。
                var target = modifyingMap.SingleOrDefault(item => item.Id == args.TrackId);
                if (target != null)
                {
                    target.HasModified = true;
                }
                else
                {
                    modifyingMap.Add(new ModifyingTarget { Id = args.TrackId, HasModified = true });
                }
                AlterationSensor.NotifyStateChanged(true);

                // An edited track with a group is performed and forcibly unfrozen, then returns.
                // Without a group, all SingerSong units are unfrozen, and a message is shown only
                // when that call returns true.
                var group = App.Current.MainWindowCircuit.CurrentScene.GroupOf(args.TrackId);
                if (group != null)
                {
                    group.Perform(null);
                    group.UnfreezeForcibly();
                    return;
                }
                if (UnitGroupCircuit.UnfreezeAllOf(item => item.Category == UnitCategory.SingerSong, true))
                {
                    Notice.ShowInformation(Properties.Resources.Message_Information_UnfrozeAllSongTracks);
                }
            };

            SongEditorControl.SongEditorControl.HistoryCleared += (a, b) => ObjectHolder.UndoBuffer.Clear();

            // Piano roll changes only perform the matching group; unlike edits, they record no
            // undo entry and set no modified flag.
            SongEditorControl.SongEditorControl.PianoRollChanged += (_, e) =>
            {
                dynamic args = e;
                var group = App.Current.MainWindowCircuit.CurrentScene.GroupOf(args.TrackId);
                if (group != null)
                {
                    group.Perform(null);
                }
            };

            // CurrentScene is read when each playback or audition event fires, not when the
            // handler is attached.
            SongEditorControl.SongEditorControl.Played += (a, b) => App.Current.MainWindowCircuit.CurrentScene.AudioControl.Play(true);
            SongEditorControl.SongEditorControl.Stoped += (a, b) => App.Current.MainWindowCircuit.CurrentScene.AudioControl.Stop();
            SongEditorControl.SongEditorControl.AuditionStarted += (a, b) => App.Current.MainWindowCircuit.CurrentScene.AudioControl.StartSongAudition();
            SongEditorControl.SongEditorControl.AuditionStoped += (a, b) => App.Current.MainWindowCircuit.CurrentScene.AudioControl.StopSongAudition();
            return core;
        });

        /// <summary>
        /// Per-track modified flags; entries are never removed, only reset by CommitSensing.
        /// </summary>
        private static List<ModifyingTarget> modifyingMap = new List<ModifyingTarget>();

        private sealed class ModifyingTarget
        {
            public Guid Id { get; set; }
            public bool HasModified { get; set; }
        }

        /// <summary>
        /// Horizontal zoom moves the meter width in steps of 16, clamped to 16..608; for example,
        /// 600 becomes 608 on magnify and 16 stays 16 on reduce.
        /// </summary>
        public static void ReduceHorizontalView() => core.Value.MeterWidth = Math.Max(core.Value.MeterWidth - 1 * 16, 16);
        public static void MagnifyHorizontalView() => core.Value.MeterWidth = Math.Min(core.Value.MeterWidth + 1 * 16, 608);
        /// <summary>
        /// Vertical zoom moves the note height in steps of 2, clamped to 4..42; for example, 41 + 2
        /// = 43 becomes 42.
        /// </summary>
        public static void ReduceVerticalView() => core.Value.NoteHeight = Math.Max(core.Value.NoteHeight - 1 * 2, 4);
        public static void MagnifyVerticalView() => core.Value.NoteHeight = Math.Min(core.Value.NoteHeight + 1 * 2, 42);

        /// <summary>
        /// Reading Core forces creation of the editor and its event subscriptions.
        /// </summary>
        public static FrameworkElement Core => core.Value;

        public static bool HasModifiedOf(Guid id)
        {
            // Ids never edited or marked have no entry and count as unmodified.
            var tgt = modifyingMap.SingleOrDefault(item => item.Id == id);
            if (tgt == null)
            {
                return false;
            }
            return tgt.HasModified;
        }

        /// <summary>
        /// Resets all flags but keeps the entries, and does not notify AlterationSensor.
        /// </summary>
        public static void CommitSensing() => modifyingMap.ForEach(item => item.HasModified = false);

        /// <summary>
        /// Uses the same add-or-flag logic as the Edited handler, but records no undo entry.
        /// </summary>
        public static void MarkToModifying(Guid id)
        {
            var tgt = modifyingMap.SingleOrDefault(item => item.Id == id);
            if (tgt != null)
            {
                tgt.HasModified = true;
            }
            else
            {
                modifyingMap.Add(new ModifyingTarget { Id = id, HasModified = true });
            }
            AlterationSensor.NotifyStateChanged(true);
        }

        public SongEditorControlAdapter()
        {
            Loaded += SongEditorAdapter_Loaded;
            Unloaded += SongEditorAdapter_Unloaded;
        }

        private void SongEditorAdapter_Loaded(object sender, RoutedEventArgs e)
        {
            // Attaching the shared editor here moves it into this adapter; handlers detach after
            // one call, and an unload arms Loaded again so a reloaded adapter shows the editor.
            Child = core.Value;
            Loaded -= SongEditorAdapter_Loaded;
        }

        private void SongEditorAdapter_Unloaded(object sender, RoutedEventArgs e)
        {
            // Releasing the child frees the shared editor so another adapter can host it, since a
            // WPF element can have only one parent at a time.
            Child = null;
            Unloaded -= SongEditorAdapter_Unloaded;
            Loaded += SongEditorAdapter_Loaded;
        }
    }
}
