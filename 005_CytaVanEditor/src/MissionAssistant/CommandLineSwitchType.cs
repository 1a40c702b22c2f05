namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// コマンドラインスイッチの種類。
	/// </summary>
	public enum CommandLineSwitchType
	{
		/// <summary>
		/// 未知。
		/// </summary>
		Unknown,

		/// <summary>
		/// 歌詞データの読み込みを依頼。
		/// </summary>
		Load,
	}
}
