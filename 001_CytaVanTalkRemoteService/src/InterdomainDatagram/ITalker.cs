/*
 * Declares what a client can ask of one cast's voice in the host: its parameters and components,
 * speaking and stopping, text timing, phoneme slices and a wave file.
 */
using System;

namespace CytaVan.Talk.RemoteService.InterdomainDatagram
{
    /// <summary>
    /// One cast's voice in the host. Voice parameters are percentages, 0 to 100.
    /// </summary>
    public interface ITalker
    {
        uint Volume { get; set; }

        uint Speed { get; set; }

        uint Tone { get; set; }

        uint Alpha { get; set; }

        uint ToneScale { get; set; }

        TalkerComponentCollection Components { get; }

        void Destroy();

        /// <summary>
        /// The returned state belongs to the host and is reached by proxy; wait on it or poll
        /// IsCompleted.
        /// </summary>
        SpeakingState Speak(string text);

        bool Stop();

        TimeSpan GetTextDuration(string text);

        VocalSlice[] Slice(string text);

        bool OutputWaveToFile(string text, string path);
    }

    public interface ITalkerComponent
    {
        string CompleteId { get; }

        string Id { get; }

        string Name { get; }

        uint Value { get; set; }
    }
}
