using System.Text;

namespace GarriTor.Encoder
{
	/// <summary>
	/// MPEG4-codec rate control settings.
	/// </summary>
	public class MPEG4RateControl
	{
		/// <summary>
		/// The quantizer values are stored as given with no range check; the encoder constructor
		/// sets the defaults.
		/// </summary>
		private MPEG4RateControlType rateControlType;
		private int quantI;
		private int quantP;
		private int quantB;

		/// <summary>Gets or sets the type of the rate control.</summary>
		public MPEG4RateControlType RateControlType
		{
			get
			{
				return this.rateControlType;
			}
			set
			{
				this.rateControlType = value;
			}
		}

		/// <summary>Gets or sets the constant quantizer for I-frames.</summary>
		public int QuantizerI
		{
			get
			{
				return this.quantI;
			}
			set
			{
				this.quantI = value;
			}
		}

		/// <summary>Gets or sets the constant quantizer for P-frames.</summary>
		public int QuantizerP
		{
			get
			{
				return this.quantP;
			}
			set
			{
				this.quantP = value;
			}
		}

		/// <summary>Gets or sets the constant quantizer for B-frames.</summary>
		public int QuantizerB
		{
			get
			{
				return this.quantB;
			}
			set
			{
				this.quantB = value;
			}
		}

		/// <summary>
		/// Leaves every field at zero; the MPEG-4 encoder fills in its own defaults after creating
		/// one.
		/// </summary>
		public MPEG4RateControl()
		{
		}
	}
}
