/*
 * Stores the length of a rest, with the same mutable duration, copy constructor and bracketed text
 * form as Note but nothing else.
 */
namespace tssinger
{
    using System;
    using System.Text;
    public class Rest : IDisposable
    {
        private UInt32 duration;
        /// <summary>
        /// Copies the duration; a null argument throws NullReferenceException.
        /// </summary>
        public Rest(Rest obj)
        {
            this.duration = obj.duration;
        }

        public Rest()
        {
            duration = 0;
        }

        /// <summary>
        /// No unit or range is enforced; zero is the default.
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

        #region Object メンバ

        /// <summary>
        /// A duration of 240 prints as "[240] ", the same form Note uses.
        /// </summary>
        public override String ToString()
        {
            StringBuilder buff = new StringBuilder();
            buff.Append("[");
            buff.Append(duration);
            buff.Append("] ");
            return buff.ToString();
        }

        #endregion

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
