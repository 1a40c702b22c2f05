using System.Collections.Generic;

namespace CytaVan.SongEditorControl.Utilities
{
	/// <summary>
	/// 汎用スタック・クラス
	/// </summary>
	/// <typeparam name="T">格納する要素の型</typeparam>
	internal class Stack<T>
	{
		/// <summary>
		/// 内部バッファ用List
		/// </summary>
		private List<T> buffer;

		/// <summary>
		/// 初期化済みの Stack クラスの新しいインスタンスを作成する。
		/// </summary>
		public Stack()
		{
			buffer = new List<T>();
		}

		/// <summary>
		/// 要素数ぶんのリストを持つ Stack クラスを作成する。
		/// </summary>
		/// <param name="capacity">先に確保する内部容量</param>
		public Stack( int capacity )
		{
			buffer = new List<T>( capacity );
		}

		/// <summary>
		/// スタック内に格納されている要素の数
		/// </summary>
		public int Count
		{
			get { return buffer.Count; }
		}

		/// <summary>
		/// 項目をスタックの先頭位置に挿入する。
		/// </summary>
		/// <param name="item">挿入する項目</param>
		public void Push( T item )
		{
			buffer.Add( item );
		}

		/// <summary>
		/// スタック先頭にある項目を削除し、返す。
		/// </summary>
		/// <returns>削除した項目</returns>
		public T Pop()
		{
			// The top is the last list element, so on an empty stack index -1 throws
			// ArgumentOutOfRangeException.
			T item = buffer[buffer.Count - 1];
			buffer.RemoveAt( buffer.Count - 1 );
			return item;
		}

		/// <summary>
		/// スタック先頭にある項目を返す。
		/// </summary>
		/// <returns>スタック先頭にある項目</returns>
		public T Peek()
		{
			// Throws on an empty stack, as Pop does.
			return buffer[buffer.Count - 1];
		}

		/// <summary>
		/// スタック内のすべてのオブジェクトを削除する。
		/// </summary>
		public void Clear()
		{
			buffer.Clear();
		}

		/// <summary>
		/// スタックの最初の要素を削除する
		/// </summary>
		public void RemoveFirst()
		{
			// Index 0 holds the earliest pushed item; removing it shifts every later element down
			// one slot, and it throws when the stack is empty.
			buffer.RemoveAt( 0 );
		}
	}
}
