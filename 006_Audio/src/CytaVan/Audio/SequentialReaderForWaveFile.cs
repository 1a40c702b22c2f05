using System;
using System.IO;

namespace CytaVan.Audio
{
    public sealed partial class SequentialReaderForWaveFile
    {
        /// <summary>
        /// Opens a PCM WAV file for reading into destination, from offset for duration (zero means
        /// to the end of the file). An earlier file is closed first.
        /// </summary>
        public void Open(string filePath, TimeSpan offset, TimeSpan duration, SoundBuffer destination)
        {
            Close();
            var header = new RIFFHeaderAssistant(filePath);
            if (!header.IsValid)
            {
                throw new InvalidDataException(filePath);
            }
            var format = header.Format;
            samplesPerSecond_ = format.SamplesPerSecond;
            bitsPerSample_ = format.BitsPerSample;
            channels_ = format.Channels;

            header.GetBitsWindow(offset, duration, out var skip, out availableBytes_);
            reader_ = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read));
            reader_.BaseStream.Position = header.BitsOffset + skip;
            destination_ = destination;
        }

        /// <summary>
        /// Appends up to bitsLength more bytes of samples to the destination; the file's end or the
        /// end of the opened duration makes the reader no longer readable.
        /// </summary>
        public unsafe void ReadNext(uint bitsLength)
        {
            if (reader_ == null)
            {
                return;
            }
            var bits = reader_.ReadBytes((int)Math.Min(bitsLength, availableBytes_));
            availableBytes_ = (bits.Length < Math.Min(bitsLength, availableBytes_)) ?
              0 : availableBytes_ - (uint)bits.Length;
            if (bits.Length > 0)
            {
                fixed (byte* pBits = bits)
                {
                    destination_.AppendBits(samplesPerSecond_, bitsPerSample_, channels_,
                      pBits, (uint)bits.Length);
                }
            }
        }
    }
}
