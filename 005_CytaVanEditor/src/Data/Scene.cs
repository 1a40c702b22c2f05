using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;
using CytaVan.ToolBarControl;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// One scene of a project: its tracks (groups), the units on them, the sound setting and the song
	/// editor's state. Saved as a "Scene" element of the sequence.
	/// </summary>
	public sealed class Scene : ModelBase, IPreservable
	{
		[MonitoringChanges] public ObservableCollection<UnitGroup> UnitGroups { get; private set; }
		[MonitoringChanges] public ObservableCollection<Unit> Units { get; private set; }
		public AudioControl AudioControl { get; private set; }

		#region ソングエディタの状態

		/// <summary>
		/// クオンタイズ（ティック数）
		/// </summary>
		public int SongEditorQuantizeSetting { get; set; }

		/// <summary>
		/// 解析モード
		/// </summary>
		public int SongEditorModeSetting { get; set; }

		/// <summary>
		/// 編集ツール（0 矢印, 1 ペン, 2 ライン, 3 消しゴム, 4 一括選択）
		/// </summary>
		public int SongEditorToolSetting { get; set; }

		public AnalyzeFlags SongEditorDetailReferenceState { get; set; }
		public AnalyzeFlags SongEditorDetailReferenceOldState { get; set; }

		/// <summary>
		/// 1 小節の幅とノートの高さ（ソングエディタの既定値 80, 14 から）
		/// </summary>
		public double SongEditorHorizontalScale { get; set; } = 80d;
		public double SongEditorVerticalScale { get; set; } = 14d;

		/// <summary>
		/// 左右に並ぶ枠の幅（[1] が右の枠）
		/// </summary>
		public GridLength[] SongEditorHorizontalPartitioningWidths { get; } = { new GridLength(1d, GridUnitType.Star), new GridLength(64d) };

		#endregion

		#region IPreservable.Members

		public AlterationSensor Sensor { get; private set; }

		/// <summary>
		/// Passes the setting to the sound setting, the groups and the units held now.
		/// </summary>
		public Boolean IsSensitive
		{
			set
			{
				Sensor.IsSensitive = value;
				AudioControl.IsSensitive = value;
				UnitGroups.ForEach(item => item.IsSensitive = value);
				Units.ForEach(item => item.IsSensitive = value);
			}
		}

		/// <summary>
		/// Modified when the scene's collections, the sound setting, a group or a unit is.
		/// </summary>
		public Boolean HasModified => Sensor.HasModified || AudioControl.HasModified || UnitGroups.Any(item => item.HasModified) || Units.Any(item => item.HasModified);

		public void CommitSensing()
		{
			Sensor.CommitSensing();
			AudioControl.CommitSensing();
			UnitGroups.ForEach(item => item.CommitSensing());
			Units.ForEach(item => item.CommitSensing());
		}

		#endregion

		public Scene()
		{
			UnitGroups = new ObservableCollection<UnitGroup>();
			Units = new ObservableCollection<Unit>();
			AudioControl = new AudioControl();
			SongEditorQuantizeSetting = 240;
			Sensor = new AlterationSensor(this);
		}

		/// <summary>
		/// Units of an unknown category are skipped; a scene without a sound setting gets a new one.
		/// </summary>
		public Scene(XElement element)
		{
			var soundSetting = element.ElementOf("SoundSetting");
			AudioControl = soundSetting.IsNullElement() ? new AudioControl() : new AudioControl(soundSetting);
			UnitGroups = new ObservableCollection<UnitGroup>(element.Elements("Group").Select(item => new UnitGroup(item)));
			Units = new ObservableCollection<Unit>(element.Elements("Unit").Select(CreateUnit).Where(item => item != null));

			var songEditor = element.ElementOf("SongEditor");
			int value;
			SongEditorQuantizeSetting = int.TryParse(songEditor.AttributeOf("Quantize"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 240;
			SongEditorModeSetting = int.TryParse(songEditor.AttributeOf("Mode"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
			SongEditorToolSetting = int.TryParse(songEditor.AttributeOf("Tool"), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : 0;
			AnalyzeFlags flags;
			SongEditorDetailReferenceState = Enum.TryParse(songEditor.AttributeOf("DetailReference"), out flags) ? flags : AnalyzeFlags.None;
			SongEditorDetailReferenceOldState = Enum.TryParse(songEditor.AttributeOf("DetailReferenceOld"), out flags) ? flags : AnalyzeFlags.None;
			double scale;
			if (double.TryParse(songEditor.AttributeOf("HorizontalScale"), NumberStyles.Float, CultureInfo.InvariantCulture, out scale)) { SongEditorHorizontalScale = scale; }
			if (double.TryParse(songEditor.AttributeOf("VerticalScale"), NumberStyles.Float, CultureInfo.InvariantCulture, out scale)) { SongEditorVerticalScale = scale; }
			if (double.TryParse(songEditor.AttributeOf("RightPaneWidth"), NumberStyles.Float, CultureInfo.InvariantCulture, out scale)) { SongEditorHorizontalPartitioningWidths[1] = new GridLength(scale); }

			// Built after the content, so loading is not seen as a change.
			Sensor = new AlterationSensor(this);
		}

		public XElement ToXElement() => new XElement("Scene",
				AudioControl.ToXElement(),
				UnitGroups.Select(item => item.ToXElement()).ToArray(),
				Units.Select(item => item.ToXElement()).ToArray(),
				new XElement("SongEditor",
					new XAttribute("Quantize", SongEditorQuantizeSetting),
					new XAttribute("Mode", SongEditorModeSetting),
					new XAttribute("Tool", SongEditorToolSetting),
					new XAttribute("DetailReference", SongEditorDetailReferenceState),
					new XAttribute("DetailReferenceOld", SongEditorDetailReferenceOldState),
					new XAttribute("HorizontalScale", SongEditorHorizontalScale.ToString("R", CultureInfo.InvariantCulture)),
					new XAttribute("VerticalScale", SongEditorVerticalScale.ToString("R", CultureInfo.InvariantCulture)),
					new XAttribute("RightPaneWidth", SongEditorHorizontalPartitioningWidths[1].Value.ToString("R", CultureInfo.InvariantCulture)))
			);

		private static Unit CreateUnit(XElement element)
		{
			UnitCategory category;
			Enum.TryParse(element.AttributeOf("Category"), out category);
			switch (category)
			{
				case UnitCategory.TextVocal: return new TextVocal(element);
				case UnitCategory.SingerSong: return new SingerSong(element);
				case UnitCategory.OuterAudio: return new OuterAudio(element);
				default: return null;
			}
		}
	}
}
