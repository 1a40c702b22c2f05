/*
 * Holds one phoneme of read-aloud data: its symbol, its volume, speed and tone values, and its
 * accent information. It converts from talk-engine phonemes, copies and XML, and back to XML.
 * Setters raise change notifications only when the value changes, and the accent group mark can be
 * set only once. An empty Data marks a sentence pause and "sil" a regulated silence. Static
 * helpers create both kinds and add or strip regulated silences at the ends of a phoneme sequence.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.MissionAssistant;
using TalkPhoneme = CytaVan.Talk.Primitives.Phoneme;
using AccentGroupMark = CytaVan.Talk.Primitives.AccentGroupMark;
using AccentState = CytaVan.Talk.Primitives.AccentState;

namespace CytaVan.Editor.Data
{
	/// <summary>
	/// 読み上げデータを保持するクラス
	/// </summary>
	[DebuggerDisplay("{Data}, {AccentState} ({AccentGroupMark})")]
	public sealed class Phoneme : PreservableModel
	{
		/// <summary>
		/// 無音区間の場合の記号文字列
		/// </summary>
		public const string DataOfSilence = "sil";

		private string data;
		private double volume;
		private double speed;
		private double tone;
		private AccentGroupMark accentGroupMark;
		private AccentState accentState;

		/// <summary>
		/// 文字列
		/// </summary>
		public string Data { get { return this.data; } set { if (this.data != value) { this.data = value; this.NotifyPropertyChanged(nameof(Data)); } } }
		/// <summary>
		/// 強さのパラメーター値
		/// </summary>
		[MonitoringChanges]
		public double Volume { get { return this.volume; } set { if (this.volume != value) { this.volume = value; this.NotifyPropertyChanged(nameof(Volume)); } } }
		/// <summary>
		/// 速さのパラメーター値
		/// </summary>
		[MonitoringChanges]
		public double Speed { get { return this.speed; } set { if (this.speed != value) { this.speed = value; this.NotifyPropertyChanged(nameof(Speed)); } } }
		/// <summary>
		/// 声質のパラメーター値
		/// </summary>
		[MonitoringChanges]
		public double Tone { get { return this.tone; } set { if (this.tone != value) { this.tone = value; this.NotifyPropertyChanged(nameof(Tone)); } } }
		/// <summary>
		/// アクセント結合の区切りを示すマーク
		/// </summary>
		public AccentGroupMark AccentGroupMark
		{
			get
			{
				return this.accentGroupMark;
			}
			set
			{
				// Write-once: after a non-default mark is stored, later assignments are ignored;
				// assigning the default leaves the property open.
				if (this.accentGroupMark == default(AccentGroupMark))
					this.accentGroupMark = value;
			}
		}
		/// <summary>
		/// アクセントの状態
		/// </summary>
		[MonitoringChanges]
		public AccentState AccentState { get { return this.accentState; } set { if (this.accentState != value) { this.accentState = value; this.NotifyPropertyChanged(nameof(AccentState)); } } }
		/// <summary>
		/// データの有効性
		/// </summary>
		public override bool IsValid => base.IsValid && !string.IsNullOrEmpty(this.Data);
		/// <summary>
		/// 文章的な休符かどうか
		/// </summary>
		public bool MeansPause => this.Data == string.Empty;
		/// <summary>
		/// 微修正された休符かどうか
		/// </summary>
		public bool MeansRegulatedSilence => this.Data == DataOfSilence;
		/// <summary>
		/// 疑問文の末尾かどうか
		/// </summary>
		public bool HasQuestionableAttribute { get; set; }

		/// <summary>
		/// 生成
		/// </summary>
		public Phoneme() { }
		/// <summary>
		/// 生成
		/// </summary>
		public Phoneme(Phoneme other)
		{
			// Fields are copied directly, so no change notifications fire; AccentGroupMark goes
			// through its setter, which stores it because a new instance still holds the default.
			this.data = other.Data;
			this.volume = other.Volume;
			this.speed = other.Speed;
			this.tone = other.Tone;
			this.AccentGroupMark = other.AccentGroupMark;
			this.accentState = other.AccentState;
			this.HasQuestionableAttribute = other.HasQuestionableAttribute;
		}
		/// <summary>
		/// 生成
		/// </summary>
		public Phoneme(TalkPhoneme source)
		{
			// The engine symbol pau, matched ignoring case, becomes an empty Data, which
			// MeansPause treats as a sentence pause.
			this.Data = (string.Compare(source.Data, "pau", true) == 0) ? string.Empty : source.Data;
			this.Volume = source.Volume;
			this.Speed = source.Speed;
			this.Tone = source.Tone;
			this.AccentGroupMark = source.AccentGroupMark;
			this.AccentState = source.AccentState;
			this.HasQuestionableAttribute = source.MeansQuestionableSilence;
		}
		/// <summary>
		/// 生成
		/// </summary>
		public Phoneme(XElement element)
		{
			try
			{
				this.Data = element.AttributeOf(nameof(Data));
				double value;
				var volumeText = element.AttributeOf("Volume");
				// Values are parsed with the invariant culture, so a decimal point reads the same
				// on every locale; missing or unparsable attributes leave the value at 0.
				if (!string.IsNullOrWhiteSpace(volumeText) && double.TryParse(volumeText, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) this.Volume = value;
				var speedText = element.AttributeOf("Speed");
				if (!string.IsNullOrWhiteSpace(speedText) && double.TryParse(speedText, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) this.Speed = value;
				var toneText = element.AttributeOf("Tone");
				if (!string.IsNullOrWhiteSpace(toneText) && double.TryParse(toneText, NumberStyles.Float, CultureInfo.InvariantCulture, out value)) this.Tone = value;
				var accentStateText = element.AttributeOf("Accent");
				if (!string.IsNullOrWhiteSpace(accentStateText))
				{
					// Accent accepts either a defined numeric value or a member name, which is
					// what ToXElement writes; any other text leaves the default.
					if (int.TryParse(accentStateText, out int number) && Enum.IsDefined(typeof(AccentState), number)) { this.AccentState = (AccentState)number; }
					else if (Enum.TryParse(accentStateText, out AccentState accentState)) { this.AccentState = accentState; }
				}
			}
			catch (Exception ex)
			{
				Logger.WriteErrorLog(ex);
			}
		}

		/// <summary>
		/// <see cref="XElement"/> に変換
		/// </summary>
		/// <returns><see cref="XElement"/></returns>
		public override XElement ToXElement()
		{
			var source = new XElement("Phoneme");

			// Zero and default values are omitted, and the XML constructor leaves absent
			// attributes at those same defaults; AccentGroupMark and HasQuestionableAttribute are
			// not written.
			if (!string.IsNullOrEmpty(this.Data)) source.Add(new XAttribute("Data", this.Data));
			if (this.Volume != 0.0) source.Add(new XAttribute("Volume", this.Volume));
			if (this.Speed != 0.0) source.Add(new XAttribute("Speed", this.Speed));
			if (this.Tone != 0.0) source.Add(new XAttribute("Tone", this.Tone));
			if (this.AccentState != default(AccentState)) source.Add(new XAttribute("Accent", this.AccentState));

			return source;
		}

		/// <summary>
		/// パラメータ値部分スナップ
		/// </summary>
		/// <param name="other"></param>
		public void Snap(Phoneme other)
		{
			// Only a phoneme with the same symbol, compared ignoring case, takes over the other's
			// values; the symbol and accent stay unchanged.
			if (string.Compare(this.Data, other.Data, true) == 0)
			{
				this.Volume = other.Volume;
				this.Speed = other.Speed;
				this.Tone = other.Tone;
			}
		}
		/// <summary>
		/// 記号と言語を指定して休符を生成
		/// </summary>
		/// <param name="language">指定する言語</param>
		/// <param name="symbol">指定する記号</param>
		/// <remarks>初期化時間は記号により変化する</remarks>
		public static Phoneme CreatePause(string symbol, Language language)
		{
			// Looks up the pause length for the symbol in the language's map and falls back to the
			// entry keyed by string.Empty; if neither key exists, TryGetValue leaves duration at
			// 0.
			if (!ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap[language].TryGetValue(symbol, out double duration))
				ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap[language].TryGetValue(string.Empty, out duration);

			// Fields are set directly, so no change notifications fire; the looked-up duration is
			// stored as the speed value.
			return new Phoneme()
			{
				data = string.Empty,
				volume = 0.16993412077426912d,
				speed = duration,
				tone = 5.852442741394043d,
				accentGroupMark = default(AccentGroupMark),
				accentState = default(AccentState),
			};
		}
		/// <summary>
		/// 微修正された休符を生成
		/// </summary>
		/// <param name="questionable">疑問文かどうか</param>
		public static Phoneme CreateRegulatedSilence(bool questionable = false) => new Phoneme()
		{
			data = DataOfSilence,
			volume = 0.03366045653820038d,
			speed = 0.005d,
			tone = 5.787311351470947d,
			accentGroupMark = default(AccentGroupMark),
			accentState = default(AccentState),
			HasQuestionableAttribute = questionable
		};
		/// <summary>
		/// TSTalkerでの発声のため、音素の配列先頭末尾が微修正された休符になるよう調整
		/// </summary>
		/// <param name="target">調整対象の音素</param>
		/// <param name="questionableLast">文末が疑問文かどうか</param>
		public static IEnumerable<Phoneme> AdjustPhonemesForTSTalker2(IEnumerable<Phoneme> target, bool questionableLast)
		{
			// The input is returned unchanged when it is empty, or when it already holds exactly
			// two regulated silences, whatever their positions; other counts go on to the padding
			// below.
			if ((!target.Any()) || (target.Count(item => item.MeansRegulatedSilence) == 2)) return target;

			var buffer = new List<Phoneme>();

			if (!target.First().MeansRegulatedSilence)
				buffer.Add(CreateRegulatedSilence());

			buffer.AddRange(target);

			// Only the trailing silence carries the question flag.
			if (!target.Last().MeansRegulatedSilence)
				buffer.Add(CreateRegulatedSilence(questionableLast));

			// The padded result is a new array, whereas the early return hands back the caller's
			// own sequence.
			return buffer.ToArray();
		}
		/// <summary>
		/// 微修正された休符を除外
		/// </summary>
		/// <param name="target">調整対象の音素</param>
		public static IEnumerable<Phoneme> AdjustPhonemesForTSTalker(IEnumerable<Phoneme> target) => target.Where(item => !item.MeansRegulatedSilence);
	}
}
