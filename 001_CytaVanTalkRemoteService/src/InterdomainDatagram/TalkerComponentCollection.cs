/*
 * Read-only, remotable list of components whose lookups never throw, because a miss yields
 * TalkerComponent.Null. Construction turns a null source into an empty array, and Empty is one
 * shared empty instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    public sealed class TalkerComponentCollection : MarshalByRefObject, IEnumerable<ITalkerComponent>, IEnumerable
    {
        public static readonly TalkerComponentCollection Empty = new TalkerComponentCollection();

        private ITalkerComponent[] items;

        public int Count
        {
            get { return items.Length; }
        }

        public ITalkerComponent this[int index]
        {
            get
            {
                // Out-of-range and negative indexes fall back to the null component instead of
                // throwing.
                if (0 <= index && index < Count)
                {
                    return items[index];
                }
                else
                {
                    return TalkerComponent.Null;
                }
            }
        }

        public ITalkerComponent this[string name]
        {
            // Matches either Id or Name and takes the first hit in array order: if one item's Id
            // and a later item's Name both equal the key, the earlier item wins.
            get { return items.FirstOrDefault(item => item.Id == name || item.Name == name) ?? TalkerComponent.Null; }
        }

        private TalkerComponentCollection()
        {
            items = new ITalkerComponent[0];
        }

        internal TalkerComponentCollection(ITalkerComponent[] items)
        {
            // The given array is kept as passed, without copying; only null is replaced.
            this.items = items ?? new ITalkerComponent[0];
        }

        internal TalkerComponentCollection(IEnumerable<ITalkerComponent> items)
            : this((items ?? Enumerable.Empty<ITalkerComponent>()).ToArray())
        {
        }

        #region MarshalByRefObject implementations

        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion

        IEnumerator<ITalkerComponent> IEnumerable<ITalkerComponent>.GetEnumerator()
        {
            return ((IEnumerable<ITalkerComponent>)items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<ITalkerComponent>)this).GetEnumerator();
        }
    }
}
