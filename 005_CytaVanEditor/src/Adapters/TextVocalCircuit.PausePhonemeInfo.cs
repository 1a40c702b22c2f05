using System.Linq;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Adapters
{
	public sealed partial class TextVocalCircuit
	{
		/// <summary>
		/// One run of pause phonemes: the punctuation symbols it stands for, and its length as the
		/// pause settings give it (the sum over the symbols; unknown symbols take the empty-string entry).
		/// </summary>
		private sealed class PausePhonemeInfo
		{
			public string[] Symbols { get; private set; }

			public Language Language { get; private set; }

			public double Duration
			{
				get
				{
					var map = ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap[this.Language];
					return this.Symbols.Select(symbol => map.GetValueOrDefault(symbol, map[string.Empty])).Sum();
				}
			}

			public PausePhonemeInfo(string[] symbols, Language language)
			{
				this.Symbols = symbols;
				this.Language = language;
			}
		}
	}
}
