/*
 * Binds a score's synthesizer to a voice model and dictionary, and tears it down again. Loaded
 * voice objects are cached in the static VoicesTable by model path, so every Score shares them. A
 * Score's own singer is created on first use and disposed per instance. Cached voices are freed
 * only through RemoveVoice or ClearVoicesTable. InitTempoBeat resets the static tempo and beat
 * lists to one starting entry each.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        internal int ChangeVoice(string voiceModelPath, string voiceDicPath, int language)
        {
            // Starts as an error and is cleared only when every step succeeds, so any early return
            // leaves the score marked as failed.
            IsLoadError = true;

            if (voiceModelPath != null && voiceDicPath != null)
            {
                if (singer == null)
                    singer = Activator.CreateInstance(ScoreElement.tssingerTSSingerCLI);

                if (File.Exists(voiceModelPath))
                {
                    // A cache hit skips loading. A model that fails to load is never cached, so a
                    // later call retries it.
                    if (!VoicesTable.TryGetValue(voiceModelPath, out dynamic voices))
                    {
                        voices = Activator.CreateInstance(tssingerTSVoicesCLI);

                        if (!voices.Load(voiceModelPath))
                        {
                            VoiceModelPath = null;

                            return -1;
                        }

                        VoicesTable.Add(voiceModelPath, voices);
                    }

                    // Languages is indexed by the language argument. If the dictionary folder is
                    // missing or SetLanguages fails, the call returns -1 and leaves VoiceModelPath
                    // as it was.
                    if (Directory.Exists(voiceDicPath) && singer.SetLanguages(Languages[language], voiceDicPath))
                    {
                        Language = language;
                        VoiceDicPath = voiceDicPath;

                        // Language and VoiceDicPath are already stored here, so they stay set even
                        // when SetVoices fails.
                        if (!singer.SetVoices(voices))
                        {
                            VoiceModelPath = null;

                            return -1;
                        }

                        VoiceModelPath = voiceModelPath;
                        IsLoadError = false;

                        return 0;
                    }
                }
            }

            return -1;
        }

        internal void UnsetVoice()
        {
            if (singer != null)
            {
                // Only detaches the voices; the cached voice object stays in VoicesTable and
                // Language is kept.
                singer.UnsetVoices();

                VoiceModelPath = null;
                VoiceDicPath = null;
            }
        }

        internal static void RemoveVoice(string voiceModelPath)
        {
            if (VoicesTable.TryGetValue(voiceModelPath, out dynamic voices))
            {
                // Removed from the cache before disposal; an unknown path does nothing.
                VoicesTable.Remove(voiceModelPath);

                voices.Dispose();
            }
        }

        internal static void ClearVoicesTable()
        {
            foreach (var voices in VoicesTable)
            {
                dynamic value = voices.Value;

                value.Dispose();
            }

            VoicesTable.Clear();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Disposes only this score's singer; the shared voices in VoicesTable are left alone.
            if (singer != null)
            {
                singer.Dispose();
                singer = null;
            }

            try
            {
                // GCHandle.Free throws on a handle that was never allocated or was already freed,
                // so each call is guarded to let disposal run more than once.
                gchSynthesized.Free();
            }
            catch (Exception) { }

            try
            {
                gchEnd.Free();
            }
            catch (Exception) { }
        }

        ~Score()
        {
            Dispose(false);
        }

        internal static void InitTempoBeat(int beats, int beatType, double tempo)
        {
            TempoList = new List<ScoreTempo>();
            TempoList.Add(new ScoreTempo(tempo));
            BeatList = new List<ScoreBeat>();
            BeatList.Add(new ScoreBeat(beats, beatType));
        }
    }
}
