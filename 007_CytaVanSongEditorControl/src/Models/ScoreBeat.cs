/*
 * Holds a time-signature mark (Beats over BeatType) at a clock position, and writes it either to a
 * dynamic score object or as a Time XML element.
 */
using System;
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    public class ScoreBeat : ScoreElement
    {
        private dynamic beat;

        internal ScoreBeat(int beats, int beatType)
        {
            this.Type = ScoreElementType.Beat;
            this.Beats = beats;
            this.BeatType = beatType;
        }

        public int Beats { get; set; }

        public int BeatType { get; set; }

        internal int Measure { get; set; }

        internal int NewClock { get; set; }

        internal int NewMeasure { get; set; }

        internal double TextWidth { get; set; }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Copies Beats, BeatType and Measure only when the target is a ScoreBeat; NewClock,
        /// NewMeasure and TextWidth are not copied, and base.CopyTo runs for any target.
        /// </summary>
        internal override void CopyTo(ScoreElement element)
        {
            var elem = element as ScoreBeat;
            if (elem != null)
            {
                elem.Beats = this.Beats;
                elem.BeatType = this.BeatType;
                elem.Measure = this.Measure;
            }
            base.CopyTo(element);
        }

        /// <summary>
        /// Builds the beat object from Beats and BeatType converted to uint, keeps it in the field,
        /// and then passes that same object to AddBeatMark.
        /// </summary>
        internal override void ToScore(dynamic score)
        {
            this.beat = Activator.CreateInstance(
                tssingerBeatType, (uint)this.Beats, (uint)this.BeatType);
            score.AddBeatMark(this.beat);
        }

        internal override void ToXML(XElement scoreNode)
        {
            scoreNode.Add(new XElement("Time",
                new XAttribute("Clock", this.Clock),
                new XAttribute("Beats", this.Beats),
                new XAttribute("BeatType", this.BeatType)));
        }
    }
}
