/*
 * Holds a time signature as a beat count over a beat unit, defaulting to 4/4, and prints it as
 * text; disposal does nothing because no resources are held.
 */
namespace tssinger
{
    using System;
    using System.Text;

    public class Beat : IDisposable
    {
        private readonly uint beats = 4;
        private readonly uint beatType = 4;

        /// <summary>
        /// Overwrites the 4/4 field defaults; no check is made, so zero is accepted for either
        /// part.
        /// </summary>
        public Beat(uint b, uint bt)
        {
            this.beats = b;
            this.beatType = bt;
        }

        public Beat()
        {
        }

        public uint Beats
        {
            get
            {
                return this.beats;
            }
        }
        public uint BeatType
        {
            get
            {
                return this.beatType;
            }
        }
        /// <summary>
        /// Joins the two numbers with a slash, so new Beat(3, 8) prints "3/8".
        /// </summary>
        public override String ToString()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append(beats);
            buff.Append("/");
            buff.Append(beatType);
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
