/*
 * Keeps the working phonemes of a text vocal circuit in step with its base phonemes and with the
 * phoneme cluster. Working phonemes are rebuilt from BasePhonemes. NormalizePauseDuration then
 * sets pause lengths from their pause symbols. Per-phoneme state from the previous list is carried
 * over by matching equal phoneme data from the front and from the back. BuildPhonemeCluster writes
 * the clamped base-plus-working volume, speed and tone into the cluster by position. Pause
 * grouping comes from the cluster's wordwise XML description, which GetPhonemeDescription parses
 * and ExtractPauseInfo splits into runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;
using Phoneme = CytaVan.Editor.Data.Phoneme;

namespace CytaVan.Editor.Adapters
{
	public sealed partial class TextVocalCircuit : TimedUnitCircuit, ICastable, IAudioRenderer, IPlaybackDescription, IPeriod, System.ComponentModel.IEditableObject
	{
		/// <summary>
		/// Writes into the existing cluster rather than making one. Zip stops at the shorter of
		/// Phonemes and BasePhonemes, so cluster entries past that count are not written. Each
		/// value is working plus base, clamped: for example, volume 6.5 + 1.0 = 7.5 is stored as
		/// 7.0.
		/// </summary>
		private IPhonemeCluster BuildPhonemeCluster()
		{
			if (this.phonemeCluster == null)
			{
				return null;
			}
			this.Phonemes.Zip(this.BasePhonemes, (Phoneme lhs, Phoneme rhs) => new
			{
				Absolute = lhs,
				Relative = rhs
			}).ForEach((item, index) =>
			{
				this.phonemeCluster[(uint)index].Volume = TextVocalCircuit.SaturateVolumeForTA(item.Absolute.Volume + item.Relative.Volume);
				this.phonemeCluster[(uint)index].Speed = TextVocalCircuit.SaturateSpeedForTA(item.Absolute.Speed + item.Relative.Speed);
				this.phonemeCluster[(uint)index].Tone = TextVocalCircuit.SaturateToneForTA(item.Absolute.Tone + item.Relative.Tone);
			});
			return this.phonemeCluster;
		}

		/// <summary>
		/// Clamps to [0, 7]. The speed and tone clamps below do the same with [0.025, 10] and [3.9,
		/// 7].
		/// </summary>
		private static double SaturateVolumeForTA(double value)
		{
			return Math.Min(7.0, Math.Max(0.0, value));
		}

		private static double SaturateSpeedForTA(double value)
		{
			return Math.Min(10.0, Math.Max(0.025, value));
		}

		private static double SaturateToneForTA(double value)
		{
			return Math.Min(7.0, Math.Max(3.9, value));
		}

		private void UpdateWorkerPhonemes(IEnumerable<AccentState> forcedAccents = null)
		{
			// forcedAccents is used only when it has exactly one entry per base phoneme. Otherwise
			// each copy takes its base accent state. The copies get data and accent fields but are
			// not given volume, speed or tone.
			Phoneme[] array = ((forcedAccents == null || forcedAccents.Count<AccentState>() != this.BasePhonemes.Count<Phoneme>()) ? (from item in this.BasePhonemes
			select new Phoneme
			{
				Data = item.Data,
				AccentGroupMark = item.AccentGroupMark,
				AccentState = item.AccentState,
				HasQuestionableAttribute = item.HasQuestionableAttribute
			}).ToArray<Phoneme>() : (from item in this.BasePhonemes.Zip(forcedAccents, (Phoneme phoneme, AccentState accent) => new
			{
				phoneme,
				accent
			})
			select new Phoneme
			{
				Data = item.phoneme.Data,
				AccentGroupMark = item.phoneme.AccentGroupMark,
				AccentState = item.accent,
				HasQuestionableAttribute = item.phoneme.HasQuestionableAttribute
			}).ToArray<Phoneme>());
			// Pause lengths are set first, so a pause that InheritPhonemeStates does not snap
			// keeps its normalized length.
			this.NormalizePauseDuration(array, null);
			if (this.Phonemes.Any<Phoneme>())
			{
				// Skipped on the first build, when there are no old phonemes to carry state from.
				this.InheritPhonemeStates(this.Phonemes, array);
			}
			this.Phonemes = array;
		}

		/// <summary>
		/// Unlike UpdateWorkerPhonemes, this pairs old and new phonemes purely by position and does
		/// not copy HasQuestionableAttribute.
		/// </summary>
		private void UpdateWorkerPhonemesSimply()
		{
			Phoneme[] array = (from item in this.BasePhonemes
			select new Phoneme
			{
				Data = item.Data,
				AccentGroupMark = item.AccentGroupMark,
				AccentState = item.AccentState
			}).ToArray<Phoneme>();
			this.NormalizePauseDuration(array, null);
			foreach (var item in this.Phonemes.Zip(array, (Phoneme old, Phoneme @new) => new
			{
				old,
				@new
			}))
			{
				// A new phoneme paired with an old pause keeps the length NormalizePauseDuration
				// gave it.
				if (!item.old.MeansPause)
				{
					item.@new.Snap(item.old);
				}
			}
			this.Phonemes = array;
		}

		private void アクセント句結合用UpdateWorkerPhonemes(IEnumerable<Phoneme> forcedPhonemes = null)
		{
			// A non-empty forcedPhonemes is adopted as is, without rebuilding or normalization.
			if (!forcedPhonemes.IsNullOrEmpty<Phoneme>())
			{
				this.Phonemes = forcedPhonemes;
				return;
			}
			Phoneme[] array = (from item in this.BasePhonemes
			select new Phoneme
			{
				Data = item.Data,
				AccentGroupMark = item.AccentGroupMark,
				AccentState = item.AccentState,
				HasQuestionableAttribute = item.HasQuestionableAttribute
			}).ToArray<Phoneme>();
			this.NormalizePauseDuration(array, null);
			// Inheritance runs only when the old list is at least as long as the new one.
			// Otherwise the new phonemes keep only their normalized values.
			if (this.Phonemes.Count<Phoneme>() >= array.Length)
			{
				int i = 0;
				int num = 0;
				while (i < array.Length)
				{
					Phoneme phoneme = array[i];
					Phoneme phoneme2 = this.Phonemes.ElementAt(num);
					// Example: old [a,b,c] and new [a,c]. First, a snaps to a. At i=1, c differs
					// from b, and 2 old phonemes remain against 1 new, so num moves to 2 and c
					// snaps to c. The phoneme reached after a skip is snapped even if its data
					// still differs.
					if (phoneme.Data != phoneme2.Data && this.Phonemes.Count<Phoneme>() - num > array.Length - i)
					{
						// A mismatch skips exactly one old phoneme while the old list has extra phonemes left.
						phoneme2 = this.Phonemes.ElementAt(++num);
					}
					phoneme.Snap(phoneme2);
					i++;
					num++;
				}
			}
			this.Phonemes = array;
		}

		/// <summary>
		/// Works like InheritPhonemeStates but without pause-symbol checks. It snaps the longest
		/// case-insensitive common prefix, then the longest common suffix of what remains.
		/// </summary>
		private static IEnumerable<Phoneme> InheritPhonemeStates_ポーズ更新不完全版(IEnumerable<Phoneme> source, IEnumerable<Phoneme> destination)
		{
			if (source != null && destination != null)
			{
				var enumerable = destination.Zip(source, (Phoneme dst, Phoneme src) => new
				{
					dst,
					src
				}).TakeWhile(item => string.Compare(item.dst.Data, item.src.Data, true) == 0);
				// The back pass skips this many items, so the two passes never touch the same
				// destination.
				int num = enumerable.Count();
				foreach (var item in enumerable)
				{
					item.dst.Snap(item.src);
				}
				foreach (var item in destination.Skip(num).Reverse<Phoneme>().Zip(source.Skip(num).Reverse<Phoneme>(), (Phoneme dst, Phoneme src) => new
				{
					dst,
					src
				}).TakeWhile(item => string.Compare(item.dst.Data, item.src.Data, true) == 0))
				{
					item.dst.Snap(item.src);
				}
			}
			return destination;
		}

		private IEnumerable<Phoneme> InheritPhonemeStates(IEnumerable<Phoneme> source, IEnumerable<Phoneme> destination)
		{
			if (source != null && destination != null)
			{
				// Pause runs of the current and previous descriptions, padded with one null per
				// non-pause token so they index like phonemes. Without a previous description,
				// both names refer to the same sequence. In that case the count check below is
				// skipped and every matched pause is snapped.
				IEnumerable<TextVocalCircuit.PausePhonemeInfo> enumerable = this.ExtractPauseInfo(this.GetPhonemeDescription(), true);
				IEnumerable<TextVocalCircuit.PausePhonemeInfo> enumerable2 = ((this.previousPhonemeDescription != null && this.previousPhonemeDescription.HasElements) ? this.ExtractPauseInfo(this.previousPhonemeDescription, true) : enumerable);
				// If either pause list differs in length from its phoneme list, positions cannot
				// be lined up, so destination is returned without inherited state.
				if (enumerable2 != enumerable && (enumerable.Count<TextVocalCircuit.PausePhonemeInfo>() != destination.Count<Phoneme>() || enumerable2.Count<TextVocalCircuit.PausePhonemeInfo>() != source.Count<Phoneme>()))
				{
					Logger.WriteLog(TraceEventType.Warning, "音素状態引き継ぎ", string.Format("音素とポーズの数が整合しない状態が発生\r\n\r\ntext={0}", this.Text));
					return destination;
				}
				var enumerable3 = GeneralExtensions.Zip(destination, source, enumerable, enumerable2, (Phoneme dst, Phoneme src, TextVocalCircuit.PausePhonemeInfo currentPause, TextVocalCircuit.PausePhonemeInfo previousPause) => new
				{
					dst,
					src,
					currentPause,
					previousPause
				}, false).TakeWhile(item => string.Compare(item.dst.Data, item.src.Data, true) == 0);
				int num = enumerable3.Count();
				foreach (var item in enumerable3)
				{
					// A pause inherits old state only if its symbol run is unchanged. For
					// non-pause phonemes the short-circuit keeps the null placeholders from being
					// read.
					if (!item.dst.MeansPause || item.currentPause.Symbols.SequenceEqual(item.previousPause.Symbols))
					{
						item.dst.Snap(item.src);
					}
				}
				// The back pass reverses all four sequences past the matched prefix to pair common
				// endings.
				foreach (var item in GeneralExtensions.Zip(destination.Skip(num).Reverse<Phoneme>(), source.Skip(num).Reverse<Phoneme>(), enumerable.Skip(num).Reverse<TextVocalCircuit.PausePhonemeInfo>(), enumerable2.Skip(num).Reverse<TextVocalCircuit.PausePhonemeInfo>(), (Phoneme dst, Phoneme src, TextVocalCircuit.PausePhonemeInfo currentPause, TextVocalCircuit.PausePhonemeInfo previousPause) => new
				{
					dst,
					src,
					currentPause,
					previousPause
				}, false).TakeWhile(item => string.Compare(item.dst.Data, item.src.Data, true) == 0))
				{
					if (!item.dst.MeansPause || item.currentPause.Symbols.SequenceEqual(item.previousPause.Symbols))
					{
						item.dst.Snap(item.src);
					}
				}
			}
			return destination;
		}

		/// <summary>
		/// Copies accent states from old to new over the common leading and trailing non-pause
		/// words, compared with ==. Pause words are left out of the pairing.
		/// </summary>
		private static AccentedSentence InheritAccentStates(AccentedSentence old, AccentedSentence @new)
		{
			if (old != null && @new != null)
			{
				var array = @new.Words.Where((Word item) => !item.MeansPause).Zip(from item in old.Words
				where !item.MeansPause
				select item, (Word dst, Word src) => new
				{
					dst,
					src
				}).TakeWhile(item => item.dst == item.src).ToArray();
				foreach (var item in array)
				{
					item.dst.ImportAccentStates(item.src);
				}
				array = (from dst in @new.Words.Skip(array.Length).Reverse<Word>()
				where !dst.MeansPause
				select dst).Zip(from src in old.Words.Skip(array.Length).Reverse<Word>()
				where !src.MeansPause
				select src, (Word dst, Word src) => new
				{
					dst,
					src
				}).TakeWhile(item => item.dst == item.src).ToArray();
				foreach (var item in array)
				{
					item.dst.ImportAccentStates(item.src);
				}
			}
			return @new;
		}

		public XElement GetPhonemeDescription()
		{
			XElement xelement;
			try
			{
				// Wrapping in <root> lets several top-level elements parse as one document. A
				// parse error is logged and yields null, and a missing cluster also yields null.
				xelement = ((this.phonemeCluster == null) ? null : XElement.Parse(string.Format("<root>{0}</root>", this.phonemeCluster.GetWordwiseDescription())));
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
				xelement = null;
			}
			return xelement;
		}

		private IEnumerable<TextVocalCircuit.PausePhonemeInfo> ExtractPauseInfo(XElement phonemeInfo, bool fillsWithPlaceholder = false)
		{
			bool flag = false;
			List<TextVocalCircuit.PausePhonemeInfo> list = new List<TextVocalCircuit.PausePhonemeInfo>();
			List<string> list2 = new List<string>();
			// Leading elements whose phoneme attribute is "pau" or empty are dropped. A run starts
			// at a "pau" element and also takes the following elements with an empty phoneme
			// attribute, each element's text becoming one symbol. The run becomes one
			// PausePhonemeInfo, tagged with the cast's language, only when an element with another
			// phoneme follows, so a run at the very end adds no entry.
			foreach (XElement xelement in phonemeInfo.Elements().SkipWhile((XElement item) => item.AttributeOf("phoneme").In(new string[] { "pau", string.Empty })))
			{
				string text = xelement.AttributeOf("phoneme");
				if (text == "pau")
				{
					flag = true;
				}
				else if (!string.IsNullOrEmpty(text))
				{
					flag = false;
				}
				if (flag)
				{
					list2.Add(xelement.Value);
				}
				else
				{
					if (list2.Any<string>())
					{
						list.Add(new TextVocalCircuit.PausePhonemeInfo(list2.ToArray(), ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(this.CastId).Language));
						list2.Clear();
					}
					if (fillsWithPlaceholder && !string.IsNullOrEmpty(text))
					{
						// Adds one null per token split on '|' or ','. For example, "k|a" adds
						// two.
						text.Split(new char[] { '|', ',' }).ForEach(delegate(string _)
						{
							list.Add(null);
						});
					}
				}
			}
			return list.ToArray();
		}

		private void NormalizePauseDuration(IEnumerable<Phoneme> phonemes, Dictionary<Language, Dictionary<string, double>> pauseDurationMap = null)
		{
			if (this.phonemeCluster == null || this.BasePhonemes == null || phonemes == null)
			{
				return;
			}
			if (pauseDurationMap == null)
			{
				pauseDurationMap = ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap;
			}
			// Pairs the n-th pause of the working list, of BasePhonemes, of the cluster's "pau"
			// phonemes and of the extracted runs. Zip stops at the shortest of these.
			foreach (var item in GeneralExtensions.Zip(phonemes.Where((Phoneme phoneme) => phoneme.MeansPause), this.BasePhonemes.Where((Phoneme phoneme) => phoneme.MeansPause), this.phonemeCluster.Where((CytaVan.Talk.Primitives.Phoneme phoneme) => phoneme.Data == "pau"), this.ExtractPauseInfo(this.GetPhonemeDescription(), false), (Phoneme work, Phoneme @base, CytaVan.Talk.Primitives.Phoneme source, TextVocalCircuit.PausePhonemeInfo pause) => new
			{
				work,
				@base,
				source,
				pause
			}, false))
			{
				double num = item.pause.Duration;
				Dictionary<string, double> dictionary = pauseDurationMap[this.Language];
				// The run's mapped length is the sum of its symbols' entries in the map, using the
				// string.Empty entry for symbols that have no entry.
				double num2 = (from symbol in item.pause.Symbols
				select dictionary.GetValueOrDefault(symbol, dictionary[string.Empty])).Sum();
				// Only a pause with zero working speed, or whose total still equals that mapped
				// sum, is reset. For example, base 0.2 and Duration 0.5 give a working speed of
				// 0.3 and a cluster speed of 0.5, so working plus base equals Duration. Any other
				// length is left as is.
				if (item.work.Speed == 0.0 || item.work.Speed + item.@base.Speed == num2)
				{
					item.work.Speed = num - item.@base.Speed;
					item.source.Speed = num;
				}
			}
		}
	}
}
