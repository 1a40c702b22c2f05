/*
 * Holds a key signature, made of a count of fifths and a mode, at a clock position, and writes it
 * to a dynamic score object or as a Key XML element with Clock, Fifths and Mode attributes.
 */
using CytaVan.SongEditorControl.Memento;
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    internal class ScoreKey : ScoreElement
    {
        internal ScoreKey(int fifths, int mode)
        {
            this.Type = ScoreElementType.Key;
            this.Fifths = fifths;
            this.Mode = mode;
        }

        internal int Fifths { get; set; }

        internal int Mode { get; set; }

        internal int Measure { get; set; }

        internal int NewClock { get; set; }

        internal int NewMeasure { get; set; }

        internal double TextWidth { get; set; }

        /// <summary>
        /// Two rows of fifteen integers each, shared by all instances because the field is static.
        /// </summary>
        internal static int[][] RootStep = {
            new[]{ 11, 6, 1, 8, 3, 10, 5, 0, 7, 2, 9, 4, 11, 6, 1 },
            new[]{ 8, 3, 10, 5, 0, 7, 2, 9, 4, 11, 6, 1, 8, 3, 10 } };

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Copies Fifths, Mode and Measure only when the target is a ScoreKey; the New* values and
        /// TextWidth are not copied.
        /// </summary>
        internal override void CopyTo(ScoreElement element)
        {
            var elem = element as ScoreKey;
            if (elem != null)
            {
                elem.Fifths = this.Fifths;
                elem.Mode = this.Mode;
                elem.Measure = this.Measure;
            }
            base.CopyTo(element);
        }

        internal override void ToScore(dynamic score)
        {
            // Mode 1 selects the minor constant and every other Mode value selects the major one;
            // Fifths is passed through unchanged.
            score.AddKeyMark(
                (this.Mode == 1) ? tssingerModeMINOR : tssingerModeMAJOR, 
                this.Fifths);
        }

        internal override void ToXML(XElement scoreNode)
        {
            scoreNode.Add(new XElement("Key",
                new XAttribute("Clock", this.Clock),
                new XAttribute("Fifths", this.Fifths),
                new XAttribute("Mode", this.Mode)));
        }

        internal override void PrepareMemento(System.Guid targetTrackId)
        {
            // Only the first call creates the snapshot, and later calls keep it.
            if (this.memento is null)
            {
                this.memento = new ElementMemento((ScoreElement)this.Clone(), targetTrackId);
            }
        }
    }
}
