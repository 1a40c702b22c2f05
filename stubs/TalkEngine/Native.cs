// Stands in for the native Japanese talk engine behind 010 CytaVan.Talk (csbase.Native: the C++
// runtime's new/delete and exception_ptr helpers and the TSJapaneseTalker entry points). It loads
// dictionary and voice files, analyses text into phonemes with accents (Analysis.cs) and
// synthesises 48 kHz mono samples on the 16-bit scale (Synthesis.cs). Native objects are
// unmanaged blocks of their native size; their state lives in a table keyed by address.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using tsjapanesetalker;

namespace csbase
{
	internal static unsafe partial class Native
	{
		private static readonly Dictionary<IntPtr, object> states = new Dictionary<IntPtr, object>();

		private static T StateOf<T>(void* p) where T : class
		{
			lock (states)
			{
				object state;
				return p != null && states.TryGetValue((IntPtr)p, out state) ? state as T : null;
			}
		}

		private static void Attach(void* p, object state)
		{
			lock (states) states[(IntPtr)p] = state;
		}

		private static void Detach(void* p)
		{
			lock (states) states.Remove((IntPtr)p);
		}

		#region C++ runtime

		public static void* @new(ulong size)
		{
			var p = (byte*)Marshal.AllocHGlobal((IntPtr)(long)size);
			for (ulong i = 0; i < size; ++i) p[i] = 0;
			return p;
		}

		public static void delete(void* p, ulong size)
		{
			if (p != null) Marshal.FreeHGlobal((IntPtr)p);
		}

		/// <summary>exception_ptr is 16 bytes; no exception ever crosses this stand-in, so a copy is a
		/// plain copy and destruction clears it.</summary>
		public static void __ExceptionPtrCopy(void* target, void* source)
		{
			Buffer.MemoryCopy(source, target, 16, 16);
		}

		public static void __ExceptionPtrDestroy(void* target)
		{
			((long*)target)[0] = 0;
			((long*)target)[1] = 0;
		}

		#endregion

		#region TSJapaneseTalker

		private sealed class Talker
		{
			/// <summary>Notation -> (reading in katakana, accent nucleus; 0 = flat).</summary>
			public readonly Dictionary<string, KeyValuePair<string, int>> Words = new Dictionary<string, KeyValuePair<string, int>>();
			public int LongestWord;
			public double[] Components = new double[0];
			public double Volume = 0.0, Speed = 1.0, Tone = 0.0, Alpha = 0.55, LogF0Scale = 1.0;
			public volatile bool StopRequested;
		}

		public static TSJapaneseTalker* TSJapaneseTalker_ctor(TSJapaneseTalker* p)
		{
			Attach(p, new Talker());
			return p;
		}

		public static void TSJapaneseTalker_dtor(TSJapaneseTalker* p)
		{
			Detach(p);
		}

		/// <summary>Reads the dictionary and the user dictionary (UTF-8 lines; the user's entries win;
		/// null = none) and takes one component per voice file. A file that does not exist is an
		/// IOError and leaves the engine unloaded.</summary>
		public static TSErrorCode TSJapaneseTalker_Load(TSJapaneseTalker* core, string dictionary, string userDictionary, string[] voices)
		{
			var talker = StateOf<Talker>(core);
			if (talker == null) return TSErrorCode.LogicError;
			TSJapaneseTalker_Unload(core);
			if (voices == null || voices.Length == 0) return TSErrorCode.InvalidInput;
			foreach (var path in new[] { dictionary, userDictionary })
			{
				if (path != null && !File.Exists(path)) return TSErrorCode.IOError;
			}
			foreach (var path in voices)
			{
				if (!File.Exists(path)) return TSErrorCode.IOError;
			}
			foreach (var path in new[] { dictionary, userDictionary })
			{
				if (path == null) continue;
				foreach (var line in File.ReadAllLines(path, Encoding.UTF8))
				{
					string notation, reading;
					int nucleus;
					if (!ReadEntry(line, out notation, out reading, out nucleus)) continue;
					talker.Words[notation] = new KeyValuePair<string, int>(ToKatakana(reading), nucleus);
					talker.LongestWord = Math.Max(talker.LongestWord, notation.Length);
				}
			}
			talker.Components = new double[voices.Length];
			return TSErrorCode.None;
		}

		/// <summary>The editor's user dictionary line (UserPhrase.ToString_20160511版: word [reading]
		/// category,PRIORITY="n",ORIGINAL="word",READ="reading without ’",ACCENT="nucleus"), read
		/// as the editor reads it back (UserPhrase.ConvertLine20160511版To初期版).</summary>
		private static readonly Regex userPhrase = new Regex("^(?<word>.+) \\[(?<reading>.+)\\] (?<category>.+),PRIORITY=\".+\",ORIGINAL=\"(?<original>.+)\",READ=\"(?<pureReading>.+)\",ACCENT=\"(?<accentIndex>\\d+)\"");

		/// <summary>One dictionary entry: a user dictionary line as the editor writes it, or the
		/// system dictionary's "notation,reading[,nucleus]"; the nucleus counts morae from 1, 0 =
		/// flat. '#' starts a comment line.</summary>
		private static bool ReadEntry(string line, out string notation, out string reading, out int nucleus)
		{
			var match = userPhrase.Match(line);
			if (match.Success)
			{
				notation = match.Groups["original"].Value;
				reading = match.Groups["pureReading"].Value;
				nucleus = int.Parse(match.Groups["accentIndex"].Value);
				return true;
			}
			var fields = line.Split(',');
			notation = fields[0].Trim();
			reading = fields.Length > 1 ? fields[1].Trim() : string.Empty;
			if (fields.Length < 3 || !int.TryParse(fields[2], out nucleus)) nucleus = 0;
			return !line.StartsWith("#") && fields.Length >= 2 && notation.Length > 0;
		}

		public static void TSJapaneseTalker_Unload(TSJapaneseTalker* core)
		{
			var talker = StateOf<Talker>(core);
			if (talker == null) return;
			talker.Words.Clear();
			talker.LongestWord = 0;
			talker.Components = new double[0];
		}

		public static void TSJapaneseTalker_SetVocalComponent(TSJapaneseTalker* core, uint index, double value)
		{
			var talker = StateOf<Talker>(core);
			if (talker != null && index < talker.Components.Length) talker.Components[index] = value;
		}

		public static double TSJapaneseTalker_GetVocalComponent(TSJapaneseTalker* core, uint index)
		{
			var talker = StateOf<Talker>(core);
			return talker != null && index < talker.Components.Length ? talker.Components[index] : 0.0;
		}

		public static void TSJapaneseTalker_SetVoiceParameter(TSJapaneseTalker* core, TSVoiceParameter parameter, double value)
		{
			var talker = StateOf<Talker>(core);
			if (talker == null) return;
			switch (parameter)
			{
				case TSVoiceParameter.Volume: talker.Volume = value; break;
				case TSVoiceParameter.Speed: talker.Speed = value; break;
				case TSVoiceParameter.Tone: talker.Tone = value; break;
				case TSVoiceParameter.Alpha: talker.Alpha = value; break;
				case TSVoiceParameter.LogF0Scale: talker.LogF0Scale = value; break;
			}
		}

		/// <summary>Asks a running synthesis to end (true) or clears the request before a new one.</summary>
		public static void TSJapaneseTalker_Stop(TSJapaneseTalker* core, bool requested)
		{
			var talker = StateOf<Talker>(core);
			if (talker != null) talker.StopRequested = requested;
		}

		#endregion

		#region TSAnalyzedText / TSForcedParamWrapper

		private sealed class AnalyzedText
		{
			public TSPhonemeInfo[] Phonemes;
			public string Description;
		}

		public static TSAnalyzedText* TSAnalyzedText_Copy(TSAnalyzedText* source)
		{
			var state = StateOf<AnalyzedText>(source);
			if (state == null) return null;
			var p = (TSAnalyzedText*)@new((ulong)sizeof(TSAnalyzedText));
			Attach(p, state);
			return p;
		}

		public static void TSAnalyzedText_delete(TSAnalyzedText* p)
		{
			Detach(p);
			delete(p, (ulong)sizeof(TSAnalyzedText));
		}

		public static TSPhonemeInfo[] TSAnalyzedText_GetPhonemes(TSAnalyzedText* p)
		{
			var state = StateOf<AnalyzedText>(p);
			return state == null ? new TSPhonemeInfo[0] : Array.ConvertAll(state.Phonemes, item => item.Copy());
		}

		public static string TSAnalyzedText_GetWordwiseDescription(TSAnalyzedText* p)
		{
			var state = StateOf<AnalyzedText>(p);
			return state == null ? string.Empty : state.Description;
		}

		public static CytaVan.Talk.TSForcedParamWrapper* TSForcedParamWrapper_new(int count)
		{
			var p = (CytaVan.Talk.TSForcedParamWrapper*)@new((ulong)sizeof(CytaVan.Talk.TSForcedParamWrapper));
			Attach(p, new double[3, count]);
			return p;
		}

		public static void TSForcedParamWrapper_delete(CytaVan.Talk.TSForcedParamWrapper* p)
		{
			Detach(p);
			delete(p, (ulong)sizeof(CytaVan.Talk.TSForcedParamWrapper));
		}

		public static void TSForcedParamWrapper_Set(CytaVan.Talk.TSForcedParamWrapper* p, int index, double volume, double speed, double tone)
		{
			var values = StateOf<double[,]>(p);
			values[0, index] = Math.Min(7.0, Math.Max(0.0, volume));
			values[1, index] = Math.Min(10.0, Math.Max(0.025, speed));
			values[2, index] = Math.Min(7.0, Math.Max(3.9, tone));
		}

		public static TSForcedParam* TSForcedParamWrapper_Get(CytaVan.Talk.TSForcedParamWrapper* p)
		{
			return (TSForcedParam*)p;
		}

		#endregion
	}
}
