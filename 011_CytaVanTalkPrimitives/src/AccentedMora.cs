using System;
using System.Diagnostics;

namespace CytaVan.Talk.Primitives
{
	/// <summary>
	/// アクセント情報つきモーラです。
	/// </summary>
	/// <remarks>
	/// この型（とそのメンバ）は歌声合成システムCeVIO Creative Studioでの使用を想定しています。
	/// クラス名やメソッド名、メンバ変数などが将来変更される可能性があります。
	/// </remarks>
	[DebuggerDisplay("{Guide}")]
	public sealed class AccentedMora
	{
		/// <summary>
		/// モーラを取得します。
		/// </summary>
		public Mora Mora { get; private set; }
		/// <summary>
		/// アクセント状態を取得します。
		/// </summary>
		public AccentState AccentState { get; private set; }

		/// <summary>
		/// この型のデバッグ表示用です。
		/// コンストラクタなどが変更される可能性があります。
		/// </summary>
		internal String Guide
		{
			// Mora must be non-null here, or the debugger display throws.
			get { return String.Format("{0}, {1}", this.Mora.Guide, this.AccentState); }
		}

		/// <summary>
		/// アクセント情報つきモーラを構築します。
		/// </summary>
		/// <param name="mora">モーラ。</param>
		/// <param name="accentState">アクセント状態。</param>
		public AccentedMora(Mora mora, AccentState accentState)
		{
			// Mora is stored as given and is not checked for null.
			this.Mora = mora;
			this.AccentState = accentState;
		}
	}
}
