/*
 * Adds a free-text tag to a unit, stored as the Tag attribute on top of the base unit's XML
 * element.
 */
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	public class TaggedUnit : Unit
	{
		public override UnitCategory Category => UnitCategory.TaggedUnit;

		#region Tag
		string tag;
		[MonitoringChanges]
		public string Tag
		{
			get { return tag; }
			set
			{
				if (tag != value)
				{
					tag = value;
					NotifyPropertyChanged();
				}
			}
		}
		#endregion

		public TaggedUnit()
		{ }

		public TaggedUnit(XElement element) : base(element)
		{
			try
			{
				Tag = element.AttributeOf("Tag");
			}
			catch(Exception e)
			{
				CytaVan.Editor.Utilities.Logger.WriteErrorLog(e);
			}
		}

		public override XElement ToXElement()
		{
			var element = base.ToXElement();

			// A null, empty or whitespace tag is not written, so it cannot be restored on load.
			if (!string.IsNullOrWhiteSpace(Tag))
				element.Add(new XAttribute("Tag", Tag));

			return element;
		}
	}
}
