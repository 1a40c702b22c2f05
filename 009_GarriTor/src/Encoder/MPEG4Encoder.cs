using System;
using System.ComponentModel;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Drawing.Imaging;
using System.Xml.Serialization;

namespace GarriTor.Encoder
{
	/// <summary>
	/// MPEG4 video encoder.
	/// </summary>
	public class MPEG4Encoder : APVideoEncoderBase, IDisposable
	{
		/// <summary>Class storing the rate control settings of the Encode function.</summary>
		private MPEG4RateControl mpeg4RateControl;
		/// <summary>Class storing the motion estimation settings of the Encode function.</summary>
		private MPEG4MotionEstimation mpeg4MotionEstimation;
		/// <summary>Frame Encoder.</summary>
		private unsafe global::Encoder.MPEG4Encoder* encoder;
		private bool m_isDisposed;

		/// <summary>
		/// Initializes a new instance of the <see cref="GarriTor.Encoder.MPEG4Encoder"/> class.
		/// </summary>
		public unsafe MPEG4Encoder()
			: base()
		{
			m_isDisposed = false;
			// Allocates raw storage and runs the native constructor in place; the block is freed
			// only if that constructor throws.
			global::Encoder.MPEG4Encoder* memory = (global::Encoder.MPEG4Encoder*)NativeMethods.New(592u);
			bool constructed = false;
			global::Encoder.MPEG4Encoder* instance;
			try
			{
				if (memory != null)
				{
					instance = NativeMethods.MPEG4Encoder_Constructor(memory);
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
			encoder = instance;
			mpeg4RateControl = new MPEG4RateControl();
			// Defaults are constant quality with quantizer 4 for I- and P-frames and 7 for
			// B-frames.
			mpeg4RateControl.RateControlType = MPEG4RateControlType.ConstantQuality;
			mpeg4RateControl.QuantizerP = 4;
			mpeg4RateControl.QuantizerI = 4;
			mpeg4RateControl.QuantizerB = 7;
			mpeg4MotionEstimation = new MPEG4MotionEstimation();
			// This writes through the native pointer, so it would fault if allocation had returned
			// null.
			this.NumberOfBFrames = 0;
			DelegateInvocation.Invoke();
		}

		/// <summary>Releases the encoder.</summary>
		private void ReleaseEncoder()
		{
			if (!m_isDisposed)
			{
				DestroyEncoder();
				m_isDisposed = true;
			}
		}

		/// <summary>Destroys the native encoder.</summary>
		private unsafe void DestroyEncoder()
		{
			// Runs the native destructor before releasing storage, then clears the field so a
			// repeated call does nothing.
			global::Encoder.MPEG4Encoder* current = encoder;

			if (current != null)
			{
				NativeMethods.MPEG4Encoder_Destructor(current);
				NativeMethods.Delete(current);
			}
			encoder = null;
		}

		/// <summary>Gets or sets the number of B-frames desired for the encoder.</summary>
		public virtual unsafe uint NumberOfBFrames
		{
			get
			{
				// Reads a field at a fixed byte offset in the native object, so the offset must
				// match the native layout.
				return (uint)(*(int*)((byte*)encoder + 404));
			}
			set
			{
				*(int*)((byte*)encoder + 404) = (int)value;
			}
		}

		/// <summary>Gets Codec type</summary>
		public override Codec Codec
		{
			get
			{
				return Codec.MP4;
			}
		}

		/// <summary>Gets or sets a value indicating whether reversible VLC should be used.</summary>
		public unsafe bool ReversibleVLC
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				*(int*)((byte*)encoder + 476) = value ? 1 : 0;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				// The native flag is a four-byte integer; any nonzero value reads as true.
				bool result = *(int*)((byte*)encoder + 476) != 0;
				return result;
			}
		}

		/// <summary>Gets or sets a value indicating whether data partitioning should be used.</summary>
		public unsafe bool DataPartitioning
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				*(int*)((byte*)encoder + 472) = value ? 1 : 0;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = *(int*)((byte*)encoder + 472) != 0;
				return result;
			}
		}

		/// <summary>Gets or sets a value indicating whether a new VOP header must be inserted with each encoded frame.</summary>
		public unsafe bool InsertVOPHeader
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				*(int*)((byte*)encoder + 460) = value ? 1 : 0;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = *(int*)((byte*)encoder + 460) != 0;
				return result;
			}
		}

		/// <summary>Gets or sets a value indicating whether a new VOL header must be inserted with each encoded frame.</summary>
		public unsafe bool InsertVOLHeader
		{
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				*(int*)((byte*)encoder + 456) = value ? 1 : 0;
			}
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				bool result = *(int*)((byte*)encoder + 456) != 0;
				return result;
			}
		}

		/// <summary>Gets the rate control settings which allow controlling the quantization of encoded frames to
		/// match an average target bitrate or to achieve constant quality.</summary>
		public MPEG4RateControl RateControl
		{
			get
			{
				return this.mpeg4RateControl;
			}
			set
			{
				this.mpeg4RateControl = value;
			}
		}

		/// <summary>Gets the settings that control the motion estimation and compensation algorithm to be used by the MPEG4 encoder.</summary>
		public MPEG4MotionEstimation MotionEstimation
		{
			get
			{
				return this.mpeg4MotionEstimation;
			}
			set
			{
				this.mpeg4MotionEstimation = value;
			}
		}

		/// <summary>Gets the IBaseVideoEncoder interface pointer.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected sealed override unsafe global::Encoder.IBaseVideoEncoder* GetEncoderInterface()
		{
			// Hands the base class the raw native pointer, which becomes invalid once the encoder
			// is destroyed.
			return (global::Encoder.IBaseVideoEncoder*)encoder;
		}

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged</param>
		[HandleProcessCorruptedStateExceptions]
		protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// Explicit disposal goes through the once-only release; the other path destroys
			// directly without setting the disposed flag.
			if (disposing)
			{
				ReleaseEncoder();
			}
			else
			{
				DestroyEncoder();
			}
		}

		public sealed override void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
