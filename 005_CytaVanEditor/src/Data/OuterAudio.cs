/*
 * Holds an audio file placed on the timeline. The base class reads and writes the shared unit
 * data, and this class adds only the FilePath attribute, which it reads on load and appends on
 * save.
 */
using System;
using System.IO;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// An audio file placed on the timeline (BGM track); saved as a "Unit" element with its FilePath.
	/// </summary>
	public sealed class OuterAudio : TimedUnit
	{
		public override UnitCategory Category => UnitCategory.OuterAudio;

		#region FilePath
		string filePath = string.Empty;
		[MonitoringChanges]
		public string FilePath
		{
			get { return filePath; }
			set
			{
				if (filePath != value)
				{
					filePath = value;
					NotifyPropertyChanged();
				}
			}
		}
		#endregion

		/// <summary>
		/// Checks the disk on every read and raises no notification. IsValid needs only a non-empty
		/// path, so it can stay true while this turns false.
		/// </summary>
		public bool SourceIsExisting => !string.IsNullOrEmpty(FilePath) && File.Exists(FilePath);

		public override bool IsValid => !string.IsNullOrEmpty(FilePath);

		public OuterAudio()
		{ }

		public OuterAudio(XElement element) : base(element)
		{
			// Sets the field directly, so loading raises no PropertyChanged.
			filePath = element.AttributeOf("FilePath");
		}

		public override XElement ToXElement()
		{
			var element = base.ToXElement();
			element.Add(new XAttribute("FilePath", FilePath ?? string.Empty));
			return element;
		}
	}
}
