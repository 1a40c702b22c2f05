/*
 * COM-visible handle for one component that stores only its owner and id. Every read or write
 * looks the component up again through the owner's current Core, so values follow reconnects and
 * cast changes.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using CytaVan.Talk.RemoteService.InterdomainDatagram;

namespace CytaVan.Talk.RemoteService
{
    [DebuggerDisplay("{Name}={Value}")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("F00E2E36-ABCC-498A-AB2C-A2DB9519945E")]
    public sealed class TalkerComponent : ITalkerComponent
    {
        private TalkerAgent owner;

        private string id;

        public string Id
        {
            // If the id no longer matches, the lookup yields the null component: Id and Name read
            // empty, Value reads 0, and writes are dropped.
            get { return owner.ComponentsCore[this.id].Id; }
        }

        public string Name
        {
            get { return owner.ComponentsCore[this.id].Name; }
        }

        public uint Value
        {
            get { return owner.ComponentsCore[this.id].Value; }
            set { owner.ComponentsCore[this.id].Value = value; }
        }

        internal TalkerComponent(TalkerAgent owner, string id)
        {
            if (owner == null)
            {
                throw new ArgumentNullException("owner");
            }
            this.owner = owner;
            this.id = id;
        }
    }
}
