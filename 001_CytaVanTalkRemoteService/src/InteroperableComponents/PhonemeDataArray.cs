/*
 * COM-exposed, read-only view over an IPhonemeData array, built on TinyArrayAccessor.
 */
using System;
using System.Runtime.InteropServices;

namespace CytaVan.Talk.RemoteService.InteroperableComponents
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("42600733-2B77-43C9-9B91-536C00EA6D02")]
    public sealed class PhonemeDataArray : TinyArrayAccessor<IPhonemeData>, IPhonemeDataArray
    {
        public PhonemeDataArray(IPhonemeData[] core) : base(core)
        {

        }

        /// <summary>
        /// Lets the base DuplicateCore build a PhonemeDataArray.
        /// </summary>
        protected override TinyArrayAccessor<IPhonemeData> CreateInstance(IPhonemeData[] source)
        {
            return new PhonemeDataArray(source);
        }

        #region IPhonemeDataArray implementations

        public IPhonemeDataArray Duplicate()
        {
            // The copy is shallow: a new array that holds the same IPhonemeData elements.
            return DuplicateCore() as IPhonemeDataArray;
        }

        #endregion
    }
}
