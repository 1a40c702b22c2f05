using System;


namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// 操作をまとめて記録するブロックを表すオブジェクトを提供します。
	/// </summary>
	public sealed class ActionRecordingContext : IDisposable
	{
		/// <summary>
		/// 操作をまとめて記録するブロックの対象を取得または設定します。
		/// </summary>
		UndoBuffer target = null;

		/// <summary>
		/// インスタンスを初期化します。
		/// </summary>
		/// <param name="target">操作をまとめて記録するブロックの対象を指定します。</param>
		public ActionRecordingContext(UndoBuffer target)
		{
			// Entering the block opens a reservation at once; Dispose closes it, so using-blocks
			// nest like Begin and End calls.
			this.target = target;
			target.BeginReservation();
		}

		/// <summary>
		/// インスタンスを破棄します。
		/// </summary>
		public void Dispose()
		{
			// Each context closes one level. A second Dispose throws, because target is null after
			// the first.
			target.EndReservation();
			target = null;
		}
	}
}
