/*
 * A tempo mark in a score. It holds a tempo value, copies it onto another tempo element, passes it
 * to a score object and writes it, with its clock, as a Sound XML element.
 */
namespace CytaVan.SongEditorControl.Models
{
    public class ScoreTempo : ScoreElement
    {
        public double Tempo { get; set; }
        internal int NewClock { get; set; }
        internal double TextWidth { get; set; }

        internal ScoreTempo(double tempo)
        {
            this.Type = ScoreElementType.Tempo;

            this.Tempo = tempo;
        }

        /// <summary>
        /// The fields declared in this class are value types, so the clone gets its own copies of
        /// them.
        /// </summary>
        public override object Clone() => this.MemberwiseClone();

        internal override void CopyTo(ScoreElement element)
        {
            // Tempo is copied only when the target is a tempo element; any element still receives
            // the base fields.
            if (element is ScoreTempo)
            {
                var src = element as ScoreTempo;

                src.Tempo = Tempo;
            }
            base.CopyTo(element);
        }

        /// <summary>
        /// The score is dynamic, so AddTempoMark is resolved at run time.
        /// </summary>
        internal override void ToScore(dynamic score) => score.AddTempoMark(this.Tempo);

        internal override void ToXML(System.Xml.Linq.XElement scoreNode) =>
            scoreNode.Add(new System.Xml.Linq.XElement(
                "Sound",
                new System.Xml.Linq.XAttribute("Clock", this.Clock),
                new System.Xml.Linq.XAttribute("Tempo", this.Tempo)
            ));
    }
}
