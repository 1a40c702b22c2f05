using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace CytaVan.Audio
{
    public partial class SoundBuffer
    {
        /// <summary>
        /// Replaces the contents with the samples of a PCM WAV file, from offset for duration (zero
        /// means to the end of the file).
        /// </summary>
        public unsafe void StoreFile(string filePath, TimeSpan offset, TimeSpan duration)
        {
            var header = new RIFFHeaderAssistant(filePath);
            if (!header.IsValid)
            {
                return;
            }
            var format = header.Format;
            header.GetBitsWindow(offset, duration, out var skip, out var length);
            using (var reader = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
            {
                reader.BaseStream.Position = header.BitsOffset + skip;
                var bits = reader.ReadBytes((int)length);
                fixed (byte* pBits = bits)
                {
                    StoreBits(format.SamplesPerSecond, format.BitsPerSample, format.Channels,
                      pBits, (uint)bits.Length);
                }
            }
        }

        /// <summary>
        /// Adds samples (doubles or integers on the 16-bit scale) at the end. Returns false once the
        /// buffer is disposed.
        /// </summary>
        public bool AppendSamples<SampleType>(uint samplesPerSecond, uint channels,
          IList<SampleType> samples)
        {
            var values = new float[samples.Count];
            for (var i = 0; i < values.Length; ++i)
            {
                values[i] = Module1.ConvertToFloat<SampleType>(samples[i]);
            }
            return AppendFrames(channels, values);
        }

        /// <summary>
        /// Adds 8-bit (unsigned) or 16-bit (signed, little-endian) PCM at the end.
        /// </summary>
        internal unsafe bool AppendBits(uint samplesPerSecond, uint bitsPerSample, uint channels,
          byte* pBits, uint bitsLength)
        {
            var bytesPerSample = bitsPerSample / 8;
            var values = new float[bitsLength / bytesPerSample];
            for (var i = 0; i < values.Length; ++i)
            {
                values[i] = (bytesPerSample == 1) ?
                  (pBits[i] - 128) * 256.0f :
                  *(short*)(pBits + (i * 2));
            }
            return AppendFrames(channels, values);
        }

        /// <summary>
        /// Spreads interleaved frames of the given channel count over this buffer's channels,
        /// scaled by the volume level and balance (the law of ApplyVolumeToSamples), and appends
        /// them, starting a new layer every FieldSize samples. Reaching thresholdLength_ releases
        /// WaitUntil.
        /// </summary>
        private bool AppendFrames(uint channels, float[] values)
        {
            if (fieldLayers_ == null)
            {
                return false;
            }
            var leftRatio = (volumeBalance_ <= 0f) ? volumeLevel_ : (1f - Math.Abs(volumeBalance_)) * volumeLevel_;
            var rightRatio = (volumeBalance_ >= 0f) ? volumeLevel_ : (1f - Math.Abs(volumeBalance_)) * volumeLevel_;
            var frames = values.Length / (int)channels;
            var output = new float[frames * channels_];
            for (var frame = 0; frame < frames; ++frame)
            {
                for (var channel = 0; channel < channels_; ++channel)
                {
                    var ratio = (channels_ != 2) ? volumeLevel_ : ((channel == 0) ? leftRatio : rightRatio);
                    output[(frame * channels_) + channel] =
                      values[(frame * channels) + (channel % channels)] * ratio;
                }
            }

            var done = 0;
            while (done < output.Length)
            {
                var field = writingField_;
                using (new ContextLock(field))
                {
                    if (field != writingField_)
                    {
                        continue;
                    }
                    if ((field == null) || (field.Count >= FieldSize))
                    {
                        var layer = new List<float>();
                        fieldLayers_.Add(layer);
                        writingField_ = layer;
                        continue;
                    }
                    var count = Math.Min(output.Length - done, (int)FieldSize - field.Count);
                    field.AddRange(new ArraySegment<float>(output, done, count));
                    done += count;
                }
            }

            if (ActualRange >= thresholdLength_)
            {
                EndAppending();
            }
            return true;
        }

        /// <summary>
        /// The mixed range as interleaved 16-bit PCM, clamped to the 16-bit range and cut to whole
        /// frames.
        /// </summary>
        internal byte[] ToBits16()
        {
            var length = (fieldRange_ / channels_) * channels_;
            var bits = new byte[length * 2];
            for (uint i = 0; i < length; ++i)
            {
                var sample = (short)(int)Math.Max(-32768f, Math.Min(32767f, this[i]));
                bits[i * 2] = (byte)sample;
                bits[(i * 2) + 1] = (byte)(sample >> 8);
            }
            return bits;
        }
    }
}
