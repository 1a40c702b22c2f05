/*
 * Wraps a native H.263 decoder object created in the constructor. It exposes a setter for the
 * native source format and a header scan that guesses a frame's type from its first bytes without
 * decoding. Native memory is released by RelaseNativeObjects, which runs once from Dispose
 * (guarded by m_isDisposed) or directly from the finalizer. Both Init methods report failure.
 */
#region using

using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using Decoder;

#endregion

namespace GarriTor.Decoder
{
	public partial class H263Decoder : AVideoDecoderBase, IDisposable
	{
		unsafe global::Decoder.H263Decoder * decoder;

		#region constructor & destructor

		unsafe public H263Decoder() : base()
		{
			decoder = global::Decoder.H263Decoder.Create();
			DelegateInvocation.Invoke();
		}

		bool m_isDisposed = false;

		private void DisposeManaged()
		{
			if (m_isDisposed == false)
			{
				this.RelaseNativeObjects();
				m_isDisposed = true;
			}
		}
        
		#endregion  
  
		/// <summary>
		/// Always returns false and does not read initString; InfoInit below behaves the same way.
		/// </summary>
		[return: MarshalAs(UnmanagedType.U1)]
		public override bool Init(string initString)
		{
			return false;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		public override bool InfoInit(string initString)
		{
			return false;
		}

		/// <summary>
		/// Only a setter exists. MP_RAW writes native source format 9, and every other source
		/// writes 0.
		/// </summary>
		unsafe public override StreamSources VideoSource
		{
			set
			{
				if (value == StreamSources.MP_RAW)
				{
					decoder->source_format = 9;
				}
				else
				{
					decoder->source_format = 0;
				}
			}
		}

		/// <summary>
		/// Tests offsets 0 to 20 for two zero bytes followed by a byte with its top bit set, which
		/// is the H.263 picture start code prefix. It then reads bit 0x02 of the byte four past the
		/// match: set gives P_FRAME, clear gives I_FRAME. For example, 00 00 82 xx 02 matches at
		/// offset 0 and returns P_FRAME. With no match in range, or with four bytes or fewer, the
		/// result is UNKNOWN_FRAME.
		/// </summary>
		unsafe public override FrameTypes PredictFrameType(byte[] Buffer)
		{
			int i = 0;
			const int NUMBYTE = 4;

			int length = Buffer.Length;
			
			int compare_length;
			for(compare_length = length - NUMBYTE; i < compare_length; i++)
			{
				if (i > 20)
					return FrameTypes.UNKNOWN_FRAME;
				if ((Buffer[i]==0) && (Buffer[i+1]==0) &&
					((Buffer[i+2]&0x80)==0x80))		// found match
					break;
			}

			if(i<compare_length)
			{
				switch(Buffer[i+4]&0x02)
				{
					case 0x02: 
						return FrameTypes.P_FRAME;

					case 0x00:
						return FrameTypes.I_FRAME;
				}
			}

			return FrameTypes.UNKNOWN_FRAME;
		}
		        
		/// <summary>
		/// With disposing true, the guarded release runs only once. The finalizer path calls
		/// RelaseNativeObjects directly and does not set m_isDisposed.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{            
			if (disposing)
			{
				this.DisposeManaged();
			}
			else
			{
                this.RelaseNativeObjects();
			}
		}
        
		[HandleProcessCorruptedStateExceptions]
        ~H263Decoder()
		{
			Dispose(false);
		}

        public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
