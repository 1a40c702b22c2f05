using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using CytaVan.Editor.MissionAssistant;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// The versions of the program, the talk engine (TTS) and the song engine (SVSS) with their
	/// dictionaries and voices; written into projects and phrase clips as a "Generation" element.
	/// </summary>
	public sealed class ConcreteWareGeneration
	{
		private const string title = "Generation";
		private const string ttsTitle = "TTS";
		private const string svssTitle = "SVSS";

		private static ConcreteWareGeneration current;

		/// <summary>
		/// The generation of what is installed and available now; built on first use.
		/// </summary>
		public static ConcreteWareGeneration Current
		{
			get
			{
				if (current == null)
				{
					UpdateCurrentGeneration();
				}
				return current;
			}
		}

		public AuthorGeneration Author { get; private set; }
		public SoundEngineGeneration TTS { get; private set; }
		public SoundEngineGeneration SVSS { get; private set; }

		private ConcreteWareGeneration(AuthorGeneration author, SoundEngineGeneration tts, SoundEngineGeneration svss)
		{
			this.Author = author;
			this.TTS = tts;
			this.SVSS = svss;
		}

		/// <summary>
		/// Reads the versions again: the program's own, the engines beside it, and the dictionaries
		/// and voices the product library holds now (called after voices are added or authorized).
		/// </summary>
		public static void UpdateCurrentGeneration()
		{
			var library = ObjectHolder.ProductLibrary;
			current = new ConcreteWareGeneration(
				new AuthorGeneration(Assembly.GetExecutingAssembly().GetName().Version),
				new SoundEngineGeneration(ttsTitle, VersionOfAssemblyBeside("CytaVan.Talk.dll"), library.TalkDictionaries, library.AvailableTalkVocalSources),
				new SoundEngineGeneration(svssTitle, VersionOfAssemblyBeside("CytaVan.Song.dll"), library.SongDictionaries, library.AvailableSongVocalSources));
		}

		/// <summary>
		/// Missing parts read as version 0.0 with no dictionaries or voices.
		/// </summary>
		public static ConcreteWareGeneration Create(XElement source)
		{
			return new ConcreteWareGeneration(
				new AuthorGeneration(source.ElementOf(AuthorGeneration.ElementName)),
				new SoundEngineGeneration(ttsTitle, source.ElementOf(ttsTitle)),
				new SoundEngineGeneration(svssTitle, source.ElementOf(svssTitle)));
		}

		public XElement ToXElement()
		{
			return new XElement(title, this.Author.ToXElement(), this.TTS.ToXElement(), this.SVSS.ToXElement());
		}

		private static Version VersionOfAssemblyBeside(string fileName)
		{
			try
			{
				return AssemblyName.GetAssemblyName(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), fileName)).Version;
			}
			catch (Exception ex)
			{
				Utilities.Logger.WriteErrorLog(ex, "モジュールバージョン取得時");
				return new Version(0, 0);
			}
		}
	}

	/// <summary>
	/// 作成したプログラムのバージョン
	/// </summary>
	public sealed class AuthorGeneration : GenerationBase
	{
		internal const string ElementName = "Author";

		protected override string Title => ElementName;

		public AuthorGeneration(Version version) : base(version)
		{
		}

		public AuthorGeneration(XElement source) : base(source)
		{
		}
	}

	/// <summary>
	/// 音声合成エンジンのバージョンと、その辞書、音源のバージョン
	/// </summary>
	public sealed class SoundEngineGeneration : GenerationBase
	{
		private readonly string title;

		protected override string Title => this.title;

		/// <summary>
		/// 言語ごとの辞書
		/// </summary>
		public IDictionary<Language, DictionaryGeneration> Dictionaries { get; private set; }

		/// <summary>
		/// 音源
		/// </summary>
		public IEnumerable<SoundSourceGeneration> SoundSources { get; private set; }

		internal SoundEngineGeneration(string title, Version version, IDictionary<Language, VocalizerSetting> dictionaries, IEnumerable<VocalizerSetting> soundSources) : base(version)
		{
			this.title = title;
			this.Dictionaries = dictionaries.ToDictionary(item => item.Key, item => new DictionaryGeneration(item.Key, ParseVersion(item.Value.Version)));
			this.SoundSources = soundSources.Select(item => new SoundSourceGeneration(item.Id, item.Name, ParseVersion(item.Version))).ToArray();
		}

		internal SoundEngineGeneration(string title, XElement source) : base(source)
		{
			this.title = title;
			this.Dictionaries = source.Elements("Extension").Select(item => new DictionaryGeneration(item)).GroupBy(item => item.Language).ToDictionary(item => item.Key, item => item.Last());
			this.SoundSources = source.Elements(SoundSourceGeneration.ElementName).Select(item => new SoundSourceGeneration(item)).ToArray();
		}

		public override XElement ToXElement() => this.ToXElement(true, null);

		/// <summary>
		/// The engine and its dictionaries, and, when includesSoundSources, the voices that match
		/// selector (all voices without one).
		/// </summary>
		public XElement ToXElement(bool includesSoundSources, Func<SoundSourceGeneration, bool> selector)
		{
			var result = base.ToXElement();
			result.Add(this.Dictionaries.Values.Select(item => item.ToXElement()));
			if (includesSoundSources)
			{
				result.Add(this.SoundSources.Where(item => selector == null || selector(item)).Select(item => item.ToXElement()));
			}
			return result;
		}

		private static Version ParseVersion(string value)
		{
			Version version;
			return Version.TryParse(value, out version) ? version : new Version(0, 0);
		}
	}

	/// <summary>
	/// 音源のバージョン
	/// </summary>
	public sealed class SoundSourceGeneration : GenerationBase
	{
		internal const string ElementName = "SoundSource";

		protected override string Title => ElementName;

		public string Id { get; private set; }

		public string Name { get; private set; }

		public SoundSourceGeneration(string id, string name, Version version) : base(version)
		{
			this.Id = id;
			this.Name = name;
		}

		public SoundSourceGeneration(XElement source) : base(source)
		{
			this.Id = source.AttributeOf("Id");
			this.Name = source.AttributeOf("Name");
		}

		public override XElement ToXElement()
		{
			var result = base.ToXElement();
			result.Add(new XAttribute("Id", this.Id ?? string.Empty), new XAttribute("Name", this.Name ?? string.Empty));
			return result;
		}
	}
}
