using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	public sealed class Sequence : ModelBase, IPreservable
	{
		public String Id { get; private set; }

		[MonitoringChanges] public ObservableCollection<Scene> Scenes { get; private set; }
		public UserGlossary UserGlossary { get; private set; }

		public UserGlossaryForChinese ChineseUserGlossary { get; private set; }

		public PhraseClipCatalogue PhraseClipCatalogue { get; private set; }

		#region IPreservable.Members

		public AlterationSensor Sensor { get; private set; }

		/// <summary>
		/// Setting sensitivity on the sequence also sets it on every scene it currently holds;
		/// scenes added later are not touched.
		/// </summary>
		public Boolean IsSensitive
		{
			set
			{
				Sensor.IsSensitive = value;
				Scenes.ForEach(item => item.IsSensitive = value);
			}
		}

		/// <summary>
		/// A sequence counts as modified when its own sensor or any scene reports a change.
		/// </summary>
		public Boolean HasModified
		{
			get
			{
				if (Sensor.HasModified) { return true; }
				return Scenes.Any(item => item.HasModified);
			}
		}

		public void CommitSensing()
		{
			Sensor.CommitSensing();
			Scenes.ForEach(item => item.CommitSensing());
		}

		#endregion

		public Sequence()
		{
			Id = String.Empty;
			Scenes = new ObservableCollection<Scene>();
			UserGlossary = new UserGlossary();
			ChineseUserGlossary = new UserGlossaryForChinese();
			PhraseClipCatalogue = new PhraseClipCatalogue();
			Sensor = new AlterationSensor(this);
		}

		public Sequence(XElement element)
		{
			try
			{
				Id = element.AttributeOf("Id");
				// Scenes are built before the sensor exists, so building them is not seen as a
				// change to this sequence.
				Scenes = new ObservableCollection<Scene>(element.Elements("Scene").Select(item => new Scene(item)));
				Sensor = new AlterationSensor(this);

				var glossaryElement = element.Element("UserGlossary");
				// Without a UserGlossary element, the glossary holds the user's stored words alone.
				// XML reads line breaks back as "\n", so both forms separate the lines.
				UserGlossary = glossaryElement != null
					? new UserGlossary(glossaryElement.ElementOf("DirectDefinition").Value.Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries))
					: new UserGlossary();
				ChineseUserGlossary = new UserGlossaryForChinese();

				PhraseClipCatalogue = new PhraseClipCatalogue();
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
				throw;
			}
		}

		/// <summary>
		/// Id, the scenes and the Japanese user glossary's words are written; the Chinese glossary and
		/// the clip catalogue live in their own files.
		/// </summary>
		public XElement ToXElement() => new XElement("Sequence",
				new XAttribute("Id", Id),
				Scenes.Select(item => item.ToXElement()).ToArray(),
				new XElement("UserGlossary",
					new XElement("DirectDefinition", String.Join(Environment.NewLine, UserGlossary.Phrases.Select(item => item.ToString_20160511版()))))
			);
	}
}
