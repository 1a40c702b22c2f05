using System;
using System.IO;
using System.Text;

namespace CytaVan.Audio
{
    public sealed partial class RIFFHeaderAssistant
    {
        /// <summary>
        /// Parses the header at the start of a WAV file's bytes (callers pass the first 10 KB).
        /// </summary>
        public RIFFHeaderAssistant(byte[] headerBytes)
        {
            using (var stream = new MemoryStream(headerBytes, false))
            {
                Parse(stream);
            }
        }

        /// <summary>
        /// The bytes of samples from offset for duration (zero means to the end), both aligned to
        /// whole frames: skip is counted from BitsOffset, length is what remains to read.
        /// </summary>
        internal void GetBitsWindow(TimeSpan offset, TimeSpan duration, out uint skip, out uint length)
        {
            skip = Math.Min(BitsLength, Module1.ComputeAlignedBytes(
              offset.TotalSeconds, format_.AverageBytesPerSecond, format_.BlockAlign));
            length = BitsLength - skip;
            if (duration > TimeSpan.Zero)
            {
                length = Math.Min(length, Module1.ComputeAlignedBytes(
                  duration.TotalSeconds, format_.AverageBytesPerSecond, format_.BlockAlign));
            }
        }

        /// <summary>
        /// The 44-byte header of a PCM WAV file holding BitsLength bytes of samples.
        /// </summary>
        public byte[] ToBytes()
        {
            using (var stream = new MemoryStream(44))
            using (var writer = new BinaryWriter(stream))
            {
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + bitsLength_);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                writer.Write(16);
                writer.Write(format_.FormatTag);
                writer.Write(format_.Channels);
                writer.Write(format_.SamplesPerSecond);
                writer.Write(format_.AverageBytesPerSecond);
                writer.Write(format_.BlockAlign);
                writer.Write(format_.BitsPerSample);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(bitsLength_);
                writer.Flush();
                return stream.ToArray();
            }
        }

        private void Analyze(string filePath)
        {
            using (var stream = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                Parse(stream);
                // A data chunk that claims more than the file holds is cut to the file's end.
                if (isValid_ && (bitsOffset_ + (long)bitsLength_ > stream.Length))
                {
                    bitsLength_ = (uint)(stream.Length - bitsOffset_);
                }
            }
        }

        /// <summary>
        /// Walks the RIFF chunks for "fmt " and "data"; the header is valid when both are found and
        /// the format is PCM.
        /// </summary>
        private void Parse(Stream stream)
        {
            isValid_ = false;
            var reader = new BinaryReader(stream);
            if ((stream.Length < 12) ||
              (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "RIFF"))
            {
                return;
            }
            reader.ReadUInt32();
            if (Encoding.ASCII.GetString(reader.ReadBytes(4)) != "WAVE")
            {
                return;
            }
            var formatTag = 0;
            while (stream.Position + 8 <= stream.Length)
            {
                var id = Encoding.ASCII.GetString(reader.ReadBytes(4));
                var size = reader.ReadUInt32();
                var next = stream.Position + size + (size & 1);
                if (id == "fmt " && size >= 16)
                {
                    formatTag = reader.ReadUInt16();
                    var channels = reader.ReadUInt16();
                    var samplesPerSecond = reader.ReadUInt32();
                    reader.ReadUInt32();
                    reader.ReadUInt16();
                    format_ = new WaveFormatEx(channels, reader.ReadUInt16(), samplesPerSecond);
                }
                else if (id == "data")
                {
                    bitsOffset_ = (uint)stream.Position;
                    bitsLength_ = size;
                    isValid_ = (format_ != null) && (formatTag == 0x0001);
                    return;
                }
                stream.Position = next;
            }
        }
    }
}
