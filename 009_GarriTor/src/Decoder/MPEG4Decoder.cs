using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace GarriTor.Decoder
{
	/// <summary>
	/// MPEG4 video decoder.
	/// </summary>
	public partial class MPEG4Decoder : AVideoDecoderBase, IDisposable
	{
		/// <summary>Should the frame buffer be reordered so that the P-frames are at the end of buffer?</summary>
		bool rbuf;
		/// <summary>Frame decoder.</summary>
		private unsafe global::Decoder.MPEG4Decoder* decoder;
		private bool m_isDisposed;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Decoder.MPEG4Decoder"/> class.</summary>
		public unsafe MPEG4Decoder()
			: base()
		{
			m_isDisposed = false;
			// Same two-step allocation as the encoders: raw storage first, then in-place
			// construction, with the block freed only if construction throws.
			global::Decoder.MPEG4Decoder* memory = (global::Decoder.MPEG4Decoder*)NativeMethods.New(168u);
			bool constructed = false;
			global::Decoder.MPEG4Decoder* instance;
			try
			{
				if (memory != null)
				{
					instance = NativeMethods.MPEG4Decoder_Constructor(memory);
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
			decoder = instance;
			// Reordering is on by default, matching the documented default of the property.
			this.ReorderFrameBuffer = true;
			DelegateInvocation.Invoke();
		}

		/// <summary>Releases the decoder.</summary>
		private void ReleaseDecoder()
		{
			if (!m_isDisposed)
			{
				DestroyDecoder();
				m_isDisposed = true;
			}
		}

		/// <summary>Sets the source (AVI, ASF, Embedded).</summary>
		public override StreamSources VideoSource
		{
			// The setter ignores the value, so the source kind has no effect on this decoder.
			set
			{
			}
		}

		/// <summary>Predicts the frame type from a given data (to save a little work from APP).
		/// Note: This function is rather inaccurate. To be sure you will get the correct frame type, you have to
		/// call Decode(), first.</summary>
		/// <param name="Buffer">The encoded frame data.</param>
		public override FrameTypes PredictFrameType(byte[] Buffer)
		{
			int position = 0;
			// Stops four bytes short so the four-byte start-code match and the type byte read at
			// position plus four stay inside the buffer.
			int end = Buffer.Length - 4;
			if (0 < end)
			{
				do
				{
					// Looks for the byte pattern 00 00 01 182 and takes the type from the next
					// byte.
					if (Buffer[position] == 0 && Buffer[position + 1] == 0 && Buffer[position + 2] == 1 && Buffer[position + 3] == 182)
					{
						// The top two bits of the following byte select the frame type, so for
						// 0x80 the shift gives 2 and a B-frame is reported.
						switch (Buffer[position + 4] >> 6)
						{
						case 0:
							return FrameTypes.I_Frame;
						case 1:
							return FrameTypes.P_Frame;
						case 2:
							return FrameTypes.B_Frame;
						case 3:
							return FrameTypes.SpriteFrame;
						}
						// Only the first matching start code decides the result; later ones are
						// never examined.
						return FrameTypes.Unknown;
					}
					position++;
				}
				while (position < end);
			}
			return FrameTypes.Unknown;
		}

		/// <summary>Gets or sets a value indicating whether the frame buffer should be reordered so that the P-frames are at the end of buffer. Default is <c>true</c>.</summary>
		public bool ReorderFrameBuffer
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return rbuf;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				rbuf = value;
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

		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
