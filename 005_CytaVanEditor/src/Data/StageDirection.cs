/*
 * Holds one voice direction: five scalar voice attributes bound to a vocalizer setting, plus
 * per-component attributes built from the product library's talk vocal sources. Each constructor
 * first builds every attribute at its initial value, then the XML and copying constructors
 * overwrite values, logging and swallowing any exception. ToXElement writes the form that the XML
 * constructor reads back. Change tracking goes through each attribute's sensor: IsSensitive
 * switches sensing, HasModified reports it and CommitSensing settles it.
 */
using CytaVan.Editor.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using static CytaVan.Editor.Properties.Resources;

namespace CytaVan.Editor.Data
{
	public sealed class StageDirection : ModelBase, IPreservable
	{
		// 声の音量
		public VoiceAttribute Volume { get; set; }

		// 声の速度
		public VoiceAttribute Speed { get; set; }

		// 声の調子
		public VoiceAttribute Tone { get; set; }

		// 声の明瞭度
		public VoiceAttribute Alpha { get; set; }

		// 抑揚の付き方
		public VoiceAttribute LogF0Scale { get; set; }

		// 声の特性（統計量）
		public IEnumerable<VoiceAttribute> Components { get; private set; }

		/// <summary>
		/// Supplies the initial values that IsInitialState compares against and the setting that
		/// Duplicate builds from; AlterVocalizerSetting replaces it.
		/// </summary>
		private CytaVan.Editor.MissionAssistant.VocalizerSetting vocalizerSetting;

		// 初期状態に一致
		public bool IsInitialState
		{
			get
			{
				// Rebuilt on each read; ToDictionary throws if two components in the setting share
				// a name, and all comparisons below use exact double equality.
				var componentSettings = vocalizerSetting.Components.ToDictionary(item => item.Name, item => item.InitialValue);

				return (Volume.Value == vocalizerSetting.VolumeSetting.InitialValue &&
					Speed.Value == vocalizerSetting.SpeedSetting.InitialValue &&
					Tone.Value == vocalizerSetting.ToneSetting.InitialValue &&
					Alpha.Value == vocalizerSetting.AlphaSetting.InitialValue &&
					LogF0Scale.Value == vocalizerSetting.LogF0ScaleSetting.InitialValue &&
					Components.All(component => componentSettings.IfContainsKey(component.Name, (key, value) => component.Value == value, true)));
			}
		}

		// 感度
		public bool IsSensitive
		{
			set
			{
				// The chained assignment covers four sensors, and the next two lines set
				// LogF0Scale and every component, so all of them switch together.
				Volume.Sensor.IsSensitive = Speed.Sensor.IsSensitive = Tone.Sensor.IsSensitive = Alpha.Sensor.IsSensitive = value;
				LogF0Scale.Sensor.IsSensitive = value;
				Components.ForEach(item => item.Sensor.IsSensitive = value);
			}
		}

		// 変更があったか
		public bool HasModified => Volume.Sensor.HasModified || Speed.Sensor.HasModified || Tone.Sensor.HasModified || Alpha.Sensor.HasModified || LogF0Scale.Sensor.HasModified ||
				Components.Any(item => item.Sensor.HasModified);

		// 変更を確定    
		public void CommitSensing()
		{
			Volume.Sensor.CommitSensing();
			Speed.Sensor.CommitSensing();
			Tone.Sensor.CommitSensing();
			Alpha.Sensor.CommitSensing();
			LogF0Scale.Sensor.CommitSensing();
			Components.ForEach(item => item.Sensor.CommitSensing());
		}

		/// <summary>
		/// The five scalar attributes take their settings from the given vocalizer setting, but
		/// components come from the library's vocal sources, each starting at its own initial
		/// value.
		/// </summary>
		public StageDirection(CytaVan.Editor.MissionAssistant.VocalizerSetting vocalizerSetting)
		{
			Volume = new VoiceAttribute(VoiceAttributeType.Volume, vocalizerSetting.VolumeSetting) { Title = TalkEditor_RegulatedParameter_Volume_Title };
			Speed = new VoiceAttribute(VoiceAttributeType.Speed, vocalizerSetting.SpeedSetting) { Title = TalkEditor_RegulatedParameter_Speed_Title };
			Tone = new VoiceAttribute(VoiceAttributeType.Tone, vocalizerSetting.ToneSetting) { Title = TalkEditor_RegulatedParameter_Tone_Title };
			Alpha = new VoiceAttribute(VoiceAttributeType.Alpha, vocalizerSetting.AlphaSetting) { Title = TalkEditor_RegulatedParameter_Alpha_Title };
			LogF0Scale = new VoiceAttribute(VoiceAttributeType.LogF0Scale, vocalizerSetting.LogF0ScaleSetting) { Title = TalkEditor_RegulatedParameter_LogF0Scale_Title };

			this.vocalizerSetting = vocalizerSetting;

			// Builds one flat list in library order, so sources A with two components and B with
			// three give A's two, then B's three. That is the order ToXElement writes and
			// Duplicate and IsEqualTo pair by position.
			Components = MissionAssistant.ObjectHolder.ProductLibrary.TalkVocalSources.Aggregate(new List<VoiceAttribute>(), (result, vocalSource) =>
				{
					result.AddRange(vocalSource.Components.Select(component =>
						new VoiceAttribute(VoiceAttributeType.Component, vocalSource.Id, component.Id, component.Name)
							{ Title = component.Title, Value = component.InitialValue, InitialValue = component.InitialValue }));
					return result;
				});
		}

		/// <summary>
		/// A scalar attribute that is missing or fails both parses falls back to the setting's
		/// initial value, and a component falls back to 1.0. An exception stops loading, and the
		/// remaining values keep their initial values.
		/// </summary>
		public StageDirection(XElement element, CytaVan.Editor.MissionAssistant.VocalizerSetting vocalizerSetting) : this(vocalizerSetting)
		{
			try
			{
				Volume.Value = ToDouble(element.AttributeOf("Volume"), vocalizerSetting.VolumeSetting.InitialValue);
				Speed.Value = ToDouble(element.AttributeOf("Speed"), vocalizerSetting.SpeedSetting.InitialValue);
				Tone.Value = ToDouble(element.AttributeOf("Tone"), vocalizerSetting.ToneSetting.InitialValue);
				Alpha.Value = ToDouble(element.AttributeOf("Alpha"), vocalizerSetting.AlphaSetting.InitialValue);
				LogF0Scale.Value = ToDouble(element.AttributeOf("LogF0Scale"), vocalizerSetting.LogF0ScaleSetting.InitialValue);

				foreach (var item in element.Elements("Component"))
				{
					// Components are matched by name, and saved names with no match are dropped.
					// Where vocal sources share a name, the n-th saved element of that name goes to
					// the n-th component of it, the order in which ToXElement wrote them.
					var name = item.AttributeOf("Name");
					var component = Components.Where(_component => _component.Name == name)
						.ElementAtOrDefault(item.ElementsBeforeSelf("Component").Count(other => other.AttributeOf("Name") == name));
					if (component != null)
						component.Value = ToDouble(item.AttributeOf("Value"), 1.0);
				}
			}
			catch (Exception e)
			{
				CytaVan.Editor.Utilities.Logger.WriteErrorLog(e);
			}
		}

		public StageDirection(VoiceAttribute volume, VoiceAttribute speed, VoiceAttribute tone, VoiceAttribute alpha, VoiceAttribute logF0Scale, IEnumerable<VoiceAttribute> components,
			CytaVan.Editor.MissionAssistant.VocalizerSetting vocalizerSetting)
			: this(vocalizerSetting)
		{
			try
			{
				Volume.Value = volume.Value;
				Speed.Value = speed.Value;
				Tone.Value = tone.Value;
				Alpha.Value = alpha.Value;
				LogF0Scale.Value = logF0Scale.Value;

				// If the components argument is empty and the library has at least one component,
				// First throws. The catch then keeps the five scalar values already copied and all
				// library components.
				Components = Components.Where(item => item.Group == components.First().Group).ToArray();

				foreach (var component in components)
				{
					// SingleOrDefault throws when the kept group has two components with one name,
					// and copying stops there; given names that are not in the group are ignored.
					var item = Components.SingleOrDefault(_component => _component.Name == component.Name);
					if (item != null)
						item.Value = component.Value;
				}
			}
			catch (Exception e)
			{
				CytaVan.Editor.Utilities.Logger.WriteErrorLog(e);
			}
		}

		public XElement ToXElement()
		{
			return new XElement("Direction",
					new XAttribute("Volume", Volume.Value),
					new XAttribute("Speed", Speed.Value),
					new XAttribute("Tone", Tone.Value),
					new XAttribute("Alpha", Alpha.Value),
					new XAttribute("LogF0Scale", LogF0Scale.Value),
					Components.Select(item =>
						new XElement("Component",
							new XAttribute("Name", item.Name),
							new XAttribute("Value", item.Value.ToString("F2")))));
		}

		/// <summary>
		/// Components are rebuilt from the current library and values are copied by position. Zip
		/// stops at the shorter list, so any extra new components keep their initial values.
		/// </summary>
		public StageDirection Duplicate()
		{
			var setting = new StageDirection(vocalizerSetting)
			{
				Volume = { Value = Volume.Value },
				Speed = { Value = Speed.Value },
				Tone = { Value = Tone.Value },
				Alpha = { Value = Alpha.Value },
				LogF0Scale = { Value = LogF0Scale.Value }
			};
			setting.Components.Zip(Components, (lhs, rhs) => new
			{
				lhs,
				rhs
			}).ForEach(item => item.lhs.Value = item.rhs.Value);

			return setting;
		}

		/// <summary>
		/// Only the five scalar attributes are rebound, and passing the current setting does
		/// nothing. Components keep their values, but IsInitialState then compares them with the
		/// new setting's initial values.
		/// </summary>
		public void AlterVocalizerSetting(CytaVan.Editor.MissionAssistant.VocalizerSetting setting)
		{
			if (vocalizerSetting != setting)
			{
				vocalizerSetting = setting;
				Volume.UpdateEffectorSetting(setting.VolumeSetting);
				Speed.UpdateEffectorSetting(setting.SpeedSetting);
				Tone.UpdateEffectorSetting(setting.ToneSetting);
				Alpha.UpdateEffectorSetting(setting.AlphaSetting);
				LogF0Scale.UpdateEffectorSetting(setting.LogF0ScaleSetting);
			}
		}

		/// <summary>
		/// Returns the components added. With none present, all library components are built and
		/// returned. Otherwise only sources whose Id matches no existing Group are added, so
		/// components from A and B with a library of A, B and C append and return C's components.
		/// </summary>
		public IEnumerable<VoiceAttribute> PickComponentDifferencesUp()
		{
			if (Components.IsNullOrEmpty())
			{
				Components = MissionAssistant.ObjectHolder.ProductLibrary.TalkVocalSources.Aggregate(new List<VoiceAttribute>(), (result, vocalSource) =>
					{
						result.AddRange(vocalSource.Components.Select(component =>
							new VoiceAttribute(VoiceAttributeType.Component, vocalSource.Id, component.Id, component.Name)
								{ Title = component.Title, Value = component.InitialValue, InitialValue = component.InitialValue }));
						return result;
					}).ToArray();
				return Components;
			}

			var increases = MissionAssistant.ObjectHolder.ProductLibrary.TalkVocalSources.Aggregate(new List<VoiceAttribute>(), (result, vocalSource) =>
				{
					if (!Components.Any(component => component.Group == vocalSource.Id))
						result.AddRange(vocalSource.Components.Select(component =>
							new VoiceAttribute(VoiceAttributeType.Component, vocalSource.Id, component.Id, component.Name)
								{ Title = component.Title, Value = component.InitialValue, InitialValue = component.InitialValue }));
					return result;
				}).ToArray();
			if (increases.Any())
				Components = Components.Concat(increases);
			return increases;
		}

		/// <summary>
		/// Compares by position, not by name, using exact equality; counts are checked first
		/// because Zip alone would stop at the shorter list.
		/// </summary>
		public bool IsEqualTo(StageDirection other)
		{
			return Volume.Value == other.Volume.Value && Speed.Value == other.Speed.Value && Tone.Value == other.Tone.Value && Alpha.Value == other.Alpha.Value && LogF0Scale.Value == other.LogF0Scale.Value && Components.Count() == other.Components.Count() && Components.Zip(other.Components, (a, b) => new
				{
					a = a.Value,
					b = b.Value
				}).All(item => item.a == item.b);
		}

		private double ToDouble(string value, double defaultValue)
		{
			// A null or empty value fails both parses and yields defaultValue.
			double result;
			// The invariant culture is tried first, as XAttribute writes doubles that way; the
			// current culture is the fallback for values formatted with it.
			return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result) || double.TryParse(value, out result) ? result : defaultValue;
		}
	}
}
