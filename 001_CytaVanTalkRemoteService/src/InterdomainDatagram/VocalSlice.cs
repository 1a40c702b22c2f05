using System;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    /// <summary>
    /// One phoneme with its start and end in seconds from the start of the text.
    /// </summary>
    [Serializable]
    public sealed class VocalSlice
    {
        public string Phoneme { get; private set; }

        public double StartTime { get; private set; }

        public double EndTime { get; private set; }

        public VocalSlice(string phoneme, double startTime, double endTime)
        {
            Phoneme = phoneme;
            StartTime = startTime;
            EndTime = endTime;
        }
    }
}
