using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// The song's tempo and bars, which every song track shares: the tempo list (quarter notes a minute from a clock)
	/// and the beat list (beats of a beat type from a clock), 960 clocks a quarter note. Bars count from 0 as the song
	/// editor counts them (SongEditorControl.GetTime), and a meter change takes effect at the whole bar it falls in.
	/// </summary>
	public sealed class SongMeter
	{
		const double clocksPerQuarter = 960D;

		/// <summary>Where each tempo starts: its clock, its seconds and its tempo; the first holds from 0.</summary>
		readonly List<(long Clock, double Seconds, double Tempo)> tempos = new List<(long, double, double)>();

		/// <summary>Where each meter starts: its bar, its clock, its beats and the clocks of one beat.</summary>
		readonly List<(int Bar, long Clock, int Beats, int BeatClocks)> meters = new List<(int, long, int, int)>();

		public SongMeter(IEnumerable<(int Clock, double Tempo)> tempoList, IEnumerable<(int Clock, int Beats, int BeatType)> beatList)
		{
			foreach (var item in tempoList)
			{
				if (!tempos.Any())
					tempos.Add((0, 0D, item.Tempo));
				else if (item.Tempo != tempos.Last().Tempo)
					tempos.Add((item.Clock, SecondsOf(item.Clock), item.Tempo));
			}
			var pastClock = 0L;
			foreach (var item in beatList)
			{
				var beatClocks = 3840 / item.BeatType;
				if (!meters.Any())
				{
					meters.Add((0, 0, item.Beats, beatClocks));
					continue;
				}
				var last = meters.Last();
				if (item.Beats == last.Beats && beatClocks == last.BeatClocks) continue;
				var bars = (int)((item.Clock - pastClock) / (last.Beats * last.BeatClocks));
				meters.Add((last.Bar + bars, last.Clock + (long)bars * last.Beats * last.BeatClocks, item.Beats, beatClocks));
				pastClock = item.Clock;
			}
		}

		/// <summary>The song's lists as the song editor holds them now.</summary>
		public static SongMeter OfSong()
		{
			return new SongMeter(
				((IEnumerable)SongEditorControl.SongEditorControl.GetTempoList()).Cast<dynamic>().Select(item => ((int)item.Clock, (double)item.Tempo)).ToArray(),
				((IEnumerable)SongEditorControl.SongEditorControl.GetBeatList()).Cast<dynamic>().Select(item => ((int)item.Clock, (int)item.Beats, (int)item.BeatType)).ToArray());
		}

		/// <summary>The tempo at the time.</summary>
		public double TempoAt(TimeSpan time) => tempos.Last(item => item.Seconds <= time.TotalSeconds).Tempo;

		/// <summary>The bar (from 0), the beat (from 1) and the clock within the beat at the time, as the toolbar shows them.</summary>
		public int[] LocationAt(TimeSpan time)
		{
			var tempo = tempos.Last(item => item.Seconds <= time.TotalSeconds);
			var clock = (long)Math.Round(tempo.Clock + (time.TotalSeconds - tempo.Seconds) * tempo.Tempo * clocksPerQuarter / 60D, MidpointRounding.AwayFromZero);
			var meter = meters.Last(item => item.Clock <= clock);
			var barClocks = meter.Beats * meter.BeatClocks;
			var withinBar = (clock - meter.Clock) % barClocks;
			return new[] { meter.Bar + (int)((clock - meter.Clock) / barClocks), (int)(withinBar / meter.BeatClocks) + 1, (int)(withinBar % meter.BeatClocks) };
		}

		/// <summary>Every beat from the song's start up to the seconds: its seconds, its bar (from 0) and its beat in the bar (from 0).</summary>
		public IEnumerable<(double Seconds, int Bar, int Beat)> BeatsUntil(double seconds)
		{
			for (var index = 0; index < meters.Count; ++index)
			{
				var meter = meters[index];
				var endBar = index + 1 < meters.Count ? meters[index + 1].Bar : int.MaxValue;
				for (var bar = meter.Bar; bar < endBar; ++bar)
					for (var beat = 0; beat < meter.Beats; ++beat)
					{
						var at = SecondsOf(meter.Clock + ((long)(bar - meter.Bar) * meter.Beats + beat) * meter.BeatClocks);
						if (at > seconds) yield break;
						yield return (at, bar, beat);
					}
			}
		}

		double SecondsOf(long clock)
		{
			var tempo = tempos.Last(item => item.Clock <= clock);
			return tempo.Seconds + (clock - tempo.Clock) * 60D / (tempo.Tempo * clocksPerQuarter);
		}
	}
}
