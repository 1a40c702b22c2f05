/*
 * Holds the language of a dictionary generation on top of the version data kept by GenerationBase,
 * and reads and writes it as an XML Language attribute. The XElement constructor turns the
 * attribute text into a Language value and falls back to Japanese. ToXElement appends that value
 * to the element built by the base class.
 */
using System;
using System.Linq;
using System.Xml.Linq;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// 辞書のデータ管理
	/// </summary>
	public sealed class DictionaryGeneration : GenerationBase
	{
		/// <summary>
		/// 種類を表す文字列
		/// </summary>
		protected override string Title => "Extension";

		/// <summary>
		/// 辞書の言語
		/// </summary>
		public Language Language { get; private set; }

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="language">辞書の言語</param>
		/// <param name="version">辞書のバージョン</param>
		public DictionaryGeneration(Language language, Version version) : base(version)
		{
			this.Language = language;
		}

		/// <summary>
		/// 生成
		/// </summary>
		/// <param name="source"><see cref="XElement"/></param>
		public DictionaryGeneration(XElement source) : base(source)
		{
			var language = source.AttributeOf("Language");

			if (!string.IsNullOrEmpty(language))
			{
				// The code is split on hyphen or underscore and lowered, so "en-US" and "EN_us"
				// both become [en, us].
				var languageCode = language.Split(new[] { '-', '_' }).Select(item => item.ToLower()).ToArray();

				// Codes with two or more parts compare by exact sequence, so "en-US-x" has three
				// parts, matches neither pair and falls back to Japanese.
				if (languageCode.Length >= 2)
				{
					if (languageCode.SequenceEqual(new[] { "en", "us" }))
					{
						this.Language = Language.English;
					}
					else if (languageCode.SequenceEqual(new[] { "zh", "cn" }))
					{
						this.Language = Language.Chinese;
					}
					else
					{
						this.Language = Language.Japanese;
					}
				}
				else
				{
					// A single-part value is tried as a Language member, ignoring case; any text
					// Enum.TryParse rejects gives Japanese.
					this.Language = Enum.TryParse(language, true, out Language languageTemporary) ? languageTemporary : Language.Japanese;
				}
			}
			else
			{
				this.Language = Language.Japanese;
			}
		}

		/// <summary>
		/// <see cref="XElement"/> に変換
		/// </summary>
		/// <returns><see cref="XElement"/></returns>
		public override XElement ToXElement()
		{
			var source = base.ToXElement();

			source.Add(new XAttribute("Language", this.Language));

			return source;
		}
	}
}
