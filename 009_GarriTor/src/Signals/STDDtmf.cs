/*
 * DTMFDetector and DTMFGenerator each own one native ToneGenerator object, created in the
 * constructor with SampleFrequency preset to 0. Callers set SampleFrequency and call Init. The
 * generator's Generate returns a managed copy of each tone packet and frees the native packet.
 * Both classes release the native object by Close followed by Delete, from Dispose or the
 * finalizer, and null the pointer so a second release is skipped.
 */
#region using

using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using Devices;
using Signals;
using Network;

#endregion

namespace GarriTor.Signals
{
	public class DTMFDetector : IDisposable
	{
		/// <summary>
		/// Both branches do the same release. Nulling det makes a repeated call skip the Close and
		/// Delete.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				if (det != null)
				{
					det->Close();
					global::Signals.ToneGenerator.Delete(det);
				}
				det = null;
			}
			else
			{
				if (det != null)
				{
					det->Close();
					global::Signals.ToneGenerator.Delete(det);
				}
				det = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		unsafe ~DTMFDetector()
		{
			if (det != null)
			{
				det->Close();
				global::Signals.ToneGenerator.Delete(det);
			}
			det = null;
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		unsafe global::Signals.ToneGenerator * det;

		unsafe public DTMFDetector()
		{
			det = global::Signals.ToneGenerator.Create();
			// SampleFrequency stays at 0 until the caller sets it.
			det->SampleFrequency = 0;
		}

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool Init()
		{
			return det->Init();
		}

		unsafe public int SampleFrequency
		{
			get
			{
				return det->SampleFrequency;
			}

			set
			{
				det->SampleFrequency = value;
				return;
			}

		}

		unsafe public int BitsPerSample
		{
			get
			{
				return det->BitsPerSample;
			}
		}

		/// <summary>
		/// Always reports one channel, without asking the native object.
		/// </summary>
		public int Channels
		{
			get
			{
				return 1;
			}
		}
	}

	public class DTMFGenerator : IDisposable
	{
		unsafe global::Signals.ToneGenerator * gen;

		#region constructor & destructor

		unsafe public DTMFGenerator()
		{
			gen = global::Signals.ToneGenerator.Create();
			gen->SampleFrequency = 0;
		}

		[HandleProcessCorruptedStateExceptions]
		protected virtual unsafe void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
                if (gen != null)
                {
                    gen->Close();
                    global::Signals.ToneGenerator.Delete(gen);
                }
				gen = null;
			}
			else
			{
                if (gen != null)
                {
                    gen->Close();
                    global::Signals.ToneGenerator.Delete(gen);
                }
				gen = null;
			}
		}

		[HandleProcessCorruptedStateExceptions]
		unsafe ~DTMFGenerator()
		{
			if (gen != null)
			{
				gen->Close();
				global::Signals.ToneGenerator.Delete(gen);
			}
			gen = null;
		}

		#endregion

		[return: MarshalAs(UnmanagedType.U1)]
		unsafe public bool Init()
		{
			return gen->Init();
		}

		unsafe public int SampleFrequency
		{
			get
			{
				return gen->SampleFrequency;
			}

			set
			{
				gen->SampleFrequency = value;
				return;
			}
		}

		unsafe public int BitsPerSample
		{
			get
			{
				return gen->BitsPerSample;
			}
		}

		public int Channels
		{
			get
			{
				return 1;
			}
		}

		/// <summary>
		/// Returns null when the native call gives no packet or an empty one. Otherwise the bytes
		/// are copied out, then the packet's contents and the packet object are deleted. Tone,
		/// duration and volume are passed to the native generator unchanged.
		/// </summary>
		unsafe public byte [] Generate(sbyte tone, uint duration, uint volume)
		{
			RawPacket * buffer = gen->Generate(tone, duration, volume);
			if (buffer == null)
			{
				return null;
			}

			if (buffer->Length == 0)
			{
				return null;
			}

            byte[] b = new byte[buffer->Length];
			Marshal.Copy(new IntPtr(buffer->Buffer), b, 0, buffer->Length);

			buffer->Delete();
            global::Network.RawPacket.Delete(buffer);

			return b;
		}

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
	}
}
