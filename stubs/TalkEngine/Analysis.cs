// Stands in for the text analysis of the native Japanese talk engine (TSJapaneseTalker_Analyze).
// Input: plain text, text with <word pronunciation="カナ">表記</word>, or the tagged text of
// TaggedTextWrapper.GetEditedDefinition(). Plain text is read through the loaded dictionaries
// (longest match) and kana; other characters have no reading and are not spoken. Output: the
// phonemes with accent marks, base volume, length (s) and tone (ln F0), and the wordwise
// description TaggedTextWrapper parses. Kana are turned into phonemes by inverting 011's mora table.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.Primitives.TSTalker2Assistance;
using tsjapanesetalker;

namespace csbase
{
	internal static unsafe partial class Native
	{
		private sealed class Unit
		{
			public string Text = string.Empty;
			/// <summary>True for a pause; its text is the punctuation.</summary>
			public bool MeansPause;
			public List<string[]> Moras = new List<string[]>();
			public string Pronunciation = string.Empty;
			public string HighOrLow = string.Empty;
			public bool IsChained;
			/// <summary>Attributes of a tagged word the engine does not read (the wrapper's edit
			/// history), handed back unchanged.</summary>
			public List<XAttribute> Others = new List<XAttribute>();
		}

		private const string PauseMarks = "、，,。．.！？!?";
		private static readonly string[] voicedConsonants = { "N", "m", "n", "r", "y", "w", "b", "d", "g", "z", "j", "v", "gy", "ny", "by", "my", "ry", "dy" };

		private static bool IsVowel(string symbol)
		{
			return symbol.Length == 1 && "aiueo".IndexOf(symbol[0]) >= 0;
		}

		private static bool IsVoiced(string symbol)
		{
			return IsVowel(symbol) || Array.IndexOf(voicedConsonants, symbol) >= 0;
		}

		/// <summary>Katakana (one or two characters) -> phonemes: 011's mora table read backwards
		/// through its public Mora.Text, plus the kana that table leaves out.</summary>
		private static class KanaTable
		{
			public static readonly Dictionary<string, string[]> Phonemes = Invert();

			private static Dictionary<string, string[]> Invert()
			{
				var keys = new List<string> { "N", "cl" };
				foreach (var consonant in "- k g s sh z j t ch ts d n h f b p m y r w v ky gy ny hy by py my ry ty dy".Split(' '))
				{
					foreach (var vowel in new[] { "a", "i", "u", "e", "o" })
						keys.Add(consonant == "-" ? vowel : consonant + "," + vowel);
				}
				var tagged = string.Format("<word phoneme=\"sil\" /><word phoneme=\"{0}\" pronunciation=\"\" hl=\"{1}\" chain=\"0\">_</word><word phoneme=\"sil\" />", string.Join("|", keys), new string('l', keys.Count));
				var result = new Dictionary<string, string[]>();
				foreach (var mora in new TaggedTextWrapper(tagged).Moras)
				{
					if (mora.Text.Length > 0 && !result.ContainsKey(mora.Text)) result.Add(mora.Text, mora.Phonemes);
				}
				foreach (var pair in new[] { "ヲ:o", "ヂ:j,i", "ヅ:z,u", "ヰ:i", "ヱ:e", "ァ:a", "ィ:i", "ゥ:u", "ェ:e", "ォ:o", "ャ:y,a", "ュ:y,u", "ョ:y,o", "ヮ:w,a", "ヵ:k,a", "ヶ:k,e" })
				{
					result[pair.Substring(0, 1)] = pair.Substring(2).Split(',');
				}
				return result;
			}
		}

		private static string ToKatakana(string text)
		{
			var b = new StringBuilder(text.Length);
			foreach (var c in text) b.Append(c >= 'ぁ' && c <= 'ゖ' ? (char)(c + 0x60) : c);
			return b.ToString();
		}

		private static bool IsKana(char c)
		{
			return (c >= 'ぁ' && c <= 'ゖ') || (c >= 'ァ' && c <= 'ヺ') || c == 'ー';
		}

		/// <summary>"ーソー" style long vowels repeat the last phoneme; characters that are no kana are
		/// skipped.</summary>
		private static List<string[]> MorasOf(string katakana)
		{
			var moras = new List<string[]>();
			for (var i = 0; i < katakana.Length; ++i)
			{
				string[] phonemes;
				if (i + 1 < katakana.Length && KanaTable.Phonemes.TryGetValue(katakana.Substring(i, 2), out phonemes)) ++i;
				else if (!KanaTable.Phonemes.TryGetValue(katakana.Substring(i, 1), out phonemes))
				{
					if (katakana[i] != 'ー' || moras.Count == 0) continue;
					var last = moras[moras.Count - 1];
					phonemes = new[] { last[last.Length - 1] };
				}
				moras.Add(phonemes);
			}
			return moras;
		}

		/// <summary>h/l per mora for an accent nucleus (0 = flat: l h h …; 1 = h l l …; n = l, n-1 × h, l …).</summary>
		private static string PatternOf(int moraCount, int nucleus)
		{
			if (nucleus <= 0) return "l" + new string('h', moraCount - 1);
			if (nucleus == 1) return "h" + new string('l', moraCount - 1);
			nucleus = Math.Min(nucleus, moraCount);
			return "l" + new string('h', nucleus - 1) + new string('l', moraCount - nucleus);
		}

		/// <summary>A kana run right after a word is its particle: chained, and as high as the word
		/// ends unless the accent has fallen in it.</summary>
		private static void AddWord(List<Unit> units, string text, string reading, int nucleus, bool maybeParticle)
		{
			var moras = MorasOf(reading);
			if (moras.Count == 0) return;
			var unit = new Unit { Text = text, Pronunciation = reading, Moras = moras };
			var previous = units.Count > 0 ? units[units.Count - 1] : null;
			if (maybeParticle && previous != null && !previous.MeansPause)
			{
				unit.IsChained = true;
				unit.HighOrLow = new string(previous.HighOrLow.EndsWith("h") && !previous.HighOrLow.Contains("hl") ? 'h' : 'l', moras.Count);
			}
			else
			{
				unit.HighOrLow = PatternOf(moras.Count, nucleus);
			}
			units.Add(unit);
		}

		private static int DictionaryMatch(Talker talker, string text, int index, out KeyValuePair<string, int> entry)
		{
			for (var length = Math.Min(talker.LongestWord, text.Length - index); length > 0; --length)
			{
				if (talker.Words.TryGetValue(text.Substring(index, length), out entry)) return length;
			}
			entry = default(KeyValuePair<string, int>);
			return 0;
		}

		private static void AnalyzePlain(Talker talker, string text, List<Unit> units)
		{
			KeyValuePair<string, int> entry;
			for (var i = 0; i < text.Length;)
			{
				int length;
				if (PauseMarks.IndexOf(text[i]) >= 0)
				{
					units.Add(new Unit { MeansPause = true, Text = text.Substring(i++, 1) });
				}
				else if ((length = DictionaryMatch(talker, text, i, out entry)) > 0)
				{
					AddWord(units, text.Substring(i, length), entry.Key, entry.Value, false);
					i += length;
				}
				else if (IsKana(text[i]))
				{
					var j = i + 1;
					while (j < text.Length && IsKana(text[j]) && DictionaryMatch(talker, text, j, out entry) == 0) ++j;
					AddWord(units, text.Substring(i, j - i), ToKatakana(text.Substring(i, j - i)), 0, true);
					i = j;
				}
				else
				{
					++i;
				}
			}
		}

		/// <summary>accents (one per phoneme of the result, sil included) replace the analysed accent
		/// of each mora by the state of its last phoneme where they are not Undefined; null keeps the
		/// analysis.</summary>
		public static TSErrorCode TSJapaneseTalker_Analyze(TSJapaneseTalker* core, string text, AccentState[] accents, TSAnalyzedText** result)
		{
			*result = null;
			var talker = StateOf<Talker>(core);
			if (talker == null) return TSErrorCode.LogicError;
			if (text == null) return TSErrorCode.InvalidInput;
			var units = new List<Unit>();
			var question = false;
			if (text.Contains("<word"))
			{
				var document = new XmlDocument();
				try
				{
					document.LoadXml("<root>" + text + "</root>");
				}
				catch (XmlException)
				{
					return TSErrorCode.InvalidInput;
				}
				foreach (XmlNode node in document.DocumentElement.ChildNodes)
				{
					var element = node as XmlElement;
					if (element == null)
					{
						if (node is XmlCharacterData && !(node is XmlComment)) AnalyzePlain(talker, node.Value, units);
						continue;
					}
					var phonemes = element.GetAttribute("phoneme");
					if (phonemes == "sil")
					{
						question = element.GetAttribute("pronunciation") == "？";
					}
					else if (phonemes == "pau")
					{
						units.Add(new Unit { MeansPause = true, Text = element.InnerText });
					}
					else if (phonemes.Length > 0)
					{
						var unit = new Unit { Text = element.InnerText, Pronunciation = element.GetAttribute("pronunciation"), HighOrLow = element.GetAttribute("hl").ToLower(), IsChained = element.GetAttribute("chain") == "1" };
						foreach (var mora in phonemes.Split('|')) unit.Moras.Add(mora.Split(','));
						if (unit.HighOrLow.Length != unit.Moras.Count) unit.HighOrLow = PatternOf(unit.Moras.Count, 0);
						foreach (XmlAttribute attribute in element.Attributes)
						{
							if (Array.IndexOf(new[] { "phoneme", "pronunciation", "hl", "chain" }, attribute.Name) < 0) unit.Others.Add(new XAttribute(attribute.Name, attribute.Value));
						}
						units.Add(unit);
					}
					else
					{
						AddWord(units, element.InnerText, ToKatakana(element.GetAttribute("pronunciation")), 0, false);
					}
				}
			}
			else
			{
				AnalyzePlain(talker, text, units);
			}
			// Pauses at the ends are the silences; a question mark there makes the end a question.
			while (units.Count > 0 && units[0].MeansPause) units.RemoveAt(0);
			while (units.Count > 0 && units[units.Count - 1].MeansPause)
			{
				question |= units[units.Count - 1].Text.IndexOfAny(new[] { '？', '?' }) >= 0;
				units.RemoveAt(units.Count - 1);
			}

			var phonemeCount = 2;
			foreach (var unit in units) phonemeCount += unit.MeansPause ? 1 : unit.Moras.Sum(mora => mora.Length);
			var meanTone = Math.Log(150.0) + talker.Tone * Math.Log(2.0) / 12.0;
			var list = new List<TSPhonemeInfo> { new TSPhonemeInfo { Symbol = "sil", Speed = 0.1, Tone = meanTone } };
			var description = new StringBuilder("<word phoneme=\"sil\" />");
			var phrase = 0;
			var lastMora = -1;
			foreach (var unit in units)
			{
				if (unit.MeansPause)
				{
					list.Add(new TSPhonemeInfo { Symbol = "pau", Speed = "、，,".IndexOf(unit.Text) >= 0 ? 0.3 : 0.5, Tone = meanTone, Phrase = ++phrase });
					description.Append(new XElement("word", new XAttribute("phoneme", "pau"), unit.Text).ToString(SaveOptions.DisableFormatting));
					continue;
				}
				if (!unit.IsChained) ++phrase;
				var highOrLow = unit.HighOrLow.ToCharArray();
				for (var m = 0; m < unit.Moras.Count; ++m)
				{
					var last = list.Count + unit.Moras[m].Length - 1;
					if (accents != null && accents.Length == phonemeCount && accents[last] != AccentState.Undefined) highOrLow[m] = accents[last] == AccentState.High ? 'h' : 'l';
					var state = highOrLow[m] == 'h' ? AccentState.High : AccentState.Low;
					lastMora = list.Count;
					foreach (var symbol in unit.Moras[m])
					{
						list.Add(new TSPhonemeInfo
						{
							Symbol = symbol,
							State = state,
							Phrase = phrase,
							Volume = symbol == "cl" ? 0.0 : IsVowel(symbol) ? 5.0 : IsVoiced(symbol) ? 4.0 : 3.0,
							Speed = symbol == "cl" ? 0.07 : symbol == "N" ? 0.08 : IsVowel(symbol) ? 0.1 : 0.05,
							Tone = meanTone + talker.LogF0Scale * ((state == AccentState.High ? 0.12 : -0.06) - 0.02 * phrase),
						});
					}
				}
				description.Append(new XElement("word",
					new XAttribute("phoneme", string.Join("|", unit.Moras.ConvertAll(mora => string.Join(",", mora)))),
					new XAttribute("pronunciation", unit.Pronunciation),
					new XAttribute("hl", new string(highOrLow)),
					new XAttribute("chain", unit.IsChained ? "1" : "0"),
					unit.Others,
					unit.Text).ToString(SaveOptions.DisableFormatting));
			}
			// A question rises on its last mora.
			for (var i = lastMora; question && i >= 0 && i < list.Count; ++i) list[i].Tone += 0.25 * talker.LogF0Scale;
			list.Add(new TSPhonemeInfo { Symbol = "sil", Speed = 0.1, Tone = meanTone, Phrase = ++phrase, MeansQuestionableSilence = question });
			description.Append(question ? "<word phoneme=\"sil\" pronunciation=\"？\">？</word>" : "<word phoneme=\"sil\" />");

			for (var i = 0; i < list.Count; ++i)
			{
				var item = list[i];
				item.Tone = Math.Min(7.0, Math.Max(3.9, item.Tone));
				if (item.Symbol == "sil" || item.Symbol == "pau") continue;
				var first = i == 0 || list[i - 1].Phrase != item.Phrase;
				var final = i + 1 == list.Count || list[i + 1].Phrase != item.Phrase;
				item.Mark = first ? (final ? AccentGroupMark.Single : AccentGroupMark.Begin) : (final ? AccentGroupMark.End : AccentGroupMark.Middle);
			}

			var p = (TSAnalyzedText*)@new((ulong)sizeof(TSAnalyzedText));
			Attach(p, new AnalyzedText { Phonemes = list.ToArray(), Description = description.ToString() });
			*result = p;
			return TSErrorCode.None;
		}
	}
}
