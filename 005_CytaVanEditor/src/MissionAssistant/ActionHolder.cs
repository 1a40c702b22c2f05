using System;


namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// アクションオブジェクトを提供します。キャンセル可能な操作の作成に使用します。
	/// </summary>
	/// <typeparam name="ContextType1">コンテキスト型(1)</typeparam>
	/// <typeparam name="ContextType2">コンテキスト型(2)</typeparam>
	public sealed class ActionHolder<ContextType1, ContextType2> : ICancelableAction
	{
		/// <summary>
		/// 操作のイニシャライザを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2> invocation;

		/// <summary>
		/// 操作のキャンセラを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2> revocation;

		/// <summary>
		/// コンテキスト(1)を設定または取得します。
		/// </summary>
		private ContextType1 contextHolder1;

		/// <summary>
		/// コンテキスト(2)を設定または取得します。
		/// </summary>
		private ContextType2 contextHolder2;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ActionHolder(Action<ContextType1, ContextType2> invocation, Action<ContextType1, ContextType2> revocation, ContextType1 contextHolder1, ContextType2 contextHolder2)
		{
			// Only references are stored; nothing is checked for null here, so a null delegate
			// fails only later, when Invoke or Revoke runs.
			this.invocation = invocation;
			this.revocation = revocation;
			// Contexts are captured once at construction, and the same values go to both
			// delegates, so redo and undo act on the same targets.
			this.contextHolder1 = contextHolder1;
			this.contextHolder2 = contextHolder2;
		}

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public void Invoke()
		{
			// Runs the forward operation with the captured contexts; UndoBuffer calls this on redo
			// and from merged or batched actions.
			invocation(contextHolder1, contextHolder2);
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public void Revoke()
		{
			// Runs the reverse operation with the same contexts; the revocation delegate must undo
			// whatever invocation did, given identical arguments.
			revocation(contextHolder1, contextHolder2);
		}
	}

	/// <summary>
	/// アクションオブジェクトを提供します。キャンセル可能な操作の作成に使用します。
	/// </summary>
	/// <typeparam name="ContextType1">コンテキスト型(1)</typeparam>
	/// <typeparam name="ContextType2">コンテキスト型(2)</typeparam>
	/// <typeparam name="ContextType3">コンテキスト型(3)</typeparam>
	public sealed class ActionHolder<ContextType1, ContextType2, ContextType3> : ICancelableAction
	{
		/// <summary>
		/// 操作のイニシャライザを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3> invocation;

		/// <summary>
		/// 操作のキャンセラを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3> revocation;

		/// <summary>
		/// コンテキスト(1)を設定または取得します。
		/// </summary>
		private ContextType1 contextHolder1;

		/// <summary>
		/// コンテキスト(2)を設定または取得します。
		/// </summary>
		private ContextType2 contextHolder2;

		/// <summary>
		/// コンテキスト(3)を設定または取得します。
		/// </summary>
		private ContextType3 contextHolder3;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ActionHolder(Action<ContextType1, ContextType2, ContextType3> invocation, Action<ContextType1, ContextType2, ContextType3> revocation,
			ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3)
		{
			// As with the two-context form, delegates and contexts are stored without checks and
			// fixed for the life of the instance.
			this.invocation = invocation;
			this.revocation = revocation;
			this.contextHolder1 = contextHolder1;
			this.contextHolder2 = contextHolder2;
			this.contextHolder3 = contextHolder3;
		}

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public void Invoke()
		{
			// Forward operation with the three captured contexts, in declaration order.
			invocation(contextHolder1, contextHolder2, contextHolder3);
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public void Revoke()
		{
			// Reverse operation; it receives exactly the contexts the forward operation received.
			revocation(contextHolder1, contextHolder2, contextHolder3);
		}
	}

	/// <summary>
	/// アクションオブジェクトを提供します。キャンセル可能な操作の作成に使用します。
	/// </summary>
	/// <typeparam name="ContextType1">コンテキスト型(1)</typeparam>
	/// <typeparam name="ContextType2">コンテキスト型(2)</typeparam>
	/// <typeparam name="ContextType3">コンテキスト型(3)</typeparam>
	/// <typeparam name="ContextType4">コンテキスト型(4)</typeparam>
	public sealed class ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4> : ICancelableAction
	{
		/// <summary>
		/// 操作のイニシャライザを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4> invocation;

		/// <summary>
		/// 操作のキャンセラを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4> revocation;

		/// <summary>
		/// コンテキスト(1)を設定または取得します。
		/// </summary>
		private ContextType1 contextHolder1;

		/// <summary>
		/// コンテキスト(2)を設定または取得します。
		/// </summary>
		private ContextType2 contextHolder2;

		/// <summary>
		/// コンテキスト(3)を設定または取得します。
		/// </summary>
		private ContextType3 contextHolder3;

		/// <summary>
		/// コンテキスト(4)を設定または取得します。
		/// </summary>
		private ContextType4 contextHolder4;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ActionHolder(Action<ContextType1, ContextType2, ContextType3, ContextType4> invocation, Action<ContextType1, ContextType2, ContextType3, ContextType4> revocation,
			ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4)
		{
			// Same storage rule as the smaller forms: no validation, values fixed at construction.
			this.invocation = invocation;
			this.revocation = revocation;
			this.contextHolder1 = contextHolder1;
			this.contextHolder2 = contextHolder2;
			this.contextHolder3 = contextHolder3;
			this.contextHolder4 = contextHolder4;
		}

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public void Invoke()
		{
			// Forward operation with the four captured contexts.
			invocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4);
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public void Revoke()
		{
			// Reverse operation with the same four contexts.
			revocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4);
		}
	}

	/// <summary>
	/// アクションオブジェクトを提供します。キャンセル可能な操作の作成に使用します。
	/// </summary>
	/// <typeparam name="ContextType1">コンテキスト型(1)</typeparam>
	/// <typeparam name="ContextType2">コンテキスト型(2)</typeparam>
	/// <typeparam name="ContextType3">コンテキスト型(3)</typeparam>
	/// <typeparam name="ContextType4">コンテキスト型(4)</typeparam>
	/// <typeparam name="ContextType5">コンテキスト型(5)</typeparam>
	public sealed class ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> : ICancelableAction
	{
		/// <summary>
		/// 操作のイニシャライザを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> invocation;

		/// <summary>
		/// 操作のキャンセラを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> revocation;

		/// <summary>
		/// コンテキスト(1)を設定または取得します。
		/// </summary>
		private ContextType1 contextHolder1;

		/// <summary>
		/// コンテキスト(2)を設定または取得します。
		/// </summary>
		private ContextType2 contextHolder2;

		/// <summary>
		/// コンテキスト(3)を設定または取得します。
		/// </summary>
		private ContextType3 contextHolder3;

		/// <summary>
		/// コンテキスト(4)を設定または取得します。
		/// </summary>
		private ContextType4 contextHolder4;

		/// <summary>
		/// コンテキスト(5)を設定または取得します。
		/// </summary>
		private ContextType5 contextHolder5;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ActionHolder(Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> invocation, Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> revocation,
			ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4, ContextType5 contextHolder5)
		{
			// Same storage rule as the smaller forms: no validation, values fixed at construction.
			this.invocation = invocation;
			this.revocation = revocation;
			this.contextHolder1 = contextHolder1;
			this.contextHolder2 = contextHolder2;
			this.contextHolder3 = contextHolder3;
			this.contextHolder4 = contextHolder4;
			this.contextHolder5 = contextHolder5;
		}

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public void Invoke()
		{
			// Forward operation with the five captured contexts.
			invocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5);
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public void Revoke()
		{
			// Reverse operation with the same five contexts.
			revocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5);
		}
	}

	/// <summary>
	/// アクションオブジェクトを提供します。キャンセル可能な操作の作成に使用します。
	/// </summary>
	/// <typeparam name="ContextType1">コンテキスト型(1)</typeparam>
	/// <typeparam name="ContextType2">コンテキスト型(2)</typeparam>
	/// <typeparam name="ContextType3">コンテキスト型(3)</typeparam>
	/// <typeparam name="ContextType4">コンテキスト型(4)</typeparam>
	/// <typeparam name="ContextType5">コンテキスト型(5)</typeparam>
	/// <typeparam name="ContextType6">コンテキスト型(6)</typeparam>
	public sealed class ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> : ICancelableAction
	{
		/// <summary>
		/// 操作のイニシャライザを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> invocation;

		/// <summary>
		/// 操作のキャンセラを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> revocation;

		/// <summary>
		/// コンテキスト(1)を設定または取得します。
		/// </summary>
		private ContextType1 contextHolder1;

		/// <summary>
		/// コンテキスト(2)を設定または取得します。
		/// </summary>
		private ContextType2 contextHolder2;

		/// <summary>
		/// コンテキスト(3)を設定または取得します。
		/// </summary>
		private ContextType3 contextHolder3;

		/// <summary>
		/// コンテキスト(4)を設定または取得します。
		/// </summary>
		private ContextType4 contextHolder4;

		/// <summary>
		/// コンテキスト(5)を設定または取得します。
		/// </summary>
		private ContextType5 contextHolder5;

		/// <summary>
		/// コンテキスト(6)を設定または取得します。
		/// </summary>
		private ContextType6 contextHolder6;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ActionHolder(Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> invocation, Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> revocation,
			ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4, ContextType5 contextHolder5, ContextType6 contextHolder6)
		{
			// Same storage rule as the smaller forms: no validation, values fixed at construction.
			this.invocation = invocation;
			this.revocation = revocation;
			this.contextHolder1 = contextHolder1;
			this.contextHolder2 = contextHolder2;
			this.contextHolder3 = contextHolder3;
			this.contextHolder4 = contextHolder4;
			this.contextHolder5 = contextHolder5;
			this.contextHolder6 = contextHolder6;
		}

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public void Invoke()
		{
			// Forward operation with the six captured contexts.
			invocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5, contextHolder6);
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public void Revoke()
		{
			// Reverse operation with the same six contexts.
			revocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5, contextHolder6);
		}
	}

	/// <summary>
	/// アクションオブジェクトを提供します。キャンセル可能な操作の作成に使用します。
	/// </summary>
	/// <typeparam name="ContextType1">コンテキスト型(1)</typeparam>
	/// <typeparam name="ContextType2">コンテキスト型(2)</typeparam>
	/// <typeparam name="ContextType3">コンテキスト型(3)</typeparam>
	/// <typeparam name="ContextType4">コンテキスト型(4)</typeparam>
	/// <typeparam name="ContextType5">コンテキスト型(5)</typeparam>
	/// <typeparam name="ContextType6">コンテキスト型(6)</typeparam>
	/// <typeparam name="ContextType7">コンテキスト型(7)</typeparam>
	public sealed class ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> : ICancelableAction
	{
		/// <summary>
		/// 操作のイニシャライザを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> invocation;

		/// <summary>
		/// 操作のキャンセラを設定または取得します。
		/// </summary>
		private Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> revocation;

		/// <summary>
		/// コンテキスト(1)を設定または取得します。
		/// </summary>
		private ContextType1 contextHolder1;

		/// <summary>
		/// コンテキスト(2)を設定または取得します。
		/// </summary>
		private ContextType2 contextHolder2;

		/// <summary>
		/// コンテキスト(3)を設定または取得します。
		/// </summary>
		private ContextType3 contextHolder3;

		/// <summary>
		/// コンテキスト(4)を設定または取得します。
		/// </summary>
		private ContextType4 contextHolder4;

		/// <summary>
		/// コンテキスト(5)を設定または取得します。
		/// </summary>
		private ContextType5 contextHolder5;

		/// <summary>
		/// コンテキスト(6)を設定または取得します。
		/// </summary>
		private ContextType6 contextHolder6;

		/// <summary>
		/// コンテキスト(7)を設定または取得します。
		/// </summary>
		private ContextType7 contextHolder7;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		public ActionHolder(Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> invocation, Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> revocation,
			ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4, ContextType5 contextHolder5, ContextType6 contextHolder6, ContextType7 contextHolder7)
		{
			// Same storage rule as the smaller forms: no validation, values fixed at construction.
			this.invocation = invocation;
			this.revocation = revocation;
			this.contextHolder1 = contextHolder1;
			this.contextHolder2 = contextHolder2;
			this.contextHolder3 = contextHolder3;
			this.contextHolder4 = contextHolder4;
			this.contextHolder5 = contextHolder5;
			this.contextHolder6 = contextHolder6;
			this.contextHolder7 = contextHolder7;
		}

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public void Invoke()
		{
			// Forward operation with the seven captured contexts; seven matches the largest Record
			// overload in UndoBuffer.
			invocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5, contextHolder6, contextHolder7);
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public void Revoke()
		{
			// Reverse operation with the same seven contexts.
			revocation(contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5, contextHolder6, contextHolder7);
		}
	}

	/// <summary>
	/// 任意の追加の操作を実装します。
	/// </summary>
	public class PlaceHolder : ICancelableAction
	{
		/// <summary>
		/// タグを取得または設定します。
		/// </summary>
		public object Tag { get; set; }

		/// <summary>
		/// 操作を実行します。
		/// </summary>
		public virtual void Invoke()
		{
		}

		/// <summary>
		/// 操作を取り消します。
		/// </summary>
		public virtual void Revoke()
		{
		}
	}
}
