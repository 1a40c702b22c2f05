/*
 * Holds 16-bit PCM samples with their rate and channel count and writes them out as a WAVE file.
 * Update replaces all three values together, and Save writes a RIFF header followed by the
 * samples; until Update runs, Save writes an empty 48000 Hz mono file.
 */
using System.IO;
using CytaVan.Audio;

namespace CytaVan.Editor.Adapters
{
    /// <summary>
    /// 16 ビット PCM の WAVE ファイル一つ分を示します（Update で標本を受け、Save で書き出します）。
    /// </summary>
    public sealed class WaveSoundCircuit
    {
        private short[] samples = new short[0];
        private uint samplesPerSecond = 48000u;
        private uint channels = 1u;

        public string FilePath { get; private set; }

        public WaveSoundCircuit(string filePath)
        {
            this.FilePath = filePath;
        }

        /// <summary>
        /// Takes interleaved samples: with two channels, left and right alternate.
        /// </summary>
        public void Update(short[] samples, uint samplesPerSecond, uint channels)
        {
            this.samples = samples;
            this.samplesPerSecond = samplesPerSecond;
            this.channels = channels;
        }

        public void Save()
        {
            // FileMode.Create overwrites any existing file at FilePath.
            using (var writer = new BinaryWriter(File.Open(this.FilePath, FileMode.Create, FileAccess.Write, FileShare.Read)))
            {
                // The data size is two bytes per sample, e.g. 48000 mono samples give 96000.
                writer.Write(new RIFFHeaderAssistant((ushort)this.channels, 16, this.samplesPerSecond, (uint)(this.samples.Length * 2)).ToBytes());
                foreach (var sample in this.samples)
                {
                    // BinaryWriter writes each short as two little-endian bytes.
                    writer.Write(sample);
                }
            }
        }
    }
}
