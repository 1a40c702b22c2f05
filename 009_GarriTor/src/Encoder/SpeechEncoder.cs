using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.IO;

namespace GarriTor.Encoder
{
	/// <summary>
	/// Speech/audio encoder class. Enables the encoding of various speech and audio codecs.
	/// </summary>
	public class SpeechEncoder : ISpeechEncoder, IDisposable
	{
		/// <summary>Whether the input sample rate is restricted to 8,000 Hz or 16,000 Hz.</summary>
		bool compat;
		/// <summary>Native speech encoder.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private unsafe global::Encoder.SpeechEncoder* encoder;
		/// <summary>Native codec ID.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		global::Encoder.SpeechEncoder.CodecTypes encoderCodec;
		/// <summary>Selected codec.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		SpeechCodecs sdCodec;
		private bool m_isDisposed;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Encoder.SpeechEncoder"/> class.</summary>
		public unsafe SpeechEncoder()
		{
			m_isDisposed = false;
			// The tick count is read but its result is discarded.
			NativeMethods.GetTickCount();
			global::Encoder.SpeechEncoder* instance;
			// Allocates raw storage and constructs in place; the block is freed only if the native
			// constructor throws.
			global::Encoder.SpeechEncoder* memory = (global::Encoder.SpeechEncoder*)NativeMethods.New(160u);
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					instance = NativeMethods.SpeechEncoder_Constructor(memory);
				}
				else
				{
					instance = null;
				}
				constructed = true;
			}
			finally
			{
				if (!constructed)
				{
					NativeMethods.Delete(memory);
				}
			}
			this.encoder = instance;
			*(int*)((byte*)instance + 156) = 1;
			this.compat = true;
			DelegateInvocation.Invoke();
		}

		/// <summary>Releases the encoder once.</summary>
		private unsafe void ReleaseEncoder()
		{
			if (!m_isDisposed)
			{
				// Runs the native destructor before freeing storage, then clears the pointer so
				// the release happens only once.
				global::Encoder.SpeechEncoder* ptr = this.encoder;
				if (ptr != null)
				{
					NativeMethods.SpeechEncoder_Destructor(ptr);
					NativeMethods.Delete(ptr);
				}
				this.encoder = null;
				m_isDisposed = true;
			}
		}

		/// <summary>Destroys the native encoder.</summary>
		private unsafe void DestroyEncoder()
		{
			global::Encoder.SpeechEncoder* ptr = this.encoder;
			if (ptr != null)
			{
				NativeMethods.SpeechEncoder_Destructor(ptr);
				NativeMethods.Delete(ptr);
			}
			this.encoder = null;
		}

		/// <summary>Initializes the object.</summary>
		/// <returns>A <see cref="bool"/> value indicating the success of the initialization.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Init()
		{
			return NativeMethods.SpeechEncoder_Init(this.encoder);
		}

		/// <summary>Sets SpeechCodecs codec.</summary>
		/// <param name="codec">Garritor codec enumeration.</param>
		public unsafe void SetCodec(SpeechCodecs codec)
		{
			this.sdCodec = codec;
			// Unlike the decoder, the codec is sent to the native encoder immediately; an
			// unmatched value resends the previous native codec id.
			switch (codec)
			{
			case SpeechCodecs.G711_MLAW:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.MLAW;
				break;
			case SpeechCodecs.G711_ALAW:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.ALAW;
				break;
			case SpeechCodecs.G729D:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G729D;
				break;
			case SpeechCodecs.G729E:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G729E;
				break;
			case SpeechCodecs.GSMFR:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.GSMFR;
				break;
			case SpeechCodecs.GSMAMR:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.GSMAMR;
				break;
			case SpeechCodecs.G726_32K:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G726_32000;
				break;
			case SpeechCodecs.G723_1:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G723_1;
				break;
			case SpeechCodecs.G722:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G722_64000;
				break;
			case SpeechCodecs.G728D:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G728D;
				break;
			case SpeechCodecs.ACELP:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.ACELP;
				break;
			case SpeechCodecs.LPC:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.LPC;
				break;
			case SpeechCodecs.SPEEX:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.SPEEX;
				break;
			case SpeechCodecs.iLBC:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.iLBC;
				break;
			case SpeechCodecs.G729:
				this.encoderCodec = global::Encoder.SpeechEncoder.CodecTypes.G729;
				break;
			}
			NativeMethods.SpeechEncoder_SetCodec(this.encoder, this.encoderCodec);
		}

		/// <summary>Gets SpeechCodecs codec.</summary>
		public virtual SpeechCodecs GetCodec()
		{
			return this.sdCodec;
		}

		/// <summary>Gets or sets the input sample rate in Hz. Required to be 8kHz (NB) or 16kHz (WB) unless
		/// <see cref="CompatibilityMode"/> is switched off.
		/// Narrowband (NB) codecs operate on 8000 Hz and wideband (WB) codecs operate on 16000 Hz.</summary>
		public virtual unsafe int InputSampleRate
		{
			get
			{
				return *(int*)((byte*)encoder + 24);
			}
			set
			{
				// In compatibility mode any rate other than 8000 or 16000 Hz throws before
				// anything is written; otherwise the value is stored unchecked.
				switch (value)
				{
				case 8000:
					break;
				case 16000:
					break;
				default:
					if (this.compat)
					{
						throw new NotSupportedException("InputSampleRate must be 8,000Hz for narrowband codecs and 16,000Hz for wideband codecs.");
					}
					break;
				}
				*(int*)((byte*)encoder + 24) = value;
			}
		}

		/// <summary>Gets or sets the input bits per sample.</summary>
		public unsafe int InputBitsPerSample
		{
			get
			{
				return *(int*)((byte*)encoder + 16);
			}
			set
			{
				*(int*)((byte*)encoder + 16) = value;
			}
		}

		/// <summary>Gets or sets the input channels.</summary>
		public virtual unsafe int InputChannels
		{
			get
			{
				return *(int*)((byte*)encoder + 20);
			}
			set
			{
				*(int*)((byte*)encoder + 20) = value;
			}
		}

		/// <summary>Gets or sets the maximum input data length.</summary>
		public unsafe int MaximumInputDataLength
		{
			get
			{
				return *(int*)((byte*)encoder + 56);
			}
			set
			{
				*(int*)((byte*)encoder + 56) = value;
			}
		}

		/// <summary>Gets or sets the output bitrate in bits/s (not kbit/s).</summary>
		public virtual unsafe int OutputBitrate
		{
			get
			{
				// Reads the stored bitrate directly, while the setter goes through the native
				// call, so the native side may adjust the value before it is stored.
				return *(int*)((byte*)encoder + 28);
			}
			set
			{
				// Negative values wrap when cast to unsigned.
				NativeMethods.SpeechEncoder_SetBitrate(encoder, (uint)value);
			}
		}

		/// <summary>Gets or sets the packet duration in ms.</summary>
		public virtual unsafe int PacketDuration
		{
			get
			{
				// Reads a native field at a fixed byte offset, so it must match the native layout.
				return *(int*)((byte*)encoder + 4);
			}
			set
			{
				*(int*)((byte*)encoder + 4) = value;
			}
		}

		/// <summary>Gets or sets the payload type.</summary>
		public virtual unsafe int PayloadType
		{
			get
			{
				return *(int*)((byte*)encoder + 12);
			}
			set
			{
				*(int*)((byte*)encoder + 12) = value;
			}
		}

		/// <summary>Gets or sets the stream type.</summary>
		public unsafe SpeechStreamType StreamType
		{
			get
			{
				return (SpeechStreamType)(*(int*)((byte*)encoder + 156));
			}
			set
			{
				*(int*)((byte*)encoder + 156) = (int)value;
			}
		}

		/// <summary>Gets or sets a value indicating whether the input sample rate is restricted to 8,000 Hz or 16,000 Hz.</summary>
		public bool CompatibilityMode
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.compat;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.compat = value;
			}
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseEncoder();
			}
			else
			{
				DestroyEncoder();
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
