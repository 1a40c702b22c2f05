/*
 * Declares an abstract base for video encoders backed by a native object reachable through an
 * IBaseVideoEncoder pointer, plus an H.263 encoder built on it. The H.263 class creates the native
 * encoder, fixes its macroblock size and writes settings straight into native fields. It turns
 * each encoded RawPacket into a managed byte array and frees the packet afterwards. Native memory
 * is released by RelaseNativeObjects, from Dispose (guarded by m_isDisposed) or from the
 * finalizer.
 */
#region using

using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;

using Encoder;
using Network;

#endregion

namespace GarriTor.Encoder
{
    /// <summary>
    /// Each subclass supplies its own native encoder, cast to the common native interface type,
    /// through GetEncoderInterface.
    /// </summary>
    public abstract class APVideoEncoderBase : AVideoEncoderBase
    {
        /// <summary>
        /// Gets the native encoder interface cast as an IBaseVideoEncoder pointer.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected abstract unsafe global::Encoder.IBaseVideoEncoder* GetEncoderInterface();

        public APVideoEncoderBase()
        {
        }
    }

	public partial class H263Encoder : APVideoEncoderBase, IDisposable
	{
		unsafe global::Encoder.H263Encoder* encoder;

		#region constructor & destructor

		unsafe public H263Encoder() : base()
		{
			encoder = global::Encoder.H263Encoder.Create();
			// The macroblock size is set to 16 right after creation, before any encode call.
			encoder->codec_.encoder_.mb_size_ = 16;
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

		#region properties

		/// <summary>
		/// Returns null for input shorter than four bytes, for a null pointer, or when the native
		/// encoder returns no packet. Otherwise the packet bytes are copied into a new array before
		/// the packet is freed, so the result does not depend on native memory.
		/// </summary>
		unsafe public override byte[] EncodeToArray(IntPtr buffer, uint length)
		{
			if (length < 4)
			{
				return null;
			}

			byte * p = (byte *)buffer.ToPointer();
			if (p == null)
			{
				return null;
			}

			RawPacket * rawPacket = encoder->Encode(p, length);
			if (rawPacket == null)
			{
				return null;
			}

			byte[] managedArray = new byte[rawPacket->Length];
			Marshal.Copy(new IntPtr(rawPacket->Buffer), managedArray, 0, rawPacket->Length);

			// The packet's own Delete runs first, then the static RawPacket.Delete frees the
			// packet object; both come after the copy.
			rawPacket->Delete();
			RawPacket.Delete(rawPacket);

			return managedArray;
		}

		/// <summary>
		/// Always throws, so no decoder configuration is produced for H.263.
		/// </summary>
		public override MediaBuffer<byte> GetDecoderConfigurationInfo()
		{
			throw new Exception("Function not supported for H.263");
		}

		public override Codec Codec
		{
			get
			{
				return Codec.H263;
			}
		}

		/// <summary>
		/// Converts through int in both directions, so H263FramingTypes and the native
		/// H263_BITSTREAM_TYPE must keep matching numeric values.
		/// </summary>
		unsafe public H263FramingTypes FramingType
		{
			get
			{
				return (H263FramingTypes)(int)encoder->bitstream_type_;
			}
			set
			{
				encoder->bitstream_type_ = (H263_BITSTREAM_TYPE)(int)value;
			}
		}

		/// <summary>
		/// Stored natively as 1 or 0, and the getter treats any positive native value as enabled;
		/// AdvancedPrediction below works the same way.
		/// </summary>
		unsafe public bool AdvancedIntraPrediction
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (encoder->advanced_intra_enable_ > 0);
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				encoder->advanced_intra_enable_ = value ? 1 : 0;
			}
		}

		unsafe public bool AdvancedPrediction
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return (encoder->advanced_pred_enable_ > 0);
			}

			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				encoder->advanced_pred_enable_ = value ? 1 : 0;
			}
		}
        /// <summary>
        /// CONSTANT_QUALITY sets rate_control_ to 0 and uses the given quantizers. CONSTANT_BITRATE
        /// sets it to 1 and zeroes both quantizers, ignoring the arguments. Any other control type
        /// leaves the encoder unchanged.
        /// </summary>
        unsafe public void SetRateControl(RateControlTypes controlType,
            int IQuantizer, int PQuantizer)
        {
            if (controlType == RateControlTypes.CONSTANT_QUALITY)
            {
                this.encoder->rate_control_ = 0;
                this.encoder->codec_.encoder_.quantizer_i_ = IQuantizer;
                this.encoder->codec_.encoder_.quantizer_p_ = PQuantizer;
            }
            else if (controlType == RateControlTypes.CONSTANT_BITRATE)
            {
                this.encoder->rate_control_ = 1;
                this.encoder->codec_.encoder_.quantizer_i_ = 0;
                this.encoder->codec_.encoder_.quantizer_p_ = 0;
            }
        }

		unsafe public bool RemoveStartCodes
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				encoder->workaround_nostartcodes_ = value;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return encoder->workaround_nostartcodes_;
			}
		}

		unsafe public bool MaintainBaseline
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				encoder->abort_if_baseline_changes_ = value;
			}

			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return encoder->abort_if_baseline_changes_;
			}
		}
		#endregion

		#region IBaseVideoEncoder Members

		/// <summary>
		/// Casts the H.263 native encoder pointer to the shared native interface type.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe protected sealed override global::Encoder.IBaseVideoEncoder* GetEncoderInterface()
		{
			return (global::Encoder.IBaseVideoEncoder *)encoder;
		}

		#endregion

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
		~H263Encoder()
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
