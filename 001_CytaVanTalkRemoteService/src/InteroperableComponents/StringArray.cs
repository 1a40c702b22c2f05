/*
 * TinyArrayAccessor is the base for COM-visible arrays whose reads never throw, and StringArray is
 * its string form. Each subclass supplies CreateInstance so that DuplicateCore can wrap a copied
 * array in a new instance of that same subclass.
 */
using System.Runtime.InteropServices;

namespace CytaVan.Talk.RemoteService.InteroperableComponents
{

    public abstract class TinyArrayAccessor<ElementType> where ElementType : class
    {
        private ElementType[] core;

        protected abstract TinyArrayAccessor<ElementType> CreateInstance(ElementType[] source);

        public int Length
        {
            get { return Core.Length; }
        }

        public ElementType this[int index]
        {
            get
            {
                // Any index outside 0 to Length-1 returns DefaultValue, which stays null unless a
                // subclass sets it; neither StringArray nor PhonemeDataArray does.
                if (0 <= index && index < Core.Length)
                {
                    return Core[index];
                }
                else
                {
                    return DefaultValue;
                }
            }
        }

        public ElementType[] Core
        {
            get { return core; }
            // Null is replaced by an empty array, so Length and the indexer never see null.
            set { core = value ?? new ElementType[0]; }
        }

        protected ElementType DefaultValue { get; set; }

        protected TinyArrayAccessor(ElementType[] core = null)
        {
            Core = core;
        }

        /// <summary>
        /// Method form of the indexer, with the same out-of-range fallback.
        /// </summary>
        public ElementType At(int index)
        {
            return this[index];
        }

        protected TinyArrayAccessor<ElementType> DuplicateCore()
        {
            // The new instance owns a separate array, but the elements are the same references.
            ElementType[] newCore = new ElementType[Core.Length];
            Core.CopyTo(newCore, 0);
            return this.CreateInstance(newCore);
        }
    }

    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("301BC7A9-6CE4-4979-BA4B-3E0BEEE877A2")]
    public sealed class StringArray : TinyArrayAccessor<string>, IStringArray
    {
        public StringArray(string[] core)
            : base(core)
        {
        }

        protected override TinyArrayAccessor<string> CreateInstance(string[] source)
        {
            return new StringArray(source);
        }

        #region IStringArray implementations

        public IStringArray Duplicate()
        {
            return DuplicateCore() as IStringArray;
        }

        #endregion
    }
}
