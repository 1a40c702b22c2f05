/*
 * Blends one 8-bit grayscale image into another in place, byte by byte, through pinned pointers.
 * The private constructor runs ippStaticInit before DelegateInvocation.Invoke.
 */
#region using

using System;
using System.Runtime.ExceptionServices;
using Imaging;

#endregion


namespace GarriTor.Imaging
{
	public unsafe partial class ImageTools
	{
		private ImageTools()
		{
			ippStaticInit();
			DelegateInvocation.Invoke();
		}

		/// <summary>
		/// Writes alpha*Buffer1 + (1-alpha)*Buffer2 into Buffer2 and leaves Buffer1 unchanged,
		/// treating rows as packed at InputWidth bytes. With alpha 0.25, pixels 200 and 100 give 50
		/// + 75 = 125.
		/// </summary>
		unsafe public static void GrayWeightedSum(int InputWidth, int InputHeight, MediaBuffer<byte> Buffer1, MediaBuffer<byte> Buffer2, float alpha)
		{
			int area = InputWidth * InputHeight;
			if(Buffer1.Buffer.Count < area)
				throw new Exception("Buffer1 is not big enough.");
			if(Buffer2.Buffer.Count < area)
				throw new Exception("Buffer2 is not big enough.");

			IntPtr cqPtr1 = Buffer1.Buffer.GetPinnedPointer();
			byte * B1Ptr = (byte *)cqPtr1.ToPointer();

			IntPtr cqPtr2 = Buffer2.Buffer.GetPinnedPointer();
			byte * B2Ptr = (byte *)cqPtr2.ToPointer();

			byte * row;
			byte * d;
			byte * p1;
			byte * p2;
			float a;
			int dif, x, y;

			a = 1 - alpha;
			row = B2Ptr;
			for( y = InputHeight; y > 0; --y ) {
				// dif is the distance between the two buffers, so d + dif addresses the same pixel
				// in Buffer1.
				d = row; dif = (int)(B1Ptr - B2Ptr);
				for( x = InputWidth; x > 0; --x ) {
					p1 = d + dif;
					p2 = d;
					*d = (byte)((uint)(p1[0]*alpha + p2[0]*a) & 0xFF);
					 d++;
				}
				row = row + InputWidth;
			}

			Buffer1.Buffer.UnpinPointer();
			Buffer2.Buffer.UnpinPointer();
		}
	}
}
