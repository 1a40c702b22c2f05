/*
 * Base of every unit model: it holds the version, Id, category and optional group Guid, and builds
 * the Unit element that derived classes extend with their own attributes.
 */
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	public abstract class Unit : PreservableModel
	{
		public abstract UnitCategory Category { get; }
		public virtual Version CurrentVersion => MissionAssistant.ObjectHolder.FirstVersion.Value;

		// この Unit の Version
		public Version ThisVersion { get; private set; }

		public string Id { get; private set; }

		#region GroupId
		Guid? groupId;
		[MonitoringChanges]
		public Guid? GroupId
		{
			get { return groupId; }
			set
			{
				if (groupId != value)
				{
					groupId = value;
					NotifyPropertyChanged();
				}
			}
		}
		#endregion

		protected Unit()
		{
			ThisVersion = CurrentVersion;
			Id = string.Empty;
		}

		/// <summary>
		/// A bad version falls back to FirstVersion and loading continues. A malformed Group string
		/// makes the Guid constructor throw; the error is logged and GroupId stays null.
		/// </summary>
		protected Unit(XElement element) : this()
		{
			try
			{
				try
				{
					ThisVersion = new Version(element.AttributeOf("Version"));
				}
				catch
				{
					// Version が「0.0.*」のようにデシリアライズに失敗したときは呼び出す
					System.Diagnostics.Trace.WriteLine("　※直前に発生した例外は Unit のバージョンによるもの");
					ThisVersion = MissionAssistant.ObjectHolder.FirstVersion.Value;
				}
				Id = element.AttributeOf("Id");
				string groupStr = element.AttributeOf("Group");

				if (!string.IsNullOrWhiteSpace(groupStr))
				{
					GroupId = new Guid(groupStr);
				}
			}
			catch (Exception e)
			{
				CytaVan.Editor.Utilities.Logger.WriteErrorLog(e);
			}
		}

		public override XElement ToXElement()
		{
			var element = new XElement("Unit",
				new XAttribute("Version", CurrentVersion.ToString(2)),
				new XAttribute("Id", Id),
				new XAttribute("Category", Category));

			if (GroupId != null)
			{
				element.Add(new XAttribute("Group", GroupId));
			}  // さもなくば、XAttribute("Group", "") が挿入される

			return element;
		}
	}
}
