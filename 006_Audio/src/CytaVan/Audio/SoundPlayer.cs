using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CytaVan.Audio
{
    /// <summary>
    /// Plays a schedule of IPlaybackDescriptions on the output device, segment by segment, or
    /// writes the same mix to a WAV file; also plays loose samples for previews.
    /// </summary>
    public sealed class SoundPlayer : IDisposable
    {
        private enum PlaybackState { Stopped, Playing, Paused }

        /// <summary>One run of playback; Stop cancels it, so a late callback of it does nothing.</summary>
        private sealed class Session
        {
            public bool IsSingle;
            public bool IsCancelled;
            public bool IsFed;
            public bool HasStarved;
            public int DoneCount;
            public long WrittenBytes;
            public FeedbackHandler Handler;
        }

        // The device always takes 48 kHz 16-bit stereo; the player keeps this many segments
        // queued on it ahead of the position.
        private const int QueuedSegments = 3;
        private static readonly WaveFormatEx OutputFormat = new WaveFormatEx(2, 16, 48000);

        private readonly object sync_ = new object();
        private readonly List<IPlaybackDescription> schedule_ = new List<IPlaybackDescription>();
        private readonly HashSet<byte[]> pending_ = new HashSet<byte[]>();
        private WaveOutDevice device_;
        private Session session_;
        private PlaybackState state_;
        private TimeSpan position_;

        public event EventHandler<FeedbackEventArgs> PlaybackStarted;
        public event EventHandler<FeedbackEventArgs> ProgressChanged;
        public event EventHandler<FeedbackEventArgs> EndPointArrival;
        public event EventHandler<FeedbackEventArgs> WaitForDataSupplies;
        public event EventHandler<FeedbackEventArgs> PlaybackCompleted;
        public event EventHandler<PlaybackFailedEventArgs> PlaybackFailed;

        /// <summary>The length of time mixed and handed to the device at once.</summary>
        public TimeSpan SegmentDuration
        {
            get { return TimeSpan.FromMilliseconds(100); }
        }

        public bool HasSchedule
        {
            get { lock (sync_) { return schedule_.Count > 0; } }
        }

        /// <summary>The latest end among the scheduled items.</summary>
        public TimeSpan ScheduledDuration
        {
            get
            {
                lock (sync_)
                {
                    return (schedule_.Count > 0) ? (schedule_[0].Location + schedule_[0].Duration) : TimeSpan.Zero;
                }
            }
        }

        /// <summary>The time the device has played since the last stop or position reset.</summary>
        public TimeSpan CurrentPosition
        {
            get
            {
                var device = device_;
                return (device != null) ?
                  TimeSpan.FromSeconds(device.Position / (double)OutputFormat.AverageBytesPerSecond) : TimeSpan.Zero;
            }
        }

        public bool IsPlaying
        {
            get { return state_ == PlaybackState.Playing; }
        }
        public bool IsPaused
        {
            get { return state_ == PlaybackState.Paused; }
        }
        public bool IsStopped
        {
            get { return state_ == PlaybackState.Stopped; }
        }
        public bool IsInSinglePlayback
        {
            get
            {
                var session = session_;
                return (session != null) && session.IsSingle;
            }
        }

        public bool OpenDefaultDevice()
        {
            return OpenDevice(-1);
        }
        public bool OpenDevice(int deviceIndex)
        {
            return OpenDevice(format => WaveOutDevice.Open(deviceIndex, format, OnBufferDone));
        }
        public bool OpenDevice(string deviceName)
        {
            return OpenDevice(format => WaveOutDevice.Open(deviceName, format, OnBufferDone));
        }
        private bool OpenDevice(Func<WaveFormatEx, WaveOutDevice> open)
        {
            Stop();
            lock (sync_)
            {
                if (device_ != null)
                {
                    device_.Dispose();
                }
                device_ = open(OutputFormat);
                return device_ != null;
            }
        }

        public static TimeSpan GetDurationOfFile(string filePath)
        {
            return new RIFFHeaderAssistant(filePath).Duration;
        }

        /// <summary>
        /// Adds an item, keeping the schedule sorted by Module1.ComparePlaybackStart (latest end
        /// first); items that compare equal keep the order they came in.
        /// </summary>
        public void Schedule(IPlaybackDescription description)
        {
            lock (sync_)
            {
                var index = schedule_.FindIndex(item => Module1.ComparePlaybackStart(description, item) < 0);
                schedule_.Insert((index < 0) ? schedule_.Count : index, description);
            }
        }
        public void Schedule(IEnumerable<IPlaybackDescription> descriptions)
        {
            foreach (var description in descriptions)
            {
                Schedule(description);
            }
        }

        /// <summary>Starts playing the schedule from the current position.</summary>
        public void BeginSchedule()
        {
            FeedbackHandler handler;
            Session session;
            lock (sync_)
            {
                handler = StopCore();
                RequireDevice();
                session = new Session();
                session_ = session;
                state_ = PlaybackState.Playing;
            }
            Notify(handler);
            new Thread(() => RunSchedule(session)) { IsBackground = true, Name = "SoundPlayer" }.Start();
        }

        /// <summary>Stops playback, cancels every scheduled item and empties the schedule.</summary>
        public void EndSchedule()
        {
            Stop();
            IPlaybackDescription[] items;
            lock (sync_)
            {
                items = schedule_.ToArray();
                schedule_.Clear();
            }
            foreach (var item in items)
            {
                item.Cancel();
            }
        }

        public void ResetPosition()
        {
            lock (sync_)
            {
                position_ = TimeSpan.Zero;
                if ((device_ != null) && (state_ == PlaybackState.Stopped))
                {
                    device_.Reset();
                }
            }
        }

        /// <summary>Resumes a paused playback, or else starts the schedule.</summary>
        public void Play()
        {
            lock (sync_)
            {
                if (state_ == PlaybackState.Paused)
                {
                    device_.Restart();
                    state_ = PlaybackState.Playing;
                    Monitor.PulseAll(sync_);
                    return;
                }
            }
            BeginSchedule();
        }

        public void Pause()
        {
            lock (sync_)
            {
                if (state_ == PlaybackState.Playing)
                {
                    device_.Pause();
                    state_ = PlaybackState.Paused;
                }
            }
        }

        /// <summary>
        /// Stops whatever plays; the schedule stays. A preview ends here by calling its handler.
        /// </summary>
        public void Stop()
        {
            FeedbackHandler handler;
            lock (sync_)
            {
                handler = StopCore();
            }
            Notify(handler);
        }

        public void PlaySamples(double[] samples, FeedbackHandler handler)
        {
            PlaySamples(samples, 0f, 0f, handler);
        }
        /// <summary>
        /// Plays 48 kHz mono samples on the 16-bit scale at a level in decibels and a balance
        /// from -1 to 1. The handler is called once, when the samples and any continued after them
        /// have played, or on Stop.
        /// </summary>
        public void PlaySamples(double[] samples, float volumeLevel, float volumeBalance, FeedbackHandler handler)
        {
            FeedbackHandler previous;
            lock (sync_)
            {
                previous = StopCore();
                RequireDevice();
                session_ = new Session { IsSingle = true, Handler = handler };
                state_ = PlaybackState.Playing;
                Write(session_, Module1.ApplyVolumeToSamples(samples, volumeLevel, volumeBalance));
            }
            Notify(previous);
        }
        public void ContinueToPlaySamples(double[] samples)
        {
            ContinueToPlaySamples(samples, 0f, 0f);
        }
        /// <summary>Appends samples to the preview in play; once it has ended they are dropped.</summary>
        public void ContinueToPlaySamples(double[] samples, float volumeLevel, float volumeBalance)
        {
            lock (sync_)
            {
                if ((session_ != null) && session_.IsSingle)
                {
                    Write(session_, Module1.ApplyVolumeToSamples(samples, volumeLevel, volumeBalance));
                }
            }
        }

        /// <summary>
        /// Mixes the whole schedule from zero, as playback would, into a 48 kHz 16-bit stereo WAV
        /// file; no device is used.
        /// </summary>
        public void SaveSchedule(string filePath)
        {
            using (var stream = File.Open(filePath, FileMode.Create, FileAccess.Write, FileShare.Read))
            using (var mixer = new SoundBuffer(OutputFormat.SamplesPerSecond, OutputFormat.Channels, SegmentDuration))
            {
                uint bitsLength = 0;
                stream.Position = 44;
                for (var position = TimeSpan.Zero; ;)
                {
                    var segment = NextSegment(position);
                    if (segment == null)
                    {
                        break;
                    }
                    var bits = MixDown(mixer, segment);
                    stream.Write(bits, 0, bits.Length);
                    bitsLength += (uint)bits.Length;
                    position += segment.Duration;
                }
                var header = new RIFFHeaderAssistant(OutputFormat.Channels, OutputFormat.BitsPerSample,
                  OutputFormat.SamplesPerSecond, bitsLength).ToBytes();
                stream.Position = 0;
                stream.Write(header, 0, header.Length);
            }
        }

        public void Dispose()
        {
            EndSchedule();
            lock (sync_)
            {
                if (device_ != null)
                {
                    device_.Dispose();
                    device_ = null;
                }
            }
        }

        /// <summary>
        /// The segment from position: SegmentDuration long, or up to the schedule's end, holding
        /// the items it overlaps in schedule order; null at the end.
        /// </summary>
        private PlaybackSegment NextSegment(TimeSpan position)
        {
            lock (sync_)
            {
                var end = ScheduledDuration;
                if (position >= end)
                {
                    return null;
                }
                var segment = new PlaybackSegment(position,
                  (end - position < SegmentDuration) ? (end - position) : SegmentDuration);
                var segmentEnd = position + segment.Duration;
                foreach (var item in schedule_)
                {
                    if ((item.Location < segmentEnd) && (position < item.Location + item.Duration))
                    {
                        segment.Add(item);
                    }
                }
                return segment;
            }
        }

        private static byte[] MixDown(SoundBuffer mixer, PlaybackSegment segment)
        {
            mixer.Mix(segment);
            return mixer.ToBits16();
        }

        /// <summary>
        /// The schedule's playback thread: it keeps QueuedSegments mixed segments on the device
        /// and raises the schedule's events, all from this thread and so in order.
        /// </summary>
        private void RunSchedule(Session session)
        {
            try
            {
                using (var mixer = new SoundBuffer(OutputFormat.SamplesPerSecond, OutputFormat.Channels, SegmentDuration))
                {
                    var started = false;
                    var waiting = false;
                    var endRaised = false;
                    while (true)
                    {
                        PlaybackSegment segment = null;
                        var completed = false;
                        lock (sync_)
                        {
                            while (!session.IsCancelled && (session.DoneCount == 0) && !session.HasStarved &&
                              !CanFeed(session) && !(session.IsFed && (pending_.Count == 0)))
                            {
                                Monitor.Wait(sync_);
                            }
                            if (session.IsCancelled)
                            {
                                return;
                            }
                            if (session.IsFed && (pending_.Count == 0))
                            {
                                completed = true;
                                session_ = null;
                                state_ = PlaybackState.Stopped;
                            }
                            else if (CanFeed(session))
                            {
                                segment = NextSegment(position_);
                                session.IsFed = (segment == null);
                            }
                        }
                        waiting |= Report(session);
                        if (completed)
                        {
                            Raise(PlaybackCompleted, FeedbackSubject.PlaybackCompleted, session);
                            return;
                        }
                        if (segment == null)
                        {
                            if (session.IsFed && !endRaised)
                            {
                                endRaised = true;
                                Raise(EndPointArrival, FeedbackSubject.EndPointArrival, session);
                            }
                            continue;
                        }
                        var bits = MixDown(mixer, segment);
                        lock (sync_)
                        {
                            if (session.IsCancelled)
                            {
                                return;
                            }
                            position_ = segment.Location + segment.Duration;
                            Write(session, bits);
                        }
                        waiting |= Report(session);
                        // The first buffer, and the first after the device ran dry, start playback.
                        if (!started || waiting)
                        {
                            started = true;
                            waiting = false;
                            Raise(PlaybackStarted, FeedbackSubject.PlaybackStarted, session);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                if (!session.IsCancelled)
                {
                    // Raised while still playing, so a handler sees IsPlaying and can stop.
                    var handler = PlaybackFailed;
                    if (handler != null)
                    {
                        handler(this, new PlaybackFailedEventArgs(exception));
                    }
                    lock (sync_)
                    {
                        if (session_ == session)
                        {
                            StopCore();
                        }
                    }
                }
            }
        }

        private bool CanFeed(Session session)
        {
            return !session.IsFed && (state_ != PlaybackState.Paused) && (pending_.Count < QueuedSegments);
        }

        /// <summary>
        /// Raises ProgressChanged for each buffer the device has played since the last report, then
        /// WaitForDataSupplies if it ran dry; returns whether it did.
        /// </summary>
        private bool Report(Session session)
        {
            int done;
            bool starved;
            lock (sync_)
            {
                done = session.DoneCount;
                starved = session.HasStarved;
                session.DoneCount = 0;
                session.HasStarved = false;
            }
            for (var i = 0; i < done; ++i)
            {
                Raise(ProgressChanged, FeedbackSubject.ProgressChanged, session);
            }
            if (starved)
            {
                Raise(WaitForDataSupplies, FeedbackSubject.WaitForDataSupplies, session);
            }
            return starved;
        }

        private void Write(Session session, byte[] bits)
        {
            session.WrittenBytes += bits.Length;
            pending_.Add(bits);
            device_.Write(bits);
        }

        /// <summary>
        /// The device has played a buffer. For the schedule it is counted for the playback thread
        /// to report, and a device run dry before the schedule's end is noted; a preview that has
        /// played out ends here.
        /// </summary>
        private void OnBufferDone(byte[] bits)
        {
            Session session;
            FeedbackHandler handler = null;
            lock (sync_)
            {
                if (!pending_.Remove(bits) || (session_ == null))
                {
                    return;
                }
                session = session_;
                Monitor.PulseAll(sync_);
                if (!session.IsSingle)
                {
                    ++session.DoneCount;
                    session.HasStarved |= (pending_.Count == 0) && !session.IsFed;
                    return;
                }
                if (pending_.Count > 0)
                {
                    return;
                }
                handler = session.Handler;
                session.Handler = null;
                session_ = null;
                state_ = PlaybackState.Stopped;
            }
            Notify(handler, session);
        }

        /// <summary>Ends the current session; returns a preview's handler for the caller to call.</summary>
        private FeedbackHandler StopCore()
        {
            FeedbackHandler handler = null;
            if (session_ != null)
            {
                session_.IsCancelled = true;
                handler = session_.Handler;
                session_.Handler = null;
                session_ = null;
            }
            pending_.Clear();
            if (device_ != null)
            {
                device_.Reset();
            }
            state_ = PlaybackState.Stopped;
            Monitor.PulseAll(sync_);
            return handler;
        }

        private void RequireDevice()
        {
            if (device_ == null)
            {
                throw new InvalidOperationException("No output device is open.");
            }
        }

        private void Notify(FeedbackHandler handler, Session session = null)
        {
            if (handler != null)
            {
                var whole = (session != null) ? ToMilliseconds(session.WrittenBytes) : 0u;
                handler(FeedbackSubject.PlaybackCompleted, whole, whole);
            }
        }

        private void Raise(EventHandler<FeedbackEventArgs> handler, FeedbackSubject subject, Session session)
        {
            if (handler != null)
            {
                handler(this, new FeedbackEventArgs(subject,
                  (uint)CurrentPosition.TotalMilliseconds, ToMilliseconds(session.WrittenBytes)));
            }
        }

        private static uint ToMilliseconds(long bytes)
        {
            return (uint)(bytes * 1000 / OutputFormat.AverageBytesPerSecond);
        }
    }
}
