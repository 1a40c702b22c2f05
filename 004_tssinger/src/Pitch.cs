/*
 * Names a pitch as one of twelve semitone steps plus an octave number, both fixed at construction.
 * Equality compares those two values rather than references, and ToString prints the step name
 * followed by the octave.
 */
namespace tssinger
{
    using System;
    using System.Text;

    public class Pitch : IDisposable
    {
        /// <summary>
        /// Semitones from C upward; sharps are written only as flats, so C sharp is Db. The order
        /// must match PITCH_STEPS, which ToString indexes by the enum's integer value.
        /// </summary>
        public enum Steps
        {
            C, // ド
            Db, // ド#/レb
            D, // レ
            Eb, // レ#/ミb
            E, // ミ
            F, // ファ
            Gb,// ファ#/ソb
            G, // ソ
            Ab,// ソ#/ラb
            A, // ラ
            Bb,// ラ#/シb
            B, // シ
        }

        private readonly uint octave;
        private readonly Steps step;

        public Pitch(uint o, Steps s)
        {
            octave = o;
            step = s;
        }

        /// <summary>
        /// Defaults to C in octave 0.
        /// </summary>
        public Pitch()
        {
            octave = 0;
            step = Steps.C;
        }

        /// <summary>
        /// The same reference, including both null, is equal; exactly one null is unequal;
        /// otherwise octave and step must both match.
        /// </summary>
        public static bool operator ==(Pitch obj1, Pitch obj2)
        {
            if (ReferenceEquals(obj1, obj2))
            {
                return true;
            }
            if (ReferenceEquals(obj1, null) || ReferenceEquals(obj2, null))
            {
                return false;
            }
            return (obj1.octave == obj2.octave && obj1.step == obj2.step);
        }
        public static bool operator !=(Pitch obj1, Pitch obj2)
        {
            return !(obj1 == obj2);
        }
        public uint Octave
        {
            get
            {
                return octave;
            }
        }
        public Steps Step
        {
            get
            {
                return step;
            }
        }
        /// <summary>
        /// Text for each step, filled by the static constructor in enum order.
        /// </summary>
        static string[] PITCH_STEPS = new string[12];
        static Pitch()
        {
            PITCH_STEPS[0] = "C";
            PITCH_STEPS[1] = "Db";
            PITCH_STEPS[2] = "D";
            PITCH_STEPS[3] = "Eb";
            PITCH_STEPS[4] = "E";
            PITCH_STEPS[5] = "F";
            PITCH_STEPS[6] = "Gb";
            PITCH_STEPS[7] = "G";
            PITCH_STEPS[8] = "Ab";
            PITCH_STEPS[9] = "A";
            PITCH_STEPS[10] = "Bb";
            PITCH_STEPS[11] = "B";
        }
        /// <summary>
        /// Looks up the step name and appends the octave, so new Pitch(4, Steps.Gb) gives "Gb4".
        /// </summary>
        public override String ToString()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append(PITCH_STEPS[(int)step]);
            buff.Append(octave);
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
