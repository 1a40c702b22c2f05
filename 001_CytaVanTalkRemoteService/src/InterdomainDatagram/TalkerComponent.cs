/*
 * Component value passed by reference across application domains, with its value held within 0 to
 * 100.
 */
using System;
using System.Diagnostics;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    [DebuggerDisplay("{Name}={Value}")]
    public sealed class TalkerComponent : MarshalByRefObject, ITalkerComponent
    {
        /// <summary>
        /// Shared sentinel returned by collection lookups that miss; callers compare it by
        /// reference.
        /// </summary>
        public static readonly NullComponent Null = new NullComponent();

        private uint value;

        #region ITalkerComponent implementations

        public string CompleteId { get; private set; }

        public string Id { get; private set; }

        public string Name { get; private set; }

        public uint Value
        {
            get { return this.value; }
            // Clamps instead of rejecting: 150 stores 100, while 42 stores 42.
            set { this.value = value <= 100u ? value : 100u; }
        }

        #endregion

        internal TalkerComponent(string completeId, string publicId, string name, uint initialValue)
        {
            CompleteId = completeId;
            Id = publicId;
            Name = name;
            // Assigned through the setter, so the initial value is clamped too.
            Value = initialValue;
        }

        #region MarshalByRefObject implementations

        public override object InitializeLifetimeService()
        {
            // A null lease means the object never expires.
            return null;
        }

        #endregion
    }
}
