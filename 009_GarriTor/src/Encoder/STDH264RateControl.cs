/*
 * Declares H264RateControl, which holds a rate-control mode and per-frame-type quantizers,
 * together with the H.264 encoder wrapper. The encoder constructor creates the native encoder and
 * then applies a fixed set of defaults through its own properties, most of which write straight
 * into native fields. Native memory is released by RelaseNativeObjects, from Dispose (guarded by
 * m_isDisposed) or from the finalizer.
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
using Decoder;

#endregion

namespace GarriTor.Encoder
{
    #region H264RateControl

    /// <summary>
    /// Values are stored as given with no range check. New instances start in ConstantBitrate with
    /// all three quantizers at 15.
    /// </summary>
    public class H264RateControl
	{
		#region variables

        public H264RateControlType RateControlType;
        int quantI;
        int quantP;
        int quantB;
		#endregion

		#region constructor & destructor

		public H264RateControl()
		{
			quantI = 15;
			quantP = 15;
			quantB = 15;

            RateControlType = H264RateControlType.ConstantBitrate;
		}

		#endregion

		#region properties

		public int QuantizerI
		{
			get
			{
				return quantI;
			}

			set
			{
				quantI = value;
			}
		}

		public int QuantizerP
		{
			get
			{
				return quantP;
			}

			set
			{
				quantP = value;
			}
		}

		public int QuantizerB
		{
			get
			{
				return quantB;
			}

			set
			{
				quantB = value;
			}
		}

		#endregion
	}
#endregion

	public partial class H264Encoder : APVideoEncoderBase, IDisposable
	{
		H264RateControl rateControl;
		unsafe global::Encoder.H264Encoder* encoder;

		GarriTor.Rtp.H264FrameCreator fc;

        [EditorBrowsable(EditorBrowsableState.Never)]
		double frameDuration;

        [EditorBrowsable(EditorBrowsableState.Never)]
		double frameTimestamp;

		#region constructor & destructor

		/// <summary>
		/// Defaults are applied only after the native encoder exists, because the property setters
		/// write through the encoder pointer. They are Main profile, level 0, 4x4 transform,
		/// deblocking on, a 352 by 288 input, a new rate-control object and Log motion estimation.
		/// </summary>
		unsafe public H264Encoder() : base()
		{
			encoder = global::Encoder.H264Encoder.Create();
			fc = null;

			this.Profile = Decoder.H264Profile.Main;
			this.Level = 0;
			this.TransformAdaptivity = H264TransformAdaptivity.Transform_4x4;
			this.DeblockingFilter = H264Deblocking.Enabled;
			this.SetInputResolution(352, 288);
			this.RateControl = new H264RateControl();
			this.MotionEstimation = H264MotionEstimation.Log;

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


        public override Codec Codec
        {
            get { return Codec.H264; }
        }
		unsafe public virtual Decoder.H264Profile Profile
		{
			get
			{
				return encoder->OutputProfile;
			}

			set
			{
				encoder->OutputProfile = value;
			}
		}

		/// <summary>
		/// The setter narrows the value to sbyte, so values above 127 wrap; for example, 200 is
		/// stored as -56.
		/// </summary>
		unsafe public virtual int Level
		{
			get
			{
				return encoder->OutputLevel;
			}

			set
			{
				encoder->OutputLevel = (sbyte)value;
			}
		}

		unsafe public virtual H264Speed Speed
		{
			get
			{
				return encoder->CodecSpeed;
			}

			set
			{
				encoder->CodecSpeed = value;
			}
		}

		unsafe public virtual int ReferenceFrames
		{
			get
			{
				return encoder->ReferenceFrames;
			}

			set
			{
				encoder->ReferenceFrames = value;
			}
		}

		unsafe public virtual int BFrames
		{
			get
			{
				return encoder->BFrames;
			}

			set
			{
				encoder->BFrames = value;
			}
		}

		unsafe public virtual H264Deblocking DeblockingFilter
		{
			get
			{
				return encoder->DeblockingMode;
			}
			
			set
			{
                encoder->DeblockingMode = (H264Deblocking)(int)value;
			}
		}

		/// <summary>
		/// Any nonzero native Transform8x8 flag reads as 8x8. The setter writes 1 for Transform_8x8
		/// and 0 for anything else.
		/// </summary>
		unsafe public virtual H264TransformAdaptivity TransformAdaptivity
		{
			get
			{
				return encoder->Transform8x8 != 0 ? 
					H264TransformAdaptivity.Transform_8x8 : H264TransformAdaptivity.Transform_4x4;
			}
		
			set
			{
				encoder->Transform8x8 = (sbyte)(value == H264TransformAdaptivity.Transform_8x8 ? 1 : 0);
			}
		}

		unsafe public virtual H264MotionEstimation MotionEstimation
		{
			get
			{
				return encoder->MotionEstimation;
			}

			set
			{
				encoder->MotionEstimation = value;
			}
		}

		/// <summary>
		/// The setter only stores the reference, so the object is shared with the caller and later
		/// changes to it show through this property.
		/// </summary>
		public H264RateControl RateControl
		{
			get
			{
				return rateControl;
			}

			set
			{
				rateControl = value;
			}
		}

		#endregion

		#region IBaseVideoEncoder Members

		/// <summary>
		/// Casts the H.264 native encoder pointer to the shared native interface type.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		unsafe protected sealed override global::Encoder.IBaseVideoEncoder* GetEncoderInterface()
		{
			return (global::Encoder.IBaseVideoEncoder *)encoder;
		}

		#endregion

		/// <summary>
		/// With disposing true, the release runs once under m_isDisposed. The finalizer calls
		/// RelaseNativeObjects directly.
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
		~H264Encoder()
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
