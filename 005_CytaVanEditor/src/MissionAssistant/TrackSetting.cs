/*
 * Reads and writes the timeline track settings as XML: the auto-alignment interval, two overlap
 * and output flags, and the tracks a new scene starts with. The XElement constructor parses each
 * child leniently, so missing, malformed or negative values fall back to defaults instead of
 * throwing. ToXElement appends the same children after the base class output in forms those
 * parsers accept, so a saved element reads back unchanged. TrackDefinition follows the same
 * pattern for each Track element, keeping its fields as attributes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using CytaVan.Editor.Data;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// トラック（タイムライン）の設定です。
    /// </summary>
    public sealed class TrackSetting : XmlSettingBase
    {
        /// <summary>
        /// Shared by the parameterless constructor and by the XElement constructor's fallback, so
        /// both start from the same 0.5 seconds.
        /// </summary>
        private static readonly TimeSpan defaultAutoAlignmentInterval = TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// 自動整列時の要素間の間隔
        /// </summary>
        public TimeSpan AutoAlignmentInterval { get; set; }

        /// <summary>
        /// オーディオトラックの要素に他のトラックの要素が重なることを許すかどうか
        /// </summary>
        public bool AllowsInterruptForAudio { get; set; }

        /// <summary>
        /// 書き出すファイルにも要素間の間隔を付けるかどうか
        /// </summary>
        public bool AppliesIntervalToOutputFile { get; set; }

        /// <summary>
        /// 新しいシーンに最初から作るトラック
        /// </summary>
        public List<TrackDefinition> InitialTracks { get; private set; }

        public TrackSetting()
            : base("TrackSetting")
        {
            AutoAlignmentInterval = defaultAutoAlignmentInterval;
            InitialTracks = new List<TrackDefinition>();
        }

        public TrackSetting(XElement source)
            : base(source)
        {
            double seconds;
            // Seconds are parsed with the invariant culture so a comma-decimal locale reads "0.25"
            // as 250 ms. "abc", a missing value or "-1" all give the 0.5 s default.
            AutoAlignmentInterval = double.TryParse(source.ElementOf("AutoAlignmentInterval").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds >= 0.0
                ? TimeSpan.FromSeconds(seconds)
                : defaultAutoAlignmentInterval;
            bool flag;
            // Anything bool.TryParse rejects, including a missing value, leaves the flag false.
            AllowsInterruptForAudio = bool.TryParse(source.ElementOf("AllowsInterruptForAudio").Value, out flag) ? flag : false;
            AppliesIntervalToOutputFile = bool.TryParse(source.ElementOf("AppliesIntervalToOutputFile").Value, out flag) ? flag : false;
            // Each Track child under InitialTracks becomes one TrackDefinition, in document order.
            InitialTracks = source.ElementOf("InitialTracks").Elements("Track").Select(item => new TrackDefinition(item)).ToList();
        }

        public override XElement ToXElement()
        {
            var source = base.ToXElement();
            // The "R" format writes the seconds so that they parse back to the same double.
            source.Add(
                new XElement("AutoAlignmentInterval", AutoAlignmentInterval.TotalSeconds.ToString("R", CultureInfo.InvariantCulture)),
                new XElement("AllowsInterruptForAudio", AllowsInterruptForAudio),
                new XElement("AppliesIntervalToOutputFile", AppliesIntervalToOutputFile),
                new XElement("InitialTracks", InitialTracks.Select(item => item.ToXElement()))
            );
            return source;
        }
    }

    /// <summary>
    /// 最初から作るトラックの定義：種類、キャスト、名前、最初に選択するかどうか
    /// </summary>
    public sealed class TrackDefinition
    {
        public UnitCategory Category { get; set; }
        public string CastId { get; set; }
        public string Name { get; set; }
        public bool IsSelected { get; set; }

        public TrackDefinition(UnitCategory category, string castId = null, string name = null)
        {
            Category = category;
            CastId = castId;
            // A null name is kept as empty text.
            Name = name ?? string.Empty;
        }

        public TrackDefinition(XElement source)
        {
            UnitCategory category;
            // A missing or unknown category falls back to TextVocal.
            Category = Enum.TryParse(source.AttributeOf("Category"), out category) ? category : UnitCategory.TextVocal;
            var castId = source.AttributeOf("CastId");
            // An empty cast id is kept as null, which matches ToXElement leaving the attribute
            // out, so no cast survives a save and reload unchanged.
            CastId = string.IsNullOrEmpty(castId) ? null : castId;
            Name = source.AttributeOf("Name");
            bool flag;
            // Only a value that parses as true selects the track; anything else leaves it
            // unselected.
            IsSelected = bool.TryParse(source.AttributeOf("IsSelected"), out flag) && flag;
        }

        public XElement ToXElement()
        {
            var element = new XElement("Track",
                new XAttribute("Category", Category),
                new XAttribute("Name", Name ?? string.Empty),
                new XAttribute("IsSelected", IsSelected));
            // The CastId attribute is written only when there is a cast, which the XElement
            // constructor reads back as null.
            if (!string.IsNullOrEmpty(CastId))
            {
                element.Add(new XAttribute("CastId", CastId));
            }
            return element;
        }
    }
}
