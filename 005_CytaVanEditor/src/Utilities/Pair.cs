namespace CytaVan.Editor.Utilities
{
	/// <summary>Two values taken together (left and right hand side).</summary>
	public struct Pair<LeftType, RightType>
	{
		public readonly LeftType lhs;
		public readonly RightType rhs;

		public Pair(LeftType lhs, RightType rhs)
		{
			this.lhs = lhs;
			this.rhs = rhs;
		}
	}
}
