/*
 * Holds the audio timeline model and its sample storage. IPlaybackDescription items are placed on
 * the timeline, for example as GeneralDescription, and PlaybackSegment groups them over a time
 * window. SoundBuffer.Mix zeroes its own window, then calls Standby on each description, pulls its
 * SoundSource and adds that source's unconsumed interleaved float samples at the right offset.
 * Each mixed source advances its fieldProgress_ and trims the consumed samples from its front, so
 * a long source is fed out across successive windows. RIFFHeaderAssistant, WaveFormatEx and
 * SequentialReaderForWaveFile describe and read PCM wave data.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CytaVan.Audio
{
    public sealed partial class RIFFHeaderAssistant
    {
        /// <summary>
        /// Format of the wave data; Duration divides by its AverageBytesPerSecond.
        /// </summary>
        private WaveFormatEx format_;
        private uint bitsOffset_;
        /// <summary>
        /// Length in bytes of the sample data; it is writable through BitsLength.
        /// </summary>
        private uint bitsLength_;
        /// <summary>
        /// Duration reports zero while this is false; the default constructor sets it false
        /// explicitly.
        /// </summary>
        private bool isValid_;

        /// <summary>
        /// Sizes the data from a duration: bitsLength_ is the byte count that
        /// Module1.ComputeAlignedByteCount returns for this duration, rate, sample width and
        /// channel count.
        /// </summary>
        public RIFFHeaderAssistant(
          ushort channels, ushort bitsPerSample,
          uint samplesPerSecond, double durationInSeconds)
        {
            format_ = new WaveFormatEx(
              channels, bitsPerSample, samplesPerSecond);
            bitsLength_ = Module1.ComputeAlignedByteCount(
              durationInSeconds, samplesPerSecond,
              bitsPerSample, channels);
        }
        /// <summary>
        /// Takes the data length in bytes directly instead of deriving it from a duration.
        /// </summary>
        public RIFFHeaderAssistant(
          ushort channels, ushort bitsPerSample,
          uint samplesPerSecond, uint bitsLength)
        {
            format_ = new WaveFormatEx(
              channels, bitsPerSample, samplesPerSecond);
            bitsLength_ = bitsLength;
        }
        /// <summary>
        /// Fills the fields by calling Analyze on the given path.
        /// </summary>
        public RIFFHeaderAssistant(string filePath)
        {
            Analyze(filePath);
        }
        public RIFFHeaderAssistant()
        {
            bitsOffset_ = 0;
            bitsLength_ = 0;
            isValid_ = false;
        }
        public WaveFormatEx Format
        {
            get { return format_; }
        }
        public uint BitsOffset
        {
            get { return bitsOffset_; }
        }
        public uint BitsLength
        {
            get { return bitsLength_; }
            set { bitsLength_ = value; }
        }
        public TimeSpan Duration
        {
            get
            {
                // Byte length over bytes per second. Example: 16-bit stereo at 44100 Hz gives
                // 176400 bytes per second, so 352800 bytes report 2 s.
                return isValid_ ?
                TimeSpan.FromSeconds((double)bitsLength_ / (double)format_.AverageBytesPerSecond) :
                TimeSpan.Zero;
            }
        }
        public bool IsValid
        {
            get { return isValid_; }
        }
    }

    /// <summary>
    /// Places one sound on the timeline at location_ for duration_. The sound comes from a fixed
    /// SoundBuffer, from a generator called on demand, or from a standby callback that reacts to
    /// mixing windows.
    /// </summary>
    public class GeneralDescription : IPlaybackDescription
    {
        /// <summary>
        /// Any value other than Continued makes Standby drop the callback.
        /// </summary>
        public enum StandbyResult { Continued, Finished, Play }
        /// <summary>
        /// Receives the start and length of the window being mixed.
        /// </summary>
        public delegate StandbyResult StandbyAction(TimeSpan time, TimeSpan duration);
        public delegate void CancelAction();
        public delegate SoundBuffer SoundSourceGenerator();

        /// <summary>
        /// A zero duration becomes 0.5 s, so a callback-only description still spans some time.
        /// </summary>
        public GeneralDescription(
          TimeSpan location,
          TimeSpan duration,
          StandbyAction standbyAction,
          CancelAction cancelAction)
        {
            location_ = location;
            duration_ = duration;
            cancelAction_ = cancelAction;
            standbyAction_ = standbyAction;
            Volume = 1.0;
            Localization = 0.0;
            if (duration_ == TimeSpan.Zero)
            {
                duration_ = TimeSpan.FromSeconds(.5);
            }
        }
        /// <summary>
        /// The generator is not called here; SoundSource calls it on first read.
        /// </summary>
        public GeneralDescription(
          TimeSpan location,
          TimeSpan duration,
          SoundSourceGenerator generator)
        {
            location_ = location;
            duration_ = duration;
            soundSourceGenerator_ = generator;
            Volume = 1.0;
            Localization = 0.0;
        }
        public GeneralDescription(
          TimeSpan location,
          TimeSpan duration,
          SoundBuffer soundSource)
        {
            location_ = location;
            duration_ = duration;
            soundSource_ = soundSource;
            Volume = 1.0;
            Localization = 0.0;
        }
        /// <summary>
        /// Called by SoundBuffer.Mix for every description before its source is read. The callback
        /// runs when the description starts at or before the window start, or when the window ends
        /// at or before the description's end. Example: a description at 2 s for 1 s, with the
        /// window 1–1.5 s, satisfies the second test because 1.5 ≤ 3.
        /// </summary>
        public virtual void Standby(WorkingRange range)
        {
            if (standbyAction_ != null)
            {
                if ((location_ <= range.Time) ||
                  (range.EndPeriod <= (location_ + duration_)))
                {
                    var result = standbyAction_(
                      range.Time, range.Duration);
                    if (result != StandbyResult.Continued)
                    {
                        // Any result but Continued clears the action, so it is never called again.
                        standbyAction_ = null;
                    }
                }
            }
        }
        /// <summary>
        /// Runs the cancel callback if one was given; PlaybackSegment.Clear calls this for each
        /// item it drops.
        /// </summary>
        public virtual void Cancel()
        {
            if (cancelAction_ != null)
            {
                cancelAction_();
            }
        }

        public virtual TimeSpan Location
        {
            get { return location_; }
        }
        public virtual TimeSpan Duration
        {
            get { return duration_; }
        }
        public virtual double Volume
        {
            get { return volume_; }
            set { volume_ = value; }
        }
        public virtual double Localization
        {
            get { return localization_; }
            set { localization_ = value; }
        }
        public virtual SoundBuffer SoundSource
        {
            get
            {
                // The source is generated once and then cached. If the generator returns null, the
                // next read calls it again.
                if ((soundSource_ == null) &&
                  (soundSourceGenerator_ != null))
                {
                    soundSource_ = soundSourceGenerator_();
                }
                return soundSource_;
            }
            // Assigning has no effect; the source comes only from the constructor or the
            // generator.
            set
            {
            }
        }

        private double volume_;
        private double localization_;
        private TimeSpan location_;
        private TimeSpan duration_;
        private SoundBuffer soundSource_;
        private SoundSourceGenerator soundSourceGenerator_;
        private CancelAction cancelAction_;
        private StandbyAction standbyAction_;
    }

    /// <summary>
    /// An immutable window on the timeline; EndPeriod is Time plus Duration.
    /// </summary>
    public struct WorkingRange
    {
        private TimeSpan time_;
        private TimeSpan duration_;

        public WorkingRange(TimeSpan time, TimeSpan duration)
        {
            time_ = time; duration_ = duration;
        }

        public TimeSpan Time { get { return time_; } }
        public TimeSpan Duration { get { return duration_; } }
        public TimeSpan EndPeriod
        {
            get
            {
                return time_ + duration_;
            }
        }
    }

    public partial class SoundBuffer
      : IDisposable
    {
        /// <summary>
        /// Interleaved float samples at samplesPerSecond with the given channel count. They are
        /// stored as a list of List&lt;float&gt; layers and read back through the private indexer.
        /// </summary>
        public SoundBuffer(
          uint samplesPerSecond,
          uint channels,
          TimeSpan duration)
        {
            Initialize(samplesPerSecond, channels, duration);
        }
        public SoundBuffer(
          uint samplesPerSecond,
          uint channels)
        {
            Initialize(samplesPerSecond, channels, TimeSpan.Zero);
        }
        /// <summary>
        /// Defaults to 48000 Hz stereo.
        /// </summary>
        public SoundBuffer(TimeSpan duration)
        {
            Initialize(48000, 2, duration);
        }
        public SoundBuffer()
        {
            Initialize(48000, 2, TimeSpan.Zero);
        }

        ~SoundBuffer()
        {
            Dispose(false);
        }

        /// <summary>
        /// Shared by both dispose paths. Nulling fieldLayers_ makes IsValid false and Duration
        /// zero, and makes Mix skip its work.
        /// </summary>
        private void OnFinalizing()
        {
            Trace.WriteLine("SoundBuffer is finalizing...");
            Reset();
            fieldLayers_ = null;
        }

        public void StoreFile(string filePath)
        {
            StoreFile(filePath, TimeSpan.Zero, TimeSpan.Zero);
        }
        /// <summary>
        /// Replaces the contents. Reset empties every layer and nulls writingField_, so a fresh
        /// layer must be created and registered before AppendSamples can write into it.
        /// </summary>
        public bool StoreSamples<SampleType>(uint samplesPerSecond, uint channels,
          IList<SampleType> samples)
        {
            Reset();

            var field = new List<float>(samples.Count);

            writingField_ = field;
            fieldLayers_.Add(field);

            return AppendSamples<SampleType>(samplesPerSecond, channels, samples);
        }
        /// <summary>
        /// Converts each element with Module1.ConvertToFloat and makes the result the only layer. A
        /// null array leaves the buffer unchanged.
        /// </summary>
        public void StoreSamples<SampleType>(SampleType[] samples)
        {
            if (samples != null)
            {
                writingField_ = new List<float>(
                  Array.ConvertAll<SampleType, float>(samples,
                    Module1.ConvertToFloat<SampleType>));
                fieldLayers_.Clear();
                fieldLayers_.Add(writingField_);
                fieldRange_ = 0;
            }
        }
        /// <summary>
        /// Wakes a thread blocked in WaitUntil. If no event exists yet, it is created already set,
        /// so a later WaitUntil returns at once.
        /// </summary>
        public void EndAppending()
        {
            if (signal_ != null)
            {
                signal_.Set();
            }
            else
            {
                signal_ = new ManualResetEvent(true);
            }
        }
        /// <summary>
        /// Loads raw sample bytes. A null pointer or a zero length leaves the buffer unchanged;
        /// otherwise it resets and appends into a new single layer.
        /// </summary>
        internal unsafe void StoreBits(uint samplesPerSecond, uint bitsPerSample, uint channels,
          byte* pBits, uint bitsLength)
        {
            if ((pBits != null) && (bitsLength != 0))
            {
                Reset();

                var field = new List<float>((int)bitsLength);

                writingField_ = field;
                fieldLayers_.Add(field);

                AppendBits(samplesPerSecond, bitsPerSample, channels, pBits, bitsLength);
            }
        }
        /// <summary>
        /// Mixes descriptions into this buffer for the window that starts at startTime and lasts
        /// duration. Any exception is rethrown wrapped, with the original as its inner exception.
        /// </summary>
        public void Mix(TimeSpan startTime, TimeSpan duration,
          IEnumerable<IPlaybackDescription> descriptions)
        {
            try
            {
                if ((descriptions != null) &&
                  (fieldLayers_ != null))
                {
                    var actor = new WorkingRange(
                      startTime, duration);
                    // Frames in the window; multiplying by channels_ gives interleaved samples,
                    // truncated. Example: 0.1 s at 48000 Hz stereo gives fieldRange_ = 9600.
                    var scale = duration.TotalSeconds * samplesPerSecond_;

                    fieldRange_ = (uint)(channels_ * scale);
                    // Clears the window before summing. Writes past the stored samples are dropped
                    // by the indexer.
                    for (int i = 0; (uint)i < fieldRange_; ++i)
                    {
                        this[(uint)i] = 0.0f;
                    }

                    using (var enumerator = descriptions.GetEnumerator())
                    {
                        while (enumerator.MoveNext())
                        {
                            var current = enumerator.Current;

                            // Standby runs before SoundSource is read, so a callback can act for
                            // this window before the source is fetched.
                            current.Standby(actor);

                            var source = current.SoundSource;
                            if (source == null)
                            {
                                continue;
                            }
                            using (var contextLock = new ContextLock(source.writingField_))
                            {
                                // A source already partly consumed continues at the start of this
                                // buffer; a fresh one is placed at its location relative to
                                // startTime, rounded up to whole frames so the channels keep
                                // their places, in interleaved samples. Example: stereo at 48000 Hz
                                // with a location 0.5 s after startTime gives a shift of 48000.
                                var shift = source.IsInProcess ? 0 :
                                  (int)(channels_ * Math.Ceiling(
                                    (current.Location - startTime).TotalSeconds * samplesPerSecond_));

                                // Skips sources starting at or after the window end. A negative
                                // shift also lands here, because casting it to uint makes it
                                // large.
                                if ((uint)shift >= fieldRange_)
                                {
                                    continue;
                                }

                                // Samples of the source not yet mixed out. Only as many as fit
                                // between the shift and the window end are taken. Example:
                                // fieldRange_ 9600, shift 4800 and 20000 remaining gives 4800.
                                var unprocessedRange = (source.ActualRange -
                                  source.fieldProgress_);
                                var safetyRange = (fieldRange_ - (uint)shift);
                                var effectiveRange = safetyRange < unprocessedRange ?
                                  safetyRange : (source.ActualRange - source.fieldProgress_);

                                for (uint i = 0; i < effectiveRange; ++i)
                                {
                                    // The source has lost removedCount_ samples from its front, so
                                    // logical position fieldProgress_ + i sits at stored index i +
                                    // fieldProgress_ - removedCount_. The unsigned subtraction
                                    // wraps and the addition wraps back.
                                    var currentSample = source[(i -
                                      source.removedCount_) +
                                      source.fieldProgress_];
                                    var targetIndex = (i + (uint)shift);
                                    this[targetIndex] += currentSample;
                                }

                                // Advancing progress and trimming by the same amount raises
                                // removedCount_ with fieldProgress_, so the next window resumes at
                                // stored index 0 of what remains.
                                source.fieldProgress_ += effectiveRange;
                                source.Trim(effectiveRange);
                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                throw new Exception("ミキシング失敗", exception);
            }
        }
        public void Mix(PlaybackSegment segment)
        {
            // Uses the segment's own start and length as the window and its items as the
            // descriptions.
            Mix(segment.Location, segment.Duration, segment);
        }

        public void WaitUntil(TimeSpan bufferDuration)
        {
            // Converts the duration to interleaved samples. Example: 0.5 s at 48000 Hz stereo
            // gives 48000.
            var scale = bufferDuration.TotalSeconds * samplesPerSecond_;
            WaitUntil((uint)(channels_ * scale));
        }
        /// <summary>
        /// Records the length in thresholdLength_ and blocks until signal_ is set, for example by
        /// EndAppending on another thread. A ManualResetEvent stays set once signaled, so later
        /// waits also return at once.
        /// </summary>
        public void WaitUntil(uint bufferLength)
        {
            if (signal_ == null)
            {
                signal_ = new ManualResetEvent(!true);
            }
            thresholdLength_ = bufferLength;
            signal_.WaitOne();
            Trace.WriteLine("＞ WaitUntil() ブレイク");
        }
        internal void Trim(TimeSpan duration)
        {
            // Rounds up to whole samples. Example: 0.25 s at 48000 Hz stereo removes 24000.
            var count = (duration.TotalSeconds * samplesPerSecond_);
            Trim((uint)Math.Ceiling(channels_ * count));
        }

        /// <summary>
        /// Removes count samples from the front across layers in order. Emptied layers other than
        /// the writing layer are dropped, and removedCount_ grows by the number actually removed.
        /// Example: layers of 1000 and 500 with count 1200 clear the first layer, leave 300 in the
        /// second and add 1200.
        /// </summary>
        internal void Trim(uint count)
        {
            // Nothing is removed when there are no layers, so removedCount_ stays put.
            if (fieldLayers_.Count == 0)
            {
                return;
            }
            var field = writingField_;
            using (new ContextLock(field))
            {
                var counter = count;
                var garbages = new List<List<float>>();

                foreach (var wave in fieldLayers_)
                {
                    if (counter >= (uint)wave.Count)
                    {
                        counter -= (uint)wave.Count;
                        wave.Clear();
                        wave.TrimExcess();
                    }
                    else
                    {
                        wave.RemoveRange(0, (int)counter);
                        wave.TrimExcess();
                        counter = 0;
                    }

                    // The writing layer is kept even when empty, so later appends still have a
                    // target.
                    if ((wave != field) && (wave.Count == 0))
                    {
                        garbages.Add(wave);
                    }

                    if (counter == 0)
                    {
                        break;
                    }
                }
                foreach (var container in garbages)
                {
                    fieldLayers_.Remove(container);
                }
                removedCount_ += (count - counter);
            }
        }

        /// <summary>
        /// Returns to an empty state with no layers and no writing layer. Callers add a new layer
        /// before storing.
        /// </summary>
        internal void Reset()
        {
            fieldProgress_ = 0;
            removedCount_ = 0;
            fieldRange_ = 0;
            writingField_ = null;

            foreach (var field in fieldLayers_)
            {
                field.Clear();
                field.TrimExcess();
            }

            fieldLayers_.Clear();
            fieldLayers_.TrimExcess();
        }

        public uint SamplesPerSecond
        {
            get { return samplesPerSecond_; }
        }
        public uint Channels
        {
            get { return channels_; }
        }
        public TimeSpan Duration
        {
            get
            {
                // Uses the logical length, trimmed samples included. Example: 96000 samples at
                // 48000 Hz stereo is 1 s.
                var duration = (fieldLayers_ != null) ?
                  (((double)ActualRange)
                    / (double)samplesPerSecond_ / (double)channels_) : 0.0;
                return TimeSpan.FromSeconds(duration);
            }
        }
        public bool IsValid
        {
            get { return fieldLayers_ != null; }
        }
        public float VolumeLevel
        {
            get
            {
                // Stored as a linear gain and reported in decibels.
                return (float)Math.Log10(volumeLevel_) * 20;
            }
            set
            {
                // Clamps to −50…50 dB, then converts to linear gain. Example: −6 dB gives
                // 10^(−0.3) ≈ 0.501.
                double scale = Math.Max(-50.0, Math.Min((double)50, (double)value));

                volumeLevel_ = (float)Math.Pow(10.0, (float)scale / 20f);
            }
        }
        public float VolumeBalance
        {
            get { return volumeBalance_; }
            set
            {
                // Clamps the balance to −1…1.
                volumeBalance_ = (float)Math.Max((double)-1,
                  Math.Min((double)1, (double)value));
            }
        }
        public float DampingFactor
        {
            get { return dampingFactor_; }
            set { dampingFactor_ = value; }
        }

        /// <summary>
        /// Sets up one layer as the writing layer. A positive duration pre-fills it with zeros so
        /// Mix can write into it. Example: 0.5 s at 48000 Hz stereo gives 48000 zeros.
        /// </summary>
        private void Initialize(uint samplesPerSecond, uint channels, TimeSpan duration)
        {
            samplesPerSecond_ = samplesPerSecond;
            channels_ = channels;
            fieldProgress_ = 0;
            removedCount_ = 0;
            fieldRange_ = 0;
            // The default wait threshold is one second of interleaved samples.
            thresholdLength_ = samplesPerSecond * channels;

            writingField_ = (duration > TimeSpan.Zero) ?
              new List<float>(new float[(int)Math.Ceiling(
                (channels_ * (duration.TotalSeconds * samplesPerSecond_))
              )]) : new List<float>();

            var layers = new List<List<float>>();
            fieldLayers_ = layers;
            layers.Add(writingField_);

            // Unit gain (0 dB), centred balance and a damping factor of 0.5.
            volumeLevel_ = 1.0f;
            volumeBalance_ = .0f;
            dampingFactor_ = .5f;
        }
        /// <summary>
        /// Logical sample count. A nonzero fieldRange_, set by Mix on the target, wins; otherwise
        /// it is trimmed samples plus stored samples.
        /// </summary>
        private uint ActualRange
        {
            get
            {
                var range = fieldRange_;

                if (range > 0)
                {
                    return range;
                }

                var count = 0;
                foreach (var wave in fieldLayers_)
                {
                    count += wave.Count;
                }
                return removedCount_ + (uint)count;
            }
        }
        /// <summary>
        /// True only while a mix has consumed part, but not all, of the source; Mix then places it
        /// at the window start instead of at its location.
        /// </summary>
        private bool IsInProcess
        {
            get
            {
                return ((0 < fieldProgress_) &&
                  (fieldProgress_ < ActualRange));
            }
        }
        private uint Remainder
        {
            get { return (ActualRange - fieldProgress_); }
        }
        /// <summary>
        /// Maps a logical index to a layer and offset. DivRem by FieldSize gives the first guess,
        /// and when that layer is too short the overflow carries into the following layers.
        /// Example: a first layer of 1000 and index 1500 gives layer 1, offset 500.
        /// </summary>
        private float this[uint index]
        {
            get
            {
                try
                {
                    int offset;
                    var layerIndex = Math.DivRem((int)index, 1048576, out offset);
                    var rest = fieldLayers_[
                      layerIndex].Count - offset;

                    if (rest <= 0)
                    {
                        do
                        {
                            ++layerIndex;
                            offset = Math.Abs(rest);
                            rest = fieldLayers_[layerIndex].Count - offset;
                        } while (rest <= 0);
                    }
                    var rv = fieldLayers_[
                      layerIndex][offset];
                    return rv;
                }
                catch (Exception)
                {
                    Trace.WriteLine("");
                }
                return .0f;
            }
            set
            {
                try
                {
                    int offset;
                    var layerIndex = Math.DivRem((int)index, 1048576, out offset);
                    var rest = fieldLayers_[
                      layerIndex].Count - offset;

                    if (rest <= 0)
                    {
                        do
                        {
                            ++layerIndex;
                            offset = Math.Abs(rest);
                            rest = fieldLayers_[layerIndex].Count - offset;
                        } while (rest <= 0);
                    }
                    fieldLayers_[layerIndex][offset] = value;
                }
                catch (Exception)
                {
                    Trace.WriteLine("");
                }
            }
        }

        /// <summary>
        /// The explicit-dispose path; suppressing finalization keeps OnFinalizing from running
        /// twice.
        /// </summary>
        private void OnDestructing()
        {
            Trace.WriteLine("SoundBuffer is destructing...");
            OnFinalizing();

            GC.SuppressFinalize(this);
        }
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                OnDestructing();
            }
            else
            {
                OnFinalizing();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stored and returned by DampingFactor only; nothing shown here reads it.
        /// </summary>
        private float dampingFactor_;
        private uint samplesPerSecond_;
        private uint channels_;
        /// <summary>
        /// Samples already mixed out of this buffer as a source, counted from its logical start.
        /// </summary>
        private uint fieldProgress_;
        /// <summary>
        /// Samples trimmed from the front; used to turn logical indexes into stored ones.
        /// </summary>
        private uint removedCount_;
        /// <summary>
        /// Length of the current mix window when this buffer is a mix target; zero means use the
        /// stored length.
        /// </summary>
        private uint fieldRange_;
        private uint thresholdLength_;
        private float volumeLevel_;
        private float volumeBalance_;
        private ManualResetEvent signal_;
        /// <summary>
        /// Layer size used by the indexer's first guess at the layer.
        /// </summary>
        private const uint FieldSize = 1048576;
        /// <summary>
        /// The layer that store and append calls write into; trimming never drops it.
        /// </summary>
        private List<float> writingField_;
        private List<List<float>> fieldLayers_;
    }

    /// <summary>
    /// A window on the timeline holding the descriptions to mix into it. Removing or clearing items
    /// trims their sources by the part that overlaps the window.
    /// </summary>
    public sealed class PlaybackSegment
      : IEnumerable<IPlaybackDescription>
      , IPeriod
    {
        public PlaybackSegment(TimeSpan location, TimeSpan duration)
        {
            location_ = location;
            duration_ = duration;
            list_ = new List<IPlaybackDescription>();
        }

        public void Add(IPlaybackDescription value)
        {
            list_.Add(value);
        }
        /// <summary>
        /// The source is trimmed before removal, so its consumed overlap is released.
        /// </summary>
        public void Remove(IPlaybackDescription value)
        {
            TrimReferencedDataOf(value);

            list_.Remove(value);
        }
        /// <summary>
        /// Each item is trimmed and then cancelled before the list is emptied.
        /// </summary>
        public void Clear()
        {
            foreach (var item in list_)
            {
                TrimReferencedDataOf(item);

                item.Cancel();
            }
            list_.Clear();
            list_.TrimExcess();
        }

        /// <summary>
        /// Accumulates trimmed time. Once it reaches the segment length every item is cleared; an
        /// empty segment ignores the call.
        /// </summary>
        public void Trim(TimeSpan duration)
        {
            if (list_.Count > 0)
            {
                trimmedDuration_ = trimmedDuration_ += duration;

                if (trimmedDuration_ >= duration_)
                {
                    Clear();
                }
            }
        }

        public IEnumerator<IPlaybackDescription> GetEnumerator()
        {
            return list_.GetEnumerator();
        }
        public IEnumerator GetEnumerator_NonGeneric()
        {
            return GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator_NonGeneric();
        }

        /// <summary>
        /// Trims a source by its overlap with this window, capped at the window length. Example: a
        /// window at 10–12 s and a description at 9–11 s trims 1 s. Reading SoundSource on a
        /// GeneralDescription may run its generator.
        /// </summary>
        private void TrimReferencedDataOf(IPlaybackDescription value)
        {
            if (value.SoundSource != null)
            {
                var endTime = location_ + duration_;
                var valueEndTime = value.Location + value.Duration;

                if (value.Location < location_)
                {
                    var range = valueEndTime - location_;
                    value.SoundSource.Trim((range < duration_) ?
                      range : duration_);
                }
                else if (endTime < valueEndTime)
                {
                    var range = endTime - value.Location;
                    value.SoundSource.Trim((range < duration_) ?
                      range : duration_);
                }
                else
                {
                    value.SoundSource.Trim((value.Duration < duration_) ?
                      value.Duration : duration_);
                }
            }
        }

        public TimeSpan Location
        {
            get { return location_; }
        }
        public TimeSpan Duration
        {
            get { return duration_; }
            set { duration_ = value; }
        }
        /// <summary>
        /// Absolute time where the content ends. It returns the window end as soon as one item
        /// reaches it, else the start plus the latest item end. Example: a window at 10 s for 2 s
        /// holding an item at 10.5 s for 1 s gives 11.5 s.
        /// </summary>
        public TimeSpan ActualTime
        {
            get
            {
                TimeSpan actual = TimeSpan.Zero;
                TimeSpan buff;

                foreach (var current in list_)
                {
                    var period = current.Location - location_;
                    // An item that starts before the window counts only its own duration.
                    var range = (period >= TimeSpan.Zero) ?
                      (period + current.Duration) : current.Duration;

                    if (range >= duration_)
                    {
                        return location_ + duration_;
                    }
                    else if (range > actual)
                    {
                        actual = range;
                    }
                }

                if (actual > TimeSpan.Zero)
                {
                    buff = actual;
                }
                else
                {
                    // With no item ending inside the window, the whole window counts.
                    buff = duration_;
                }
                return location_ + buff;
            }
        }

        private TimeSpan location_;
        private TimeSpan duration_;
        private TimeSpan trimmedDuration_;
        private List<IPlaybackDescription> list_;
    }

    public class WaveFormatEx
    {
        /// <summary>Initializes a new instance of the WaveFormatEx class.</summary>
        /// <param name="channels">The channels.</param>
        /// <param name="bitsPerSample">The bits per sample.</param>
        /// <param name="samplesPerSecond">The samples per second.</param>
        public WaveFormatEx(
          ushort channels, ushort bitsPerSample, uint samplesPerSecond)
        {
            // Format tag 1 is PCM in the wave format.
            formatTag_ = 0x0001;
            channels_ = channels;
            bitsPerSample_ = bitsPerSample;
            samplesPerSecond_ = samplesPerSecond;

            Update();
        }

        private ushort formatTag_ = 0x0001, channels_ = 1, bitsPerSample_ = 16;
        private uint samplesPerSecond_ = 44100;
        private ushort blockAlign_;
        private uint averageBytesPerSecond_;
        private byte[] extraFormatInfo_;

        /// <summary>Initializes a new instance of the WaveFormatEx class.</summary>
        public WaveFormatEx()
        {
            Update();
        }

        private void Update()
        {
            // Bytes per frame and per second. Example: 16-bit stereo at 44100 Hz gives 4 and
            // 176400; the defaults give 2 and 88200.
            var blockAlign = (ushort)((bitsPerSample_ * channels_) / 8);
            blockAlign_ = blockAlign;
            averageBytesPerSecond_ = (samplesPerSecond_ * blockAlign);
        }

        /// <summary>Gets the format tag.</summary>
        public ushort FormatTag
        {
            /// <returns>
            /// The format tag.
            /// </returns>
            get { return formatTag_; }
        }
        /// <summary>
        /// Gets or sets the channels.
        /// </summary>
        public ushort Channels
        {
            /// <returns>
            /// The channels.
            /// </returns>
            get { return channels_; }
            /// <value>The channels.</value>
            set
            {
                channels_ = value;
                // Block align and byte rate are recomputed after every change to channels, rate or
                // bit width.
                Update();
            }
        }
        /// <summary>Gets or sets the samples per second.</summary>
        public uint SamplesPerSecond
        {
            /// <returns>
            /// The samples per second.
            /// </returns>
            get { return samplesPerSecond_; }
            /// <param name="value">The value.</param>
            set
            {
                samplesPerSecond_ = value;
                Update();
            }
        }
        /// <summary>Gets or sets the bits per sample.</summary>
        public ushort BitsPerSample
        {
            /// <returns>
            /// The bits per sample.
            /// </returns>
            get { return bitsPerSample_; }
            /// <param name="value">The value.</param>
            set
            {
                bitsPerSample_ = value;
                Update();
            }
        }
        /// <summary>Gets the average bytes per second.</summary>
        public uint AverageBytesPerSecond
        {
            /// <returns>
            /// The average bytes per second.
            /// </returns>
            get { return averageBytesPerSecond_; }
        }
        /// <summary>Gets the size of the block align.</summary>
        public ushort BlockAlign
        {
            /// <returns>
            /// The size of the block align.
            /// </returns>
            get { return blockAlign_; }
        }
        /// <summary>Gets or sets the extra format info.</summary>
        public byte[] ExtraFormatInfo
        {
            /// <returns>
            /// The extra format info.
            /// </returns>
            get { return extraFormatInfo_; }
            /// <param name="value">The value.</param>
            set
            {
                // The array is cut to at most 65535 bytes, so its length fits in a 16-bit count.
                if (value.Length > ushort.MaxValue)
                {
                    Array.Resize(ref value, ushort.MaxValue);
                }
                extraFormatInfo_ = value;
            }
        }
    }

    public sealed partial class SequentialReaderForWaveFile
      : IDisposable
    {
        /// <summary>
        /// Buffer receiving the samples; Close drops the reference.
        /// </summary>
        private SoundBuffer destination_;
        private BinaryReader reader_;
        /// <summary>
        /// Bytes of sample data still to read; IsReadable is true while this is nonzero.
        /// </summary>
        private uint availableBytes_;
        private uint samplesPerSecond_;
        private ushort bitsPerSample_;
        private ushort channels_;

        public void ReadNext(TimeSpan duration)
        {
            // Turns the duration into a byte count with the reader's rate, sample width and
            // channels, then reads that many bytes.
            ReadNext(Module1.ComputeAlignedByteCount(duration.TotalSeconds,
              samplesPerSecond_, bitsPerSample_, channels_));
        }

        public void Close()
        {
            // Only the first call closes anything; the reader is nulled, so later calls do
            // nothing.
            if (reader_ != null)
            {
                reader_.Close();

                reader_ = null;
                destination_ = null;

                Trace.WriteLine("◆WaveReaderクローズ");
            }
        }

        public bool IsOpened
        {
            get { return (reader_ != null); }
        }
        public bool IsReadable
        {
            get { return (availableBytes_ != 0); }
        }

        /// <summary>
        /// Disposing only closes the reader; there is no finalizer in this part.
        /// </summary>
        protected void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
