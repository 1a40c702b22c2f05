/*
 * Holds the web proxy mode, proxy address and local-bypass flag, and stores them as attributes of
 * one WebProxy element. The reading constructor falls back to the Default mode and no bypass when
 * attributes are blank or won't parse. ToXElement writes the address and the bypass flag only for
 * the Custom mode.
 */
using System;
using System.Xml.Linq;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// ネットワーク設定を保持したインスタンスの取得を行うクラスです。
    /// </summary>
    public sealed class NetworkSetting : XmlSettingBase
    {
        #region プロパティ

        /// <summary>
        /// アドレス指定方法を取得または設定します。
        /// </summary>
        public WebProxyMethod WebProxyMethod
        {
            get;
            set;
        }

        /// <summary>
        /// プロキシアドレス指定方法を取得または設定します。
        /// </summary>
        public Uri WebProxyAddress
        {
            get;
            set;
        }

        /// <summary>
        /// ローカルを経由してアクセスしない場合、trueを取得または設定します。
        /// </summary>
        public bool BypassProxyOnLocal
        {
            get;
            set;
        }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// デフォルトの設定情報を用いてインスタンスを初期化します。
        /// </summary>
        public NetworkSetting() : base("NetworkSetting")
        {
            // Only the mode is set; the address stays null and the bypass flag stays false.
            this.WebProxyMethod = WebProxyMethod.Default;
        }

        /// <summary>
        /// XML要素を用いてインスタンスを初期化します。
        /// </summary>
        /// <param name="source">元となるXML要素</param>
        public NetworkSetting(XElement source) : base(source)
        {
            var wp = source.ElementOf("WebProxy");

            this.WebProxyMethod = (Enum.TryParse<WebProxyMethod>(wp.AttributeOf("Method"), out var method)) ? method : WebProxyMethod.Default;
            var iu = wp.AttributeOf("Address");
            // A blank address gives null; any other text goes to the Uri constructor, which throws
            // if it isn't a valid absolute URI.
            WebProxyAddress = string.IsNullOrWhiteSpace(iu) ? null : new Uri(iu);
            this.BypassProxyOnLocal = (bool.TryParse(wp.AttributeOf("BypassOnLocal"), out var flag)) ? flag : false;
        }

        #endregion

        public override XElement ToXElement()
        {
            var result = base.ToXElement();
            var wp = new XElement("WebProxy", new XAttribute("Method", this.WebProxyMethod));
            // For any mode other than Custom, only Method is written, so a reload gives a null
            // address and a false bypass whatever was set before saving.
            if (this.WebProxyMethod == WebProxyMethod.Custom)
            {
                // With Custom and a null address, the Address attribute is omitted.
                wp.Add(this.WebProxyAddress != null ? new XAttribute("Address", this.WebProxyAddress) : null, new XAttribute("BypassOnLocal", this.BypassProxyOnLocal));
            }
            result.Add(wp);
            return result;
        }
    }
}
