using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using CytaVan.Editor.Data;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;

namespace CytaVan.Editor.MissionAssistant
{
	/// <summary>
	/// 発声器（<see cref="VocalizerFactory"/> が作る <see cref="IVocalizer"/>）を話者タグ付きで作成・検索・破棄します。
	/// </summary>
	internal static class VocalizerCoordinator
	{
		private static readonly object gate = new object();
		private static readonly List<IVocalizer> vocalizers = new List<IVocalizer>();

		/// <summary>
		/// Creates a vocalizer for an available talk cast with an empty label.
		/// </summary>
		public static IVocalizer Create(VocalizerLevel level, string castId, bool useInfoboard)
		{
			return Create(level, castId, string.Empty, useInfoboard);
		}

		/// <summary>
		/// Creates and loads a vocalizer for a talk cast that ProductLibrary lists as available
		/// (licensed); null when there is none or loading fails. With useInfoboard a failure is
		/// also shown to the user, otherwise only logged.
		/// </summary>
		public static IVocalizer Create(VocalizerLevel level, string castId, string label, bool useInfoboard = false)
		{
			var cast = ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(castId);
			var dictionary = cast == null ? null : ObjectHolder.ProductLibrary.TalkDictionaries.GetValueOrDefault(cast.Language);
			if (cast == null || dictionary == null)
			{
				Logger.WriteLog(TraceEventType.Warning, "", "利用可能なトーク音源がない: " + castId);
				return null;
			}
			var userDictionary = cast.Language == Language.Chinese ? UserGlossaryForChinese.Path : UserGlossary.Path;
			var vocalizer = Create(level, cast, dictionary.EnumerateDefaultComponentFiles().FirstOrDefault(), userDictionary, cast.EnumerateComponentFiles().ToArray(), label);
			if (vocalizer == null && useInfoboard)
			{
				Notice.ShowError(Properties.Resources.Message_Error_Read);
			}
			return vocalizer;
		}

		/// <summary>
		/// Creates a vocalizer through VocalizerFactory and loads the given files into it; the
		/// cast must come from ProductLibrary's available sources.
		/// </summary>
		internal static IVocalizer Create(VocalizerLevel level, VocalizerSetting cast, string dictionaryPath, string userDictionaryPath, ICollection<string> voicePaths, string label)
		{
			var watch = Stopwatch.StartNew();
			var vocalizer = (IVocalizer)VocalizerFactory.Create();
			var result = vocalizer.Load(dictionaryPath, userDictionaryPath, voicePaths, (Talk.Primitives.Language)cast.Language);
			if (result != VocalizerResult.Success)
			{
				Logger.WriteLog(TraceEventType.Error, "", string.Format("発声器の読み込みに失敗（{0}: {1}）", cast.Id, result));
				VocalizerFactory.Release(vocalizer);
				return null;
			}
			vocalizer.Tag = new VocalizerTag { Level = level, Setting = cast, Label = label, SpentTimeForLoading = watch.Elapsed };
			lock (gate)
			{
				vocalizers.Add(vocalizer);
			}
			return vocalizer;
		}

		/// <summary>
		/// The first vocalizer whose tag matches, or null.
		/// </summary>
		public static IVocalizer Get(Func<VocalizerTag, bool> predicate)
		{
			lock (gate)
			{
				return vocalizers.FirstOrDefault(item => predicate((VocalizerTag)item.Tag));
			}
		}

		public static void Destroy<VocalizerType>(VocalizerType vocalizer) where VocalizerType : class, IVocalizer
		{
			lock (gate)
			{
				if (vocalizer == null || !vocalizers.Remove(vocalizer)) return;
			}
			VocalizerFactory.Release(vocalizer);
		}

		/// <summary>
		/// Destroys every vocalizer whose tag matches. A null predicate matches none; it makes a
		/// vocalizer and releases it at once, so the engine libraries are loaded (App's start
		/// checks them so) and a failure throws.
		/// </summary>
		public static void Destroy(Func<VocalizerTag, bool> predicate)
		{
			if (predicate == null)
			{
				VocalizerFactory.Release(VocalizerFactory.Create());
				return;
			}
			IVocalizer[] targets;
			lock (gate)
			{
				targets = vocalizers.Where(item => predicate((VocalizerTag)item.Tag)).ToArray();
				vocalizers.RemoveAll(item => targets.Contains(item));
			}
			targets.ForEach(item => VocalizerFactory.Release(item));
		}

		/// <summary>
		/// Stops every vocalizer and reloads it from its files, so an edited user dictionary
		/// takes effect.
		/// </summary>
		public static void ReloadAll()
		{
			lock (gate)
			{
				vocalizers.ForEach(item => item.Stop(true));
			}
			VocalizerFactory.ReloadAll();
		}
	}
}
