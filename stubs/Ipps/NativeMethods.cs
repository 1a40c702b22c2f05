// Stands in for the Intel IPP signal-processing functions (ipps) that GarriTor.Wave.Resampler
// calls: memory allocation, ramp and zero fill, done in managed code.
using System.Runtime.InteropServices;

namespace GarriTor
{
	internal static unsafe class NativeMethods
	{
		internal static float* ippsMalloc_32f(int len)
		{
			return (float*)Marshal.AllocHGlobal(len * sizeof(float));
		}

		internal static short* ippsMalloc_16s(int len)
		{
			return (short*)Marshal.AllocHGlobal(len * sizeof(short));
		}

		internal static void ippsFree(void* ptr)
		{
			Marshal.FreeHGlobal((System.IntPtr)ptr);
		}

		/// <summary>pDst[i] = offset + slope * i.</summary>
		internal static void ippsVectorRamp_32f(float* pDst, int len, float offset, float slope)
		{
			for (int i = 0; i < len; i++)
			{
				pDst[i] = offset + slope * i;
			}
		}

		internal static void ippsZero_16s(short* pDst, int len)
		{
			for (int i = 0; i < len; i++)
			{
				pDst[i] = 0;
			}
		}
	}
}
