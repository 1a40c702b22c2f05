using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

namespace GarriTor.Decoder
{
	/// <summary>
	/// Speech/audio decoder class. Enables the decoding of various speech and audio codecs.
	/// </summary>
	public class SpeechDecoder : IDisposable
	{
		/// <summary>Native speech decoder.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private unsafe global::Decoder.SpeechDecoder* decoder;
		/// <summary>Audio codec bitrate in bits/s.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private uint bitrate;
		/// <summary>Native codec ID.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private global::Decoder.SpeechDecoder.CodecTypes decoderCodec;
		/// <summary>Selected codec.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		private SpeechCodecs sdCodec;
		private bool m_isDisposed;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Decoder.SpeechDecoder"/> class.</summary>
		public unsafe SpeechDecoder()
		{
			m_isDisposed = false;
			// Defaults are 64000 bits/s with A-law selected; the codec id is not sent to the
			// native decoder until Init.
			this.bitrate = 64000u;
			this.sdCodec = SpeechCodecs.G711_ALAW;
			global::Decoder.SpeechDecoder* instance;
			// Allocates raw storage and constructs in place; the block is freed only if the native
			// constructor throws.
			global::Decoder.SpeechDecoder* memory = (global::Decoder.SpeechDecoder*)NativeMethods.New(120u);
			bool constructed = false;
			try
			{
				if (memory != null)
				{
					instance = NativeMethods.SpeechDecoder_Constructor(memory);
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
			this.decoder = instance;
			*(int*)((byte*)instance + 116) = 1;
			DelegateInvocation.Invoke();
		}

		/// <summary>Releases the decoder once.</summary>
		private unsafe void ReleaseDecoder()
		{
			if (!m_isDisposed)
			{
				// Runs the native destructor before freeing storage, then clears the pointer so
				// later calls do nothing.
				global::Decoder.SpeechDecoder* ptr = this.decoder;
				if (ptr != null)
				{
					NativeMethods.SpeechDecoder_Destructor(ptr);
					NativeMethods.Delete(ptr);
				}
				this.decoder = null;
				m_isDisposed = true;
			}
		}

		/// <summary>Destroys the native decoder.</summary>
		private unsafe void DestroyDecoder()
		{
			global::Decoder.SpeechDecoder* ptr = this.decoder;
			if (ptr != null)
			{
				NativeMethods.SpeechDecoder_Destructor(ptr);
				NativeMethods.Delete(ptr);
			}
			this.decoder = null;
		}

		/// <summary>Sets SpeechCodecs codec.</summary>
		/// <param name="codec"><see cref="GarriTor.SpeechCodecs"/> codec enumeration.</param>
		public void SetCodec(SpeechCodecs codec)
		{
			this.sdCodec = codec;
			// A codec with no matching case leaves the previous native codec id unchanged while
			// still recording the managed value.
			switch (codec)
			{
			case SpeechCodecs.G711_MLAW:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.MLAW;
				break;
			case SpeechCodecs.G711_ALAW:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.ALAW;
				break;
			case SpeechCodecs.G729D:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G729D;
				break;
			case SpeechCodecs.G729E:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G729E;
				break;
			case SpeechCodecs.GSMFR:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.GSMFR;
				break;
			case SpeechCodecs.GSMAMR:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.GSMAMR;
				break;
			case SpeechCodecs.G726_32K:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G726_32000;
				break;
			case SpeechCodecs.G723_1:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G723_1;
				break;
			case SpeechCodecs.G722:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G722_64000;
				break;
			case SpeechCodecs.G728D:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G728D;
				break;
			case SpeechCodecs.ACELP:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.ACELP;
				break;
			case SpeechCodecs.LPC:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.LPC;
				break;
			case SpeechCodecs.SPEEX:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.SPEEX;
				break;
			case SpeechCodecs.iLBC:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.iLBC;
				break;
			case SpeechCodecs.G729:
				this.decoderCodec = global::Decoder.SpeechDecoder.CodecTypes.G729;
				break;
			}
		}

		/// <summary>Gets the SpeechCodecs codec.</summary>
		public SpeechCodecs GetCodec()
		{
			return this.sdCodec;
		}

		/// <summary>
		/// Gets or sets the bitrate in bits/s (not kbit/s).
		/// </summary>
		public int Bitrate
		{
			get
			{
				return (int)this.bitrate;
			}
			set
			{
				// Negative values wrap to large unsigned bitrates in this cast.
				this.bitrate = (uint)value;
			}
		}

		/// <summary>Gets or sets the maximum input data length.</summary>
		public unsafe int MaximumInputDataLength
		{
			get
			{
				// Reads a native field at a fixed byte offset, so it must match the native layout.
				return *(int*)((byte*)decoder + 36);
			}
			set
			{
				*(int*)((byte*)decoder + 36) = value;
			}
		}

		/// <summary>Initializes the object.</summary>
		/// <returns>A <see cref="bool"/> value indicating the success of the initialization.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public unsafe bool Init()
		{
			// Codec and bitrate are pushed to the native side only here, so changes made after
			// Init have no effect until Init runs again.
			NativeMethods.SpeechDecoder_SetCodec(this.decoder, this.decoderCodec);
			NativeMethods.SpeechDecoder_SetBitrate(this.decoder, this.bitrate);
			return NativeMethods.SpeechDecoder_Init(this.decoder);
		}

		/// <summary>Gets or sets the stream type.</summary>
		public unsafe SpeechStreamType StreamType
		{
			get
			{
				return (SpeechStreamType)(*(int*)((byte*)decoder + 116));
			}
			set
			{
				*(int*)((byte*)decoder + 116) = (int)value;
			}
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				ReleaseDecoder();
			}
			else
			{
				DestroyDecoder();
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
