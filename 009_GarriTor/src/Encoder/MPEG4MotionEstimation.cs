using System.Text;
using System.Runtime.InteropServices;

namespace GarriTor.Encoder
{
	/// <summary>
	/// MPEG4-codec motion estimation settings.
	/// </summary>
	public class MPEG4MotionEstimation
	{
		private bool fastSearch;
		private MPEG4MotionEstimationAccuracy accuracy;
		private bool use4MotionVectors;

		/// <summary>Initializes a new instance of the <see cref="GarriTor.Encoder.MPEG4MotionEstimation"/> class.</summary>
		public MPEG4MotionEstimation()
		{
			this.fastSearch = true;
			this.use4MotionVectors = false;
			this.accuracy = MPEG4MotionEstimationAccuracy.Full;
		}

		/// <summary>Gets or sets a value indicating whether to use this faster search.</summary>
		public bool FastSearch
		{
			// The U1 marshalling attributes make the flag cross native calls as a single byte.
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.fastSearch;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.fastSearch = value;
			}
		}

		/// <summary>Gets or sets the accuracy.</summary>
		public MPEG4MotionEstimationAccuracy Accuracy
		{
			get
			{
				return this.accuracy;
			}
			set
			{
				this.accuracy = value;
			}
		}

		/// <summary>Gets or sets a value indicating whether to use 4 motion vectors.</summary>
		public bool Use4MotionVectors
		{
			[return: MarshalAs(UnmanagedType.U1)]
			get
			{
				return this.use4MotionVectors;
			}
			[param: MarshalAs(UnmanagedType.U1)]
			set
			{
				this.use4MotionVectors = value;
			}
		}
	}
}
