using System;
using System.Collections.Generic;
using System.Linq;


namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// サイズを限定できる LIFO 方式のスタックを実装します。
	/// </summary>
	/// <typeparam name="ItemType"></typeparam>
	public sealed class LimitedStack<ItemType> : IEnumerable<ItemType>
	{
		/// <summary>
		/// インスタンス内に保持するデータ領域を取得または設定します。
		/// </summary>
		private List<ItemType> storage = new List<ItemType>();

		/// <summary>
		/// サイズの上限値を設定または取得します。
		/// </summary>
		private int limit;

		/// <summary>
		/// サイズの上限値を設定または取得します。
		/// </summary>
		public int Limit
		{
			get { return limit; }
			set
			{
				// Zero or negative limits are refused, since Push would then drop an item on every
				// call and keep nothing useful.
				if (value <= 0) throw new InvalidOperationException();
				// Shrinking keeps the newest entries. For example, 12 items with a new limit of 10
				// skips the 2 oldest, at the front of the list.
				if (storage.Count > value)
					storage = new List<ItemType>(storage.Skip(storage.Count - value));
				limit = value;
			}
		}

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="limit"></param>
		public LimitedStack(int limit)
		{
			this.limit = limit;
		}

		/// <summary>
		/// スタックに項目を追加します。
		/// </summary>
		/// <param name="item"></param>
		public void Push(ItemType item)
		{
			// At capacity the oldest entry, at index 0, is dropped so the newest can fit. This is
			// how the undo depth cap discards old history.
			if (storage.Count >= Limit)
				storage.RemoveAt(0);
			storage.Add(item);
		}

		/// <summary>
		/// スタックから項目を検出し、削除します。
		/// </summary>
		/// <returns></returns>
		public ItemType Pop()
		{
			// Popping an empty stack throws rather than returning default, so callers that pop
			// without checking first will throw.
			if (!this.Any()) throw new InvalidOperationException();
			// The list end is the stack top; Push appends there, so Pop is LIFO.
			var item = storage.Last();
			storage.RemoveAt(storage.Count - 1);
			return item;
		}

		/// <summary>
		/// インスタンスの全ての項目を削除します。
		/// </summary>
		public void Clear()
		{
			storage.Clear();
		}

		IEnumerator<ItemType> IEnumerable<ItemType>.GetEnumerator()
		{
			// Enumerates oldest to newest, so LastOrDefault in UndoBuffer yields the most recently
			// pushed item.
			return storage.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return ((IEnumerable<ItemType>)this).GetEnumerator();
		}
	}
}
