using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace GarriTor.Encoder
{
	/// <summary>
	/// <b>MP3</b> audio encoder.
	/// </summary>
	public partial class MP3Encoder : AudioEncoderBase
	{
		/// <summary>Native encoder.</summary>
		private unsafe global::Encoder.MPEGAEncoder* encoder;
		private bool m_isDisposed;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Encoder.MP3Encoder"/> class.</summary>
		public unsafe MP3Encoder()
			: base()
		{
			m_isDisposed = false;
			// Raw storage is allocated first and the native constructor runs in place on it, so a
			// failed allocation leaves the encoder pointer null rather than throwing here.
			global::Encoder.MPEGAEncoder* memory = (global::Encoder.MPEGAEncoder*)NativeMethods.New(448u);
			bool constructed = false;
			global::Encoder.MPEGAEncoder* instance;
			try
			{
				if (memory != null)
				{
					instance = NativeMethods.MPEGAEncoder_Constructor(memory);
				}
				else
				{
					instance = null;
				}
				constructed = true;
			}
			finally
			{
				// Frees the raw block only if the native constructor threw, so storage is not
				// leaked when construction fails partway.
				if (!constructed)
				{
					NativeMethods.Delete(memory);
				}
			}
			encoder = instance;
			DelegateInvocation.Invoke();
		}

		/// <summary>Initializes the encoder.</summary>
		/// <returns>A <see cref="bool"/> value indicating the success of the initialization.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool Init()
		{
			return NativeMethods.MPEGAEncoderInit(encoder);
		}

		/// <summary>Gets or sets the input sample frequency in Hz.</summary>
		public virtual unsafe int InputSampleFrequency
		{
			get
			{
				return NativeMethods.MPEGAEncoderGetInputSampleFrequency(encoder);
			}
			set
			{
				NativeMethods.MPEGAEncoderSetInputSampleFrequency(encoder, value);
			}
		}

		/// <summary>Gets or sets the input channels.</summary>
		public virtual unsafe int InputChannels
		{
			get
			{
				return NativeMethods.MPEGAEncoderGetInputChannels(encoder);
			}
			set
			{
				NativeMethods.MPEGAEncoderSetInputChannels(encoder, value);
			}
		}

		/// <summary>Gets or sets the input bits per sample.</summary>
		public virtual unsafe int InputBitsPerSample
		{
			get
			{
				return NativeMethods.MPEGAEncoderGetInputBitsPerSample(encoder);
			}
			set
			{
				NativeMethods.MPEGAEncoderSetInputBitsPerSample(encoder, value);
			}
		}

		/// <summary>Gets or sets the output bitrate.</summary>
		public virtual unsafe int OutputBitrate
		{
			get
			{
				return NativeMethods.MPEGAEncoderGetOutputBitrate(encoder);
			}
			set
			{
				NativeMethods.MPEGAEncoderSetOutputBitrate(encoder, value);
			}
		}

		/// <summary>Gets or sets the layer version.</summary>
		public unsafe int Layer
		{
			get
			{
				return NativeMethods.MPEGAEncoderGetLayer(encoder);
			}
			set
			{
				NativeMethods.MPEGAEncoderSetLayer(encoder, value);
			}
		}

		/// <summary>Gets or sets a value indicating whether MPEG1 upsampling is used.</summary>
		public unsafe bool MPEG1Upsample
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NativeMethods.MPEGAEncoderGetMPEG1Upsample(encoder);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NativeMethods.MPEGAEncoderSetMPEG1Upsample(encoder, value);
			}
		}

		/// <summary>Gets or sets the bitrate mode.</summary>
		public unsafe BitrateModes BitrateMode
		{
			get
			{
				// Any native mode other than 0 is reported as VARIABLE_BITRATE.
				return (NativeMethods.MPEGAEncoderGetBitrateMode(encoder) == 0) ? BitrateModes.CONSTANT_BITRATE : BitrateModes.VARIABLE_BITRATE;
			}
			set
			{
				// Everything except CONSTANT_BITRATE is written as 1, so the native side sees 0 or 1.
				NativeMethods.MPEGAEncoderSetBitrateMode(encoder, (value == BitrateModes.CONSTANT_BITRATE) ? 0 : 1);
			}
		}

		/// <summary>Gets or sets a value indicating whether a low passing filter should be applied.</summary>
		public unsafe bool LowPassFilter
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NativeMethods.MPEGAEncoderGetLowPassFilter(encoder);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NativeMethods.MPEGAEncoderSetLowPassFilter(encoder, value);
			}
		}

		/// <summary>Gets or sets a value indicating whether the advanced noise shaping is used.</summary>
		public unsafe bool AdvancedNoiseShaping
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return NativeMethods.MPEGAEncoderGetAdvancedNoiseShaping(encoder);
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				NativeMethods.MPEGAEncoderSetAdvancedNoiseShaping(encoder, value);
			}
		}

		/// <summary>Gets or sets the stereo output mode.</summary>
		public unsafe StereoModes StereoMode
		{
			get
			{
				return (StereoModes)NativeMethods.MPEGAEncoderGetStereoMode(encoder);
			}
			set
			{
				// The managed and native stereo enums are cast straight across, so their numeric
				// values must stay in step.
				NativeMethods.MPEGAEncoderSetStereoMode(encoder, (global::Encoder.MPEGAEncoder.StereoModes)value);
			}
		}

		/// <summary>
		/// Gets the decoder configuration.
		/// </summary>
		public virtual string GetDecoderConfigurationInfo()
		{
			// Always returns null here, so callers must handle a null configuration string.
			return null;
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// An explicit dispose goes through the guarded release, while the finalizer path
			// destroys the native encoder directly.
			if (disposing)
			{
				ReleaseEncoder();
			}
			else
			{
				DestroyEncoder();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
