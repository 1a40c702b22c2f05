using System;
using System.IO;
using CytaVan.Audio;

namespace CytaVan.Editor.Utilities
{
	/// <summary>
	/// Reads the samples of a PCM WAV file as 16-bit values (8-bit samples are widened), in the
	/// order the file holds them; the header is read by CytaVan.Audio's RIFFHeaderAssistant.
	/// </summary>
	public static class MediaSuiteCore
	{
		public static Int16[] LoadBinaryData(string filePath)
		{
			var header = new RIFFHeaderAssistant(filePath);
			if (!header.IsValid)
				throw new InvalidDataException(filePath);

			using (var reader = new BinaryReader(File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read)))
			{
				reader.BaseStream.Position = header.BitsOffset;
				var bits = reader.ReadBytes((int)header.BitsLength);
				switch (header.Format.BitsPerSample)
				{
					case 16:
						var samples = new Int16[bits.Length / 2];
						Buffer.BlockCopy(bits, 0, samples, 0, samples.Length * 2);
						return samples;
					case 8:
						return Array.ConvertAll(bits, value => (Int16)((value - 128) << 8));
					default:
						throw new NotSupportedException(String.Format("{0}: {1} bits per sample", filePath, header.Format.BitsPerSample));
				}
			}
		}
	}
}
