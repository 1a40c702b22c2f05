namespace CytaVan.Editor.Utilities
{
	/// <summary>
	/// Constants of the song side: the song editor mixes up to four song tracks (the track export
	/// writes them as the channels of one WAV).
	/// </summary>
	public static class CoreConstants
	{
		public const int MIXTURTRACK_TRACK_COUNT = 4;
	}
}
