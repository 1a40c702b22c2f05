/*
 * Represents one sung note as a mutable record: a length, a lyric, a pitch, flags for accent,
 * staccato, breath and the ends of ties and slurs, and the lyric's place in its word. Callers
 * build it with the default constructor and the setters, or clone another note with the copy
 * constructor. Nothing checks the values against each other, so a note may both start and stop a
 * tie.
 */
namespace tssinger
{
    using System;
    using System.Text;

    public class Note : IDisposable
    {
        /// <summary>
        /// Position of the lyric syllable in its word: a whole word on one note, or the first, an
        /// inner or the last syllable of a split word.
        /// </summary>
        public enum Syllabics
        {
            SINGLE,
            BEGIN,
            MIDDLE,
            END,
        }

        private UInt32 duration;
        private String lyric;
        private Pitch pitch;
        private bool accent;
        private bool staccato;
        private bool tieStart;
        private bool tieStop;
        private bool slurStart;
        private bool slurStop;
        private bool breath;
        private Syllabics syllabic;

        /// <summary>
        /// Copies every field, including breath. The pitch is shared by reference, which is
        /// harmless because Pitch has only readonly fields and no setters. Passing null throws
        /// NullReferenceException.
        /// </summary>
        public Note(Note obj)
        {
            this.duration = obj.duration;
            this.lyric = obj.lyric;
            this.pitch = obj.pitch;
            this.accent = obj.accent;
            this.staccato = obj.staccato;
            this.tieStart = obj.tieStart;
            this.tieStop = obj.tieStop;
            this.slurStart = obj.slurStart;
            this.slurStop = obj.slurStop;
            this.breath = obj.breath;
            this.syllabic = obj.syllabic;
        }

        /// <summary>
        /// Starts at zero length, an empty lyric, no articulation and a single syllable; pitch
        /// stays null until set, and breath is false by the field default.
        /// </summary>
        public Note()
        {
            duration = 0;
            lyric = "";
            accent = false;
            staccato = false;
            tieStart = false;
            tieStop = false;
            slurStart = false;
            slurStop = false;
            syllabic = Syllabics.SINGLE;
        }

        /// <summary>
        /// No unit or range is enforced here.
        /// </summary>
        public uint Duration
        {
            get
            {
                return this.duration;
            }
            set
            {
                this.duration = value;
            }
        }

        public String Lyric
        {
            get
            {
                return lyric;
            }
            set
            {
                this.lyric = value;
            }
        }

        /// <summary>
        /// Null on a note made by the default constructor until a pitch is assigned.
        /// </summary>
        public Pitch Pitch
        {
            get
            {
                return pitch;
            }
            set
            {
                this.pitch = value;
            }
        }
        public bool Accent
        {
            get
            {
                return accent;
            }
            set
            {
                this.accent = value;
            }
        }
        public bool Staccato
        {
            get
            {
                return staccato;
            }
            set
            {
                this.staccato = value;
            }
        }
        public bool TieStart
        {
            get
            {
                return tieStart;
            }
            set
            {
                this.tieStart = value;
            }
        }
        public bool TieStop
        {
            get
            {
                return tieStop;
            }
            set
            {
                this.tieStop = value;
            }
        }
        public bool SlurStart
        {
            get
            {
                return slurStart;
            }
            set
            {
                this.slurStart = value;
            }
        }
        public bool SlurStop
        {
            get
            {
                return slurStop;
            }
            set
            {
                this.slurStop = value;
            }
        }
        public Syllabics Syllabic
        {
            get
            {
                return syllabic;
            }
            set
            {
                this.syllabic = value;
            }
        }
        public bool Breath
        {
            get
            {
                return breath;
            }
            set
            {
                this.breath = value;
            }
        }

        /// <summary>
        /// Prints only the length in brackets with a trailing space, so a duration of 480 gives
        /// "[480] "; lyric and pitch do not appear.
        /// </summary>
        public override String ToString()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("[");
            buff.Append(duration);
            buff.Append("] ");
            return buff.ToString();
        }
        #region IDisposable メンバ
        protected virtual void Dispose(bool destructor)
        {
        }
        #endregion
        #region IDisposable メンバ
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
} // namespace tssinger
