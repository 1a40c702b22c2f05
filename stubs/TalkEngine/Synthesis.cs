// Stands in for the duration query and the synthesis of the native Japanese talk engine
// (TSJapaneseTalker_QueryDuration, TSJapaneseTalker_DirectlySynthesize). A phoneme lasts its forced
// length divided by the Speed parameter. Samples are 48 kHz mono doubles on the 16-bit scale:
// voiced phonemes a harmonic tone at the forced ln F0 (harmonic k weighs Alpha^(k-1), voice
// component i strengthens harmonic i+2), unvoiced ones noise, sil/pau/cl silence; amplitude from the
// forced volume and the Volume parameter (dB). Samples go to the condition's sink in chunks tagged
// with the seconds already delivered, cut to the begin/end window; the end of each accent phrase is
// signalled; a stop request ends the run. With PlaysOnDevice set, the chunks are paced in real time
// as a sound device would take them (no sound is made).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using tsjapanesetalker;

namespace csbase
{
	internal static unsafe partial class Native
	{
		private const int SamplesPerSecond = 48000;
		private const int ChunkLength = 4800;

		public static TSErrorCode TSJapaneseTalker_QueryDuration(TSJapaneseTalker* core, TSAnalyzedText* text, TSForcedParam* forcedParam, double[] durations)
		{
			var talker = StateOf<Talker>(core);
			var analyzed = StateOf<AnalyzedText>(text);
			var values = StateOf<double[,]>(forcedParam);
			if (talker == null) return TSErrorCode.LogicError;
			if (analyzed == null || values == null || values.GetLength(1) != analyzed.Phonemes.Length || durations.Length != analyzed.Phonemes.Length) return TSErrorCode.InvalidInput;
			for (var i = 0; i < durations.Length; ++i) durations[i] = values[1, i] / talker.Speed;
			return TSErrorCode.None;
		}

		public static TSErrorCode TSJapaneseTalker_DirectlySynthesize(TSJapaneseTalker* core, TSSynthCondition* condition, TSAnalyzedText* text, TSForcedParam* forcedParam)
		{
			var talker = StateOf<Talker>(core);
			var analyzed = StateOf<AnalyzedText>(text);
			var values = StateOf<double[,]>(forcedParam);
			if (talker == null || talker.Components.Length == 0) return TSErrorCode.LogicError;
			if (analyzed == null || values == null || values.GetLength(1) != analyzed.Phonemes.Length || condition == null) return TSErrorCode.InvalidInput;
			var sink = (TSSynthSink)GCHandle.FromIntPtr(condition->Sink).Target;
			var paces = condition->PlaysOnDevice != 0;
			var begin = (long)Math.Round(condition->BeginSeconds * SamplesPerSecond);
			var end = condition->EndSeconds > 0 ? (long)Math.Round(condition->EndSeconds * SamplesPerSecond) : long.MaxValue;
			var weights = HarmonicWeights(talker);
			var gain = 2000.0 * Math.Pow(10.0, talker.Volume / 20.0);
			var buffer = new List<double>(ChunkLength);
			long delivered = 0;
			double elapsed = 0, phase = 0;
			uint noise = 12345;
			var phonemes = analyzed.Phonemes;
			for (var i = 0; i < phonemes.Length; ++i)
			{
				var start = (long)Math.Round(elapsed * SamplesPerSecond);
				elapsed += values[1, i] / talker.Speed;
				var stop = (long)Math.Round(elapsed * SamplesPerSecond);
				var step = 2.0 * Math.PI * Math.Exp(values[2, i]) / SamplesPerSecond;
				var amplitude = gain * values[0, i];
				var voiced = IsVoiced(phonemes[i].Symbol);
				var silent = Array.IndexOf(new[] { "sil", "pau", "cl" }, phonemes[i].Symbol) >= 0;
				for (var t = start; t < stop && t < end; ++t)
				{
					double sample = 0;
					if (voiced)
					{
						phase += step;
						for (var k = 0; k < weights.Length; ++k) sample += weights[k] * Math.Sin((k + 1) * phase);
						sample *= amplitude;
					}
					else if (!silent)
					{
						noise = noise * 1664525u + 1013904223u;
						sample = amplitude * 0.3 * ((noise >> 8) / 8388608.0 - 1.0);
					}
					if (t < begin) continue;
					buffer.Add(Math.Max(-32768.0, Math.Min(32767.0, sample)));
					if (buffer.Count == ChunkLength && !Deliver(talker, sink, buffer, ref delivered, paces)) return TSErrorCode.Canceled;
				}
				if (i + 1 == phonemes.Length || phonemes[i + 1].Phrase != phonemes[i].Phrase)
				{
					if (!Deliver(talker, sink, buffer, ref delivered, paces)) return TSErrorCode.Canceled;
					sink(null, (double)delivered / SamplesPerSecond);
				}
				if (talker.StopRequested) return TSErrorCode.Canceled;
			}
			return TSErrorCode.None;
		}

		private static bool Deliver(Talker talker, TSSynthSink sink, List<double> buffer, ref long delivered, bool paces)
		{
			if (buffer.Count > 0)
			{
				var samples = buffer.ToArray();
				buffer.Clear();
				sink(samples, (double)delivered / SamplesPerSecond);
				delivered += samples.Length;
				for (var waited = 0; paces && waited < samples.Length * 1000 / SamplesPerSecond && !talker.StopRequested; waited += 10) Thread.Sleep(10);
			}
			return !talker.StopRequested;
		}

		private static double[] HarmonicWeights(Talker talker)
		{
			var weights = new double[8];
			var total = 0.0;
			foreach (var value in talker.Components) total += value;
			for (var k = 0; k < weights.Length; ++k) weights[k] = Math.Pow(talker.Alpha, k);
			for (var i = 0; i + 1 < weights.Length && i < talker.Components.Length; ++i)
				weights[i + 1] += Math.Pow(talker.Alpha, i + 1) * (total > 0 ? talker.Components[i] / total : 1.0 / talker.Components.Length);
			var sum = 0.0;
			foreach (var weight in weights) sum += weight;
			for (var k = 0; k < weights.Length; ++k) weights[k] /= sum;
			return weights;
		}
	}
}
