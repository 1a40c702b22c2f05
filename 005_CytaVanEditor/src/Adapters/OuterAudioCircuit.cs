/*
 * Places a user-supplied WAVE file on a scene cue's timeline, converts it to 48 kHz 16-bit PCM
 * when its sampling rate differs, and streams it to a SoundPlayer during playback. Setting
 * FilePath, or constructing from data whose source exists, starts ResampleByMediaSuiteAsync. That
 * method runs ResampleByMediaSuite on a background task: it reads the RIFF header, writes each
 * channel to a 16-bit mono work file, resamples each file through ResampleTo48kHz, interleaves
 * stereo channels again, and writes a new WAVE file under the shared temporaryRootPath folder. The
 * resulting path is stored in schedulingFilePath, which IsPlayable, SoundSource and Schedule read.
 * Schedule turns the part of the clip that falls between the requested start and end into a reader
 * callback plus a playback description for the player. DeleteTemporaries removes the whole shared
 * folder.
 */
namespace CytaVan.Editor.Adapters
{
    using CytaVan.Audio;
    using CytaVan.Editor.Data;
    using CytaVan.Editor.MissionAssistant;
    using CytaVan.Editor.Utilities;
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// シーンキューシートにタイムフレームドキュメントとして載せるユーザー歌声音源ファイルの回路を定義します。
    /// </summary>
    [DebuggerDisplay("{FilePath}")]
    public sealed class OuterAudioCircuit : TimedUnitCircuit, IPlaybackDescription, IPeriod
    {
        /// <summary>
        /// この音声ファイルに実際にアクセスするためのパスを保持しています。
        /// </summary>
        private string schedulingFilePath;

        /// <summary>
        /// サウンドバッファドライバへ直接出力を可能にするサウンドバッファ。
        /// </summary>
        private SoundBuffer soundSource;

        /// <summary>
        /// この音声ファイルを順次再生する際に使用する WAVE ファイルストリームリーダ。
        /// </summary>
        private SequentialReaderForWaveFile reader;

        /// <summary>
        /// 歌声音源ファイルの実体を配置するサブディレクトリパス。
        /// </summary>
        private static string temporaryRootPath;

        /// <summary>
        /// シーンキューのタイムフレームドキュメントとなる歌声音源ファイルのドキュメントデータを取得します。
        /// </summary>
        public OuterAudio Data { get { return base.Data as OuterAudio; } }

        /// <summary>
        /// 歌声音源ファイルが有効か否かを表す真偽値を取得します。
        /// </summary>
        public override bool IsValid { get { return this.Data.IsValid; } }

        /// <summary>
        /// 記録された歌声音源ファイルが存在するか否かを表す真偽値を取得します。
        /// </summary>
        public bool SourceIsExisting { get { return Data.SourceIsExisting; } }

        /// <summary>
        /// 歌声音源ファイルを再生できるか否かを表す真偽値を取得します。
        /// </summary>
        public bool IsPlayable { get { return !string.IsNullOrEmpty(schedulingFilePath); } }

        /// <summary>
        /// ユーザに表示するためのヒントを取得します。
        /// </summary>
        public string Hint
        {
            // A missing source file takes precedence over an unopenable one; the empty string
            // means both checks pass. IsPlayable is also false while the first background
            // resampling has not yet stored a path.
            get
            {
                if (!SourceIsExisting) { return string.Format(Properties.Resources.Message_Warning_AudioFileNotFound, FilePath); }
                if (!IsPlayable) { return string.Format(Properties.Resources.Message_Error_OpenAudioFile, FilePath); }
                return string.Empty;
            }
        }

        /// <summary>
        /// 歌声音源ファイルへのパスを取得もしくは設定します。
        /// </summary>
        public string FilePath
        {
            get
            {
                // Raising SourceIsExisting on every read makes bound views check again whether the
                // file exists each time the path is displayed.
                NotifyPropertyChanged("SourceIsExisting");
                return this.Data.FilePath;
            }
            set
            {
                // Assigning the same path, or a null or blank one, changes nothing. A path that
                // cannot be opened shows a warning and leaves the stored data untouched.
                if (this.Data.FilePath != value && !string.IsNullOrWhiteSpace(value))
                {
                    if (Utility.CanOpenFile(value))
                    {
                        this.Data.FilePath = value;
                        // Clearing the cached bitmap makes the next Waveform read draw the new
                        // file. Duration is measured on the original file. schedulingFilePath
                        // keeps its previous value until the background resampling replaces it.
                        this.waveform = null;
                        NotifyPropertyChanged("FilePath", "Waveform");
                        Duration = SoundPlayer.GetDurationOfFile(value);
                        this.ResampleByMediaSuiteAsync(value);
                    }
                    else
                    {
                        Notice.ShowWarning(Properties.Resources.Message_Error_OpenAudioFile, value);
                    }
                }
            }
        }

        /// <summary>
        /// 歌声音源ファイル名を取得します。
        /// </summary>
        public string FileName { get { return Path.GetFileName(this.FilePath); } }

        /// <summary>
        /// Cached waveform bitmap. It is null until Waveform is first read and again after FilePath
        /// changes.
        /// </summary>
        private System.Windows.Media.Imaging.BitmapSource waveform;

        /// <summary>
        /// The file's waveform, as the unit shows it on its lane (stretched to the unit's width);
        /// drawn by WaveformRenderer when first shown.
        /// </summary>
        public System.Windows.Media.Imaging.BitmapSource Waveform
        {
            // Drawn once from the original FilePath, not the resampled copy, at a fixed 1024×64
            // size with a one-pixel pen, then reused from the cache.
            get { return this.waveform ?? (this.waveform = WaveformRenderer.WaveFileToWaveImage(this.FilePath, new System.Windows.Size(1024, 64), new System.Windows.Media.Pen(System.Windows.Media.Brushes.SteelBlue, 1))); }
        }

        /// <summary>
        /// 歌声音源ファイルへのアクセス可能なパスを取得します。
        /// </summary>
        public string EfficaciousFilePath { get { return this.schedulingFilePath; } }

        #region IPlaybackDescription メンバの実装

        /// <summary>
        /// Explicit interface storage. The constructor sets Volume to 1, and Localization keeps its
        /// default of 0.
        /// </summary>
        double IPlaybackDescription.Volume { get; set; }

        double IPlaybackDescription.Localization { get; set; }

        SoundBuffer IPlaybackDescription.SoundSource
        {
            get
            {
                // The buffer is created lazily on the first read and reused after that. Existence
                // is checked on FilePath, but the buffer is filled from schedulingFilePath, the
                // resampled copy when one exists. Setting null makes the next read build it again.
                if (this.soundSource == null && !string.IsNullOrWhiteSpace(this.FilePath) && File.Exists(this.FilePath))
                {
                    var item = new SoundBuffer();
                    item.StoreFile(this.schedulingFilePath);
                    this.soundSource = item;
                }
                return this.soundSource;
            }
            set { this.soundSource = value; }
        }

        void IPlaybackDescription.Standby(WorkingRange range)
        {
        }

        void IPlaybackDescription.Cancel()
        {
        }

        #endregion IPlaybackDescription メンバの実装
        #region IPeriod メンバの実装

        /// <summary>
        /// An unset start time reports zero, so the period begins at the timeline origin.
        /// </summary>
        TimeSpan IPeriod.Location { get { return StartTime ?? TimeSpan.Zero; } }

        /// <summary>
        /// An unset duration reports zero, for example before a file has been measured.
        /// </summary>
        TimeSpan IPeriod.Duration { get { return Duration ?? TimeSpan.Zero; } }

        #endregion IPeriod メンバの実装

        /// <summary>
        /// シーンキューのタイムフレームドキュメントに表示する歌声音源ファイルの回路を生成します。
        /// </summary>
        /// <param name="parent">親となるシーンキューの回路。</param>
        /// <param name="data">音源ファイルのカスタムデータ。</param>
        internal OuterAudioCircuit(SceneCircuit parent, OuterAudio data = null)
            : base(parent, data ?? new OuterAudio())
        {
            ((IPlaybackDescription)this).Volume = 1d;
            // Resampling starts only for supplied data whose source file exists. A new empty
            // OuterAudio leaves schedulingFilePath null, so the unit is not playable until
            // FilePath is set.
            if (data?.SourceIsExisting == true)
            {
                if (Utility.CanOpenFile(data.FilePath))
                {
                    this.ResampleByMediaSuiteAsync(data.FilePath);
                }
                else
                {
                    // The warning is queued on the dispatcher at Loaded priority, so it appears
                    // after the UI has loaded instead of during construction.
                    _ = App.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() =>
                    {
                        Notice.ShowWarning(Properties.Resources.Message_Error_OpenAudioFile, data.FilePath);
                    }));
                }
            }
        }

        /// <summary>
        /// シーグループキューの再生を停止する際に歌声音源の読み込みも停止します。
        /// </summary>
        public void CloseReader()
        {
            // Does nothing when Schedule has never created a reader.
            this.reader?.Close();
        }

        /// <summary>
        /// 指定された時刻以降にこの歌声音源ファイルを再生するように、再生デバイスに指示します。
        /// </summary>
        /// <param name="player">再生デバイスドライバ。</param>
        /// <param name="startLine">再生開始時刻。</param>
        /// <param name="deadEnd">再生停止時刻。<paramref name="startLine"/>未満の値になる場合は再生しません。</param>
        /// <param name="repeatPoint">繰り返し再生の指定を行います。実際の再生を指示する時刻が指定値を下回る場合に再生指示時刻を指定した値に置き換えて再生します。</param>
        public override void Schedule(SoundPlayer player, TimeSpan startLine, TimeSpan? deadEnd, TimeSpan? repeatPoint)
        {
            // A missing or null scheduling path returns silently, because File.Exists is false in
            // that case. A file that exists but cannot be opened shows a warning instead.
            this.NotifyPropertyChanged("SourceIsExisting");
            if (!File.Exists(this.schedulingFilePath))
            {
                return;
            }
            if (!Utility.CanOpenFile(this.schedulingFilePath))
            {
                Notice.ShowWarning(Properties.Resources.Message_Error_OpenAudioFile, this.schedulingFilePath);
                return;
            }
            // The + operator binds tighter than ??, so a missing StartTime or Duration makes the
            // whole sum zero, and a non-negative startLine then skips playback. The deadEnd <
            // StartTime test is false when either value is null.
            var endLine = StartTime + Duration ?? TimeSpan.Zero;
            if (endLine <= startLine || deadEnd < StartTime)
            {
                return;
            }
            // A repeat point earlier than the requested start moves playback back to it. For
            // example, startLine 20 s with repeatPoint 5 s starts at 5 s.
            if (repeatPoint != null && repeatPoint < startLine)
            {
                startLine = repeatPoint.Value;
            }
            TimeSpan duration;
            // Trims the clip at deadEnd. For example, StartTime 10 s and Duration 30 s give
            // endLine 40 s, and deadEnd 35 s leaves a duration of 30 − (40 − 35) = 25 s.
            if (deadEnd != null && deadEnd < endLine)
            {
                duration = Duration.Value - (endLine - deadEnd.Value);
            }
            else
            {
                duration = Duration.Value;
            }
            // deltatime is the offset into the file. With StartTime 10 s and startLine 15 s,
            // reading starts 5 s into the file, the 25 s duration drops to 20 s, and standby stays
            // zero. With startLine 4 s, deltatime is −6 s, so standby becomes 6 s, the duration is
            // unchanged and the offset is clamped to zero.
            var deltatime = startLine - StartTime.Value;
            var standby = TimeSpan.Zero;
            if (deltatime < TimeSpan.Zero)
            {
                standby = deltatime.Negate();
            }
            else
            {
                duration -= deltatime;
            }
            if (deltatime < TimeSpan.Zero)
            {
                deltatime = TimeSpan.Zero;
            }
            // Output is always 48 kHz stereo. The level is the sum of the group volume and the
            // master volume, not their product.
            var description = new SoundBuffer(48000u, 2u) { VolumeLevel = (float)(Group.Volume + Parent.AudioControl.MasterVolume) };
            // One reader per unit is reused across Schedule calls and reopened each time. The same
            // description object goes to the reader and to the player below.
            if (this.reader == null)
            {
                this.reader = new SequentialReaderForWaveFile();
            }
            this.reader.Open(this.schedulingFilePath, deltatime, duration, description);
            // The clip starts within the player's first segment. The part of that segment after
            // the wait is read at once; for example, a 500 ms segment with a 200 ms wait reads 300
            // ms. A streaming callback at time zero is added only if data remains.
            if (standby < player.SegmentDuration)
            {
                this.reader.ReadNext(player.SegmentDuration - standby);
                if (this.reader.IsReadable)
                {
                    // On each call the callback reads the requested span, advances the busy
                    // indicator by that span's share of the clip, and reports Finished once the
                    // reader has nothing left. The completion action closes the reader.
                    player.Schedule(new GeneralDescription(TimeSpan.Zero, duration, (time, _duration) =>
                    {
                        Trace.WriteLine(string.Format("★★★ 「{0}」スタンバイ ラップ={1}", Path.GetFileName(this.FilePath), time));
                        this.reader.ReadNext(_duration);
                        App.Current.MainWindowCircuit.BusyIndicator.Advance(_duration.TotalSeconds / duration.TotalSeconds);
                        return this.reader.IsReadable ? GeneralDescription.StandbyResult.Continued : GeneralDescription.StandbyResult.Finished;
                    },
                                            () =>
                    {
                        this.reader.Close();
                    }));
                }
                player.Schedule(new GeneralDescription(standby, duration, description));
            }
            else
            {
                // The clip starts later, so the reading callback is registered one segment before
                // the clip starts, letting data be read ahead. For example, a 3 s wait with 500 ms
                // segments places the callback at 2.5 s.
                player.Schedule(new GeneralDescription(standby - player.SegmentDuration, duration, (time, _duration) =>
                {
                    Trace.WriteLine(string.Format("★★★ 「{0}」スタンバイコール ラップ={1}", Path.GetFileName(this.FilePath), time));
                    this.reader.ReadNext(_duration);
                    App.Current.MainWindowCircuit.BusyIndicator.Advance(_duration.TotalSeconds / duration.TotalSeconds);
                    return this.reader.IsReadable ? GeneralDescription.StandbyResult.Continued : GeneralDescription.StandbyResult.Finished;
                },
                                        () =>
                {
                    this.reader.Close();
                }));
                player.Schedule(new GeneralDescription(standby, duration, description));
            }
        }

        /// <summary>
        /// 現在の音声再生用テンポラリファイルを一掃します。
        /// </summary>
        public static void DeleteTemporaries()
        {
            try
            {
                // The folder is resolved with the create flag false and deleted recursively. Any
                // exception during cleanup is swallowed, so this call never throws to the caller.
                temporaryRootPath = ObjectHolder.RuntimeSettings.Ambient.GetRepositoryFolder(RepositorySection.Audio, "OuterAudio", false);
                if (Directory.Exists(temporaryRootPath))
                {
                    Directory.Delete(temporaryRootPath, true);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// 指定された入力ファイルを再サンプリングします。
        /// </summary>
        /// <param name="filePath">入力ファイルへのパス。</param>
        private string ResampleByMediaSuite(string filePath)
        {
            try
            {
                // At most 10240 bytes are handed to the header parser. A file already at 48000 Hz
                // skips the conversion, and its own path is returned.
                using (var stream = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    var riff = new RIFFHeaderAssistant(stream.ReadBytes(Math.Min((int)stream.BaseStream.Length, 10240)));
                    if (riff.Format.SamplesPerSecond != 48000)
                    {
                        // Seeks to the start of the sample data so the channel splitters read
                        // samples only.
                        stream.BaseStream.Position = riff.BitsOffset;
                        temporaryRootPath = ObjectHolder.RuntimeSettings.Ambient.GetRepositoryFolder(RepositorySection.Audio, "OuterAudio", true);
                        _ = Directory.CreateDirectory(temporaryRootPath);
                        string srcPath = null, dstPath = null;
                        // Only 1 and 2 channels are handled. For any other count srcPath stays
                        // null, File.Open throws, and the catch below logs the error and returns
                        // the original path.
                        switch (riff.Format.Channels)
                        {
                            case 1:
                                {
                                    srcPath = this.ResampleMonauralData(riff, (FileStream)stream.BaseStream, (int)riff.BitsLength);
                                    break;
                                }
                            case 2:
                                {
                                    srcPath = this.ResampleStereoData(riff, (FileStream)stream.BaseStream, (int)riff.BitsLength);
                                    break;
                                }
                        }
                        // The header keeps its channel count but declares 48 kHz 16-bit, because
                        // every converted sample is 16-bit.
                        riff.Format.SamplesPerSecond = 48000;
                        riff.Format.BitsPerSample = 16;
                        // The tick count keeps output names distinct when the same source is
                        // converted more than once.
                        dstPath = string.Format("{0}\\{1}_{2}.wav", temporaryRootPath, Path.GetFileNameWithoutExtension(filePath), DateTime.Now.Ticks);
                        using (var resultStream = File.Open(srcPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            using (var writer = new BinaryWriter(File.Open(dstPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
                            {
                                // The data length is set to the converted size before the header
                                // bytes are written, so the header matches the copied samples.
                                riff.BitsLength = (uint)resultStream.Length;
                                writer.Write(riff.ToBytes());
                                var buffer = new byte[1024 * 1024];
                                do
                                {
                                    var bitsLength = resultStream.Read(buffer, 0, buffer.Length);
                                    writer.Write(buffer, 0, bitsLength);
                                } while (resultStream.Position != resultStream.Length);
                            }
                        }
                        File.Delete(srcPath);
                        return dstPath;
                    }
                }
            }
            catch (Exception ex)
            {
                // On any failure the original path is returned, so playback falls back to the
                // unconverted file.
                Logger.WriteErrorLog(ex);
            }
            return filePath;
        }

        /// <summary>
        /// 指定された入力ファイルの再サンプリングを別トラックで開始します。
        /// </summary>
        /// <param name="filePath">入力ファイルへのパス。</param>
        private void ResampleByMediaSuiteAsync(string filePath)
        {
            try
            {
                // Must be called on a thread with a synchronization context, usually the UI
                // thread, because the continuation is bound to that context. The activity level
                // and busy indicator are raised there before the work starts.
                App.Current.IndependentProperties.ActivityLevel = ActivityLevel.SimpleAlteration;
                var busyIndicator = App.Current.MainWindowCircuit.BusyIndicator;
                busyIndicator.Begin(Properties.Resources.Message_Information_AudioResampling, true, 100.0);
                _ = Task.Factory.StartNew(() =>
                {
                    Thread.Sleep(200);
                    // The result is stored and IsPlayable is announced from the background thread.
                    this.schedulingFilePath = this.ResampleByMediaSuite(filePath);
                    this.NotifyPropertyChanged("IsPlayable");
                    if (this.schedulingFilePath != filePath)
                    {
                        // A full collection follows a real conversion, which allocates several
                        // buffers of up to 4 MiB.
                        GC.Collect();
                    }
                })
                .ContinueWith((task) =>
                {
                    // Reading task.Exception observes a faulted task. The indicator is ended and
                    // the activity level is reset whether or not the work failed.
                    var exception = task.Exception;
                    busyIndicator.End();
                    App.Current.IndependentProperties.ResetActivityLevel();
                }, TaskScheduler.FromCurrentSynchronizationContext());
            }
            catch (Exception ex)
            {
                Logger.WriteErrorLog(ex);
                // Reached only if starting the work fails. The activity level is restored, but the
                // busy indicator begun above is left as it is.
                App.Current.IndependentProperties.ResetActivityLevel();
            }
        }

        /// <summary>
        /// モノラル音声ファイルの再サンプリングを行います。
        /// </summary>
        /// <param name="riff">WAVE ヘッダを扱う最小限のアシスタント。</param>
        /// <param name="stream">入力ストリーム。</param>
        /// <param name="dataLengthInStream">入力ストリームの有効データにおける終端位置。</param>
        private string ResampleMonauralData(RIFFHeaderAssistant riff, FileStream stream, int dataLengthInStream)
        {
            // Writes raw 16-bit mono PCM to a work file with a tick-stamped name. The loop stops
            // at end of stream or once the declared data length has been consumed.
            var fileWorkPath = string.Format("{0}\\{1}_work{2}", temporaryRootPath, Path.GetFileNameWithoutExtension(stream.Name), DateTime.Now.Ticks);
            using (var work = new BinaryWriter(File.Open(fileWorkPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
            {
                var buffer = new byte[1024 * 1024];
                do
                {
                    var read = stream.Read(buffer, 0, Math.Min(buffer.Length, dataLengthInStream));
                    if (read == 0)
                    {
                        break;
                    }
                    dataLengthInStream -= read;
                    if (riff.Format.BitsPerSample == 8)
                    {
                        // Unsigned 8-bit samples become signed 16-bit: 128 → 0, 255 → 127·256 =
                        // 32512, 0 → −32768. The whole buffer is converted, but only the first
                        // read × 2 bytes are written.
                        var samples16 = Array.ConvertAll(Array.ConvertAll(buffer, (input) => (short)((input - 128) << 8)), (input) => BitConverter.GetBytes(input)).SelectMany((item) => item).ToArray();
                        work.Write(samples16, 0, read * 2);
                    }
                    else
                    {
                        // Any other width is copied unchanged, so it is treated as 16-bit.
                        work.Write(buffer, 0, read);
                    }
                } while (dataLengthInStream > 0);
            }
            // The 16-bit work file is converted to 48 kHz, the work file is deleted, and the path
            // of the converted file is returned.
            var resultPath = this.ResampleTo48kHz(fileWorkPath, (int)riff.Format.SamplesPerSecond);
            File.Delete(fileWorkPath);
            return resultPath;
        }

        /// <summary>
        /// ステレオ音声ファイルの再サンプリングを行います。
        /// </summary>
        /// <param name="riff">WAVE ヘッダを扱う最小限のアシスタント。</param>
        /// <param name="stream">入力ストリーム。</param>
        /// <param name="dataLengthInStream">入力ストリームの有効データにおける終端位置。</param>
        private unsafe string ResampleStereoData(RIFFHeaderAssistant riff, FileStream stream, int dataLengthInStream)
        {
            var name = Path.GetFileNameWithoutExtension(stream.Name);
            // A single tick value keeps the left, right and result names of one conversion
            // together.
            var ticks = DateTime.Now.Ticks;
            var leftWorkPath = string.Format("{0}\\{1}_left{2}", temporaryRootPath, name, ticks);
            var rightWorkPath = string.Format("{0}\\{1}_right{2}", temporaryRootPath, name, ticks);
            using (var leftWork = new BinaryWriter(File.Open(leftWorkPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
            {
                using (var rightWork = new BinaryWriter(File.Open(rightWorkPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
                {
                    var buffer = new byte[1024 * 1024];
                    // The buffer is pinned so its bytes can be read as whole frames through typed
                    // pointers.
                    fixed (byte* bufferPointer = &buffer[0])
                    {
                        do
                        {
                            var fetchingLength = Math.Min(buffer.Length, dataLengthInStream);
                            var read = stream.Read(buffer, 0, fetchingLength);
                            if (read == 0)
                            {
                                break;
                            }
                            dataLengthInStream -= read;
                            // An 8-bit frame is one short: the low byte is left and the high byte
                            // is right. For example, bytes 0x90 0x70 give left (144 − 128)·256 =
                            // 4096 and right (112 − 128)·256 = −4096. The frame count comes from
                            // the requested length, not the bytes read.
                            if (riff.Format.BitsPerSample == 8)
                            {
                                var work = (short*)bufferPointer;
                                fetchingLength /= 2;
                                for (var i = 0; i < fetchingLength; ++i)
                                {
                                    leftWork.Write((short)(((work[i] & 0x000000ff) - 128) << 8));
                                    rightWork.Write((short)((((work[i] & 0x0000ff00) >> 8) - 128) << 8));
                                }
                            }
                            else
                            {
                                // A 16-bit frame is one uint: the low 16 bits are left and the
                                // high 16 bits are right. Each half is written as one 16-bit
                                // sample of a mono work file.
                                var work = (uint*)bufferPointer;
                                fetchingLength /= 4;
                                for (var i = 0; i < fetchingLength; ++i)
                                {
                                    leftWork.Write((short)(work[i] & 0x0000ffff));
                                    rightWork.Write((short)((work[i] & 0xffff0000) >> 16));
                                }
                            }
                        } while (dataLengthInStream > 0);
                    }
                }
            }
            string leftResultPath = null, rightResultPath = null;
            // The two channels use separate files, so they are resampled concurrently.
            Parallel.Invoke(() => { leftResultPath = this.ResampleTo48kHz(leftWorkPath, (int)riff.Format.SamplesPerSecond); },
                            () => { rightResultPath = this.ResampleTo48kHz(rightWorkPath, (int)riff.Format.SamplesPerSecond); });
            var resultPath = string.Format("{0}\\{1}_result{2}", temporaryRootPath, name, ticks);
            using (var leftResult = File.Open(leftResultPath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                using (var rightResult = File.Open(rightResultPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    using (var result = new BinaryWriter(File.Open(resultPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
                    {
                        var leftBuffer = new byte[1024 * 1024];
                        var rightBuffer = new byte[1024 * 1024];
                        var leftLength = (int)leftResult.Length;
                        var rightLength = (int)rightResult.Length;
                        // Reads up to 1 MiB from each resampled channel and writes alternating
                        // left and right 16-bit samples, producing interleaved stereo. The loop is
                        // driven by the remaining left length.
                        do
                        {
                            var fetchingLength = Math.Min(leftBuffer.Length, leftLength);
                            leftLength -= leftResult.Read(leftBuffer, 0, fetchingLength);
                            rightLength -= rightResult.Read(rightBuffer, 0, fetchingLength);
                            using (var leftReader = new BinaryReader(new MemoryStream(leftBuffer)))
                            {
                                using (var rightReader = new BinaryReader(new MemoryStream(rightBuffer)))
                                {
                                    do
                                    {
                                        result.Write(leftReader.ReadInt16());
                                        result.Write(rightReader.ReadInt16());
                                    } while (leftReader.BaseStream.Position < fetchingLength);
                                }
                            }
                        } while (leftLength > 0);
                    }
                }
            }
            // All four intermediate files are removed, so only the interleaved result stays in the
            // folder.
            File.Delete(leftWorkPath);
            File.Delete(rightWorkPath);
            File.Delete(leftResultPath);
            File.Delete(rightResultPath);
            return resultPath;
        }

        /// <summary>
        /// 指定された入力ファイルを48000Hz再サンプリングします。
        /// </summary>
        /// <param name="sourcePath">モノラルデータファイルへのパス。</param>
        /// <param name="sourceSamplingRate">サンプリング率。</param>
        /// <returns>処理された結果のファイルへのパス。</returns>
        private string ResampleTo48kHz(string sourcePath, int sourceSamplingRate)
        {
            // Both input and output are mono 16-bit, and the output file is the input path with
            // "_resampled" appended.
            var destinationPath = sourcePath + "_resampled";
            using (var reader = new BinaryReader(File.Open(sourcePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                using (var writer = new BinaryWriter(File.Open(destinationPath, FileMode.Create, FileAccess.Write, FileShare.Read)))
                {
                    using (var resampler = new GarriTor.Wave.Resampler
                    {
                        Input = new GarriTor.Wave.AudioConfig
                        {
                            SampleRate = sourceSamplingRate,
                            BitsPerSample = 16,
                            Channels = 1
                        },
                        Output = new GarriTor.Wave.AudioConfig
                        {
                            SampleRate = 48000,
                            BitsPerSample = 16,
                            Channels = 1
                        }
                    })
                    {
                        // Init runs once before any Resample call, and the same resampler then
                        // processes every chunk in order.
                        resampler.Init();
                        var modulus = (int)reader.BaseStream.Length;
                        // Splits the input into 4 MiB chunks. For example, a 10 MiB file gives
                        // quotient 2 and remainder 2 MiB. An input smaller than one chunk is
                        // resampled in a single call.
                        var quotient = Math.DivRem((int)reader.BaseStream.Length, 1024 * 1024 * 4, out modulus);
                        if (quotient == 0)
                        {
                            writer.Write(resampler.Resample(reader.ReadBytes((int)reader.BaseStream.Length)));
                        }
                        else
                        {
                            var buffer = new byte[1024 * 1024 * 4];
                            for (var i = 0; i < quotient; ++i)
                            {
                                _ = reader.Read(buffer, 0, buffer.Length);
                                writer.Write(resampler.Resample(buffer));
                            }
                            if (modulus > 0)
                            {
                                buffer = new byte[modulus];
                                _ = reader.Read(buffer, 0, buffer.Length);
                                writer.Write(resampler.Resample(buffer));
                            }
                            // Only the chunked path pads an odd output length with one zero byte,
                            // so the file holds whole 16-bit samples.
                            if (writer.BaseStream.Position % 2 != 0)
                            {
                                writer.Write((byte)0);
                            }
                        }
                    }
                }
            }
            return destinationPath;
        }
    }
}
