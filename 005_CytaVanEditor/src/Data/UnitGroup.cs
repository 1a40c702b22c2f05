using System;
using System.Globalization;
using System.Xml.Linq;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using Color = System.Windows.Media.Color;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// A track: the units of one category that share its Id as their GroupId, with the track's name,
	/// cast, colour and mixing settings. Saved as a "Group" element of the scene.
	/// </summary>
	public sealed class UnitGroup : PreservableModel
	{
		public Guid Id { get; private set; }

		public UnitCategory Category { get; private set; }

		#region Name
		string name;
		[MonitoringChanges]
		public string Name
		{
			get { return name; }
			set { if (name != value) { name = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region CastId
		string castId;
		/// <summary>
		/// The cast of a song or talk track (a talk track's new lines take it); audio tracks leave
		/// it null.
		/// </summary>
		[MonitoringChanges]
		public string CastId
		{
			get { return castId; }
			set { if (castId != value) { castId = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region Color
		Color color;
		[MonitoringChanges]
		public Color Color
		{
			get { return color; }
			set { if (color != value) { color = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region Volume
		double volume;
		/// <summary>
		/// トラック音量（dB）
		/// </summary>
		[MonitoringChanges]
		public double Volume
		{
			get { return volume; }
			set { if (volume != value) { volume = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region Pan
		double pan;
		/// <summary>
		/// 定位（-1 = 左, 0 = 中央, 1 = 右）
		/// </summary>
		[MonitoringChanges]
		public double Pan
		{
			get { return pan; }
			set { if (pan != value) { pan = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region IsMuted
		bool isMuted;
		[MonitoringChanges]
		public bool IsMuted
		{
			get { return isMuted; }
			set { if (isMuted != value) { isMuted = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region IsSolo
		bool isSolo;
		[MonitoringChanges]
		public bool IsSolo
		{
			get { return isSolo; }
			set { if (isSolo != value) { isSolo = value; NotifyPropertyChanged(); } }
		}
		#endregion

		#region Height
		double height;
		/// <summary>
		/// The track's height on the timeline as the user left it; 0 leaves it to the view.
		/// </summary>
		public double Height
		{
			get { return height; }
			set { if (height != value) { height = value; NotifyPropertyChanged(); } }
		}
		#endregion

		public UnitGroup(UnitCategory category, string name = null, string castId = null)
		{
			Id = Guid.NewGuid();
			Category = category;
			this.name = name ?? string.Empty;
			// A new talk track without a given cast takes the first available talk voice, as a new line does (TextVocal).
			this.castId = castId ?? (category == UnitCategory.TextVocal ? ObjectHolder.ProductLibrary.InitialTalkVocalSource?.Id : null);
			color = DefaultColorOf(category);
		}

		/// <summary>
		/// Missing or unreadable values keep the defaults of a new track of the category; a missing
		/// Id gives a new one.
		/// </summary>
		public UnitGroup(XElement element)
			: this(ParseCategory(element.AttributeOf("Category")))
		{
			Guid id;
			if (Guid.TryParse(element.AttributeOf("Id"), out id)) { Id = id; }
			name = element.AttributeOf("Name");
			var cast = element.AttributeOf("CastId");
			castId = string.IsNullOrEmpty(cast) ? null : cast;
			uint argb;
			var colorText = element.AttributeOf("Color").TrimStart('#');
			if (uint.TryParse(colorText, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out argb))
			{
				color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
			}
			double value;
			if (double.TryParse(element.AttributeOf("Volume"), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { volume = value; }
			if (double.TryParse(element.AttributeOf("Pan"), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { pan = value; }
			if (double.TryParse(element.AttributeOf("Height"), NumberStyles.Float, CultureInfo.InvariantCulture, out value)) { height = value; }
			bool flag;
			if (bool.TryParse(element.AttributeOf("IsMuted"), out flag)) { isMuted = flag; }
			if (bool.TryParse(element.AttributeOf("IsSolo"), out flag)) { isSolo = flag; }
		}

		public override XElement ToXElement()
		{
			var element = new XElement("Group",
				new XAttribute("Id", Id),
				new XAttribute("Category", Category),
				new XAttribute("Name", Name ?? string.Empty),
				new XAttribute("Color", string.Format(CultureInfo.InvariantCulture, "#{0:X2}{1:X2}{2:X2}{3:X2}", Color.A, Color.R, Color.G, Color.B)),
				new XAttribute("Volume", Volume.ToString("R", CultureInfo.InvariantCulture)),
				new XAttribute("Pan", Pan.ToString("R", CultureInfo.InvariantCulture)),
				new XAttribute("Height", Height.ToString("R", CultureInfo.InvariantCulture)),
				new XAttribute("IsMuted", IsMuted),
				new XAttribute("IsSolo", IsSolo));
			if (!string.IsNullOrEmpty(CastId))
			{
				element.Add(new XAttribute("CastId", CastId));
			}
			return element;
		}

		private static UnitCategory ParseCategory(string value)
		{
			UnitCategory category;
			return Enum.TryParse(value, out category) ? category : UnitCategory.Unknown;
		}

		/// <summary>
		/// トラック種別ごとの既定色（トーク：青、ソング：赤紫、オーディオ：緑）
		/// </summary>
		private static Color DefaultColorOf(UnitCategory category)
		{
			switch (category)
			{
				case UnitCategory.TextVocal: return Color.FromRgb(0x4F, 0x9F, 0xE0);
				case UnitCategory.SingerSong: return Color.FromRgb(0xE0, 0x6F, 0x9F);
				case UnitCategory.OuterAudio: return Color.FromRgb(0x7F, 0xBF, 0x5F);
				default: return Color.FromRgb(0x9F, 0x9F, 0x9F);
			}
		}
	}
}
