using System.Runtime.InteropServices;

namespace CytaVan.Talk.RemoteService
{
    /// <summary>
    /// One phoneme of Talker.GetPhonemes, times in seconds from the start of the text.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("13A7C8AA-83F9-46D7-917C-BD7D26F5B505")]
    public sealed class PhonemeData : IPhonemeData
    {
        public string Phoneme { get; private set; }

        public double StartTime { get; private set; }

        public double EndTime { get; private set; }

        internal PhonemeData(InterdomainDatagram.VocalSlice slice)
        {
            Phoneme = slice.Phoneme;
            StartTime = slice.StartTime;
            EndTime = slice.EndTime;
        }
    }
}
