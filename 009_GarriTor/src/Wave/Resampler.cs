using System;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace GarriTor.Wave
{
	/// <summary>
	/// IPP-based audio resampling class.
	/// </summary>
	public class Resampler : IDisposable
	{
		private AudioConfig cInput;
		private AudioConfig cOutput;
		private int upSample;
		private int downSample;
		private int filterLength;
		private int delayLength;
		private unsafe float* pTaps;
		private unsafe short* pDelayLine;
		private bool isInitialized;
		private bool m_isDisposed;
		private byte[] pendingInput = new byte[0];

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Wave.Resampler"/> class.</summary>
		public Resampler()
		{
			m_isDisposed = false;
			this.cInput = new AudioConfig();
			this.cOutput = new AudioConfig();
			this.isInitialized = false;
			DelegateInvocation.Invoke();
		}

		/// <summary>Releases the object.</summary>
		private unsafe void ReleaseResources()
		{
			if (!m_isDisposed)
			{
				NativeMethods.ippsFree(this.pTaps);
				NativeMethods.ippsFree(this.pDelayLine);
				this.pTaps = null;
				this.pDelayLine = null;
				m_isDisposed = true;
			}
		}

		/// <summary>Releases the native buffers.</summary>
		private unsafe void FreeBuffers()
		{
			NativeMethods.ippsFree(this.pTaps);
			NativeMethods.ippsFree(this.pDelayLine);
			this.pTaps = null;
			this.pDelayLine = null;
		}

		/// <summary>
		/// Initializes the object.
		/// </summary>
		/// <returns>A <see cref="bool"/> value indicating the success of the initialization.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Init()
		{
			AudioConfig input = this.cInput;
			// Only mono 16-bit input and output are accepted; any other combination throws.
			if (input.Channels == 1)
			{
				AudioConfig output = this.cOutput;
				if (output.Channels == 1)
				{
					if (input.BitsPerSample == 16 && output.BitsPerSample == 16)
					{
						int sampleRate = output.SampleRate;
						// Both rates are divided by their greatest common divisor, so the ratio stays
						// exact: 44100 to 48000 Hz gives an up factor of 160 and a down factor of 147,
						// 22050 to 48000 Hz 320 and 147.
						int divisor = sampleRate;
						for (int rest = input.SampleRate; rest != 0; )
						{
							int next = divisor % rest;
							divisor = rest;
							rest = next;
						}
						this.upSample = sampleRate / divisor;
						this.downSample = input.SampleRate / divisor;
						// The triangular interpolation filter has 2·up−1 taps, so an up factor of
						// 160 gives 319 taps.
						int tapCount = this.upSample * 2 - 1;
						this.filterLength = tapCount;
						float* taps = NativeMethods.ippsMalloc_32f(tapCount);
						this.pTaps = taps;
						int factor = this.upSample;
						float step = (float)(1.0 / (double)factor);
						// The rising half runs 1/up, 2/up … up to 1.0 at index up−1.
						NativeMethods.ippsVectorRamp_32f(taps, factor, step, step);
						factor = this.upSample;
						// The falling half starts at the peak, overwriting it with the same 1.0,
						// and steps down by 1/up.
						NativeMethods.ippsVectorRamp_32f(this.pTaps + factor - 1, factor, 1f, (float)(-1.0 / (double)factor));
						int interpolation = this.upSample;
						// The delay line holds ceil(taps/up) samples, so 319 taps with an up
						// factor of 160 gives 2.
						int delayCount = (interpolation + this.filterLength - 1) / interpolation;
						this.delayLength = delayCount;
						short* delayLine = NativeMethods.ippsMalloc_16s(delayCount);
						this.pDelayLine = delayLine;
						// Zeroing the delay line makes the first output start from silence instead
						// of uninitialised memory.
						NativeMethods.ippsZero_16s(delayLine, this.delayLength);
						this.isInitialized = true;
						return true;
					}
					else
					{
						throw new NotSupportedException(@"Resampler only supports 16-bit sample size.");
					}
				}
			}
			throw new NotSupportedException(@"No Channel merging/(de)interleaving supported! Amount of Channels must be 1.");
		}

		/// <summary>
		/// Resamples 16-bit mono PCM: up by the up factor, through the triangular filter, down by the
		/// down factor. Every down input samples give up output samples; input short of a whole block
		/// and the delay line carry over to the next call, so consecutive chunks join without a gap.
		/// </summary>
		/// <param name="input">The input samples as bytes.</param>
		/// <returns>The resampled samples as bytes.</returns>
		public unsafe byte[] Resample(byte[] input)
		{
			byte[] data = new byte[this.pendingInput.Length + input.Length];
			Buffer.BlockCopy(this.pendingInput, 0, data, 0, this.pendingInput.Length);
			Buffer.BlockCopy(input, 0, data, this.pendingInput.Length, input.Length);
			int blocks = data.Length / 2 / this.downSample;
			int used = blocks * this.downSample * 2;
			this.pendingInput = new byte[data.Length - used];
			Buffer.BlockCopy(data, used, this.pendingInput, 0, this.pendingInput.Length);
			byte[] output = new byte[blocks * this.upSample * 2];
			fixed (byte* pData = data, pOutput = output)
			{
				short* src = (short*)pData;
				short* dst = (short*)pOutput;
				for (int block = 0; block < blocks; block++)
				{
					int fed = 0;
					for (int i = 0; i < this.upSample; i++)
					{
						// Output i of the block is sample i·down of the upsampled signal, which lies
						// at phase p after input n of the block.
						long position = (long)i * this.downSample;
						int n = (int)(position / this.upSample);
						int phase = (int)(position % this.upSample);
						for (; fed <= n; fed++)
						{
							this.Push(src[fed]);
						}
						float sum = 0f;
						for (int k = 0; k < this.delayLength && phase + k * this.upSample < this.filterLength; k++)
						{
							sum += this.pTaps[phase + k * this.upSample] * this.pDelayLine[this.delayLength - 1 - k];
						}
						double rounded = Math.Round(sum);
						*dst++ = (short)(rounded > short.MaxValue ? short.MaxValue : rounded < short.MinValue ? short.MinValue : rounded);
					}
					for (; fed < this.downSample; fed++)
					{
						this.Push(src[fed]);
					}
					src += this.downSample;
				}
			}
			return output;
		}

		/// <summary>Shifts the delay line by one, the newest sample last.</summary>
		private unsafe void Push(short sample)
		{
			for (int i = 1; i < this.delayLength; i++)
			{
				this.pDelayLine[i - 1] = this.pDelayLine[i];
			}
			this.pDelayLine[this.delayLength - 1] = sample;
		}

		/// <summary>Gets or sets the input.</summary>
		public AudioConfig Input
		{
			get
			{
				return this.cInput;
			}
			set
			{
				this.cInput = value;
			}
		}

		/// <summary>Gets or sets the output.</summary>
		public AudioConfig Output
		{
			get
			{
				return this.cOutput;
			}
			set
			{
				this.cOutput = value;
			}
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseResources();
			}
			else
			{
				FreeBuffers();
			}
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
