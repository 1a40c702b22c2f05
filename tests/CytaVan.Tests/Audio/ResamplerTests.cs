using System;
using System.IO;
using System.Linq;
using GarriTor.Wave;
using Xunit;

namespace CytaVan.Tests.Audio
{
    public class ResamplerTests
    {
        // Set up as audio import does (005 OuterAudioCircuit.ResampleTo48kHz).
        private static Resampler From(int sampleRate)
        {
            var resampler = new Resampler
            {
                Input = new AudioConfig { SampleRate = sampleRate, BitsPerSample = 16, Channels = 1 },
                Output = new AudioConfig { SampleRate = 48000, BitsPerSample = 16, Channels = 1 }
            };
            Assert.True(resampler.Init());
            return resampler;
        }

        private static byte[] Pcm(int count, Func<int, double> sample)
        {
            return Enumerable.Range(0, count).SelectMany(i => BitConverter.GetBytes((short)sample(i))).ToArray();
        }

        /// <summary>
        /// One second of a ramp at 22,050 Hz (a rate whose ratio to 48,000 is not whole hundredths) gives one second
        /// at 48 kHz that ends where the ramp ends, a sample behind for the delay line.
        /// </summary>
        [Fact]
        public void OneSecondAt22kEndsWhereItsRampEnds()
        {
            byte[] output;
            using (var resampler = From(22050))
            {
                output = resampler.Resample(Pcm(22050, i => i));
            }
            Assert.Equal(48000, output.Length / 2);
            Assert.InRange((int)BitConverter.ToInt16(output, output.Length - 2), 22048, 22050);
        }

        [Fact]
        public void ChunksJoinToTheSameBytesAsOneCall()
        {
            var input = Pcm(5000, i => 12000 * Math.Sin(i * 0.3) + 3000 * Math.Cos(i * 1.7));
            byte[] whole;
            using (var resampler = From(44100))
            {
                whole = resampler.Resample(input);
            }
            var joined = new MemoryStream();
            using (var resampler = From(44100))
            {
                // Cut points off the 147-sample blocks, each mid-sample.
                foreach (var (start, length) in new[] { (0, 1001), (1001, 3332), (4333, input.Length - 4333) })
                {
                    var chunk = new byte[length];
                    Array.Copy(input, start, chunk, 0, length);
                    var part = resampler.Resample(chunk);
                    joined.Write(part, 0, part.Length);
                }
            }
            Assert.Equal(whole, joined.ToArray());
        }
    }
}
