/*
 * Gives indexable, enumerable views over words and morae that an owner object holds. WordArray and
 * MoraArray are typed wrappers over ItemGroupReference, which stores only its IItemGroupOwner and
 * forwards Count, indexing and enumeration to it. The internal search and projection helpers each
 * start a fresh walk of the owner's enumerator, so every result reflects the owner's contents at
 * the time of the call.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace CytaVan.Talk.Primitives.TSTalker2Assistance
{
	using Mora = AlvoNor2Assistance.Mora;
	using Word = AlvoNor2Assistance.Word;
	/// <summary>
	/// ワード配列へのアクセスを提供します。
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	public sealed class WordArray : ItemGroupReference<Word>
	{
		internal WordArray(IItemGroupOwner<Word> owner) : base(owner)
		{
		}
	}

	/// <summary>
	/// モーラ配列へのアクセスを提供します。
	/// </summary>
	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	public sealed class MoraArray : ItemGroupReference<Mora>
	{
		internal MoraArray(IItemGroupOwner<Mora> owner) : base(owner)
		{
		}
	}

	interface IItemGroupOwner<ItemType>
	{
		int Count { get; }
		ItemType GetItem(int index);
		IEnumerator<ItemType> GetEnumerator();
	}

	[System.Diagnostics.DebuggerDisplay("Count = {Count}")]
	public class ItemGroupReference<ItemType> : IEnumerable<ItemType> where ItemType : class
	{
		private readonly IItemGroupOwner<ItemType> owner;

		public int Count
		{
			get
			{
				return owner.Count;
			}
		}

		public ItemType this[int index]
		{
			get
			{
				return owner.GetItem(index);
			}
		}

		/// <summary>
		/// A null owner is rejected here, so every other member can use owner without a null check.
		/// </summary>
		internal ItemGroupReference(IItemGroupOwner<ItemType> owner)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			this.owner = owner;
		}
		
		internal bool Any(Predicate<ItemType> condition)
		{
			foreach (ItemType item in this)
			{
				if (condition(item))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// This nested delegate is used as the selector type for SelectAsArray.
		/// </summary>
		internal delegate ResultType Func<SourceType, ResultType>(SourceType source);

		internal ResultType[] SelectAsArray<ResultType>(Func<ItemType, ResultType> selector)
		{
			List<ResultType> ret = new List<ResultType>();
			foreach (ItemType item in this)
			{
				ret.Add(selector(item));
			}
			return ret.ToArray();
		}

		internal ItemType First(Predicate<ItemType> condition)
		{
			foreach (ItemType item in this)
			{
				if (condition(item))
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Copies all items into a list and pairs each one with its match result, so condition runs
		/// on every item (First stops at the first match). It then takes the last matching pair, or
		/// null if none match; for items A, B, C where B and C match, the result is C.
		/// </summary>
		internal ItemType Last(Predicate<ItemType> condition)
		{
			var matchList = new List<ItemType>(this).ConvertAll(
				item => new { isMatched = condition(item), item = item }
			).FindLast(item => item.isMatched);
			return matchList == null ? null : matchList.item;
		}

		internal int FirstIndex(Predicate<ItemType> condition)
		{
			int index = 0;
			foreach (ItemType item in this)
			{
				if (condition(item))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		/// <summary>
		/// Maps every item to its condition result and returns the position of the last true, or -1
		/// if there is none; the results false, true, true give 2.
		/// </summary>
		internal int LastIndex(Predicate<ItemType> condition)
		{
			return new List<ItemType>(this).ConvertAll(
				delegate(ItemType item) { return condition(item); }
			).LastIndexOf(true);
		}

		internal int IndexOf(ItemType item)
		{
			int index = 0;
			using (IEnumerator<ItemType> e = this.GetEnumerator())
			{
				while (e.MoveNext())
				{
					// With the class constraint, == compares references, so an equal but distinct
					// instance is not found.
					if (e.Current == item)
					{
						return index;
					}
					++index;
				}
			}
			return -1;
		}

		public IEnumerator<ItemType> GetEnumerator()
		{
			return owner.GetEnumerator();
		}

		/// <summary>
		/// The non-generic enumerator goes through the generic one, so both walk the owner's
		/// enumerator.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<ItemType>)(this)).GetEnumerator();
		}
	}
}
