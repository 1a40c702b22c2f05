/*
 * Holds a song position as bars, beats and ticks and formats it for display.
 */
using System.Collections.Generic;
using System.Linq;

namespace CytaVan.Editor.MissionAssistant
{
	public struct Measure
	{
		public int Bars { get; private set; }
		public int Beats { get; private set; }
		public int Ticks { get; private set; }

		public Measure(int bars, int beats, int ticks) : this()
		{
			this.Bars = bars;
			this.Beats = beats;
			this.Ticks = ticks;
		}

		/// <summary>
		/// Takes up to the first three numbers in order; missing ones stay 0, so { 2, 3 } gives 2
		/// bars, 3 beats, 0 ticks.
		/// </summary>
		public Measure(IEnumerable<int> source) : this()
		{
			switch (source.Count())
			{
				case 0:
					break;
				case 1:
					this.Bars = source.ElementAt(0);
					break;
				case 2:
					this.Bars = source.ElementAt(0);
					this.Beats = source.ElementAt(1);
					break;
				default:
					this.Bars = source.ElementAt(0);
					this.Beats = source.ElementAt(1);
					this.Ticks = source.ElementAt(2);
					break;
			}
		}

		public override string ToString()
		{
			// Bars 2, beats 3, ticks 5 give 002:03.005.
			return string.Format("{0:D3}:{1:D2}.{2:D3}", this.Bars, this.Beats, this.Ticks);
		}
	}
}
