/*
 * A score element that is either a sung note or, when PitchStep is negative, a rest. It carries
 * pitch, duration, lyric and phonetic text and articulation flags. ToScore converts it into
 * dynamically created singer objects and ToXML into an XML element. PrepareMemento records an undo
 * snapshot before the first edit, and PitchShift transposes with octave carrying.
 */
using CytaVan.SongEditorControl.Memento;
using System;
using System.Xml.Linq;

namespace CytaVan.SongEditorControl.Models
{
    class ScoreNote : ScoreElement
    {
        /// <summary>
        /// Created on first use and then shared by every instance: each ToScore call overwrites its
        /// properties before handing it to the score.
        /// </summary>
        static dynamic note;
        static dynamic rest;

        internal int PitchStep { get; set; }

        internal uint PitchOctave { get; set; }

        internal uint Duration { get; set; }

        internal string Lyric { get; set; }

        internal string Phonetic { get; set; }

        internal string BasePhonetic { get; set; }

        internal bool Accent { get; set; }

        internal bool Staccato { get; set; }

        internal bool TieStart { get; set; }

        internal bool TieStop { get; set; }

        internal bool SlurStart { get; set; }

        internal bool SlurStop { get; set; }

        internal bool Breath { get; set; }

        internal int Syllabic { get; set; }

        internal int NewClock { get; set; }

        internal int NewDuration { get; set; }

        internal int NewPitchStep { get; set; }

        internal int NewPitchOctave { get; set; }

        internal bool Overlap { get; set; }

        internal bool LyricError { get; set; }

        internal bool PhoneticError { get; set; }

        internal bool DoReMi { get; set; }

        /// <summary>
        /// Empty strings rather than null keep the Lyric attribute in ToXML and the string handling
        /// in ToScore working for a fresh note.
        /// </summary>
        internal ScoreNote()
        {
            Type = ScoreElementType.Note;

            Phonetic = string.Empty;

            BasePhonetic = Phonetic;

            Lyric = Phonetic;
        }

        /// <summary>
        /// A shallow copy, so strings are shared, which is harmless because they are immutable.
        /// </summary>
        public override object Clone()
        {
            return MemberwiseClone();
        }

        /// <summary>
        /// Copies only when the target is a ScoreNote, but always lets the base class copy its own
        /// state.
        /// </summary>
        internal override void CopyTo(ScoreElement element)
        {
            var note = element as ScoreNote;
            if (note != null)
            {
                note.PitchStep = PitchStep;

                note.PitchOctave = PitchOctave;

                note.Duration = Duration;

                note.Lyric = Lyric;

                note.Phonetic = Phonetic;

                note.BasePhonetic = BasePhonetic;

                note.Accent = Accent;

                note.Staccato = Staccato;

                note.TieStart = TieStart;

                note.TieStop = TieStop;

                note.SlurStart = SlurStart;

                note.SlurStop = SlurStop;

                note.Breath = Breath;

                note.Syllabic = Syllabic;

                note.Overlap = Overlap;

                note.LyricError = LyricError;

                note.PhoneticError = PhoneticError;
            }

            base.CopyTo(element);
        }

        internal override void ToScore(dynamic tsScore)
        {
            // A negative PitchStep marks a rest, which becomes a rest object carrying only
            // Duration.
            if (PitchStep >= 0)
            {
                if (note == null)
                    note = Activator.CreateInstance(tssingerNote);

                // The step number is parsed by its decimal text into the external pitch-step enum,
                // so it must match a defined value of that enum.
                var pitchStep = Enum.Parse(tssingerPitchSteps, PitchStep.ToString());
                note.Pitch = Activator.CreateInstance(tssingerPitch, PitchOctave, pitchStep);

                note.Duration = Duration;

                note.Accent = Accent;

                note.Staccato = Staccato;

                note.TieStart = TieStart;

                note.TieStop = TieStop;

                note.SlurStart = SlurStart;

                note.SlurStop = SlurStop;

                note.Breath = Breath;

                // A lyric with a leading hyphen has every hyphen removed, so "-la" becomes "la".
                var lyrics = Lyric?.StartsWith("-") == true ? Lyric.Replace("-", "") : Lyric;

                // Phonetic text is appended in brackets with spaces turned into commas, so lyric
                // "la" with phonetic "l a" becomes "la[l,a]".
                if (!string.IsNullOrEmpty(Phonetic))
                    lyrics = lyrics + "[" + Phonetic.Replace(" ", ",") + "]";

                note.Lyric = lyrics;

                // Values 0 to 3 map to single, begin, middle and end. Any other value leaves
                // whatever the shared note held from the previous call.
                if (Syllabic == 0)
                    note.Syllabic = tssingerSyllabicsSINGLE;
                else if (Syllabic == 1)
                    note.Syllabic = tssingerSyllabicsBEGIN;
                else if (Syllabic == 2)
                    note.Syllabic = tssingerSyllabicsMIDDLE;
                else if (Syllabic == 3)
                    note.Syllabic = tssingerSyllabicsEND;

                tsScore.AddNote(note);
            }
            else
            {
                if (rest == null)
                    rest = Activator.CreateInstance(tssingerRest);

                rest.Duration = Duration;

                tsScore.AddRest(rest);
            }
        }

        internal override void ToXML(XElement scoreNode)
        {
            var xe = new XElement("Note",
                                    new XAttribute("Clock", Clock),
                                    new XAttribute("PitchStep", PitchStep),
                                    new XAttribute("PitchOctave", PitchOctave),
                                    new XAttribute("Duration", Duration),
                                    new XAttribute("Lyric", Lyric)
                                    );

            // Optional flags, Phonetic and Syllabic are written only when set, so a reader must
            // treat a missing attribute as false, empty or 0.
            if (DoReMi)
                xe.Add(new XAttribute("DoReMi", DoReMi));

            if (Breath)
                xe.Add(new XAttribute("Breath", Breath));

            if (Accent)
                xe.Add(new XAttribute("Accent", Accent));

            if (Staccato)
                xe.Add(new XAttribute("Staccato", Staccato));

            if (TieStart)
                xe.Add(new XAttribute("TieStart", TieStart));

            if (TieStop)
                xe.Add(new XAttribute("TieStop", TieStop));

            if (SlurStart)
                xe.Add(new XAttribute("SlurStart", SlurStart));

            if (SlurStop)
                xe.Add(new XAttribute("SlurStop", SlurStop));

            if (Phonetic != null && Phonetic.Length > 0)
                xe.Add(new XAttribute("Phonetic", Phonetic));

            if (Syllabic != 0)
                xe.Add(new XAttribute("Syllabic", Syllabic));

            scoreNode.Add(xe);
        }

        internal override void PrepareMemento(Guid targetTrackId)
        {
            // Only the first call captures a snapshot, so later edits keep the pre-edit state for
            // undo until the memento is cleared elsewhere.
            if (memento == null)
                memento = new ElementMemento(Clone() as ScoreElement, targetTrackId);
        }

        /// <summary>
        /// The step is applied first and checked as an absolute pitch (octave × 12 + step) against
        /// the allowed range. In range, the step is wrapped into 0–11: octave 4, step 11 plus 3
        /// gives step 14 (pitch 62), stored as octave 5, step 2. Octave 4, step 0 minus 1 gives
        /// octave 3, step 11. Out of range, the step is restored and false is returned.
        /// </summary>
        internal bool PitchShift(int value)
        {
            PitchStep += value;

            var pitch = (int)PitchOctave * 12 + PitchStep;

            if (Definition.PitchMin <= pitch && pitch <= Definition.PitchMax)
            {
                while (PitchStep < 0)
                {
                    PitchStep += 12;
                    PitchOctave--;
                }

                if (PitchStep >= 12)
                {
                    PitchOctave += (uint)PitchStep / 12U;
                    PitchStep %= 12;
                }

                return true;
            }

            PitchStep -= value;

            return false;
        }
    }
}
