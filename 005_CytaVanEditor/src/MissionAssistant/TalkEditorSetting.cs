/*
 * Builds the editor preference set either from fixed defaults or from the child elements of a
 * settings XML element, and writes it back with ToXElement under the same element names. Each
 * value read falls back to a default when parsing fails, so a partial element still yields a
 * complete object. Encodings are stored as strings and converted through ConvertToEncoding on
 * every read, with Shift-JIS as the fallback. Pause durations are kept per language as
 * symbol-to-duration maps whose empty-string key holds that language's default. The Restore
 * methods refill these maps from a source and then add back any prototype keys that are missing.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Runtime.Versioning;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Linq;
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
	public sealed class TalkEditorSetting : XmlSettingBase
	{
		/// <summary>
		/// Sets every preference to its default for a new settings object.
		/// </summary>
		public TalkEditorSetting() : base("TalkEditorSetting")
		{
			this.TextWrapping = true;
			this.ShowsOtherGroupItems = true;
			this.NavigatesOnPlayback = true;
			this.InheritsAttributesToAdditions = true;
			this.PreservesForEachCast = true;
			this.PartialPhonemesPlayback = false;
			this.ProvidesTimingData = false;
			this.ProvidesTextData = true;
			this.TrackwiseSerialNumber = true;
			this.ContinualInput = false;
			this.AutoPlaybackAfterEdit = true;
			this.AllowsInterrupt = true;
			this.EditingAffectsOtherTracksToo = true;
			this.DisplayFont = TalkEditorSetting.defaultFont;
			this.DisplayFontSize = 12;
			this.OutputEncodingSource = TalkEditorSetting.sjisEncoding.CodePage.ToString();
			this.InputEncodingSource = TalkEditorSetting.sjisEncoding.CodePage.ToString();
			this.GridColumns = TalkEditorSetting.defaultGridColumns;
			this.CastSelectionColumnWidth = new DataGridLength(29.0);
			this.CastSelectionViewStyle = CastSelectionViewStyle.Image;
			this.AnalysisNavigationMode = SongAnalysisNavigationMode.Absolute;
			this.ViewPattern = TalkEditViewPattern.Even;
			this.PhonemeGraphPlacementPattern = PhonemeGraphPlacementPattern.FillBottom;
			this.TalkAnalyzeMode = TalkAnalyzeMode.Simple;
			this.TalkAnalyzeScaleRatio = 1.0;
			this.TalkAnalyzeScaleRatio_Horizontal = 1.0;
			this.ShowsLengthLogarithmically = true;
			this.ShowsLengthManipulator = true;
			this.ShowsPhonemesByLegacyStyle = false;
			this.ShowsParametersInPercentage = false;
			// Copies each inner dictionary so that later edits to this map never change the shared
			// static prototype.
			this.PauseDurationMap = TalkEditorSetting.pauseDurationsPrototype.ToDictionary(item => item.Key, item => new Dictionary<string, double>(item.Value));
			this.ListColorPattern = TalkEditorColorSet.Stripe;
		}

		/// <summary>
		/// Reads each value on its own from the element. Bool.TryParse accepts the "true" and
		/// "false" text that ToXElement writes, in any letter case.
		/// </summary>
		public TalkEditorSetting(XElement source) : base(source)
		{
			bool boolValue;
			this.TextWrapping = (bool.TryParse(source.ElementOf("TextWrapping").Value, out boolValue) ? boolValue : true);
			// Element names such as "ShowsOtherGroupItems_v6" must stay identical to the names
			// written in ToXElement, or a saved value silently reverts to its default.
			this.ShowsOtherGroupItems = (bool.TryParse(source.ElementOf("ShowsOtherGroupItems_v6").Value, out boolValue) ? boolValue : true);
			this.NavigatesOnPlayback = (bool.TryParse(source.ElementOf("NavigatesOnPlayback").Value, out boolValue) ? boolValue : true);
			this.InheritsAttributesToAdditions = (bool.TryParse(source.ElementOf("InheritsAttributesToAdditions").Value, out boolValue) ? boolValue : true);
			// The stored PreservesForEachCast element is not read here, so this value is true
			// after every load.
			this.PreservesForEachCast = true;
			this.PartialPhonemesPlayback = (bool.TryParse(source.ElementOf("PartialPhonemesPlayback").Value, out boolValue) ? boolValue : false);
			this.ProvidesTimingData = (bool.TryParse(source.ElementOf("ProvidesTimingData").Value, out boolValue) ? boolValue : false);
			this.ProvidesTextData = (bool.TryParse(source.ElementOf("ProvidesTextData").Value, out boolValue) ? boolValue : true);
			this.TrackwiseSerialNumber = (bool.TryParse(source.ElementOf("TrackwiseSerialNumber").Value, out boolValue) ? boolValue : true);
			this.ContinualInput = (bool.TryParse(source.ElementOf("ContinualInput_v6").Value, out boolValue) ? boolValue : false);
			this.AutoPlaybackAfterEdit = (bool.TryParse(source.ElementOf("AutoPlaybackAfterEdit").Value, out boolValue) ? boolValue : true);
			this.AllowsInterrupt = (bool.TryParse(source.ElementOf("AllowsInterrupt").Value, out boolValue) ? boolValue : true);
			this.EditingAffectsOtherTracksToo = (bool.TryParse(source.ElementOf("EditingAffectsOtherTracksToo").Value, out boolValue) ? boolValue : true);
			this.DisplayFont = (Utility.FontFamilyOf(source.ElementOf("DisplayFontName").Value) ?? TalkEditorSetting.defaultFont);
			int displayFontSize;
			this.DisplayFontSize = (int.TryParse(source.ElementOf("DisplayFontSize").Value, out displayFontSize) ? displayFontSize : 12);
			string encodingSource = source.ElementOf("OutputEncoding").Value;
			// The stored text is kept only if ConvertToEncoding can build an encoding from it. For
			// example, "65001_N" is kept, while "abc" is replaced by the Shift-JIS code page
			// number as a string.
			this.OutputEncodingSource = (this.ConvertToEncoding(encodingSource) != null) ? encodingSource : TalkEditorSetting.sjisEncoding.CodePage.ToString();
			encodingSource = source.ElementOf("InputEncoding").Value;
			this.InputEncodingSource = ((this.ConvertToEncoding(encodingSource) != null) ? encodingSource : TalkEditorSetting.sjisEncoding.CodePage.ToString());
			XElement gridColumnsElement = source.Element("GridColumns_v6");
			// Accepts commas, semicolons or spaces as separators and drops empty pieces, so
			// "CastName, Text;;Track" gives three column names.
			this.GridColumns = ((gridColumnsElement != null) ? gridColumnsElement.Value.Split(new char[]
			{
				',',
				';',
				' '
			}, StringSplitOptions.RemoveEmptyEntries) : TalkEditorSetting.defaultGridColumns);
			double width;
			this.CastSelectionColumnWidth = new DataGridLength(double.TryParse(source.ElementOf("CastSelectionColumnWidth").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out width) ? width : 29.0);
			CastSelectionViewStyle castSelectionViewStyle;
			this.CastSelectionViewStyle = (Enum.TryParse<CastSelectionViewStyle>(source.ElementOf("CastSelectionViewStyle").Value, out castSelectionViewStyle) ? castSelectionViewStyle : CastSelectionViewStyle.Image);
			SongAnalysisNavigationMode analysisNavigationMode;
			this.AnalysisNavigationMode = (Enum.TryParse<SongAnalysisNavigationMode>(source.ElementOf("AnalysisNavigationMode").Value, out analysisNavigationMode) ? analysisNavigationMode : SongAnalysisNavigationMode.Relative);
			// These two flags are nullable so the code can tell a missing or unparsable flag apart
			// from an explicit false. They matter only when ViewPattern itself does not parse.
			bool? showsAttributeEditor = bool.TryParse(source.ElementOf("ShowsAttributeEditor").Value, out boolValue) ? boolValue : default(bool?);
			bool? showsPhonemeGraph = bool.TryParse(source.ElementOf("ShowsPhonemeGraph").Value, out boolValue) ? boolValue : default(bool?);
			TalkEditViewPattern viewPattern;
			// When ViewPattern does not parse and both flags are present, the flags decide the
			// pattern: true/true gives Even, true/false gives AttributeEditorOnly, and false/true
			// gives PhonemeGraphOnly. If either flag is missing, the pattern is Even.
			if (Enum.TryParse<TalkEditViewPattern>(source.ElementOf("ViewPattern").Value, out viewPattern))
			{
				this.ViewPattern = viewPattern;
			}
			else if (showsAttributeEditor != null && showsPhonemeGraph != null)
			{
				if (showsAttributeEditor.Value && showsPhonemeGraph.Value)
				{
					this.ViewPattern = TalkEditViewPattern.Even;
				}
				else if (showsAttributeEditor.Value)
				{
					this.ViewPattern = TalkEditViewPattern.AttributeEditorOnly;
				}
				else if (showsPhonemeGraph.Value)
				{
					this.ViewPattern = TalkEditViewPattern.PhonemeGraphOnly;
				}
			}
			else
			{
				this.ViewPattern = TalkEditViewPattern.Even;
			}
			PhonemeGraphPlacementPattern phonemeGraphPlacementPattern;
			this.PhonemeGraphPlacementPattern = (Enum.TryParse<PhonemeGraphPlacementPattern>(source.ElementOf("PhonemeGraphPlacementPattern").Value, out phonemeGraphPlacementPattern) ? phonemeGraphPlacementPattern : PhonemeGraphPlacementPattern.FillBottom);
			TalkAnalyzeMode talkAnalyzeMode;
			this.TalkAnalyzeMode = (Enum.TryParse<TalkAnalyzeMode>(source.ElementOf("PhonemeGraphMode").Value, out talkAnalyzeMode) ? talkAnalyzeMode : TalkAnalyzeMode.Simple);
			double scale;
			// Clamps the vertical scale to the range 1 to 64, so 0.3 becomes 1.0 and 100 becomes
			// 64.0. Unparsable text gives 1.0.
			this.TalkAnalyzeScaleRatio = (double.TryParse(source.ElementOf("PhonemeGraphScale").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out scale) ? Math.Min(64.0, Math.Max(1.0, scale)) : 1.0);
			// Clamps the horizontal scale to the range 0.5 to 12, so 0.2 becomes 0.5 and 20
			// becomes 12.0.
			this.TalkAnalyzeScaleRatio_Horizontal = (double.TryParse(source.ElementOf("PhonemeGraphScale_Horizontal").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out scale) ? Math.Min(12.0, Math.Max(0.5, scale)) : 1.0);
			this.ShowsLengthLogarithmically = (bool.TryParse(source.ElementOf("ShowsLengthLogarithmically").Value, out boolValue) ? boolValue : true);
			this.ShowsLengthManipulator = (bool.TryParse(source.ElementOf("ShowsLengthManipulator").Value, out boolValue) ? boolValue : true);
			this.ShowsPhonemesByLegacyStyle = (bool.TryParse(source.ElementOf("ShowsPhonemesByLegacyStyle").Value, out boolValue) ? boolValue : false);
			this.ShowsParametersInPercentage = (bool.TryParse(source.ElementOf("ShowsParametersInPercentage").Value, out boolValue) ? boolValue : false);
			XElement pauseDurationsElement = source.Element("PauseDurations");
			if (pauseDurationsElement != null)
			{
				// When the element exists, the map contains only the languages whose Definition
				// parses. A language missing here gets no entry, and the single-language Restore
				// method then fails on its indexer.
				this.PauseDurationMap = new Dictionary<Language, Dictionary<string, double>>();
				foreach (XElement definition in pauseDurationsElement.Elements("Definition"))
				{
					Language language;
					if (Enum.TryParse<Language>(definition.AttributeOf("Language"), out language))
					{
						double defaultValue;
						// A Default that is missing, unparsable or outside 0 to 10 falls back to
						// the prototype's empty-key value for that language, which is 0.2 in every
						// prototype entry.
						if (!double.TryParse(definition.AttributeOf("Default"), NumberStyles.Float, CultureInfo.InvariantCulture, out defaultValue) || defaultValue < 0.0 || defaultValue > 10.0)
						{
							defaultValue = TalkEditorSetting.pauseDurationsPrototype[language][string.Empty];
						}
						// Keyed by the Symbol attribute. ToDictionary throws ArgumentException if
						// two Pause elements share a symbol.
						Dictionary<string, double> dictionary = definition.Elements("Pause").ToDictionary((XElement item) => item.AttributeOf("Symbol"), delegate(XElement item)
						{
							double duration;
							// An out-of-range Duration takes the Default of its Definition. With
							// Default="0.25", a Pause whose Duration is "12" is stored as 0.25.
							if (!double.TryParse(item.AttributeOf("Duration"), NumberStyles.Float, CultureInfo.InvariantCulture, out duration) || duration < 0.0 || duration > 10.0)
							{
								duration = defaultValue;
							}
							return duration;
						});
						// Written after the pauses, so it overrides any Pause with an empty
						// Symbol. This keeps the invariant that every inner map has an
						// empty-string key.
						dictionary[string.Empty] = defaultValue;
						// Add throws if two Definition elements name the same language.
						this.PauseDurationMap.Add(language, dictionary);
					}
				}
			}
			else
			{
				// With no PauseDurations element, each language gets its own copy of the
				// prototype.
				this.PauseDurationMap = TalkEditorSetting.pauseDurationsPrototype.ToDictionary(item => item.Key, item => new Dictionary<string, double>(item.Value));
			}
			// Looks up the color set by its stored name. An unknown name falls back to Stripe.
			this.ListColorPattern = (TalkEditorColorSet.Find(source.ElementOf("ListColorPattern").Value) ?? TalkEditorColorSet.Stripe);
		}

		/// <summary>
		/// Appends the preferences to the element produced by the base class. Several names differ
		/// from their properties: TalkAnalyzeMode is written as "PhonemeGraphMode" and the scales
		/// as "PhonemeGraphScale". The pause map becomes a Default attribute taken from the empty
		/// key, plus one Pause element for every other key. Indexing [string.Empty] requires that
		/// key in every inner map.
		/// </summary>
		public override XElement ToXElement()
		{
			XElement element = base.ToXElement();
			element.Add(
				new XElement("TextWrapping", this.TextWrapping),
				new XElement("ShowsOtherGroupItems_v6", this.ShowsOtherGroupItems),
				new XElement("NavigatesOnPlayback", this.NavigatesOnPlayback),
				new XElement("InheritsAttributesToAdditions", this.InheritsAttributesToAdditions),
				new XElement("PreservesForEachCast", this.PreservesForEachCast),
				new XElement("PartialPhonemesPlayback", this.PartialPhonemesPlayback),
				new XElement("ProvidesTimingData", this.ProvidesTimingData),
				new XElement("ProvidesTextData", this.ProvidesTextData),
				new XElement("TrackwiseSerialNumber", this.TrackwiseSerialNumber),
				new XElement("ContinualInput_v6", this.ContinualInput),
				new XElement("AutoPlaybackAfterEdit", this.AutoPlaybackAfterEdit),
				new XElement("AllowsInterrupt", this.AllowsInterrupt),
				new XElement("EditingAffectsOtherTracksToo", this.EditingAffectsOtherTracksToo),
				new XElement("DisplayFontName", this.DisplayFont.Source),
				new XElement("DisplayFontSize", this.DisplayFontSize),
				new XElement("OutputEncoding", this.OutputEncodingSource),
				new XElement("InputEncoding", this.InputEncodingSource),
				new XElement("GridColumns_v6", string.Join(",", this.GridColumns)),
				new XElement("CastSelectionColumnWidth", this.CastSelectionColumnWidth),
				new XElement("CastSelectionViewStyle", this.CastSelectionViewStyle),
				new XElement("AnalysisNavigationMode", this.AnalysisNavigationMode),
				new XElement("ViewPattern", this.ViewPattern),
				new XElement("PhonemeGraphPlacementPattern", this.PhonemeGraphPlacementPattern),
				new XElement("PhonemeGraphMode", this.TalkAnalyzeMode),
				new XElement("PhonemeGraphScale", this.TalkAnalyzeScaleRatio),
				new XElement("PhonemeGraphScale_Horizontal", this.TalkAnalyzeScaleRatio_Horizontal),
				new XElement("ShowsLengthLogarithmically", this.ShowsLengthLogarithmically),
				new XElement("ShowsLengthManipulator", this.ShowsLengthManipulator),
				new XElement("ShowsPhonemesByLegacyStyle", this.ShowsPhonemesByLegacyStyle),
				new XElement("ShowsParametersInPercentage", this.ShowsParametersInPercentage),
				new XElement("PauseDurations", this.PauseDurationMap.Select(definition => new XElement("Definition",
					new XAttribute("Language", definition.Key),
					new XAttribute("Default", definition.Value[string.Empty]),
					definition.Value
						.Where(item => item.Key != string.Empty)
						.Select(item => new XElement("Pause",
							new XAttribute("Symbol", item.Key),
							new XAttribute("Duration", item.Value)))))),
				new XElement("ListColorPattern", this.ListColorPattern.Name));
			return element;
		}

		public bool TextWrapping { get; set; }

		public bool ShowsOtherGroupItems { get; set; }

		public bool NavigatesOnPlayback { get; set; }

		public bool InheritsAttributesToAdditions { get; set; }

		public bool PreservesForEachCast { get; set; }

		public bool PartialPhonemesPlayback { get; set; }

		public bool ProvidesTimingData { get; set; }

		public bool ProvidesTextData { get; set; }

		public bool TrackwiseSerialNumber { get; set; }

		public bool ContinualInput { get; set; }

		public bool AutoPlaybackAfterEdit { get; set; }

		public bool AllowsInterrupt { get; set; }

		public bool EditingAffectsOtherTracksToo { get; set; }

		public FontFamily DisplayFont { get; set; }

		public int DisplayFontSize { get; set; }

		public string OutputEncodingSource { get; set; }

		/// <summary>
		/// Recomputed on every access. A source that fails to convert is logged each time and falls
		/// back to Shift-JIS.
		/// </summary>
		public Encoding OutputEncoding
		{
			get
			{
				return this.ConvertToEncoding(this.OutputEncodingSource) ?? TalkEditorSetting.sjisEncoding;
			}
		}

		public string InputEncodingSource { get; set; }

		public Encoding InputEncoding
		{
			get
			{
				return this.ConvertToEncoding(this.InputEncodingSource) ?? TalkEditorSetting.sjisEncoding;
			}
		}

		/// <summary>
		/// The reading constructor splits this list on separators, and ToXElement joins it with
		/// commas.
		/// </summary>
		public IEnumerable<string> GridColumns { get; set; }

		public DataGridLength CastSelectionColumnWidth { get; set; }

		public CastSelectionViewStyle CastSelectionViewStyle { get; set; }

		public SongAnalysisNavigationMode AnalysisNavigationMode { get; set; }

		public TalkEditViewPattern ViewPattern { get; set; }

		public PhonemeGraphPlacementPattern PhonemeGraphPlacementPattern { get; set; }

		public TalkAnalyzeMode TalkAnalyzeMode { get; set; }

		public double TalkAnalyzeScaleRatio { get; set; }

		public double TalkAnalyzeScaleRatio_Horizontal { get; set; }

		public bool ShowsLengthLogarithmically { get; set; }

		public bool ShowsLengthManipulator { get; set; }

		public bool ShowsPhonemesByLegacyStyle { get; set; }

		public bool ShowsParametersInPercentage { get; set; }

		/// <summary>
		/// The setter is private, but the dictionaries themselves stay mutable. Callers edit
		/// entries in place or go through the Restore methods.
		/// </summary>
		public Dictionary<Language, Dictionary<string, double>> PauseDurationMap { get; private set; }

		/// <summary>
		/// The language must already be a key of both PauseDurationMap and the prototype, or the
		/// indexers throw. After Replace copies the source in, the loop re-adds any prototype key
		/// that is still absent. For example, Japanese restored from {"。": 0.6} regains "、" at 0.32
		/// and the empty-key default at 0.2 if they are missing.
		/// </summary>
		public void RestorePauseDurationMap(Language language, Dictionary<string, double> source)
		{
			this.PauseDurationMap[language].Replace(source);
			foreach (KeyValuePair<string, double> keyValuePair in TalkEditorSetting.pauseDurationsPrototype[language])
			{
				if (!this.PauseDurationMap[language].ContainsKey(keyValuePair.Key))
				{
					this.PauseDurationMap[language].Add(keyValuePair.Key, keyValuePair.Value);
				}
			}
		}

		/// <summary>
		/// Applies the single-language restore to each language in the source, with the same
		/// precondition for each key.
		/// </summary>
		public void RestorePauseDurationMap(Dictionary<Language, Dictionary<string, double>> source)
		{
			source.ForEach(delegate(KeyValuePair<Language, Dictionary<string, double>> item)
			{
				this.RestorePauseDurationMap(item.Key, item.Value);
			});
		}

		public TalkEditorColorSet ListColorPattern { get; set; }

		/// <summary>
		/// Expects "&lt;code page&gt;" or "&lt;code page&gt;_N". Any exception, including from a
		/// null or non-numeric source, is logged and yields null, which callers treat as a failed
		/// conversion.
		/// </summary>
		private Encoding ConvertToEncoding(string encodingSource)
		{
			try
			{
				string[] array = encodingSource.Split(new char[]
				{
					'_'
				});
				int codePage = int.Parse(array[0]);
				// The "_N" suffix is honoured only for the UTF-8 code page, which then gives the
				// BOM-less UTF-8 instance. "932_N" simply gives code page 932.
				return (codePage == Encoding.UTF8.CodePage && array.Length >= 2 && array[1] == "N") ? ObjectHolder.UTF8WithoutBOM : Encoding.GetEncoding(codePage);
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex, "入出力エンコード確認");
			}
			return null;
		}

		private const double maxPauseDuration = 10.0;

		private const int defaultFontSize = 12;

		/// <summary>
		/// Each language maps an empty-string default of 0.2 plus a comma-like mark at 0.32 and a
		/// period-like mark at 0.5. Both constructors and the Restore methods copy from here.
		/// </summary>
		private static readonly Dictionary<Language, Dictionary<string, double>> pauseDurationsPrototype = new Dictionary<Language, Dictionary<string, double>>
		{
			{
				Language.Japanese,
				new Dictionary<string, double>
				{
					{ string.Empty, 0.2 },
					{ "、", 0.32 },
					{ "。", 0.5 }
				}
			},
			{
				Language.English,
				new Dictionary<string, double>
				{
					{ string.Empty, 0.2 },
					{ ",", 0.32 },
					{ ".", 0.5 }
				}
			},
			{
				Language.Chinese,
				new Dictionary<string, double>
				{
					{ string.Empty, 0.2 },
					{ "，", 0.32 },
					{ "。", 0.5 }
				}
			}
		};

		/// <summary>
		/// Tries the first font family name and uses the second when the helper returns null for
		/// the first.
		/// </summary>
		private static readonly FontFamily defaultFont = Utility.FontFamilyOf("メイリオ") ?? Utility.FontFamilyOf("MS Gothic");

		private static readonly string[] defaultGridColumns = new string[]
		{
			"CastName",
			"Text",
			"Track"
		};

		/// <summary>
		/// Fallback for both encodings. Its code page number, as a string, is the default value
		/// stored in each encoding source.
		/// </summary>
		private static readonly Encoding sjisEncoding = Encoding.GetEncoding("shift-jis");
	}
}
