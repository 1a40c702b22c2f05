/*
 * Owns one native MPEG audio decoder object, created in the constructor and freed by Close
 * followed by Delete. Dispose(true) runs that release once under m_isDisposed. The finalizer runs
 * it through ReleaseNative without the flag. Nulling the pointer keeps a later pass from freeing
 * it again.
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
	public class MP3Decoder : AudioDecoderBase
	{
		unsafe global::Decoder.MPEGADecoder * decoder;

		#region constructor & destructor

		unsafe public MP3Decoder() : base()
		{
			decoder = global::Decoder.MPEGADecoder.Create();
			DelegateInvocation.Invoke();
		}

		bool m_isDisposed = false;

		private unsafe void DisposeManaged()
		{
			if (m_isDisposed == false)
			{
				if (decoder != null)
				{
					decoder->Close();
					global::Decoder.MPEGADecoder.Delete(decoder);
				}
				decoder = null;

				m_isDisposed = true;
			}
		}

		/// <summary>
		/// Release used on the finalizer path, keeping the same Close-then-Delete order as
		/// DisposeManaged.
		/// </summary>
		private unsafe void ReleaseNative()
		{
			if (decoder != null)
			{
				decoder->Close();
				global::Decoder.MPEGADecoder.Delete(decoder);
			}
			decoder = null;
		}

		[HandleProcessCorruptedStateExceptions]
		~MP3Decoder()
		{
			Dispose(false);
		}

		#endregion

		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				DisposeManaged();
			}
			else
			{
				ReleaseNative();
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
