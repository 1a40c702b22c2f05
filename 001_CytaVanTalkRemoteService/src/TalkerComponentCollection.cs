/*
 * COM-visible component list for a talker that wraps the owner's current Core.Components and hands
 * out cached TalkerComponent handles. Count, the indexers, At and ByName read owner.ComponentsCore
 * on each call. GetItem then maps the remote component to a handle keyed by the owner's cast and
 * the component id, so repeated lookups return the same object. Enumeration reads only that cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using CytaVan.Talk.RemoteService.InterdomainDatagram;

namespace CytaVan.Talk.RemoteService
{
    [Guid("C5B0DF86-621E-4938-A358-CA146DB66DDC")]
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class TalkerComponentCollection : IEnumerable<TalkerComponent>, IEnumerable, ITalkerComponentArray
    {
        /// <summary>
        /// Held per collection, so handles stay bound to this owner. Keyed by cast name, then by component id.
        /// </summary>
        private readonly Dictionary<string, SortedDictionary<string, TalkerComponent>> eachCastItemsCache = new Dictionary<string, SortedDictionary<string, TalkerComponent>>();

        private readonly TalkerAgent owner;

        private readonly TalkerComponent nullComponent;

        public int Count
        {
            get { return owner.ComponentsCore.Count; }
        }

        public TalkerComponent this[int index]
        {
            get { return GetItem(owner.ComponentsCore[index]); }
        }

        public TalkerComponent this[string name]
        {
            get { return GetItem(owner.ComponentsCore[name]); }
        }

        internal TalkerComponentCollection(TalkerAgent owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
            // One shared handle with a null id, returned for every miss.
            this.nullComponent = new TalkerComponent(owner, null);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        internal void ClearCache()
        {
            // Handles already handed out are dropped from the cache but keep working, because each
            // one looks itself up by id.
            foreach (var src in eachCastItemsCache.Values)
            {
                src.Clear();
            }
            eachCastItemsCache.Clear();
        }

        IEnumerator<TalkerComponent> IEnumerable<TalkerComponent>.GetEnumerator()
        {
            SortedDictionary<string, TalkerComponent> items;
            // Yields only handles that GetItem has already created for the current cast, in id
            // order; before any lookup, or after ClearCache, it yields nothing.
            if (!eachCastItemsCache.TryGetValue(owner.Cast, out items))
            {
                return Enumerable.Empty<TalkerComponent>().GetEnumerator();
            }
            return items.Values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return ((IEnumerable<TalkerComponent>)this).GetEnumerator();
        }

        private TalkerComponent GetItem(InterdomainDatagram.ITalkerComponent core)
        {
            // A null result and the remote Null sentinel both map to the shared null handle.
            if (core == null || ReferenceEquals(core, InterdomainDatagram.TalkerComponent.Null))
            {
                return nullComponent;
            }
            SortedDictionary<string, TalkerComponent> items;
            // Buckets are created lazily per cast; switching cast starts a new bucket and keeps
            // the old one cached.
            if (!eachCastItemsCache.TryGetValue(owner.Cast, out items))
            {
                items = new SortedDictionary<string, TalkerComponent>();
                eachCastItemsCache.Add(owner.Cast, items);
            }
            TalkerComponent item;
            // Looking up a component by index and then by name returns one handle, since both
            // resolve to the same core.Id.
            if (!items.TryGetValue(core.Id, out item))
            {
                item = new TalkerComponent(owner, core.Id);
                items.Add(core.Id, item);
            }
            return item;
        }

        public int Length
        {
            // Same value as Count, under the name used by ITalkerComponentArray.
            get { return owner.ComponentsCore.Count; }
        }

        public ITalkerComponent At(int index)
        {
            return GetItem(owner.ComponentsCore[index]);
        }

        public ITalkerComponent ByName(string name)
        {
            return GetItem(owner.ComponentsCore[name]);
        }

        public ITalkerComponentArray Duplicate()
        {
            return null;
        }
    }
}
