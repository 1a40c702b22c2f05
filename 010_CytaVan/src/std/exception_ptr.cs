/*
 * Mirrors a 16-byte native exception pointer; Copy and Destroy pass the raw struct addresses to
 * native helpers that copy or release it.
 */
namespace std
{
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using csbase;

	[NativeCppClass, StructLayout(LayoutKind.Sequential, Size = 16)]
	unsafe struct exception_ptr
	{
		private long pointer;

		[SpecialName]
		public static void Copy(exception_ptr* target, exception_ptr* source)
		{
			Native.__ExceptionPtrCopy((void*)target, (void*)source);
		}
		
		[SpecialName]
		public static void Destroy(exception_ptr* target)
		{
			Native.__ExceptionPtrDestroy((void*)target);
		}
	}
}
