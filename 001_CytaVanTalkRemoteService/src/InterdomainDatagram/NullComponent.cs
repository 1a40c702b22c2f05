/*
 * Inert component returned for missing lookups: its strings are empty, its value is zero, and
 * writes to it are discarded.
 */
using System;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    public sealed class NullComponent : MarshalByRefObject, ITalkerComponent
    {
        #region ITalkerComponent implementations

        public string CompleteId
        {
            get { return string.Empty; }
        }

        public string Id
        {
            get { return string.Empty; }
        }

        public string Name
        {
            get { return string.Empty; }
        }

        public uint Value
        {
            get { return 0; }
            set
            {
            }
        }

        #endregion

        #region MarshalByRefObject implementations

        /// <summary>
        /// A null lease lives forever, so this shared instance stays reachable across domains.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion
    }
}
