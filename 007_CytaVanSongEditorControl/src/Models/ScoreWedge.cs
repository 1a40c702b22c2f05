/*
 * Keeps an integer wedge value on a score element of type Wedge and writes it out as a child XML
 * element carrying Clock and Value attributes. CopyTo puts the value only into another ScoreWedge,
 * then always leaves the shared fields to the base copy.
 */
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    /// <summary>
    /// Crescendo/diminuendo marking read from a "Wedge" element (Clock, Value) and saved back the
    /// same way.
    /// </summary>
    internal class ScoreWedge : ScoreElement
    {
        internal ScoreWedge(int value)
        {
            this.Type = ScoreElementType.Wedge;
            this.Value = value;
        }

        internal int Value { get; set; }

        internal override void CopyTo(ScoreElement element)
        {
            var elem = element as ScoreWedge;
            if (elem != null)
            {
                elem.Value = this.Value;
            }
            base.CopyTo(element);
        }

        internal override void ToXML(XElement scoreNode)
        {
            scoreNode.Add(new XElement("Wedge",
                new XAttribute("Clock", this.Clock),
                new XAttribute("Value", this.Value)));
        }
    }
}
