/*
 * Stores the playback output device and master volume and converts them to and from XML. The
 * parameterless constructor gives defaults, the XElement constructor reads a saved element, and
 * ToXElement writes what that constructor expects.
 */
using System.Globalization;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// 再生・出力設定を保持したインスタンスの取得を行うクラスです。
    /// </summary>
    public sealed class AudioSetting : XmlSettingBase
    {
        #region 定数

        /// <summary>
        /// Written in place of an empty CurrentDevice and turned back into an empty string on
        /// reading, so an empty string and "default" both mean no particular device.
        /// </summary>
        public const string DefaultDeviceIndicator = "default";

        #endregion

        #region プロパティ

        /// <summary>
        /// 前回使っていた装置を取得または設定します。
        /// </summary>
        public string CurrentDevice
        {
            get;
            set;
        }

        /// <summary>
        /// 前回設定したマスター音量を取得または設定します。
        /// </summary>
        public double MasterVolume
        {
            get;
            set;
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトの設定情報を用いてインスタンスを初期化します。
        /// </summary>
        public AudioSetting() : base("AudioSetting")
        {
            this.CurrentDevice = string.Empty;
            // Volume defaults to 0, the same value used when the saved text won't parse.
            this.MasterVolume = 0;
        }

        /// <summary>
        /// XML要素を用いてインスタンスを初期化します。
        /// </summary>
        /// <param name="source">元となるXML要素</param>
        public AudioSetting(XElement source) : base(source)
        {
            var cd = source.Element("CurrentDevice");
            // A missing CurrentDevice element reads as empty, the same as the default.
            this.CurrentDevice = (cd == null || cd.Value == DefaultDeviceIndicator) ? string.Empty : cd.Value;
            // Parsed with the invariant culture, matching the invariant form XElement writes the
            // double in; failure falls back to 0.
            this.MasterVolume = (double.TryParse(source.ElementOf("MasterVolume").Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var flag)) ? flag : 0;
        }

        #endregion

        public override XElement ToXElement()
        {
            var result = base.ToXElement();
            result.Add(
                new XElement("CurrentDevice", (string.IsNullOrEmpty(this.CurrentDevice) ? DefaultDeviceIndicator : this.CurrentDevice)),
                new XElement("MasterVolume", this.MasterVolume)
            );
            return result;
        }
    }
}
