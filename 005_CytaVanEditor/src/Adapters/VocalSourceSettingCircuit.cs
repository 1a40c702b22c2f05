using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Properties;

namespace CytaVan.Editor.Adapters
{
	public sealed class VocalSourceSettingCircuit : ViewModelBase
	{
		public ObservableCollection<VocalSourceSettingItem> VocalSourceSettings { get; private set; }
		DataKind dataKind;
		
		public VocalSourceSettingCircuit(DataKind dataKind)
		{
			VocalSourceSettings = new ObservableCollection<VocalSourceSettingItem>(
				ObjectHolder.ProductLibrary.GetAvailableVocalSources(dataKind).Select(item => new VocalSourceSettingItem(item)));
			
			this.dataKind = dataKind;
		}
		
		/// <summary>
		/// Writes only entries whose chosen version differs from the stored one and returns their
		/// ids; a missing entry counts as the empty string, so choosing the latest leaves it
		/// absent.
		/// </summary>
		public IEnumerable<string> Submit()
		{
			var source = ObjectHolder.RuntimeSettings.Ambient.VocalSourceSpecifications[dataKind];
			var modifiedList = new List<string>();
			
			foreach (var item in this.VocalSourceSettings)
			{
				if (item.SelectedVersion != source.GetValueOrDefault(item.Id, string.Empty))
				{
					source[item.Id] = item.SelectedVersion;
					modifiedList.Add(item.Id);
				}
			}
			
			return modifiedList;
		}
	}
	
	public sealed class VocalSourceSettingItem : ViewModelBase
	{
		public string Id { get; private set; }
		
		public string Label { get; private set; }
		
		public IEnumerable Versions { get; private set; }
		
		string selectedVersion;
		public string SelectedVersion
		{
			get { return selectedVersion; }
			set
			{
				if (selectedVersion == value) return;
				
				selectedVersion = value;
				NotifyPropertyChanged("SelectedVersion");
			}
		}
		
		public VocalSourceSettingItem(VocalizerSetting setting)
		{
			this.Id = setting.Id;
			this.Label = setting.Name;
			// The first choice is the current version plus the latest mark, with an empty value
			// meaning "latest"; other versions follow in reverse of the order given, each shown
			// and stored as itself.
			this.Versions = new[]
			{
				new[] { Tuple.Create(string.Format("{0}{1}", setting.Version, Resources.VocalSourceVersionDialog_LatestMark), string.Empty) },
				setting.AvailableOtherVersions.Select(item => Tuple.Create(item, item)).Reverse()
			}.SelectMany(item => item).ToArray();
			
			// Category must parse as a DataKind name or Enum.Parse throws; a source with no stored
			// choice starts on the latest entry.
			this.SelectedVersion = ObjectHolder.RuntimeSettings.Ambient.VocalSourceSpecifications[(DataKind)Enum.Parse(typeof(DataKind), setting.Category)]
				.GetValueOrDefault(setting.Id, string.Empty);
		}
	}
}
