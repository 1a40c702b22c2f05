/*
 * Adds an optional start time and duration to a unit. Each raises change notification only when
 * its value really changes, and each is stored as TimeSpan text that the XML constructor parses
 * back.
 */
using System;
using System.Diagnostics.Contracts;
using System.Xml.Linq;
using Microsoft.Practices.EnterpriseLibrary.Logging;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Data
{
	public abstract class TimedUnit : Unit
	{
		#region StartTime
		TimeSpan? startTime;
		[MonitoringChanges]
		public TimeSpan? StartTime
		{
			get { return startTime; }
			set
			{
				if (startTime != value)
				{
					startTime = value;
					NotifyPropertyChanged();
				}
			}
		}
		#endregion

		#region Duration
		/// <summary>
		/// Starts at zero, not null; since a null Duration is not written, it loads back as zero.
		/// </summary>
		TimeSpan? duration = TimeSpan.Zero;
		[MonitoringChanges]
		public TimeSpan? Duration
		{
			get { return duration; }
			set
			{
				if (duration != value)
				{
					duration = value;
					NotifyPropertyChanged();
				}
			}
		}
		#endregion

		protected TimedUnit()
		{ }

		protected TimedUnit(XElement element) : base(element)
		{
			try
			{
				{
					string attrValue = element.AttributeOf("StartTime");
					TimeSpan value;
					// A missing or unparsable value leaves the default, which is a null start time
					// and a zero duration.
					if (!string.IsNullOrWhiteSpace(attrValue) && TimeSpan.TryParse(attrValue, out value)) StartTime = value;
				}

				{
					string attrValue = element.AttributeOf("Duration");
					TimeSpan value;
					if (!string.IsNullOrWhiteSpace(attrValue) && TimeSpan.TryParse(attrValue, out value)) Duration = value;
				}
			}
			catch(Exception e)
			{
				CytaVan.Editor.Utilities.Logger.WriteErrorLog(e);
			}
		}

		public override XElement ToXElement()
		{
			var element = base.ToXElement();
			
			// The text takes a form such as 00:01:30, which TimeSpan.TryParse accepts.
			if(StartTime != null)
				element.Add(new XAttribute("StartTime", StartTime.ToString()));

			if(Duration != null)
				element.Add(new XAttribute("Duration", Duration.ToString()));

			return element;
		}
	}
}
