namespace GarriTor.Wave
{
	/// <summary>
	/// Defines the audio configuration for uncompressed audio (e.g. sample rate etc.). See also: <see cref="Resampler"/>.
	/// </summary>
	public class AudioConfig
	{
		private int sampleRate;
		private int bitsPerSample;
		private int channels;

		public AudioConfig()
		{
			// The sample rate starts at zero and must be set before resampling; bits per sample
			// and channel count default to the only values the resampler accepts.
			this.sampleRate = 0;
			this.bitsPerSample = 16;
			this.channels = 1;
		}

		/// <summary>Gets or sets the sample rate in Hz.</summary>
		public int SampleRate
		{
			get
			{
				return this.sampleRate;
			}
			set
			{
				this.sampleRate = value;
			}
		}

		/// <summary>Gets or sets the amount of bits per sample.</summary>
		public int BitsPerSample
		{
			get
			{
				return this.bitsPerSample;
			}
			set
			{
				this.bitsPerSample = value;
			}
		}

		/// <summary>Gets or sets the amount of audio channels.</summary>
		public int Channels
		{
			get
			{
				return this.channels;
			}
			set
			{
				this.channels = value;
			}
		}
	}
}
