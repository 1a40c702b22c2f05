namespace GarriTor
{
	/// <summary>
	/// Called at the end of the wrapper constructors. The callers pass nothing and read nothing
	/// back, so there is nothing for it to invoke or return.
	/// </summary>
	internal static class DelegateInvocation
	{
		internal static void Invoke()
		{
		}
	}
}
