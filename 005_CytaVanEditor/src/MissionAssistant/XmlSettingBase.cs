/*
 * Serves as the base for settings stored as an XML element with a Version attribute. New settings
 * start at version "1.0", and settings read from an element keep its name and version. ToXElement
 * is virtual, so derived settings can add their own content.
 */
using System.Xml.Linq;
using CytaVan.Editor.Data;

namespace CytaVan.Editor.MissionAssistant
{
    public abstract class XmlSettingBase : IPreservable
    {
        private string nodeName;

        public string Version { get; private set; }

        protected XmlSettingBase(string nodeName)
        {
            Version = "1.0";
            this.nodeName = nodeName;
        }

        protected XmlSettingBase(XElement source)
            : this(source.Name.LocalName)
        {
            Version = source.AttributeOf("Version");
        }

        public virtual XElement ToXElement()
        {
            return new XElement(nodeName, new XAttribute("Version", Version));
        }
    }
}
