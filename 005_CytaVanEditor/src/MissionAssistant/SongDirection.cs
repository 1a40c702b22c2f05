/*
 * Holds a cast identifier paired with a numeric weight, and converts it to and from a "Direction"
 * XML element whose Cast and Alpha attributes carry the two values.
 */
using System;
using System.Globalization;
using System.Xml.Linq;
using CytaVan.Editor.Adapters;
using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace CytaVan.Editor.MissionAssistant
{
    public sealed class SongDirection
    {
        public string CastId { get; private set; }

        public double Alpha { get; set; }

        public SongDirection(string castId, double alpha)
        {
            this.CastId = castId;
            this.Alpha = alpha;
        }

        public SongDirection(XElement source)
        {
            if (source == null) throw new ArgumentNullException("source");
            this.CastId = source.AttributeOf("Cast");
            double result;
            // The invariant culture plus AllowThousands reads "1,234.5" as 1234.5. Text that will
            // not parse yields 0.0 instead of throwing.
            this.Alpha = double.TryParse(source.AttributeOf("Alpha"), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out result) ? result : 0.0;
        }

        public XElement ToXElement()
        {
            return new XElement("Direction", new XAttribute("Cast", this.CastId), new XAttribute("Alpha", this.Alpha));
        }
    }
}
