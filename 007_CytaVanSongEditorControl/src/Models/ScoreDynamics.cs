/*
 * Holds a dynamics level at a clock position and turns it into a sudden-dynamics mark on a dynamic
 * score object or into a Dynamics XML element with Clock and Value attributes. The integer level
 * picks one mark constant in ToScore, and unmatched levels fall to a default. PrepareMemento pairs
 * a clone of the element with a target track id.
 */
using CytaVan.SongEditorControl.Memento;
using System;
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    internal class ScoreDynamics : ScoreElement
    {
        internal ScoreDynamics(int dynamics)
        {
            this.Type = ScoreElementType.Dynamics;
            this.Dynamics = dynamics;
        }

        internal int Dynamics { get; set; }

        internal int NewClock { get; set; }

        internal double TextWidth { get; set; }

        public override object Clone()
        {
            return this.MemberwiseClone();
        }

        /// <summary>
        /// Copies Dynamics only when the target is a ScoreDynamics; NewClock and TextWidth are left
        /// alone, and base.CopyTo runs for any target.
        /// </summary>
        internal override void CopyTo(ScoreElement element)
        {
            var elem = element as ScoreDynamics;
            if (elem != null)
            {
                elem.Dynamics = this.Dynamics;
            }
            base.CopyTo(element);
        }

        internal override void ToScore(dynamic score)
        {
            // Levels 0 to 4 and 6 to 10 each map to their own constant, while 5, negative values
            // and anything above 10 reach the default branch; for example, Dynamics 3 adds the P
            // mark and Dynamics 5 adds the N mark.
            switch (this.Dynamics)
            {
                case 0:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsPPPP);
                    break;
                case 1:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsPPP);
                    break;
                case 2:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsPP);
                    break;
                case 3:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsP);
                    break;
                case 4:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsMP);
                    break;
                case 6:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsMF);
                    break;
                case 7:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsF);
                    break;
                case 8:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsFF);
                    break;
                case 9:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsFFF);
                    break;
                case 10:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsFFFF);
                    break;
                default:
                    score.AddSuddenDynamicsMark(tssingerSuddenDynamicsN);
                    break;
            }
        }

        internal override void ToXML(XElement scoreNode)
        {
            scoreNode.Add(new XElement("Dynamics",
                new XAttribute("Clock", this.Clock),
                new XAttribute("Value", this.Dynamics)));
        }

        /// <summary>
        /// Builds the memento only when none exists, so repeated calls keep the first clone rather
        /// than replacing it; that clone is a shallow MemberwiseClone copy.
        /// </summary>
        internal override void PrepareMemento(System.Guid targetTrackId)
        {
            if (this.memento is null)
            {
                this.memento = new ElementMemento((ScoreElement)this.Clone(), targetTrackId);
            }
        }
    }
}
