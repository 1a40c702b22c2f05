using System;
using System.Collections.Generic;
using System.Linq;

using CytaVan.Editor.Utilities;
using System.Windows.Threading;


namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// Undo および Redo 動作を実装します。
	/// </summary>
	public sealed class UndoBuffer : IActiveState
	{

		/// <summary>
		/// Undo スタックを取得します。
		/// </summary>
		private LimitedStack<ICancelableAction> undoStack;

		/// <summary>
		/// Redo スタックを取得します。
		/// </summary>
		private Stack<ICancelableAction> redoStack = new Stack<ICancelableAction>();

		/// <summary>
		/// 代替的分岐点を取得します。
		/// </summary>
		private AlterativeJunction alterativeJunction = new AlterativeJunction();

		/// <summary>
		/// バッファの最小深度を示します。この値は 10 に固定されています。
		/// </summary>
		public const int LowerDepthLimit = 10;

		/// <summary>
		/// バッファの最大深度を示します。この値は 100000 に固定されています。
		/// </summary>
		public const int UpperDepthLimit = 100_000;

		/// <summary>
		/// 機能が有効になっているかを取得または設定します。
		/// </summary>
		public bool IsActive { get; set; }

		/// <summary>
		/// Undo 操作が可能かどうかを取得します。
		/// </summary>
		public bool CanUndo { get { return IsActive && undoStack.Any(); } }

		/// <summary>
		/// Redo 操作が可能かどうかを取得します。
		/// </summary>
		public bool CanRedo { get { return IsActive && redoStack.Any(); } }

		/// <summary>
		/// Undo 操作が進行中かどうか判断します。
		/// </summary>
		public bool IsUndoing { get; private set; } = false;

		/// <summary>
		/// Redo 操作が進行中かどうか判断します。
		/// </summary>
		public bool IsRedoing { get; private set; } = false;

		/// <summary>
		/// Undo 操作および Redo 操作が進行中かどうか判断します。
		/// </summary>
		public bool IsWorking { get { return IsUndoing || IsRedoing; } }

		/// <summary>
		/// 操作記録待機モードかどうかを判断します。
		/// </summary>
		public bool IsReservationMode { get { return reservationModeCount != 0; } }

		/// <summary>
		/// アクティブではない状態での処理を行うコンテキストオブジェクトを取得します。
		/// </summary>
		public InactiveContext InactiveZone { get { return new InactiveContext(this); } }

		/// <summary>
		/// Undo 操作が行われる直前に発生するイベントです。
		/// </summary>
		public event Action<ICancelableAction> Undoing = (_ => { });

		/// <summary>
		/// Undo 操作が行われた直後に発生するイベントです。
		/// </summary>
		public event Action<ICancelableAction> Undone = (_ => { });

		/// <summary>
		/// Redo 操作が行われる直前に発生するイベントです。
		/// </summary>
		public event Action<ICancelableAction> Redoing = (_ => { });

		/// <summary>
		/// Redo 操作が行われた直後に発生するイベントです。
		/// </summary>
		public event Action<ICancelableAction> Redone = (_ => { });

		/// <summary>
		/// Undo または Redo 操作が代替的分岐点を通過したとき発生するイベントです。
		/// </summary>
		public event Action<AlarmingTrigger> EmergedAlterativeJunction = (_ => { });

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="depth">状態を保持する深度を指定します。</param>
		/// <param name="initialActivation">機能が有効になっているかどうかを指定します。</param>
		public UndoBuffer(int depth, bool initialActivation = true)
		{
			// The constructor does not check the depth passed in; it is clamped below to the range
			// 10 to 100000, so 3 becomes 10 and 200000 becomes 100000.
			IsActive = initialActivation;

			if (depth < LowerDepthLimit)
				depth = LowerDepthLimit;
			else if (depth > UpperDepthLimit)
				depth = UpperDepthLimit;
			undoStack = new LimitedStack<ICancelableAction>(depth);
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <param name="action">記録する操作を指定します。</param>
		public void Record(ICancelableAction action)
		{
			if (!IsActive)
				return;

			// While reservation is open, actions are collected rather than pushed; they become one
			// undo step when the outermost EndReservation runs.
			if (IsReservationMode)	// それとも“予約記録モード”？
			{
				lock (undoStack)
				{
					// Appends under the undoStack lock, the same lock BeginReservation and
					// EndReservation hold when they create or drop this list.
					reservedActions.Add(action);
				}

				// 自動結合操作
				if (autoMergingCount > 0)
				{
					// The auto-merge counter set by DeclareMergingFor counts down per recorded
					// action; the call that reaches zero closes the reservation it opened.
					if (--autoMergingCount == 0)
						EndReservation();
				}
			}
			else
			{
				lock (undoStack)
				{
					var previousAction = undoStack.LastOrDefault();
					// An action recorded right after the junction base, or into an empty history,
					// becomes the junction's next step; undoing it later raises the junction
					// event.
					if (previousAction == null || previousAction == alterativeJunction.Base)
						alterativeJunction.Next = action;
					undoStack.Push(action);

					// Any new record invalidates the redo branch, so redo history is dropped.
					if (redoStack.Any())
						redoStack.Clear();
				}
			}
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		public void Record(Action action, Action cancellation)
		{
			// The zero-context form goes through the same Record path, so the activity and
			// reservation rules apply.
			Record(new ActionHolder(action, cancellation));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType">コンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder">コンテキストを指定します。</param>
		public void Record<ContextType>(Action<ContextType> action, Action<ContextType> cancellation, ContextType contextHolder)
		{
			Record(new ActionHolder<ContextType>(action, cancellation, contextHolder));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType1">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType2">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder1">コンテキストを指定します。</param>
		/// <param name="contextHolder2">コンテキストを指定します。</param>
		public void Record<ContextType1, ContextType2>(Action<ContextType1, ContextType2> action, Action<ContextType1, ContextType2> cancellation, ContextType1 contextHolder1, ContextType2 contextHolder2)
		{
			Record(new ActionHolder<ContextType1, ContextType2>(action, cancellation, contextHolder1, contextHolder2));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType1">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType2">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType3">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder1">コンテキストを指定します。</param>
		/// <param name="contextHolder2">コンテキストを指定します。</param>
		/// <param name="contextHolder3">コンテキストを指定します。</param>
		public void Record<ContextType1, ContextType2, ContextType3>(Action<ContextType1, ContextType2, ContextType3> action, Action<ContextType1, ContextType2, ContextType3> cancellation, ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3)
		{
			Record(new ActionHolder<ContextType1, ContextType2, ContextType3>(action, cancellation, contextHolder1, contextHolder2, contextHolder3));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType1">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType2">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType3">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType4">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder1">コンテキストを指定します。</param>
		/// <param name="contextHolder2">コンテキストを指定します。</param>
		/// <param name="contextHolder3">コンテキストを指定します。</param>
		/// <param name="contextHolder4">コンテキストを指定します。</param>
		public void Record<ContextType1, ContextType2, ContextType3, ContextType4>(Action<ContextType1, ContextType2, ContextType3, ContextType4> action, Action<ContextType1, ContextType2, ContextType3, ContextType4> cancellation, ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4)
		{
			Record(new ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4>(action, cancellation, contextHolder1, contextHolder2, contextHolder3, contextHolder4));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType1">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType2">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType3">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType4">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType5">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder1">コンテキストを指定します。</param>
		/// <param name="contextHolder2">コンテキストを指定します。</param>
		/// <param name="contextHolder3">コンテキストを指定します。</param>
		/// <param name="contextHolder4">コンテキストを指定します。</param>
		/// <param name="contextHolder5">コンテキストを指定します。</param>
		public void Record<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5>(Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> action, Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5> cancellation, ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4, ContextType5 contextHolder5)
		{
			Record(new ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5>(action, cancellation, contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType1">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType2">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType3">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType4">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType5">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType6">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder1">コンテキストを指定します。</param>
		/// <param name="contextHolder2">コンテキストを指定します。</param>
		/// <param name="contextHolder3">コンテキストを指定します。</param>
		/// <param name="contextHolder4">コンテキストを指定します。</param>
		/// <param name="contextHolder5">コンテキストを指定します。</param>
		/// <param name="contextHolder6">コンテキストを指定します。</param>
		public void Record<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6>(Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> action, Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6> cancellation, ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4, ContextType5 contextHolder5, ContextType6 contextHolder6)
		{
			Record(new ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6>(action, cancellation, contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5, contextHolder6));
		}

		/// <summary>
		/// 指定した操作を記録します。
		/// </summary>
		/// <typeparam name="ContextType1">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType2">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType3">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType4">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType5">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType6">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <typeparam name="ContextType7">操作実行時に提供するコンテキストの型を指定します。</typeparam>
		/// <param name="action">記録する操作を指定します。</param>
		/// <param name="cancellation">記録をキャンセルする操作を指定します。</param>
		/// <param name="contextHolder1">コンテキストを指定します。</param>
		/// <param name="contextHolder2">コンテキストを指定します。</param>
		/// <param name="contextHolder3">コンテキストを指定します。</param>
		/// <param name="contextHolder4">コンテキストを指定します。</param>
		/// <param name="contextHolder5">コンテキストを指定します。</param>
		/// <param name="contextHolder6">コンテキストを指定します。</param>
		/// <param name="contextHolder7">コンテキストを指定します。</param>
		public void Record<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7>(Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> action, Action<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7> cancellation, ContextType1 contextHolder1, ContextType2 contextHolder2, ContextType3 contextHolder3, ContextType4 contextHolder4, ContextType5 contextHolder5, ContextType6 contextHolder6, ContextType7 contextHolder7)
		{
			Record(new ActionHolder<ContextType1, ContextType2, ContextType3, ContextType4, ContextType5, ContextType6, ContextType7>(action, cancellation, contextHolder1, contextHolder2, contextHolder3, contextHolder4, contextHolder5, contextHolder6, contextHolder7));
		}

		/// <summary>
		/// 指定した操作を記録済みの状態と結合して与えます。
		/// </summary>
		/// <param name="action">記録済みの状態に結合する状態または操作を指定します。</param>
		public void Merge(ICancelableAction action)
		{
			// The previous action is popped before re-recording. Pop throws on an empty history,
			// so a merge needs at least one recorded action.
			if (!IsActive)
				return;
			var previousAction = undoStack.Pop();
			// Forward runs previous then new; reverse runs new then previous, so the pair undoes
			// in the opposite order to how it was applied.
			Record(() => { previousAction.Invoke(); action.Invoke(); },
				() => { action.Revoke(); previousAction.Revoke(); });
		}

		/// <summary>
		/// 指定した状態または操作の列を記録済みの状態と結合して与えます。
		/// </summary>
		/// <param name="actions">記録済みの状態に結合する状態または操作を指定します。</param>
		public void Merge(IEnumerable<ICancelableAction> actions)
		{
			// The popped previous action goes first, so the batch replays it before the merged
			// ones and revokes it last.
			if (!IsActive)
				return;
			var actionList = new List<ICancelableAction>(new[] { undoStack.Pop() });
			actionList.AddRange(actions);
			BatchRecording(actionList);
		}

		/// <summary>
		/// 指定した状態または操作の列を記録済みの状態と結合して与えます。操作の順序は状態の引数の順序と同一です。
		/// </summary>
		/// <param name="actions">記録済みの状態に結合する状態または操作を指定します。</param>
		public void Merge(params ICancelableAction[] actions)
		{
			Merge((IEnumerable<ICancelableAction>)actions);
		}

		/// <summary>
		/// 指定した操作を記録済みの状態と結合して与えます。
		/// </summary>
		/// <param name="action">記録済みの状態に結合する操作を指定します。</param>
		/// <param name="cancellation">記録済みの状態に結合する操作と共に指定する、記録をキャンセルする操作を指定します。</param>
		public void Merge(Action action, Action cancellation)
		{
			Merge(new ActionHolder(action, cancellation));
		}

		/// <summary>
		/// 直前に記録された操作をキャンセルします。
		/// </summary>
		public void CancelPreviousRecord()
		{
			// Cancelling the junction base removes the point it marks, so the junction is reset.
			// Pop throws if nothing is recorded.
			if (undoStack.Pop() == alterativeJunction.Base)
				alterativeJunction.Clear();
		}

		/// <summary>
		/// 操作を予約記録する状態への移行を宣言します。
		/// </summary>
		public void BeginReservation()
		{
			lock (undoStack)
			{
				// Nesting is counted; only the outermost Begin creates the list, so inner sections
				// add to the same group.
				if (reservationModeCount++ == 0)	// 予約は入れ子にできるので、最初の要求で予約記録を開始する。
					reservedActions = new List<ICancelableAction>();
			}
		}

		/// <summary>
		/// 予約された一連の操作を一つの操作として記録し、予約記録を終了します。
		/// </summary>
		public void EndReservation()
		{
			lock (undoStack)
			{
				// Surplus End calls with no open reservation are ignored instead of driving the
				// count below zero.
				if (reservationModeCount > 0)
				{
					if (--reservationModeCount == 0)
					{
						// Only the outermost End commits. With no collected actions,
						// BatchRecording records nothing.
						BatchRecording(reservedActions);
						reservedActions = null;
					}
				}
			}
		}


		/// <summary>
		/// 操作を予約記録するブロックを宣言します。
		/// </summary>
		public ActionRecordingContext DeclareRecordingSection()
		{
			return new ActionRecordingContext(this);
		}

		/// <summary>
		/// これから記録される指定した数の操作を結合して記録することを宣言します。
		/// </summary>
		/// <param name="count">結合する操作の数を指定します。</param>
		public void DeclareMergingFor(uint count)
		{
			// The counter is set before the reservation opens. Reservations already open still
			// count, so an auto-merge inside an outer section closes only one level.
			autoMergingCount = count;
			BeginReservation();
		}

		/// <summary>
		/// 直前の操作を取り消します。
		/// </summary>
		public void Undo()
		{
			// Undo and Redo both lock undoStack, so the two are serialized against each other and
			// against Record.
			lock (undoStack)
			{
				if (!CanUndo)
					return;

				try
				{
					var action = undoStack.Pop();
					// The stack entry is moved to redo before Revoke runs; actions that say they
					// are not recordable are undone but cannot be redone.
					if (!(action is IRecordableAction rec) || rec.IsRecordable)		// 記録対象でない操作は Redo スタックに積み替えない。
						redoStack.Push(action);

					// IsUndoing stays true during the handlers and Revoke, so code called from
					// them can tell it is running inside an undo.
					IsUndoing = true;
					Undoing(action);
					action.Revoke();
					Undone(action);

					if (alterativeJunction.Next == action)
					{
						// The junction event is queued at SystemIdle on the application
						// dispatcher, so listeners run after the undo finishes and the lock is
						// released.
						App.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (Action)(() =>
						{
							EmergedAlterativeJunction(AlarmingTrigger.UndoingNext);
						}));
					}
				}
				catch (Exception ex)
				{
					// Any failure in the handlers or Revoke is wrapped. By then the action has
					// already moved stacks, so the history is not rolled back.
					throw new InvalidOperationException(Properties.Resources.Message_Error_Undo, ex);
				}
				finally
				{
					IsUndoing = false;
				}
			}
		}

		/// <summary>
		/// 直前の操作を復元します。
		/// </summary>
		public void Redo()
		{
			lock (undoStack)
			{
				if (!CanRedo)
					return;

				try
				{
					var action = redoStack.Pop();
					// This mirrors Undo: entries that are not recordable are replayed but are not
					// returned to the undo history.
					if (!(action is IRecordableAction rec) || rec.IsRecordable)		// 記録対象でない操作は Undo スタックに積み替えない。
						undoStack.Push(action);

					IsRedoing = true;
					Redoing(action);
					action.Invoke();
					Redone(action);

					// Redoing the base action returns the history to the junction, so the junction
					// event is raised.
					if (alterativeJunction.Base == action)
					{
						App.Current.Dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, (Action)(() =>
						{
							EmergedAlterativeJunction(AlarmingTrigger.RedoingBase);
						}));
					}
				}
				catch (Exception ex)
				{
					throw new InvalidOperationException(Properties.Resources.Message_Error_Redo, ex);
				}
				finally
				{
					IsRedoing = false;
				}
			}
		}

		/// <summary>
		/// 記録済みの状態を全てクリアします。
		/// </summary>
		public void Clear()
		{
			undoStack.Clear();
			redoStack.Clear();
			// The junction is cleared too, because its Base and Next would refer to actions no
			// longer in either stack.
			alterativeJunction.Clear();
		}

		/// <summary>
		/// 現在の記録済みの状態に対し、入り組んだ記録済みの状態を可能にする代替的分岐点を表明します。
		/// </summary>
		public void SetAlterativeJunction()
		{
			// Base is the current newest action, or null on an empty history; clearing Next means
			// the next Record sets it.
			alterativeJunction.Base = undoStack.LastOrDefault();
			alterativeJunction.Next = null;
		}

		/// <summary>
		/// 予約記録の入れ子の深さを取得します。
		/// </summary>
		private uint reservationModeCount = 0;

		/// <summary>
		/// 予約操作の記録を取得します。
		/// </summary>
		private List<ICancelableAction> reservedActions;

		/// <summary>
		/// 自動結合する残りの操作数を取得します。
		/// </summary>
		private uint autoMergingCount = 0;

		/// <summary>
		/// 操作群を結合して一つの操作として記録します。
		/// </summary>
		/// <param name="actions">操作群を指定します。</param>
		private void BatchRecording(IEnumerable<ICancelableAction> actions)
		{
			if (actions != null && actions.Any())
			{
				// The closures read the list when they run, not when recorded. Forward runs in
				// list order and reverse runs in back-to-front order.
				Record(() => { actions.ForEach(action => action.Invoke()); },
					() => { actions.Reverse().ForEach(action => action.Revoke()); });
			}
		}

		/// <summary>
		/// 代替的分岐点を表現するオブジェクトを取得します。
		/// </summary>
		private sealed class AlterativeJunction
		{
			/// <summary>
			/// 分岐点として認識する操作記録を取得または設定します。
			/// </summary>
			public ICancelableAction Base { get; set; }

			/// <summary>
			/// 次回の操作を取得または設定します。
			/// </summary>
			public ICancelableAction Next { get; set; }

			/// <summary>
			/// オブジェクトの記録を消去します。
			/// </summary>
			public void Clear()
			{
				Base = Next = null;
			}
		}

		public enum AlarmingTrigger
		{
			UndoingNext, RedoingBase
		}
	}
}
