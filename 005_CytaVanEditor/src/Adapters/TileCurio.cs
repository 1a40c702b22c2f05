/*
 * Feeds a singer song to scene playback and exports it as a wave file, passing cast changes and
 * exports to the song editor control. On playback, Standby builds a sound buffer when none is set,
 * resets the dispenser, then pulls one segment of samples on each call. On its first request the
 * dispenser renders the whole track into a temp file of raw doubles, streams it chunk by chunk,
 * and deletes the file at its end. Export asks for a path, writes a RIFF header, and appends
 * scaled 16-bit samples from the song editor's chunk callback, with an optional LAB file beside
 * it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CytaVan.Audio;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
    public sealed class SingerSongCircuit : TimedUnitCircuit, ICastable, IAudioRenderer, IPlaybackDescription, IPeriod
    {
        /// <summary>
        /// Created on first use by Standby, so a circuit that is never played never allocates a
        /// dispenser.
        /// </summary>
        private readonly Lazy<SongDataDispencer> songDataDispencer = new Lazy<SongDataDispencer>();

        /// <summary>
        /// The cast leaves null when the base data is not a SingerSong, and the members below use
        /// it without a check.
        /// </summary>
        public CytaVan.Editor.Data.SingerSong Data
        {
            get
            {
                return base.Data as CytaVan.Editor.Data.SingerSong;
            }
        }

        /// <summary>
        /// Setting the same id does nothing. Otherwise the song editor must accept the voice switch
        /// first; data, notification and group state change only then, and a refused switch keeps
        /// the old cast and shows a warning.
        /// </summary>
        public string CastId
        {
            get
            {
                return this.Data.CastId;
            }
            set
            {
                if (!string.Equals(this.Data.CastId, value))
                {
                    VocalizerSetting availableSongVocalSource = ObjectHolder.ProductLibrary.GetAvailableSongVocalSource(value);
                    // A stored direction for the cast supplies the first and last alpha arguments;
                    // without one the effector's initial value is used there too.
                    SongDirection songDirection = ObjectHolder.RuntimeSettings.SongEditor.DirectionMap.GetValueOrDefault(value, null);
                    BasicEffectorSetting basicEffectorSetting = availableSongVocalSource.EffectorSettings[BasicEffectorName.Alpha];
                    bool flag = ObjectHolder.SongEditor.ChangeVoice(this.GroupId.Value, availableSongVocalSource.EnumerateComponentFiles().FirstOrDefault<string>(), ObjectHolder.ProductLibrary.SongDictionary.InstallFolder, (int)availableSongVocalSource.Language, (songDirection != null) ? songDirection.Alpha : basicEffectorSetting.InitialValue, basicEffectorSetting.InitialValue, basicEffectorSetting.Minimum, basicEffectorSetting.Maximum, (songDirection != null) ? songDirection.Alpha : basicEffectorSetting.InitialValue);
                    if (flag)
                    {
                        this.Data.CastId = value;
                        this.NotifyPropertyChanged(new string[]
                        {
                            "CastId"
                        });
                        // After a successful switch the group is marked valid, told its cast
                        // changed and unfrozen.
                        UnitGroupCircuit group = base.Group;
                        if (group != null)
                        {
                            group.IsValid = true;
                            group.NotifyCastChanged();
                            group.UnfreezeForcibly();
                        }
                        return;
                    }
                    Notice.ShowWarning(Properties.Resources.Message_Warning_CannotChangeCast);
                }
            }
        }

        public Language Language
        {
            get
            {
                return this.Data.Language;
            }
        }

        /// <summary>
        /// Guid.Empty is returned while the circuit has no track.
        /// </summary>
        public Guid PresentationId
        {
            get
            {
                return this.GroupId ?? Guid.Empty;
            }
        }

        /// <summary>
        /// A circuit without a track is never valid, whatever its group reports.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                return this.GroupId != null && base.Group.IsValid;
            }
        }

        /// <summary>
        /// Player-side settings held by explicit implementations; Volume starts at 1.0 from the
        /// constructor.
        /// </summary>
        double IPlaybackDescription.Volume { get; set; }

        double IPlaybackDescription.Localization { get; set; }

        private SoundBuffer soundSource;
        SoundBuffer IPlaybackDescription.SoundSource
        {
            get
            {
                return this.soundSource;
            }
            set
            {
                this.soundSource = value;
            }
        }

        void IPlaybackDescription.Standby(WorkingRange range)
        {
            // When no buffer is set, a new one is built at 48 kHz with two channels, taking volume
            // and pan from the group. The dispenser is reset with it, so a render left from an
            // earlier run is discarded and the song renders again from its start.
            if (this.soundSource == null)
            {
                this.soundSource = new SoundBuffer(48000U, 2U);
                this.soundSource.VolumeLevel = (float)base.Group.ActualVolume;
                this.soundSource.VolumeBalance = (float)base.Group.ActualPan;
                this.songDataDispencer.Value.Reset();
            }
            // Samples per segment at 48 kHz, e.g. a 0.2 s segment gives 9600.
            int num = (int)(base.Parent.AudioControl.SoundPlayer.SegmentDuration.TotalSeconds * 48000.0);
            double[] samples = this.songDataDispencer.Value.GetSamples(this.GroupId.Value, num);
            // An empty result means the render is used up, so nothing is appended; samples go in
            // as one channel.
            if (samples.Any<double>())
            {
                this.soundSource.AppendSamples<double>(48000U, 1U, samples);
            }
        }

        /// <summary>
        /// Nothing to stop, since rendering happens inside the dispenser's GetSamples call.
        /// </summary>
        void IPlaybackDescription.Cancel()
        {
        }

        /// <summary>
        /// Timeline position and length fall back to zero when unset.
        /// </summary>
        TimeSpan IPeriod.Location
        {
            get
            {
                return this.StartTime ?? TimeSpan.Zero;
            }
        }

        TimeSpan IPeriod.Duration
        {
            get
            {
                return this.Duration ?? TimeSpan.Zero;
            }
        }

        /// <summary>
        /// Missing data is replaced by a fresh SingerSong.
        /// </summary>
        internal SingerSongCircuit(SceneCircuit parent, CytaVan.Editor.Data.SingerSong data = null)
            : base(parent, data ?? new CytaVan.Editor.Data.SingerSong())
        {
            // Volume is an explicit interface member, so it is set through the interface
            // reference.
            IPlaybackDescription playbackDescription = this;
            playbackDescription.Volume = 1.0;
            // The control holds a score only for a track it has been switched to; a song read in
            // with its track needs one before its notes are loaded into it.
            if (this.GroupId.HasValue)
            {
                ObjectHolder.SongEditor.ChangeSong(this.GroupId.Value);
                ObjectHolder.SongEditor.SetMute(this.GroupId.Value, base.Group?.IsMuted == true);
            }
        }

        public void BounceAsName()
        {
            BusyIndicatorCircuit busyIndicatorCircuit = null;
            // Declared outside the try so the catch can name the path in its warnings; it stays
            // empty if the failure comes before a path is chosen.
            string text = string.Empty;
            try
            {
                Definitions.DialogResultFor単体Wave出力 dialogResultFor単体Wave出力 = Definitions.ShowSaveFileDialogFor単体Wave出力(ObjectHolder.RuntimeSettings.Ambient.GetReliableExportFolder(null), base.Group.Name, false);
                // A null result means the dialog was cancelled and nothing happens.
                if (dialogResultFor単体Wave出力 != null)
                {
                    // Only the file name part is corrected; the chosen folder is kept and stored
                    // as the next export folder.
                    text = Path.Combine(Path.GetDirectoryName(dialogResultFor単体Wave出力.OutputPath), Utility.ProofreadingForFileName(Path.GetFileName(dialogResultFor単体Wave出力.OutputPath)));
                    bool requiresLAB = dialogResultFor単体Wave出力.RequiresLAB;
                    ObjectHolder.RuntimeSettings.Ambient.ExportFolderPath = Path.GetDirectoryName(text);
                    base.Parent.AudioControl.Stop();
                    // The LAB file shares the wave file's name with its extension changed, and is
                    // deleted again if the render fails.
                    string labPath = Path.ChangeExtension(text, "lab");
                    if (requiresLAB)
                    {
                        ObjectHolder.SongEditor.SaveSongLab(this.GroupId.Value, labPath);
                    }
                    App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SimpleAlteration;
                    // Total sample count for the busy indicator, e.g. a 10 s song gives 480000;
                    // each chunk advances it by its own sample count.
                    int length = (int)(48000.0 * base.Duration.Value.TotalSeconds);
                    busyIndicatorCircuit = App.Current.MainWindowCircuit.BusyIndicator;
                    busyIndicatorCircuit.Begin(Properties.Resources.Message_Information_CreatingFile, false, length, 1.0);
                    // Converts the summed decibel gain to a linear factor, e.g. -6 dB gives about
                    // 0.5; samples are scaled and clamped to the short range before the cast to
                    // 16-bit short.
                    double volumeRate = Math.Pow(10.0, (base.Group.Volume + base.Parent.AudioControl.MasterVolume) / 20.0);
                    // This writer is closed by the completion callback, not on this method's
                    // normal path.
                    BinaryWriter writer = new BinaryWriter(File.Open(text, FileMode.Create, FileAccess.Write, FileShare.Read));
                    // The header is sized from the song duration and written before any sample
                    // data.
                    RIFFHeaderAssistant riffheaderAssistant = new RIFFHeaderAssistant(1, 16, 48000U, base.Duration.Value.TotalSeconds);
                    writer.Write(riffheaderAssistant.ToBytes());
                    // A false return means the sequence never started; the throw sends it to the
                    // catch below, which ends the indicator and shows the fault warning.
                    if (!ObjectHolder.SongEditor.GetSongSequence(this.GroupId.Value, new Action<double[]>(delegate (double[] data)
                    {
                        // Each value is scaled, clamped and written as a two-byte short, so a
                        // chunk of n samples adds 2n bytes.
                        byte[][] items = Array.ConvertAll<double, byte[]>(data, (double value) => BitConverter.GetBytes((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, value * volumeRate))));
                        items.ForEach(delegate (byte[] item)
                        {
                            writer.Write(item);
                        });
                        busyIndicatorCircuit.Advance((double)items.Length);
                    }), new Action<bool>(delegate (bool isSucceeded)
                    {
                        // Completion handler: it closes the file and restores the activity level
                        // in both outcomes. On success a message is shown only if the settings ask
                        // for one; on failure the LAB file is removed and an abort notice is
                        // shown.
                        writer.Close();
                        busyIndicatorCircuit.End();
                        App.Current.IndependentProperties.ResetActivityLevel();
                        if (isSucceeded)
                        {
                            if (ObjectHolder.RuntimeSettings.Ambient.NotifiesTaskCompletion)
                            {
                                完了メッセージ.Showエクスポート完了(string.Format("{0}\r\n\r\n{1}", Properties.Resources.Message_Export_WaveformOfSong_File, text), text);
                                return;
                            }
                        }
                        else
                        {
                            if (requiresLAB)
                            {
                                File.Delete(labPath);
                            }
                            Logger.WriteLog(TraceEventType.Error, "GetSongSequence() 呼出し後、処理中のエラー");
                            Notice.ShowInformation(Properties.Resources.Message_Error_Abort);
                        }
                    })))
                    {
                        throw new Exception("GetSongSequence() 失敗");
                    }
                }
            }
            catch (Exception ex)
            {
                // The indicator is ended only if it was started.
                if (busyIndicatorCircuit != null)
                {
                    busyIndicatorCircuit.End();
                }
                App.Current.IndependentProperties.ResetActivityLevel();
                Logger.WriteErrorLog(ex);
                // IOExceptions get the create-file warning and any other exception gets the
                // general fault warning; both name the path.
                if (ex is IOException)
                {
                    Notice.ShowWarning(Properties.Resources.Message_Error_CreateFile, new object[]
                    {
                        text
                    });
                    return;
                }
                Notice.ShowWarning(Properties.Resources.Message_Error_CreateFileFault, new object[]
                {
                    text
                });
            }
        }
    }

    /// <summary>
    /// Holds one render at a time. With no path and no reader nothing is rendered; a path plus a
    /// reader means streaming; a path without a reader means the render was read to its end.
    /// </summary>
    sealed class SongDataDispencer
    {
        private string generatedPath;
        private BinaryReader reader;

        public double[] GetSamples(Guid groupId, int requiredSampleCount)
        {
            try
            {
                if (this.reader == null)
                {
                    // This render was already read to the end, so empty arrays are returned until
                    // Reset clears the path instead of rendering again.
                    if (!string.IsNullOrEmpty(this.generatedPath))
                    {
                        return new double[0];
                    }
                    // Bounce sets the path even when it fails, so the catch below can delete the
                    // partial file.
                    if (!this.Bounce(groupId))
                    {
                        Logger.WriteLog(TraceEventType.Error, "ソング波形生成開始時にエラー発生");
                        throw new Exception(Properties.Resources.Message_Error_GenerateWaveformOfSong);
                    }
                    this.reader = new BinaryReader(File.Open(this.generatedPath, FileMode.Open, FileAccess.Read, FileShare.Read));
                }
                // Reads the next chunk of the 8-byte doubles written by Bounce.
                double[] array = this.reader.ReadDoubles(requiredSampleCount);
                // At end of stream the reader is closed and the file deleted, but the path is kept
                // so later calls see the finished state.
                if (this.reader.BaseStream.Position >= this.reader.BaseStream.Length)
                {
                    this.reader.Close();
                    this.reader = null;
                    File.Delete(this.generatedPath);
                }
                return array;
            }
            catch (Exception ex)
            {
                // Any failure clears both reader and path so the next call starts a fresh render;
                // the exception is then rethrown.
                if (this.reader != null)
                {
                    this.reader.Close();
                    this.reader = null;
                }
                if (!string.IsNullOrEmpty(this.generatedPath))
                {
                    File.Delete(this.generatedPath);
                    this.generatedPath = null;
                }
                Logger.WriteErrorLog(ex, "ソング波形取得時のエラー");
                throw;
            }
        }

        /// <summary>
        /// Closes a reader left open mid-file, deletes its temp file and clears the path.
        /// </summary>
        public void Reset()
        {
            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
                File.Delete(this.generatedPath);
            }
            // Clearing the path lets the next GetSamples render again, even after a finished
            // render.
            this.generatedPath = null;
        }

        /// <summary>
        /// Renders the whole track and waits for it. The sequence call runs on the UI thread, its
        /// chunk callback writes each value as a raw double, and the returned flag is the one
        /// passed to the completion callback.
        /// </summary>
        private bool Bounce(Guid groupId)
        {
            // The millisecond timestamp keeps renders of the same track in separate files.
            string text = Path.Combine(Path.GetTempPath(), string.Format("CytaVan\\Work\\Song_{0}@{1:yyyyMMddHHmmssfff}", groupId, DateTime.Now));
            Directory.CreateDirectory(Path.GetDirectoryName(text));
            using (ManualResetEventSlim signal = new ManualResetEventSlim())
            {
                using (BinaryWriter writer = new BinaryWriter(File.Open(text, FileMode.Create, FileAccess.Write, FileShare.Read)))
                {
                    BusyIndicatorCircuit busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
                    // The song editor is a control: its length and sequence are read on the UI thread.
                    // Expected sample count for progress, e.g. a 10 s song gives 480000; each
                    // chunk advances by its fraction of that.
                    double total = 48000 * App.Current.Dispatcher.Invoke(() => (TimeSpan)ObjectHolder.SongEditor.GetSongLength(groupId)).TotalSeconds;
                    bool result = false;
                    // If the call returns false, no completion is awaited and the result stays
                    // false.
                    if (App.Current.Dispatcher.Invoke(() => (bool)ObjectHolder.SongEditor.GetSongSequence(groupId, new Action<double[]>(delegate (double[] data)
                        {
                            data.ForEach(delegate (double item)
                            {
                                writer.Write(item);
                            });
                            // Advances by a fraction of the song, e.g. a 4800-sample chunk of a
                            // 480000-sample song adds 0.01.
                            busyIndicator.Advance((double)data.Length / total);
                        }), new Action<bool>(delegate (bool isSucceeded)
                        {
                            result = isSucceeded;
                            signal.Set();
                        }))))
                    {
                        // Blocks until the completion callback signals; the writer is disposed
                        // after this, before GetSamples reopens the file for reading.
                        signal.Wait();
                    }
                    this.generatedPath = text;
                    return result;
                }
            }
        }
    }
}
