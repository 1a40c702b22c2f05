/*
 * Models a song unit on a timed scene track that holds a cast id and a language, while its notes
 * live in the song editor keyed by the unit's group id. Loading from XML queues the Song element
 * for the editor on the UI dispatcher at data-bind priority, so it runs after construction. Saving
 * pulls the song XML back from the editor. Modification tracking combines the unit's own sensor
 * with the editor's.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Linq;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	public sealed class SingerSong : TimedUnit, ICastable
	{
		private String castId;

		public override UnitCategory Category => UnitCategory.SingerSong;

		[MonitoringChanges]
		public String CastId
		{
			get => castId;
			set
			{
				if (castId != value)
				{
					castId = value;
					NotifyPropertyChanged("CastId");
					// A null or empty id keeps the previous Language; otherwise Language follows
					// the vocal source the library finds for the id.
					if (!String.IsNullOrEmpty(value))
					{
						switch (Category)
						{
							case UnitCategory.TextVocal:
								{
									Language = ObjectHolder.ProductLibrary.GetAvailableTalkVocalSource(value).Language;
									break;
								}
							case UnitCategory.SingerSong:
								{
									Language = ObjectHolder.ProductLibrary.GetAvailableSongVocalSource(value).Language;
									break;
								}
						}
					}
				}
			}
		}

		public Language Language { get; private set; }

		#region Implementation of IPreservable

		/// <summary>
		/// Modified when either the unit's tracked properties or the editor's song for this group
		/// has changed.
		/// </summary>
		public override Boolean HasModified => base.HasModified || ObjectHolder.SongEditorHasModifiedOf(GroupId.Value);

		public override void CommitSensing()
		{
			base.CommitSensing();
			ObjectHolder.SongEditorCommitSensing();
		}

		#endregion

		public SingerSong()
		{
			// The field is set directly, so no change notification fires and Language keeps its
			// default value.
			castId = ObjectHolder.ProductLibrary.InitialSongVocalSource.Id;
		}

		public SingerSong(String castId)
		{
			this.castId = castId;
		}

		public SingerSong(XElement element)
			: base(element)
		{
			try
			{
				castId = element.AttributeOf("CastId");
				if (String.IsNullOrEmpty(castId))
				{
					castId = "A";
				}

				Language language;
				// A missing or unparsable Language attribute falls back to Japanese.
				Language = Enum.TryParse(element.AttributeOf("Language"), out language) ? language : Language.Japanese;

				// The queued action runs after this constructor returns, so exceptions inside it
				// are not caught by this try block.
				App.Current.Dispatcher.BeginInvoke(DispatcherPriority.DataBind, new Action(() =>
				{
					// The song is loaded only if the current scene already holds a unit group with
					// this GroupId.
					if (App.Current.MainWindowCircuit.CurrentScene.UnitGroups.Any(item => item.Id == GroupId))
					{
						Int32 result = ObjectHolder.SongEditor.SetSongXml(GroupId.Value, element.ElementOf("Song"), App.Current.IndependentProperties.IsConductorImportOfSong);
						if (App.Current.MainWindowCircuit.CurrentScene.UnitGroups.FirstOrDefault(item => item.Id == GroupId).IsFrozen)
						{
							ObjectHolder.SongEditor.UnsetVoice(GroupId.Value);
						}
						var messageBuilder = new StringBuilder();
						// Bits 2 and 4 pick one note-revision message. For example, result 26 = 16
						// + 8 + 2 shows the location message, the trimmed-ties message and the
						// alpha-limit message, one per line.
						switch (result & 6)
						{
							case 2:
								messageBuilder.AppendLine(Resources.Message_Information_RevisedNoteLocation);
								break;
							case 4:
								messageBuilder.AppendLine(Resources.Message_Information_RevisedNoteDuration);
								break;
							case 6:
								messageBuilder.AppendLine(Resources.Message_Information_RevisedNoteLocationAndDuration);
								break;
						}
						if ((result & 8) != 0)
						{
							messageBuilder.AppendLine(Resources.Message_Information_TrimmedSurplusTies);
						}
						if ((result & 16) != 0)
						{
							messageBuilder.AppendLine(Resources.Message_Information_RevisedLowerLimitOfAlphaForCVS);
						}
						if (messageBuilder.Length > 0)
						{
							Notice.ShowInformation(messageBuilder.ToString());
						}
						// Set after the first load, so every later load passes true to SetSongXml.
						App.Current.IndependentProperties.IsConductorImportOfSong = true;
						Duration = ObjectHolder.SongEditor.GetSongLength(GroupId.Value);
					}
				}));
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
			}
		}

		public override XElement ToXElement()
		{
			var element = base.ToXElement();
			// When CastId is empty the attribute is left out, and reading the file back turns it
			// into "A".
			if (!String.IsNullOrEmpty(CastId))
			{
				element.Add(new XAttribute("CastId", CastId));
			}
			element.Add(new XAttribute("Language", Language));
			var song = ObjectHolder.SongEditor.GetSongXml(GroupId.Value);
			if (song != null)
			{
				element.Add(song);
			}
			return element;
		}
	}
}
