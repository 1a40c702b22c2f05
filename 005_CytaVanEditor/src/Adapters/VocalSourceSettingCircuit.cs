/*
 * Lists the available voice sources of one data kind. Each source offers a choice between its
 * latest version and its older ones. The chosen versions are written back into the specifications
 * dictionary passed in. Items read their initial choice from that dictionary, and Submit compares
 * each choice with the stored value and updates only the entries that differ.
 */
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
		/// <summary>
		/// This is the caller's dictionary itself, not a copy, so Submit changes it in place.
		/// </summary>
		readonly Dictionary<string, string> specifications;
		
		/// <summary>
		/// The voices of one kind over the version choices given (those of the settings being
		/// edited), which Submit writes back.
		/// </summary>
		public VocalSourceSettingCircuit(DataKind dataKind, Dictionary<string, string> specifications)
		{
			VocalSourceSettings = new ObservableCollection<VocalSourceSettingItem>(
				ObjectHolder.ProductLibrary.GetAvailableVocalSources(dataKind).Select(item => new VocalSourceSettingItem(item, specifications)));
			
			this.specifications = specifications;
		}
		
		public IEnumerable<string> Submit()
		{
			var source = this.specifications;
			var modifiedList = new List<string>();
			
			foreach (var item in this.VocalSourceSettings)
			{
				// A missing key counts as empty, which is the latest-version value, so an
				// untouched item on the latest entry is not reported; for example, stored "1.2"
				// with the latest chosen writes an empty string and reports the id.
				if (item.SelectedVersion != source.GetValueOrDefault(item.Id, string.Empty))
				{
					source[item.Id] = item.SelectedVersion;
					modifiedList.Add(item.Id);
				}
			}
			
			// Ids whose stored version changed, in the order of the list.
			return modifiedList;
		}
	}
	
	public sealed class VocalSourceSettingItem : ViewModelBase
	{
		public string Id { get; private set; }
		
		public string Label { get; private set; }
		
		/// <summary>
		/// Pairs of display text and stored value: first the current version marked as latest with
		/// an empty value, then the other versions in reverse order, each stored as itself.
		/// </summary>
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
		
		public VocalSourceSettingItem(VocalizerSetting setting, Dictionary<string, string> specifications)
		{
			this.Id = setting.Id;
			this.Label = setting.Name;
			this.Versions = new[]
			{
				new[] { Tuple.Create(string.Format("{0}{1}", setting.Version, Resources.VocalSourceVersionDialog_LatestMark), string.Empty) },
				setting.AvailableOtherVersions.Select(item => Tuple.Create(item, item)).Reverse()
			}.SelectMany(item => item).ToArray();
			
			// A source with no stored choice starts on the latest entry.
			this.SelectedVersion = specifications.GetValueOrDefault(setting.Id, string.Empty);
		}
	}
}
