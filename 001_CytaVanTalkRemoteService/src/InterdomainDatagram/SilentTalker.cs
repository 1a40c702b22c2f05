/*
 * ITalker that accepts every call without producing speech: parameter getters return 0, setters
 * discard values, and operations return fixed results.
 */
using System;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    #region SilentTalker

    /// <summary>
    /// 本物のホストプロセスを利用できない時に使用する仮ホストプロセスクラス
    /// </summary>
    internal sealed class SilentTalker : ITalker
    {
        #region ITalker implementations

        /// <summary>
        /// 音声パラメータ「音量」を取得/指定します。
        /// </summary>
        public uint Volume
        {
            get { return 0; }
            set
            {
            }
        }

        /// <summary>
        /// 音声パラメータ「速度」を取得/指定します。
        /// </summary>
        public uint Speed
        {
            get { return 0; }
            set
            {
            }
        }

        /// <summary>
        /// 音声パラメータ「音程」を取得/指定します。
        /// </summary>
        public uint Tone
        {
            get { return 0; }
            set
            {
            }
        }

        /// <summary>
        /// 音声パラメータ「抑揚」を取得/指定します。
        /// </summary>
        public uint Alpha
        {
            get { return 0; }
            set
            {
            }
        }

        public uint ToneScale
        {
            get { return 0; }
            set
            {
            }
        }

        public TalkerComponentCollection Components
        {
            // The shared empty collection, so every lookup on it yields the null component.
            get { return TalkerComponentCollection.Empty; }
        }

        public void Destroy()
        {
        }

        public SpeakingState Speak(string text)
        {
            // Returns null, which Talker.Speak still wraps in a new SpeakingState.
            return null;
        }

        public bool Stop()
        {
            // Reports success although nothing was stopped.
            return true;
        }

        public TimeSpan GetTextDuration(string text)
        {
            // Zero, so Talker.GetTextDuration returns 0.0.
            return TimeSpan.Zero;
        }

        public VocalSlice[] Slice(string text)
        {
            // An empty array makes Talker.GetPhonemes return an empty PhonemeData array.
            return new VocalSlice[0];
        }

        public bool OutputWaveToFile(string text, string path)
        {
            // Reports success without writing a file.
            return true;
        }

        #endregion
    }

    #endregion
}
