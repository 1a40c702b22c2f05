/*
 * Declares a native C++ struct whose Assign copies nothing.
 */
namespace std
{
	using System.Runtime.CompilerServices;
	using csbase;

	[NativeCppClass]
	unsafe struct NativeCopyable
	{
		[SpecialName]
		public static void Assign(NativeCopyable* target, NativeCopyable* source)
		{
		}
	}
}
