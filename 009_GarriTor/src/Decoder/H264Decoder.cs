/*
 * Wraps a native H.264 decoder object and classifies a buffer by the NAL unit type that follows
 * its first Annex B start code, without decoding. DEBUG is defined here so that the
 * Debug.WriteLine for unrecognized types is compiled into this file even in release builds.
 * Cleanup follows the same Dispose and finalizer pattern as the H.263 decoder, with
 * RelaseNativeObjects doing the native release.
 */
#define DEBUG

#region using

using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using Decoder;

#endregion

namespace GarriTor.Decoder
{
	public partial class H264Decoder : AVideoDecoderBase, IDisposable
	{
		unsafe global::Decoder.H264Decoder * decoder;

		StreamSources videoStreamSource_;

		#region constructor & destructor

		unsafe public H264Decoder() : base()
		{
			decoder = global::Decoder.H264Decoder.Create();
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
		/// Remembers the source in videoStreamSource_. RAW and MP_RAW map to native source format
		/// 8, and any other source maps to 0.
		/// </summary>
		unsafe public override StreamSources VideoSource
		{
			set
			{
				videoStreamSource_ = value;
				if (value == StreamSources.RAW || value == StreamSources.MP_RAW)
				{
					decoder->source_format = 8;
				}
				else
				{
					decoder->source_format = 0;
				}
			}
		}

		/// <summary>
		/// Looks for 00 00 01 at offsets 0 to 20, then masks the low five bits of the next byte to
		/// get nal_unit_type. For 00 00 00 01 65, offset 0 fails on its third byte and offset 1
		/// matches; 0x65 &amp; 0x1F = 5, giving I_FRAME.
		/// </summary>
		public override FrameTypes PredictFrameType(byte[] Buffer)
		{
			int i = 0;
			const int NUMBYTE = 4;

			int length = Buffer.Length;
			// With four bytes or fewer, the scan range length - 4 is empty, so return early.
			if (length <= NUMBYTE)
			{
				return FrameTypes.UNKNOWN_FRAME;
			}

			int compare_length;
			for(compare_length = length - NUMBYTE; i < compare_length; i++)
			{
				if (i > 20)
					return FrameTypes.UNKNOWN_FRAME;
				if ((Buffer[i]==0) && (Buffer[i+1]==0) && (Buffer[i+2]==1))
					break;
			}

			if (i >= compare_length)
			{
				return FrameTypes.UNKNOWN_FRAME;
			}

			// Types 1 and 5 are non-IDR and IDR slices. Types 7, 8 and 13 are sequence, picture
			// and sequence-extension parameter sets. Any other value, such as 6 for SEI, is logged
			// and reported as unknown.
			int nalType = (sbyte)(Buffer[i+3] & 0x1F);
			switch (nalType)
			{
				case 1:
					return FrameTypes.P_FRAME;

				case 5:
					return FrameTypes.I_FRAME;

				case 7:
				case 8:
				case 13:
					return FrameTypes.PARAMETER_SET;
			}

			Debug.WriteLine(string.Format("Unknown {0}", nalType));
			return FrameTypes.UNKNOWN_FRAME;
		}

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
		~H264Decoder()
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
