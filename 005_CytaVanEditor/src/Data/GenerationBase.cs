using System;
using System.Xml.Linq;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// The version of one part of the program that wrote a file (program, engine, dictionary, voice),
	/// saved as an element named by Title with a Version attribute.
	/// </summary>
	public abstract class GenerationBase
	{
		/// <summary>
		/// 種類を表す文字列（要素名）
		/// </summary>
		protected abstract string Title { get; }

		public Version Version { get; private set; }

		protected GenerationBase(Version version)
		{
			this.Version = version ?? new Version(0, 0);
		}

		/// <summary>
		/// A missing or unreadable Version attribute gives 0.0.
		/// </summary>
		protected GenerationBase(XElement source)
		{
			Version version;
			this.Version = Version.TryParse(source.AttributeOf("Version"), out version) ? version : new Version(0, 0);
		}

		public virtual XElement ToXElement()
		{
			return new XElement(this.Title, new XAttribute("Version", this.Version));
		}
	}
}
