/*
 * Public voice object that forwards every parameter and operation to Core, which the base class
 * resolves again on each access, so calls reach the talker of the current host. Results come back
 * as public types: durations in seconds and phoneme slices as PhonemeData.
 */
using System;

namespace CytaVan.Talk.RemoteService
{
    public sealed class Talker : TalkerAgent
    {
        /// <summary>
        /// One shared converter used by every GetPhonemes call.
        /// </summary>
        static Converter<InterdomainDatagram.VocalSlice, PhonemeData> convertPhonemeData = (item) => { return new PhonemeData(item); };

        /// <summary>
        /// 音声パラメータ「音量」を取得/指定します。
        /// </summary>
        public uint Volume
        {
            get { return Core.Volume; }
            set { Core.Volume = value; }
        }

        /// <summary>
        /// 音声パラメータ「速度」を取得/指定します。
        /// </summary>
        public uint Speed
        {
            get { return Core.Speed; }
            set { Core.Speed = value; }
        }

        /// <summary>
        /// 音声パラメータ「音程」を取得/指定します。
        /// </summary>
        public uint Tone
        {
            get { return Core.Tone; }
            set { Core.Tone = value; }
        }

        /// <summary>
        /// 音声パラメータ「抑揚」を取得/指定します。
        /// </summary>
        public uint Alpha
        {
            get { return Core.Alpha; }
            set { Core.Alpha = value; }
        }

        public uint ToneScale
        {
            get { return Core.ToneScale; }
            set { Core.ToneScale = value; }
        }

        public TalkerComponentCollection Components { get; private set; }

        public Talker(string cast = null) : base(cast)
        {
            // The collection holds this talker as owner and reads through its Core, so it follows
            // later cast and host changes.
            Components = new TalkerComponentCollection(this);
            // The base constructor already set the cast. This repeat does nothing when the stored
            // cast equals the argument, but for a null or refused cast the stored value is empty,
            // so the setter runs again.
            Cast = cast;
        }

        public SpeakingState Speak(string text)
        {
            return new SpeakingState(Core.Speak(text));
        }

        public bool Stop()
        {
            return Core.Stop();
        }

        public double GetTextDuration(string text)
        {
            // For example, a 1500 ms duration returns 1.5.
            return Core.GetTextDuration(text).TotalSeconds;
        }

        public PhonemeData[] GetPhonemes(string text)
        {
            return Array.ConvertAll(Core.Slice(text), convertPhonemeData);
        }

        public bool OutputWaveToFile(string text, string path)
        {
            return Core.OutputWaveToFile(text, path);
        }
    }
}
