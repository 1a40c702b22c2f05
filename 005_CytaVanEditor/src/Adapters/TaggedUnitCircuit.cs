/*
 * Wraps a TaggedUnit and exposes its Tag for binding through the inherited Data. A "Tag" change
 * notification is raised only when a new value differs.
 */
using CytaVan.Editor.Data;

namespace CytaVan.Editor.Adapters
{
    public class TaggedUnitCircuit : UnitCircuit
    {
        public TaggedUnit Data
        {
            // The cast yields null when the base data is not a TaggedUnit.
            get { return base.Data as TaggedUnit; }
        }

        public string Tag
        {
            get
            {
                return Data.Tag;
            }
            set
            {
                if (Data.Tag != value)
                {
                    Data.Tag = value;
                    NotifyPropertyChanged("Tag");
                }
            }
        }

        public TaggedUnitCircuit(SceneCircuit parent, TaggedUnit data)
            : base(parent, data)
        {
        }
    }
}
