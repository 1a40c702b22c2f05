/*
 * Runs a delegate once on a dispatcher thread after a delay, optionally passing its return value
 * to a completion callback. Each Launch stops the timer, replaces the stored delegate, arguments
 * and callback, and restarts it. Repeated calls within the delay therefore push the firing back,
 * and only the latest request runs. The Tick handler stops the timer, invokes the stored delegate,
 * sets IsCompleted and then calls the callback.
 */
using System;
using System.Windows.Threading;
using DispatcherPriority = System.Windows.Threading.DispatcherPriority;

namespace CytaVan.Editor.Utilities
{
	/// <summary>
	/// 指定した時間後に<see cref="Delegate"/>か<see cref="System.Action"/>を発動します。
	/// </summary>
	public sealed class DispatcherTimedAction
	{
		/// <summary>
		/// Created on first access to Value, so IsActive and Cancel check IsValueCreated rather
		/// than building a timer just to query or stop it.
		/// </summary>
		private readonly Lazy<DispatcherTimer> timer;
		private Delegate action;
		private object[] parameters;
		private Action<object> completionAction;

		/// <summary>
		/// 発動が有効になっているかどうかを示す値を取得します。
		/// </summary>
		public bool IsActive
		{
			get
			{
				return timer.IsValueCreated && timer.Value.IsEnabled;
			}
		}

		/// <summary>
		/// 発動後の完了イベントが呼出し終わっているかどうかを示す値を取得または設定します。
		/// </summary>
		public bool IsCompleted { get; private set; }

		/// <summary>
		/// <see cref="DispatcherTimedAction"/>の既定値で初期化された新しいインスタンスを生成します。
		/// </summary>
		public DispatcherTimedAction() : this( Dispatcher.CurrentDispatcher, DispatcherPriority.Normal )
		{
		}

		/// <summary>
		/// <see cref="DispatcherTimedAction"/>の指定されたスレッドと優先度で初期化された新しいインスタンスを生成します。
		/// 指定できない範囲が渡された場合は既定値を採用します。
		/// </summary>
		public DispatcherTimedAction( Dispatcher dispatcher, DispatcherPriority priority )
		{
			// The timer is built on first Value access: an Invalid priority becomes Normal, and a
			// null dispatcher becomes the dispatcher of the thread that first touches Value.
			this.timer = new Lazy<DispatcherTimer>( () => {
				var result = new DispatcherTimer( priority != DispatcherPriority.Invalid ? (System.Windows.Threading.DispatcherPriority)priority : System.Windows.Threading.DispatcherPriority.Normal,
												  dispatcher ?? System.Windows.Threading.Dispatcher.CurrentDispatcher );
				result.Tick += timer_Tick;
				result.Stop();
				return result;
			} );
		}

		/// <summary>
		/// 指定された時間後にこのオブジェクトを配置しているスレッドで指定されたメソッドを発動します。
		/// </summary>
		/// <param name="secondsAfter">発動遅延時間。</param>
		/// <param name="action">発動時に呼び出すメソッド。</param>
		/// <param name="completionAction">発動完了時に呼び出すメソッド。このメソッドは、発動している<see cref="System.Threading.Thread"/>により発動されます。</param>
		/// <param name="parameters">メソッドのパラメータ。</param>
		public void Launch( TimeSpan secondsAfter, Delegate action, Action<object> completionAction, params object[] parameters )
		{
			// Stopping first discards any pending firing, so the new interval counts from this
			// call.
			this.timer.Value.Stop();
			this.IsCompleted = false;
			this.action = action;
			this.parameters = parameters;
			this.completionAction = completionAction;
			timer.Value.Interval = secondsAfter;
			timer.Value.Start();
		}

		/// <summary>
		/// 指定された時間後にこのオブジェクトを配置しているスレッドで指定されたメソッドを発動します。
		/// </summary>
		/// <param name="secondsAfter">発動遅延時間。</param>
		/// <param name="action">発動時に呼び出すメソッド。</param>
		/// <param name="parameters">メソッドのパラメータ。</param>
		public void Launch( TimeSpan secondsAfter, Delegate action, params object[] parameters )
		{
			this.Launch( secondsAfter, action, null, parameters );
		}

		/// <summary>
		/// 指定された時間後にこのオブジェクトを配置しているスレッドで指定されたメソッドを発動します。
		/// </summary>
		/// <param name="secondsAfter">発動遅延時間。</param>
		/// <param name="action">発動時に呼び出すメソッド。</param>
		public void Launch( TimeSpan secondsAfter, Action action )
		{
			// The empty array makes DynamicInvoke call the parameterless Action with no arguments.
			this.Launch( secondsAfter, action, new object[] { } );
		}

		/// <summary>
		/// 指定された時間後にこのオブジェクトを配置しているスレッドで指定されたメソッドを発動します。
		/// </summary>
		/// <param name="secondsAfter">発動遅延時間。</param>
		/// <param name="action">発動時に呼び出すメソッド。</param>
		/// <param name="completionAction">発動完了時に呼び出すメソッド。このメソッドは、発動している<see cref="System.Threading.Thread"/>により発動されます。</param>
		public void Launch( TimeSpan secondsAfter, Action action, Action<object> completionAction )
		{
			this.Launch( secondsAfter, action, completionAction, new object[] { } );
		}

		/// <summary>
		/// 待機中の発動を中止します。
		/// </summary>
		public void Cancel()
		{
			// Only stops the timer; IsCompleted and the stored delegate and callback are left as
			// they were.
			if( timer.IsValueCreated ) {
				timer.Value.Stop();
			}
		}

		private void timer_Tick( object sender, EventArgs e )
		{
			(sender as DispatcherTimer).Stop();

			// DynamicInvoke returns the delegate's result, or null for a void delegate. If the
			// delegate throws, the exception arrives wrapped in TargetInvocationException, and
			// neither IsCompleted nor the callback is reached.
			var result = action.DynamicInvoke( parameters );
			this.IsCompleted = true;

			if( completionAction != null ) {
				completionAction( result );
			}
		}
	}
}
