/*
 * Runs playback for one scene. It wraps a SoundPlayer, keeps tempo and master volume in the
 * AudioControl data, and keeps the playback position and end or repeat points on the parent
 * SceneCircuit. Toolbar buttons, undo/redo and song editor events are routed into Play, Stop,
 * Pause, Rewind and MultistageOperation. Play builds a schedule from the parent's units and frozen
 * groups on a background task, then a continuation on the calling synchronization context either
 * begins the schedule or rolls the UI back. While playing, each render frame moves the cursor to
 * playbackStartLine plus a Stopwatch's elapsed time. StartSongAudition and UtterSimply borrow the
 * same player, and Close must run to unhook the shared and static subscriptions and dispose it.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;
using CytaVan.SongEditorControl;
using CytaVan.Talk.Primitives;
using Vocal = CytaVan.Editor.Properties.Resources;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// View model for the scene's transport. Several properties read and write through Parent, so
    /// any use after Close sets Parent to null throws.
    /// </summary>
    public sealed class AudioControlCircuit
    : ViewModelBase
    {
        /// <summary>
        /// True from the moment Play starts preparing until its continuation finishes; it stops a
        /// second Play from building a schedule on top of the first.
        /// </summary>
        bool isBusy;
        bool isRepeating;
        /// <summary>
        /// Position where the current run of the cursor began. The render handler measures from it,
        /// and the return-to-beginning options jump back to it.
        /// </summary>
        TimeSpan playbackStartLine;
        /// <summary>
        /// Set by the full Play path to the dead end when one is specified, otherwise to the
        /// content duration.
        /// </summary>
        TimeSpan playbackEndPoint;
        /// <summary>
        /// Time of day of the last forced collection; ProgressChanged compares against it so that a
        /// GC.Collect is queued at most once per minute.
        /// </summary>
        TimeSpan 再生中のラップタイム;

        public SceneCircuit Parent { get; private set; }

        public Data.AudioControl Data { get; private set; }

        public SoundPlayer SoundPlayer { get; private set; }

        public RhythmCircuit Rhythm { get; private set; }

        public double Tempo
        {
            get { return Data.Tempo; }
            set
            {
                // The equality guard keeps bindings from receiving change notices when the value
                // has not moved.
                if (Data.Tempo == value) return;
                Data.Tempo = value;
                NotifyPropertyChanged("Tempo");
            }
        }

        public double MasterVolume
        {
            get { return Data.MasterVolume; }
            set
            {
                if (Data.MasterVolume == value) return;
                Data.MasterVolume = value;
                NotifyPropertyChanged("MasterVolume");
            }
        }

        /// <summary>
        /// The value lives on the parent scene, so every view of the scene shares one cursor.
        /// </summary>
        public TimeSpan PlaybackTime
        {
            get { return Parent.PlaybackTime; }
            set
            {
                if (Parent.PlaybackTime == value) return;
                Parent.PlaybackTime = value;
                NotifyPropertyChanged("PlaybackTime");
            }
        }

        public Boolean SpecifiesDeadEnd
        {
            get { return Parent.SpecifiesDeadEnd; }
            set
            {
                if (Parent.SpecifiesDeadEnd == value) return;
                Parent.SpecifiesDeadEnd = value;
                NotifyPropertyChanged("SpecifiesDeadEnd");
                // Moving the end point while paused drops the paused schedule, so the next Play
                // rebuilds it with the new bounds instead of resuming the old one.
                if (SoundPlayer.IsPaused) Stop();
            }
        }

        public Boolean SpecifiesRepeatPoint
        {
            get { return Parent.SpecifiesRepeatPoint; }
            set
            {
                if (Parent.SpecifiesRepeatPoint == value) return;
                Parent.SpecifiesRepeatPoint = value;
                NotifyPropertyChanged("SpecifiesRepeatPoint");
                // Same reason as for the dead end: a paused schedule built around the old repeat
                // point must not be resumed.
                if (SoundPlayer.IsPaused) Stop();
            }
        }

        public Boolean IsBusy
        {
            get { return isBusy; }
            set
            {
                if (isBusy == value) return;
                isBusy = value;
                NotifyPropertyChanged("IsBusy");
            }
        }

        /// <summary>
        /// The player raises no property notices of its own, so code that changes its state raises
        /// "IsPlaying" by hand.
        /// </summary>
        public Boolean IsPlaying
        {
            get { return SoundPlayer.IsPlaying; }
        }

        /// <summary>
        /// True while StartSongAudition or UtterSimply is using the player for sample playback. It
        /// is cleared only inside the PlaySamples completion callbacks, and StopSongAudition checks
        /// it.
        /// </summary>
        public Boolean SoundPlayer貸し出し中 { get; set; }

        public Boolean IsRepeating
        {
            get { return isRepeating; }
            set
            {
                if (isRepeating == value) return;
                isRepeating = value;
                NotifyPropertyChanged("IsRepeating");
            }
        }

        /// <summary>
        /// 60 / Tempo gives seconds per beat, and multiplying by the numerator gives one bar. For
        /// example, tempo 120 with numerator 4 gives 0.5 × 4 = 2 seconds. Because the arithmetic is
        /// double, a tempo of 0 gives positive infinity instead of throwing.
        /// </summary>
        public Double SecondsPerBar
        {
            get { return 60 / Tempo * Rhythm.Numerator; }
        }

        public ICommand PlayCommand { get; private set; }

        public ICommand PauseCommand { get; private set; }

        public ICommand RewindCommand { get; private set; }

        public ICommand HybridPauseCommand { get; private set; }

        internal AudioControlCircuit(SceneCircuit parent, Data.AudioControl data)
        {
            Parent = parent;
            Data = data;
            Rhythm = new RhythmCircuit(data.Rhythm);
            Parent.PropertyChanged += Parent_PropertyChanged;

            // The play command shows the "waiting" notice. Repeat restarts and Rewind call
            // Play(false) directly to skip it.
            PlayCommand = DelegateCommand.Create(() => Play(true));
            PauseCommand = DelegateCommand.Create(Pause);
            RewindCommand = DelegateCommand.Create(Rewind);
            // The toolbar's stop button goes through this command, so stop behaves in stages
            // instead of as a plain Stop.
            HybridPauseCommand = DelegateCommand.Create(MultistageOperation);

            // Undone and Redone share one handler because both can change what is scheduled.
            ObjectHolder.UndoBuffer.Undone += UndoBuffer_Undone;
            ObjectHolder.UndoBuffer.Redone += UndoBuffer_Undone;
            SoundPlayer = new SoundPlayer();
            SoundPlayer.PlaybackStarted += SoundPlayer_PlaybackStarted;
            SoundPlayer.ProgressChanged += SoundPlayer_ProgressChanged;
            SoundPlayer.EndPointArrival += SoundPlayer_EndPointArrival;
            SoundPlayer.WaitForDataSupplies += SoundPlayer_WaitForDataSupplies;
            SoundPlayer.PlaybackCompleted += SoundPlayer_PlaybackCompleted;
            SoundPlayer.PlaybackFailed += SoundPlayer_PlaybackFailed;
            // The device saved from the previous run is tried first, then the default. If both
            // fail, only a warning is shown and construction goes on with an unopened player.
            if (!SoundPlayer.OpenDevice(ObjectHolder.RuntimeSettings.Audio.CurrentDevice))
            {
                Logger.WriteLog(TraceEventType.Error, String.Format(
                    "前回終了時点のオーディオ出力デバイスのオープンに失敗した\r\nDevice={0}\r\n→　既定のデバイスでリトライ",
                    ObjectHolder.RuntimeSettings.Audio.CurrentDevice));
                Notice.ShowInformation(Vocal.Message_Information_AudioDevice_UseDefaultDeviceInsteadOfUsingDevice);
                if (!SoundPlayer.OpenDefaultDevice())
                {
                    Logger.WriteLog(TraceEventType.Error, "既定のオーディオ出力デバイスのオープンにも失敗した");
                    Notice.ShowWarning(Vocal.Message_Error_AudioDevice_CannotOpenDevice);
                }
            }
            // This field and these events are static, so this assignment replaces whatever player
            // an earlier circuit had handed to the song editor control. Close puts it back to
            // null.
            SongEditorControl.SongEditorControl.soundPlayer = SoundPlayer;
            SongEditorControl.SongEditorControl.Edited += SongEditorControl_Edited;
            SongEditorControl.SongEditorControl.NoteTested += SongEditorControl_NoteTested;
            SongEditorControl.SongEditorControl.HistoryCleared += SongEditorControl_HistoryCleared;
            // The toolbar's transport buttons (static events of the editor's one toolbar): play,
            // stop (HybridPause: stops, then goes back in stages) and back to the beginning.
            ToolBarControl.ToolBarControl.PlayButtonDown += ToolBar_PlayButtonDown;
            ToolBarControl.ToolBarControl.StopButtonDown += ToolBar_StopButtonDown;
            ToolBarControl.ToolBarControl.HeadButtonDown += ToolBar_HeadButtonDown;
        }

        /// <summary>
        /// Close stops first while SoundPlayer is still set, then removes every handler the
        /// constructor added. Static events would otherwise keep this instance alive and keep
        /// calling it.
        /// </summary>
        public void Close()
        {
            Stop();
            SoundPlayer.PlaybackStarted -= SoundPlayer_PlaybackStarted;
            SoundPlayer.ProgressChanged -= SoundPlayer_ProgressChanged;
            SoundPlayer.EndPointArrival -= SoundPlayer_EndPointArrival;
            SoundPlayer.WaitForDataSupplies -= SoundPlayer_WaitForDataSupplies;
            SoundPlayer.PlaybackCompleted -= SoundPlayer_PlaybackCompleted;
            SoundPlayer.PlaybackFailed -= SoundPlayer_PlaybackFailed;
            SoundPlayer.Dispose();
            // From here on, any member that touches SoundPlayer, Parent or Data throws
            // NullReferenceException.
            SoundPlayer = null;
            ObjectHolder.UndoBuffer.Undone -= UndoBuffer_Undone;
            ObjectHolder.UndoBuffer.Redone -= UndoBuffer_Undone;
            SongEditorControl.SongEditorControl.soundPlayer = null;
            SongEditorControl.SongEditorControl.Edited -= SongEditorControl_Edited;
            SongEditorControl.SongEditorControl.NoteTested -= SongEditorControl_NoteTested;
            SongEditorControl.SongEditorControl.HistoryCleared -= SongEditorControl_HistoryCleared;
            ToolBarControl.ToolBarControl.PlayButtonDown -= ToolBar_PlayButtonDown;
            ToolBarControl.ToolBarControl.StopButtonDown -= ToolBar_StopButtonDown;
            ToolBarControl.ToolBarControl.HeadButtonDown -= ToolBar_HeadButtonDown;
            Parent.PropertyChanged -= Parent_PropertyChanged;
            Parent = null;
            Data = null;
        }

        public Boolean OpenDevice(Int32 deviceIndex = -1)
        {
            // Switching devices under a running schedule is avoided by stopping first. The index
            // is passed to the player unchanged.
            if (IsPlaying) Stop();
            return SoundPlayer.OpenDevice(deviceIndex);
        }

        private void UndoBuffer_Undone(ICancelableAction action)
        {
            Stop();
            // An undo or a redo may put the song's tempo and beats back.
            Parent.NotifySongMeterChanged();
        }

        /// <summary>
        /// Only the parent's PlaybackTime is forwarded. A seek while paused discards the pause, so
        /// the next Play schedules from the new position.
        /// </summary>
        private void Parent_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PlaybackTime")
            {
                NotifyPropertyChanged(e.PropertyName);
                if (SoundPlayer.IsPaused) Stop();
            }
        }

        /// <summary>
        /// Measures wall time since playbackStartLine. Play resets it, EndPointArrival restarts it,
        /// and Pause, OnStopped and WaitForDataSupplies stop it.
        /// </summary>
        private readonly Stopwatch playbackTimer = new Stopwatch();

        /// <summary>
        /// Drift between the timer and the player's position, recorded by Pause. Both Play paths
        /// reset it to zero. When CorrectsPlaybackCursor is on, the render handler subtracts it.
        /// </summary>
        private TimeSpan playbackTimerの再生位置差分;

        /// <summary>
        /// Raised once the scheduled data starts sounding. It ends the busy indicator that
        /// 再生準備表示タイマ may have opened, then starts the cursor clock. The Rendering subscription is
        /// made through the UI dispatcher because this event is not assumed to arrive on the UI
        /// thread.
        /// </summary>
        private void SoundPlayer_PlaybackStarted(object sender, FeedbackEventArgs e)
        {
            App.Current.MainWindowCircuit.BusyIndicator.End();
            NotifyPropertyChanged("IsPlaying");
            再生中のラップタイム = DateTime.Now.TimeOfDay;
            playbackTimer.Start();
            App.Current.Dispatcher.Invoke(() => System.Windows.Media.CompositionTarget.Rendering += CompositionTarget_Rendering);
        }

        private void SoundPlayer_ProgressChanged(object sender, FeedbackEventArgs e)
        {
            var unixtime = DateTime.Now.TimeOfDay;
            // Example: a lap recorded at 10:00:00 lets a progress tick at 10:00:59 pass, but a
            // tick at 10:01:00 records a new lap and queues the collection.
            if (unixtime - 再生中のラップタイム >= TimeSpan.FromMinutes(1))
            {
                再生中のラップタイム = unixtime;
                App.Current.Dispatcher.BeginInvoke((Action)(() => GC.Collect()));
            }
        }

        /// <summary>
        /// Runs on the UI dispatcher after the schedule plays out. With IsRepeating set, the cursor
        /// jumps to the repeat point, or to playbackStartLine or zero depending on
        /// ForciblyReturnsToBeginning, and Play(false) rebuilds the schedule. Otherwise the cursor
        /// is parked at the start line or at the end point.
        /// </summary>
        private void SoundPlayer_PlaybackCompleted(object sender, FeedbackEventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                OnStopped();
                if (IsRepeating)
                {
                    if (Parent.SpecifiesRepeatPoint)
                        PlaybackTime = Parent.RepeatPoint;
                    else
                        PlaybackTime = ObjectHolder.RuntimeSettings.Ambient.ForciblyReturnsToBeginning
                            ? playbackStartLine : TimeSpan.Zero;
                    // Play(false) skips the one-second waiting notice, so repeated passes do not
                    // flash the busy indicator.
                    Play(false);
                }
                else if (ObjectHolder.RuntimeSettings.Ambient.ForciblyReturnsToBeginning)
                    PlaybackTime = playbackStartLine;
                else
                    PlaybackTime = Parent.SpecifiesDeadEnd ? Parent.DeadEnd : Parent.ContentDuration;
                ObjectHolder.VocalLauncher.Trim();
            }));
        }

        /// <summary>
        /// The lock on the player object is held across a synchronous Invoke, so the UI-side
        /// cleanup finishes before the lock is released. Nothing happens unless the player still
        /// reports playing.
        /// </summary>
        private void SoundPlayer_PlaybackFailed(object sender, PlaybackFailedEventArgs e)
        {
            lock (SoundPlayer)
            {
                if (IsPlaying)
                    App.Current.Dispatcher.Invoke(() =>
                    {
                        Stop();
                        if (ObjectHolder.RuntimeSettings.Ambient.ForciblyReturnsToBeginning)
                            PlaybackTime = playbackStartLine;
                        else
                            PlaybackTime = Parent.SpecifiesDeadEnd ? Parent.DeadEnd : Parent.ContentDuration;
                        ObjectHolder.VocalLauncher.Trim();
                        Notice.ShowError(Vocal.Message_Error_AudioPlaybackFault);
                    });
            }
        }

        /// <summary>
        /// From this point the cursor is measured from the repeat point, or from zero when none is
        /// set. The Stopwatch restarts so the elapsed time counts from that new base.
        /// </summary>
        private void SoundPlayer_EndPointArrival(object sender, FeedbackEventArgs e)
        {
            playbackStartLine = Parent.SpecifiesRepeatPoint
                ? Parent.RepeatPoint : TimeSpan.Zero;
            playbackTimer.Restart();
        }

        /// <summary>
        /// While the player waits for data, the cursor is frozen by detaching the frame handler and
        /// stopping the clock. PlaybackStarted resumes both.
        /// </summary>
        private void SoundPlayer_WaitForDataSupplies(object sender, FeedbackEventArgs e)
        {
            App.Current.Dispatcher.Invoke(() => System.Windows.Media.CompositionTarget.Rendering -= CompositionTarget_Rendering);
            playbackTimer.Stop();
        }

        private void CompositionTarget_Rendering(object sender, EventArgs e)
        {
            if (ObjectHolder.RuntimeSettings.Ambient.CorrectsPlaybackCursor)
                PlaybackTime = playbackStartLine + (playbackTimer.Elapsed - playbackTimerの再生位置差分);
            else
                PlaybackTime = playbackStartLine + playbackTimer.Elapsed;
        }

        /// <summary>
        /// An edit makes the built schedule stale, so playback stops. The meter notice lets the
        /// scene pick up tempo and beat changes.
        /// </summary>
        private void SongEditorControl_Edited(object sender, EventArgs e)
        {
            Stop();
            Parent.NotifySongMeterChanged();
        }

        private void SongEditorControl_HistoryCleared(object sender, EventArgs e)
        {
            Parent.NotifySongMeterChanged();
        }

        /// <summary>
        /// Playing a test note stops the scene playback. StartSongAudition unhooks this handler
        /// while its samples play, so audition notes do not stop themselves.
        /// </summary>
        private void SongEditorControl_NoteTested(object sender, EventArgs e)
        {
            Stop();
        }

        /// <summary>
        /// All three toolbar handlers go through the commands, so toolbar and keyboard or menu
        /// bindings behave the same.
        /// </summary>
        private void ToolBar_PlayButtonDown(object sender, EventArgs e) => PlayCommand.Execute(null);

        private void ToolBar_StopButtonDown(object sender, EventArgs e) => HybridPauseCommand.Execute(null);

        private void ToolBar_HeadButtonDown(object sender, EventArgs e) => RewindCommand.Execute(null);

        /// <summary>
        /// 再生を開始する
        /// </summary>
        public void Play(bool showsNoticeForWaiting)
        {
            // Captured once so that the continuation and the catch block end the same indicator
            // that the notice timer may open.
            var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
            try
            {
                // Text vocal playback and any song audition are silenced before the guards, so
                // even a rejected Play call quiets them.
                Parent.StopTextVocalPlayback();
                StopSongAudition();
                // A call made while a schedule is being prepared or is already playing does
                // nothing further.
                if (IsBusy || SoundPlayer.IsPlaying) return;
                // There is nothing to play when the content is empty or a dead end sits at zero.
                // The toolbar is flipped back to stop and no schedule is built.
                if (Parent.ContentDuration == TimeSpan.Zero ||
                    Parent.SpecifiesDeadEnd && Parent.DeadEnd == TimeSpan.Zero)
                {
                    App.Current.Dispatcher.BeginInvoke((Action)(() =>
                        ObjectHolder.ToolBar.IsStopButtonChecked = true));
                    return;
                }
                // Resume path: the player continues the existing schedule, and only the cursor
                // clock restarts from the current PlaybackTime, with the drift cleared.
                if (SoundPlayer.IsPaused)
                {
                    App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SoundPlayback;
                    SoundPlayer.Play();
                    NotifyPropertyChanged("IsPlaying");
                    playbackStartLine = PlaybackTime;
                    playbackTimer.Reset();
                    playbackTimerの再生位置差分 = TimeSpan.Zero;
                    playbackTimer.Start();
                    System.Windows.Media.CompositionTarget.Rendering += CompositionTarget_Rendering;
                    ObjectHolder.ToolBar.IsPlayButtonChecked = true;
                    ObjectHolder.SongEditor.Resume();
                    return;
                }

                //Editedイベントで処理出来るかと思ったが間に合わなかったのでここで処理する。
                var dataGrid = Utility.FindFirstElement(App.Current.MainWindow,
                    item => item is 局地戦用DataGrid) as 局地戦用DataGrid;
                if (dataGrid != null && dataGrid.CurrentColumn != null &&
                    dataGrid.CurrentColumn.Header.ToString() == Vocal.TalkEditor_Menu_View_ListColumns_Text)
                {
                    var currentCell = dataGrid.CurrentCell;
                    if (dataGrid.CurrentCellElement != null && dataGrid.CurrentCellElement.IsEditing)
                    {
                        var editBox = dataGrid.CurrentCellElement.Content as System.Windows.Controls.TextBox;
                        if (editBox != null)
                            (dataGrid.CurrentCell.Item as TextVocalCircuit).Text = editBox.Text;
                    }
                }
                ObjectHolder.ToolBar.IsPlayButtonChecked = true;
                playbackTimer.Reset();
                playbackTimerの再生位置差分 = TimeSpan.Zero;
                playbackEndPoint = Parent.SpecifiesDeadEnd ? Parent.DeadEnd : Parent.ContentDuration;
                // A cursor at or past the end wraps around first. Example: content 60 s with the
                // cursor at 60 s restarts at 0, or at the repeat point (say 12 s) when one is set.
                if (playbackEndPoint <= PlaybackTime)
                    PlaybackTime = Parent.SpecifiesRepeatPoint ? Parent.RepeatPoint : TimeSpan.Zero;
                playbackStartLine = PlaybackTime;
                // Any earlier schedule is ended and the position reset before the new one is
                // built, so stale items cannot mix in.
                SoundPlayer.EndSchedule();
                SoundPlayer.ResetPosition();
                ObjectHolder.VocalLauncher.GetReady();
                App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SoundPlayback;
                IsBusy = true;

                //ここからタスクで非同期データ出してエンジンにわたす
                ObjectHolder.SongEditor.IsPlaying = true;
                // If preparation takes longer than one second, the timer opens the busy indicator.
                // Faster preparations show nothing because the finally block stops the timer
                // first.
                if (showsNoticeForWaiting) 再生準備表示タイマ.Value.Start();
                // The task returns whether anything was scheduled; the continuation branches on
                // that result.
                var source = System.Threading.Tasks.Task.Factory.StartNew(() =>
                {
                    // The 30-second limiter is restarted after each unit, so the limit applies per
                    // unit rather than to the whole preparation. If it fires, the main window is
                    // aborted.
                    再生準備タイムリミッタ.Value.Start();
                    try
                    {
                    // A unit is chosen if it is valid, its group is not muted (singer songs are
                    // kept even when muted and are played with IsMutedOrSilent), and it ends at or
                    // after the start line. Example: a unit starting at 2 s with a 3 s duration
                    // ends at 5 s and is skipped when playing from 6 s.
                    var units = Parent.Units.OfType<TimedUnitCircuit>().Where(item =>
                        item.IsValid && (!item.Group.IsMuted || item.Category == UnitCategory.SingerSong) && item.StartTime + item.Duration >= playbackStartLine)
                        .OrderBy(item => item.StartTime).ToArray();
                    TextVocalの再生時ハイライトをアシストします.AudioControlCircuitのPlayの中で再生対象が決まったらそれ渡して(
                        Parent, units.OfType<TextVocalCircuit>().ToArray());
                    #region スケジュール作成
                    // Units in frozen groups are left out here; their groups are scheduled whole
                    // after this loop.
                    foreach (var target in units.Where(item => !item.Group.IsFrozen))
                    {
                        switch (target.Category)
                        {
                            case UnitCategory.TextVocal:
                            case UnitCategory.OuterAudio:
                                // Text vocal and outer audio units schedule themselves relative to
                                // the start line, bounded by the dead end when one is set.
                                target.Schedule(SoundPlayer,
                                    playbackStartLine, Parent.SpecifiesDeadEnd ? Parent.DeadEnd.AsNullable() : null);
                                break;
                            case UnitCategory.SingerSong:
                                // Singer songs render into a 48000 Hz, 2-channel buffer. The level
                                // is the group volume plus the master volume, and the balance is
                                // the group pan.
                                var buffer = new SoundBuffer(48000, 2);
                                buffer.VolumeLevel = (float)(target.Group.Volume + MasterVolume);
                                buffer.VolumeBalance = (float)target.Group.Pan;
                                var id = (target as SingerSongCircuit).PresentationId;
                                // The song editor is started on the UI thread. Only when it
                                // returns true is the buffer scheduled, from offset zero for the
                                // end minus the start line. Example: a 40 s song played from 10 s
                                // is scheduled for 30 s.
                                if (App.Current.Dispatcher.Invoke(()
                                    => ObjectHolder.SongEditor.Play(id, buffer, target.Group.IsMutedOrSilent)))
                                {
                                    SoundPlayer.Schedule(
                                        new CytaVan.Audio.GeneralDescription(TimeSpan.Zero,
                                        (Parent.SpecifiesDeadEnd ? Parent.DeadEnd
                                            : App.Current.Dispatcher.Invoke(() => (TimeSpan)ObjectHolder.SongEditor.GetSongLength(id))) - playbackStartLine,
                                            buffer));
                                    // The buffer is waited on against the player's segment
                                    // duration before the next unit is prepared.
                                    buffer.WaitUntil(SoundPlayer.SegmentDuration);
                                }
                                break;
                        }
                        再生準備タイムリミッタ.Value.Stop();
                        再生準備タイムリミッタ.Value.Start();
                    }

                    // Frozen groups that are neither muted nor silent are scheduled through the
                    // group itself, with the same start line and dead end bound.
                    foreach (var targetGroup in Parent.UnitGroups.Where(item => item.IsFrozen && !item.IsMutedOrSilent))
                        targetGroup.ScheduleForPlaying(SoundPlayer,
                            playbackStartLine, Parent.SpecifiesDeadEnd ? Parent.DeadEnd.AsNullable() : null);
                    #endregion
                    }
                    finally
                    {
                        // Both timers are stopped even when scheduling throws, so neither can fire
                        // after preparation has ended.
                        再生準備タイムリミッタ.Value.Stop();
                        再生準備表示タイマ.Value.Stop();
                    }
                    return SoundPlayer.HasSchedule;
                });
                #region
                // The continuation runs on the synchronization context of the thread that called
                // Play. It has three outcomes: preparation failed, something was scheduled, or
                // nothing was scheduled.
                source.ContinueWith(task =>
                    {
                        try
                        {
                            if (task.Exception != null)
                            {
                                Logger.WriteErrorLog(task.Exception, "再生準備中にエラー発生");
                                // A timeout aborts the main window, as the limiter does. Any other
                                // failure shows the flattened exception messages and resets the UI
                                // state.
                                if (task.Exception.InnerExceptions.OfType<TimeoutException>().Any())
                                {
                                    Notice.ShowInformation(Vocal.Message_Error_AudioPreparationFault);
                                    App.Current.MainWindowCircuit.Abort();
                                }
                                else
                                    Notice.ShowInformation("{0}\r\n\r\n{1}", Vocal.Message_Error_AudioPreparation,
                                        task.Exception.Flatten().CollectExceptionMessages());
                                App.Current.IndependentProperties.ResetActivityLevel();
                                if (Parent.SelectedGroup != null &&
                                    Parent.SelectedGroup.Category == UnitCategory.SingerSong)
                                    ObjectHolder.ToolBar.IsToolButtonEnabled = true;
                                ObjectHolder.SongEditor.IsPlaying = false;
                            }
                            else if (task.Result)
                            {
                                // The schedule is padded with silence up to the dead end. Example:
                                // start 10 s, scheduled 20 s, dead end 45 s gives a 15 s silent
                                // buffer placed at 20 s.
                                if (Parent.SpecifiesDeadEnd &&
                                    playbackStartLine + SoundPlayer.ScheduledDuration < Parent.DeadEnd)
                                {
                                    var buffer = new SoundBuffer(
                                        Parent.DeadEnd - (playbackStartLine + SoundPlayer.ScheduledDuration));
                                    SoundPlayer.Schedule(new[]
                                        {
                                            new GeneralDescription(SoundPlayer.ScheduledDuration, buffer.Duration, buffer)
                                        });
                                }
                                // Begins the built schedule; PlaybackStarted follows once sound
                                // starts.
                                SoundPlayer.BeginSchedule();
                            }
                            else
                            {
                                // Nothing was scheduled, so the toolbar, the song editor and the
                                // activity level are put back without starting the player.
                                ObjectHolder.ToolBar.IsStopButtonChecked = true;
                                if (Parent.UnitGroups.Any(item => item.Category == UnitCategory.SingerSong)) ObjectHolder.SongEditor.Stop();
                                ObjectHolder.SongEditor.IsPlaying = false;
                                App.Current.IndependentProperties.ResetActivityLevel();
                            }
                        }
                        catch (Exception e)
                        {
                            Logger.WriteErrorLog(e);
                            Notice.ShowError(e);
                            App.Current.IndependentProperties.ResetActivityLevel();
                            if (Parent.SelectedGroup != null &&
                                Parent.SelectedGroup.Category == UnitCategory.SingerSong)
                                ObjectHolder.ToolBar.IsToolButtonEnabled = true;
                            ObjectHolder.SongEditor.IsPlaying = false;
                        }
                        // Reached after every branch and after the catch, so the busy flag and
                        // indicator are always cleared.
                        IsBusy = false;
                        busyIndicator.End();
                    }, System.Threading.Tasks.TaskScheduler.FromCurrentSynchronizationContext());
                #endregion
            }
            catch (Exception exception)
            {
                // Catches failures raised synchronously before the task is started, including one
                // from capturing the synchronization context.
                Logger.WriteErrorLog(exception);
                Notice.ShowInformation(Vocal.Message_Error_AudioPlaybackRequest);
                IsBusy = false;
                ObjectHolder.SongEditor.IsPlaying = false;
                busyIndicator.End();
                App.Current.IndependentProperties.ResetActivityLevel();
                if (Parent.SelectedGroup != null && Parent.SelectedGroup.Category == UnitCategory.SingerSong)
                    ObjectHolder.ToolBar.IsToolButtonEnabled = true;
            }
        }

        /// <summary>
        /// 再生を停止する
        /// </summary>
        public void Stop()
        {
            // Returns early when the player is stopped or in single sample playback, so a Stop
            // does not cut off an audition or a simple utterance.
            if (SoundPlayer.IsStopped || SoundPlayer.IsInSinglePlayback) return;
            SoundPlayer.EndSchedule();
            ObjectHolder.VocalLauncher.Withdraw();

            // Outer audio readers are closed and frozen groups told to end playing before the
            // shared UI cleanup in OnStopped.
            Parent.Units.OfType<OuterAudioCircuit>().ForEach(item => item.CloseReader());
            Parent.UnitGroups.ForEachIf(item => item.IsFrozen, item => item.EndPlaying());
            OnStopped();
        }

        /// <summary>
        /// Shared by Stop and PlaybackCompleted. The cleanup runs immediately on the UI thread, or
        /// is queued there otherwise, because it touches toolbar and song editor state.
        /// </summary>
        private void OnStopped()
        {
            Action act = () =>
            {
                playbackTimer.Stop();
                System.Windows.Media.CompositionTarget.Rendering -= CompositionTarget_Rendering;
                if (Parent.UnitGroups.Any(item => item.Category == UnitCategory.SingerSong)) ObjectHolder.SongEditor.Stop();
                ObjectHolder.SongEditor.IsPlaying = false;
                ObjectHolder.ToolBar.IsStopButtonChecked = true;
                if (Parent.SelectedGroup != null && Parent.SelectedGroup.Category == UnitCategory.SingerSong)
                    ObjectHolder.ToolBar.IsToolButtonEnabled = true;
                NotifyPropertyChanged("IsPlaying");
                TextVocalの再生時ハイライトをアシストします.AudioControlCircuitのOnStopあたりで呼ぶ(Parent);
                App.Current.IndependentProperties.ResetActivityLevel();
                GC.Collect();
            };
            var dispatcher = App.Current.Dispatcher;
            if (dispatcher.CheckAccess())
                act();
            else
                dispatcher.BeginInvoke(act);
        }

        /// <summary>
        /// 再生を一時停止する
        /// </summary>
        public void Pause()
        {
            // Pausing is refused unless the player is playing a schedule, not single samples.
            if (!SoundPlayer.IsPlaying || SoundPlayer.IsInSinglePlayback) return;
            SoundPlayer.Pause();
            ObjectHolder.SongEditor.Pause();
            ObjectHolder.SongEditor.IsPlaying = false;
            ObjectHolder.ToolBar.IsStopButtonChecked = true;
            System.Windows.Media.CompositionTarget.Rendering -= CompositionTarget_Rendering;
            playbackTimer.Stop();
            // Example: timer at 10.20 s while the player reports 10.05 s records a drift of 0.15
            // s.
            playbackTimerの再生位置差分 = playbackTimer.Elapsed - SoundPlayer.CurrentPosition;
            Trace.WriteLine(String.Format("★★★  {0}  {1}  {2}", playbackTimer.Elapsed, SoundPlayer.CurrentPosition, playbackTimerの再生位置差分));
            NotifyPropertyChanged("IsPlaying");
            App.Current.IndependentProperties.ResetActivityLevel();
            if (Parent.SelectedGroup != null && Parent.SelectedGroup.Category == UnitCategory.SingerSong)
                ObjectHolder.ToolBar.IsToolButtonEnabled = true;
        }

        /// <summary>
        /// 先頭まで巻き戻す（再生中なら、停止した後に巻き戻すので、再生中だったことは保持される。）
        /// </summary>
        public void Rewind()
        {
            // Playback that was running is stopped, moved and restarted. The target is the repeat
            // point only when it lies before the cursor. Example: repeat point 8 s with the cursor
            // at 20 s goes to 8 s; a second press, with the cursor now at 8 s, goes to 0.
            var playback = SoundPlayer.IsPlaying;
            if (playback) Stop();
            playbackTimer.Reset();
            PlaybackTime = Parent.SpecifiesRepeatPoint && Parent.RepeatPoint < PlaybackTime
                ? Parent.RepeatPoint : TimeSpan.Zero;
            ObjectHolder.SongEditor.MakeVisibleCursor();
            if (playback) Play(false);
        }

        #region きまり
        /// <summary>
        /// 多段階で処理する
        /// </summary>
        public void MultistageOperation()
        {
            if (IsPlaying)
            {
                Stop();
                if (ObjectHolder.RuntimeSettings.Ambient.ForciblyReturnsToBeginning)
                    PlaybackTime = playbackStartLine;
            }
            else if (PlaybackTime != TimeSpan.Zero)
            {
                if (PlaybackTime > playbackStartLine)
                    PlaybackTime = playbackStartLine;
                else if (!ObjectHolder.RuntimeSettings.Ambient.DoesNotReturnToOtherThanBeginning)
                    PlaybackTime = TimeSpan.Zero;
            }
        }
        #endregion きまり

        public void StartSongAudition()
        {
            // With no idle player or no selected singer song group, the audition is just ended on
            // the UI thread so the song editor leaves its audition state.
            if (IsBusy || IsPlaying || Parent.SelectedGroup == null || Parent.SelectedGroup.Category != UnitCategory.SingerSong)
            {
                App.Current.Dispatcher.BeginInvoke((Action)(() => ObjectHolder.SongEditor.AuditionEnd()));
                return;
            }
            ObjectHolder.SongEditor.Stop();
            SoundPlayer.Stop();

            // 48000 × 0.5 gives a flush threshold of 24000 samples.
            var bufferSize = (int)Math.Ceiling(48000 * 0.5);
            generatedSongSamples = new System.Collections.Generic.List<double>(bufferSize);
            var volume = (float)(Parent.SelectedGroup.Volume + MasterVolume);
            var pan = (float)Parent.SelectedGroup.Pan;
            SoundPlayer貸し出し中 = true;
            // Chunks are collected until 24000 samples have built up. The first flush starts
            // PlaySamples, and later flushes append with ContinueToPlaySamples. Example: chunks of
            // 10000 samples flush 30000 after the third chunk.
            ObjectHolder.SongEditor.GetAuditionSequence(Parent.SelectedGroup.Id, (Action<double[]>)(generatedSamples =>
            {
                generatedSongSamples.AddRange(generatedSamples);
                if (generatedSongSamples.Count >= bufferSize)
                {
                    if (!App.Current.MainWindowCircuit.CurrentScene.AudioControl.SoundPlayer.IsPlaying)
                    {
                        Trace.WriteLine(String.Format("★たまった：初回 -> {0}", generatedSongSamples.Count));
                        // NoteTested is unhooked while the samples play and re-hooked in the
                        // completion callback, together with clearing the loan flag.
                        SongEditorControl.SongEditorControl.NoteTested -= SongEditorControl_NoteTested;
                        SoundPlayer.PlaySamples(generatedSongSamples.ToArray(), volume, pan, (e, b, c) =>
                            {
                                App.Current.Dispatcher.Invoke((Action)(() => ObjectHolder.SongEditor.AuditionEnd()));
                                SongEditorControl.SongEditorControl.NoteTested += SongEditorControl_NoteTested;
                                SoundPlayer貸し出し中 = false;
                            });
                    }
                    else
                    {
                        Trace.WriteLine(String.Format("★たまった：以降 -> {0}", generatedSongSamples.Count));
                        SoundPlayer.ContinueToPlaySamples(generatedSongSamples.ToArray(), volume, pan);
                    }
                    generatedSongSamples.Clear();
                }
            }), (Action<bool>)(isSucceeded =>
            {
                // On completion, a sequence too short to reach the threshold is started here;
                // otherwise any leftover samples are appended. The list is then dropped.
                if (!SoundPlayer.IsPlaying)
                {
                    Trace.WriteLine(String.Format("★こんぷりーと（ここで再生開始） -> {0}", generatedSongSamples.Count));
                    SongEditorControl.SongEditorControl.NoteTested -= SongEditorControl_NoteTested;
                    SoundPlayer.PlaySamples(generatedSongSamples.ToArray(), volume, pan, (e, b, c) =>
                        {
                            App.Current.Dispatcher.Invoke((Action)(() => ObjectHolder.SongEditor.AuditionEnd()));
                            SongEditorControl.SongEditorControl.NoteTested += SongEditorControl_NoteTested;
                            SoundPlayer貸し出し中 = false;
                        });
                }
                else if (generatedSongSamples.Any())
                {
                    Trace.WriteLine(String.Format("★こんぷりーと -> {0}", generatedSongSamples.Count));
                    SoundPlayer.ContinueToPlaySamples(generatedSongSamples.ToArray(), volume, pan);
                }
                generatedSongSamples.Clear();
                generatedSongSamples = null;
            }));
        }

        /// <summary>
        /// Does anything only while the player is on loan to a sample playback; scene playback is
        /// left alone.
        /// </summary>
        public void StopSongAudition()
        {
            if (SoundPlayer貸し出し中)
            {
                ObjectHolder.SongEditor.Stop();
                SoundPlayer.Stop();
            }
        }

        /// <summary>
        /// 単純発声（音声スライダー開始時、試聴）
        /// </summary>
        /// <param name="vocalizer"></param>
        /// <param name="text"></param>
        public void UtterSimply(IVocalizer vocalizer, String text, Double volume, Double pan, Action completionAction)
        {
            // Uses the same half-second buffering and the same generatedSongSamples field as
            // StartSongAudition, driven by vocalizer callbacks. Synthesized appends and flushes
            // chunks; Completed plays or appends the remainder and drops the list.
            // completionAction runs when the sample playback ends and may be null.
            var bufferSize = (int)Math.Ceiling(48000 * 0.5);
            generatedSongSamples = new System.Collections.Generic.List<double>(bufferSize);
            SoundPlayer貸し出し中 = true;
            vocalizer.BeginTextToSamples(text, 0, 0, (subject, _, appendix) =>
            {
                switch (subject)
                {
                    case VocalizerCallbackSubject.Completed:
                        {
                            if (!SoundPlayer.IsPlaying)
                            {
                                Trace.WriteLine(String.Format("★こんぷりーと（ここで再生開始） -> {0}", generatedSongSamples.Count));
                                SoundPlayer.PlaySamples(generatedSongSamples.ToArray(), (float)volume, (float)pan, (e, b, c) =>
                                    {
                                        if (completionAction != null) completionAction();
                                        SoundPlayer貸し出し中 = false;
                                    });
                            }
                            else if (generatedSongSamples.Any())
                            {
                                Trace.WriteLine(String.Format("★こんぷりーと -> {0}", generatedSongSamples.Count));
                                SoundPlayer.ContinueToPlaySamples(generatedSongSamples.ToArray(), (float)volume, (float)pan);
                            }
                            generatedSongSamples.Clear();
                            generatedSongSamples = null;
                        }
                        break;
                    case VocalizerCallbackSubject.Synthesized:
                        {
                            generatedSongSamples.AddRange(appendix as double[]);
                            if (generatedSongSamples.Count >= bufferSize)
                            {
                                if (!SoundPlayer.IsPlaying)
                                {
                                    Trace.WriteLine(String.Format("★たまった：初回 -> {0}", generatedSongSamples.Count));
                                    SoundPlayer.PlaySamples(generatedSongSamples.ToArray(), (float)volume, (float)pan, (e, b, c) =>
                                        {
                                            if (completionAction != null) completionAction();
                                            SoundPlayer貸し出し中 = false;
                                        });
                                }
                                else
                                {
                                    Trace.WriteLine(String.Format("★たまった：以降 -> {0}", generatedSongSamples.Count));
                                    SoundPlayer.ContinueToPlaySamples(generatedSongSamples.ToArray(), (float)volume, (float)pan);
                                }
                                generatedSongSamples.Clear();
                            }
                        }
                        break;
                }
            }, null);
        }

        #region 再生準備

        /// <summary>
        /// Single-shot 30-second timer, created on first use. Its Elapsed handler runs on a
        /// thread-pool thread, shows the preparation failure and aborts the main window.
        /// </summary>
        private Lazy<System.Timers.Timer> 再生準備タイムリミッタ =
            new Lazy<System.Timers.Timer>(() =>
            {
                var timer = new System.Timers.Timer(TimeSpan.FromSeconds(30).TotalMilliseconds) { AutoReset = false };
                timer.Elapsed += (a, b) =>
                {
                    Notice.ShowInformation(Vocal.Message_Error_AudioPreparationFault);
                    App.Current.MainWindowCircuit.Abort();
                };
                return timer;
            });

        /// <summary>
        /// Single-shot one-second timer. On expiry it opens the busy indicator with the preparation
        /// message; PlaybackStarted or the Play continuation ends it.
        /// </summary>
        private Lazy<System.Timers.Timer> 再生準備表示タイマ =
            new Lazy<System.Timers.Timer>(() =>
            {
                var timer = new System.Timers.Timer(TimeSpan.FromSeconds(1).TotalMilliseconds) { AutoReset = false };
                timer.Elapsed += (a, b) =>
                    App.Current.MainWindowCircuit.BusyIndicator.Begin(
                        CytaVan.Editor.Properties.Resources.Message_Information_AudioPreparation, true, 100, 1);
                return timer;
            });

        /// <summary>
        /// Sample accumulator for audition and simple utterance. It is null between runs and
        /// recreated at the start of each.
        /// </summary>
        private System.Collections.Generic.List<double> generatedSongSamples;

        #endregion 再生準備
    }
}
