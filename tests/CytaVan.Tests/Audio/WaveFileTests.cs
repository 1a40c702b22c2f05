/*
 * Checks WAV writing and reading end to end. A hand-made 16-bit file is parsed by
 * RIFFHeaderAssistant, read in part by SequentialReaderForWaveFile into a SoundBuffer, and saved
 * again by SoundPlayer. A second test mixes two scheduled buffers and reads back the saved result.
 * ReadSamples decodes the saved files for both tests, and each test works in its own temporary
 * folder, which the constructor makes and Dispose removes.
 */
using System;
using System.IO;
using System.Linq;
using CytaVan.Audio;
using Xunit;

namespace CytaVan.Tests.Audio
{
    public class WaveFileTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance, and xUnit builds one instance per test, so each test gets
        /// its own folder.
        /// </summary>
        private readonly string folder_ = Path.Combine(Path.GetTempPath(), "CytaVanAudio" + Guid.NewGuid().ToString("N"));

        public WaveFileTests()
        {
            Directory.CreateDirectory(folder_);
        }

        public void Dispose()
        {
            // Deleted recursively, because the tests leave WAV files in it.
            Directory.Delete(folder_, true);
        }

        /// <summary>The 16-bit samples of a WAV file, read through the project's header parser.</summary>
        internal static short[] ReadSamples(string path, out RIFFHeaderAssistant header)
        {
            var bytes = File.ReadAllBytes(path);
            header = new RIFFHeaderAssistant(bytes);
            // Assumes 16-bit data, so 9600 data bytes give 4800 samples, copied from BitsOffset in
            // the host's byte order.
            var samples = new short[header.BitsLength / 2];
            Buffer.BlockCopy(bytes, (int)header.BitsOffset, samples, 0, samples.Length * 2);
            return samples;
        }

        private static SoundBuffer Mono(params double[] samples)
        {
            // Values go in as one-channel 48 kHz data; the mix test shows that the saved output
            // then carries each value on both of two channels.
            var buffer = new SoundBuffer(48000, 2);
            buffer.StoreSamples(48000, 1, samples);
            return buffer;
        }

        [Fact]
        public void WrittenHeaderReadsBackThroughParserAndSequentialReader()
        {
            // 0.1 s of 48 kHz mono 16-bit, each sample distinct.
            var samples = Enumerable.Range(0, 4800).Select(i => (short)((i * 5) - 12000)).ToArray();
            var path = Path.Combine(folder_, "mono.wav");
            // One channel, 16 bits, 48000 Hz and 9600 data bytes; the header comes out in the
            // 44-byte form, so the data starts at offset 44.
            var header = new RIFFHeaderAssistant(1, 16, 48000, (uint)(samples.Length * 2)).ToBytes();
            Assert.Equal(44, header.Length);
            using (var writer = new BinaryWriter(File.Create(path)))
            {
                writer.Write(header);
                // BinaryWriter writes each short as two little-endian bytes, matching the 16-bit
                // PCM layout.
                samples.ToList().ForEach(writer.Write);
            }

            var parsed = new RIFFHeaderAssistant(File.ReadAllBytes(path));
            Assert.True(parsed.IsValid);
            Assert.Equal(44u, parsed.BitsOffset);
            Assert.Equal(9600u, parsed.BitsLength);
            Assert.Equal(new[] { 1, 16, 48000 }, new[] { parsed.Format.Channels, parsed.Format.BitsPerSample, (int)parsed.Format.SamplesPerSecond });
            Assert.Equal(TimeSpan.FromMilliseconds(100), SoundPlayer.GetDurationOfFile(path));

            // 50 ms from 20 ms in, read in two steps: the second reaches the end of the range.
            var buffer = new SoundBuffer(48000, 2);
            using (var reader = new SequentialReaderForWaveFile())
            {
                // At 48 kHz, 20 ms in is sample 960, and 50 ms is 2400 samples.
                reader.Open(path, TimeSpan.FromMilliseconds(20), TimeSpan.FromMilliseconds(50), buffer);
                reader.ReadNext(TimeSpan.FromMilliseconds(30));
                Assert.True(reader.IsReadable);
                // Only 20 ms of the range remain, so this read stops at the range end and the
                // reader is no longer readable.
                reader.ReadNext(TimeSpan.FromMilliseconds(30));
                Assert.False(reader.IsReadable);
            }
            Assert.Equal(TimeSpan.FromMilliseconds(50), buffer.Duration);

            // The buffer holds those samples, spread over both channels.
            var output = Path.Combine(folder_, "read.wav");
            using (var player = new SoundPlayer())
            {
                player.Schedule(new GeneralDescription(TimeSpan.Zero, buffer.Duration, buffer));
                player.SaveSchedule(output);
            }
            var stereo = ReadSamples(output, out _);
            // Samples 960 to 3359 of the source, each written twice because the saved schedule has
            // two channels.
            Assert.Equal(samples.Skip(960).Take(2400).SelectMany(value => new[] { value, value }), stereo);
        }

        [Fact]
        public void SaveScheduleMixesOffsetDescriptionsAndClampsTo16Bits()
        {
            // A: 0.2 s ramp from 0 s; B: 0.1 s ramp from 0.15 s. Their sum passes 32767 in the overlap.
            var first = Mono(Enumerable.Range(0, 9600).Select(i => i * 3.0).ToArray());
            var second = Mono(Enumerable.Range(0, 4800).Select(i => 10000.0 + i).ToArray());
            var path = Path.Combine(folder_, "mix.wav");
            using (var player = new SoundPlayer())
            {
                player.Schedule(new GeneralDescription(TimeSpan.Zero, first.Duration, first));
                // This uses the array overload of Schedule. B starts at frame 7200 (150 ms) and
                // ends at frame 12000, so the schedule lasts 250 ms.
                player.Schedule(new[] { new GeneralDescription(TimeSpan.FromMilliseconds(150), second.Duration, second) });
                Assert.Equal(TimeSpan.FromMilliseconds(250), player.ScheduledDuration);
                player.SaveSchedule(path);
            }

            var samples = ReadSamples(path, out var header);
            Assert.Equal(new[] { 2, 16, 48000 }, new[] { header.Format.Channels, header.Format.BitsPerSample, (int)header.Format.SamplesPerSecond });
            // Frame 7500, inside the overlap, sums 22500 + 10300 = 32800, which is clamped to
            // 32767; frames from 9600 on hold B alone.
            var expected = Enumerable.Range(0, 12000).Select(frame =>
                (short)Math.Min(32767, (frame < 9600 ? frame * 3 : 0) + (frame >= 7200 ? 10000 + frame - 7200 : 0)));
            Assert.Equal(expected.SelectMany(value => new[] { value, value }), samples);
            Assert.Contains((short)32767, samples);
        }
    }
}
