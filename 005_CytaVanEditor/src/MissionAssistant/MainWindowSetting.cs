/*
 * Holds the main window's user name and turns it to and from XML. The base class is built from the
 * given element, or from a new MainWindowSetting element with Version 1.0 when the source is the
 * null element. ToXElement adds an Owner child after whatever the base writes.
 */
using System.Xml.Linq;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// メインウィンドウの設定です。
    /// </summary>
    public sealed class MainWindowSetting : XmlSettingBase
    {
        private const string nodeName = "MainWindowSetting";

        /// <summary>
        /// 使用者名
        /// </summary>
        public string Owner { get; set; }

        public MainWindowSetting()
            : base(nodeName)
        {
            Owner = string.Empty;
        }

        /// <summary>
        /// A missing element (the null element) gives the defaults.
        /// </summary>
        public MainWindowSetting(XElement source)
            : base(source.IsNullElement() ? new XElement(nodeName, new XAttribute("Version", "1.0")) : source)
        {
            Owner = source.ElementOf("Owner").Value;
        }

        public override XElement ToXElement()
        {
            var source = base.ToXElement();
            // A null Owner is written as empty text, so the saved element always carries an Owner
            // child for the XElement constructor to read.
            source.Add(new XElement("Owner", Owner ?? string.Empty));
            return source;
        }
    }
}
