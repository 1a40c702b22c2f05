/*
 * Tests a vocalizer created by reflection from the talk assembly, working inside a temporary
 * folder that is unique to each test instance. The constructor creates the folder and Dispose
 * deletes it. CreateLoaded writes a two-entry system dictionary and a voice file into the folder
 * and loads them. The tests check four things: a reloaded user dictionary changes phonemes, a
 * missing voice fails a load, sample counts and the saved wave header agree, and stopping an
 * asynchronous playback ends it without completion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using CytaVan.Talk.Primitives;
using CytaVan.Tests.Controls;
using Xunit;

namespace CytaVan.Tests.Talk
{
    public class VocalizerTests : IDisposable
    {
        private const string Sentence = "今日は、いい天気？";
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own GUID-named folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "vocalizer-" + Guid.NewGuid().ToString("N"));

        public VocalizerTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            // The delete is recursive because tests leave dictionaries, voices and wave output in
            // the folder.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// As the editor's VocalizerFactory does: by reflection from CytaVan.Talk.dll, loaded with the dictionary
        /// (system.dic) and the voice (a.voice) written into the folder.
        /// </summary>
        internal static IVocalizer CreateLoaded(string folder, string userDictionary = null)
        {
            var dictionary = Path.Combine(folder, "system.dic");
            File.WriteAllLines(dictionary, new[] { "今日,キョウ,1", "天気,テンキ,1" });
            var voice = Path.Combine(folder, "a.voice");
            File.WriteAllText(voice, "a");
            var type = ControlResourceTests.LoadBeside("CytaVan.Talk").GetType("CytaVan.Talk.Vocalizer", true);
            // The true argument lets Activator use a nonpublic constructor too.
            var vocalizer = (IVocalizer)Activator.CreateInstance(type, true);
            // Asserting success here means every caller starts from a ready vocalizer.
            Assert.Equal(VocalizerResult.Success, vocalizer.Load(dictionary, userDictionary, new[] { voice }, Language.Japanese));
            return vocalizer;
        }

        /// <summary>
        /// A word registered as the editor writes its user dictionary (UserPhrase.ToString_20160511版; UserGlossary.Save)
        /// changes the phonemes of a line that uses it once the vocalizer reloads its files (VocalizerCoordinator.ReloadAll
        /// after the save): the user's reading wins over the system dictionary's.
        /// </summary>
        [Fact]
        public void ARegisteredWordChangesTheLineThatUsesItAfterReload()
        {
            var userDictionary = Path.Combine(folder, "user.dic");
            // The user dictionary exists, empty, at load time, so Reload can later reread the same
            // path; the baseline reads 今日 as キョウ from the system dictionary.
            File.WriteAllText(userDictionary, string.Empty);
            var vocalizer = CreateLoaded(folder, userDictionary);
            Assert.Equal("sil ky o u h a pau i i t e N k i sil", string.Join(" ", vocalizer.CreatePhonemeCluster(Sentence).Select(p => p.Data)));

            var phrase = new global::CytaVan.Editor.Data.UserPhrase("今日 [コンニチ] POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"一般\",POS_GROUP3=\"*\",CTYPE=\"*\",CFORM=\"*\",PRIORITY=\"3\",ORIGINAL=\"今日\",READ=\"コンニチ\",ACCENT=\"0\"");
            // Replaces the file's content with the phrase's serialized line, whose READ of コンニチ is
            // what the second assertion expects.
            File.WriteAllLines(userDictionary, new[] { phrase.ToString_20160511版() });
            Assert.Equal(VocalizerResult.Success, vocalizer.Reload());
            Assert.Equal("sil k o N n i ch i h a pau i i t e N k i sil", string.Join(" ", vocalizer.CreatePhonemeCluster(Sentence).Select(p => p.Data)));
        }

        /// <summary>
        /// A voice file that is missing fails the load with IOError and leaves the vocalizer without voices: the
        /// result VocalizerCoordinator.Create reads to drop the cast.
        /// </summary>
        [Fact]
        public void AMissingVoiceFailsTheLoad()
        {
            var vocalizer = CreateLoaded(folder);
            // The earlier load succeeded, so IsReady turning false shows that a failed load
            // discards the previous voices.
            Assert.Equal(VocalizerResult.IOError, vocalizer.Load(Path.Combine(folder, "system.dic"), null, new[] { Path.Combine(folder, "missing.voice") }, Language.Japanese));
            Assert.False(vocalizer.IsReady);
        }

        [Fact]
        public void SamplesMatchTheDurationAndSaveWritesA16BitMonoWave()
        {
            var vocalizer = CreateLoaded(folder);
            var samples = vocalizer.TextToSamples(Sentence, 0, 0);
            Assert.Equal(Math.Round(vocalizer.GetDuration(Sentence) * vocalizer.OutputSampleRate), samples.Length);
            // A sample above 1000 in magnitude rules out silent output.
            Assert.Contains(samples, s => Math.Abs(s) > 1000);
            // Taking the two arguments as a 0.25 to 0.75 window, a width of 0.5 at 48000 samples
            // per second gives 24000 samples.
            Assert.Equal(48000 / 2, vocalizer.TextToSamples(Sentence, 0.25, 0.75).Length);

            var path = Path.Combine(folder, "out.wav");
            Assert.True(vocalizer.Save(Sentence, path));
            var wave = File.ReadAllBytes(path);
            // Offsets follow the standard 44-byte RIFF header: channels at 22, sample rate at 24,
            // bits per sample at 34 and data size at 40. At two bytes per 16-bit sample, the data
            // size is twice the sample count.
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wave, 0, 4));
            Assert.Equal(1, BitConverter.ToInt16(wave, 22));
            Assert.Equal(48000, BitConverter.ToInt32(wave, 24));
            Assert.Equal(16, BitConverter.ToInt16(wave, 34));
            Assert.Equal(samples.Length * 2, BitConverter.ToInt32(wave, 40));
        }

        [Fact]
        public void StopEndsAPlaybackEarly()
        {
            var vocalizer = CreateLoaded(folder);
            var subjects = new List<VocalizerCallbackSubject>();
            var firstChunk = new ManualResetEvent(false);
            // Tripling the sentence makes playback long enough for Stop to land mid-play; the lock
            // is there because the callback runs off the test thread.
            Assert.True(vocalizer.BeginPlay(Sentence + Sentence + Sentence, (subject, tag, appendix) =>
            {
                lock (subjects) subjects.Add(subject);
                if (subject == VocalizerCallbackSubject.Synthesized) firstChunk.Set();
            }, null));
            // Waits up to five seconds for the first Synthesized chunk, so playback has surely
            // started before Stop.
            Assert.True(firstChunk.WaitOne(5000));
            Assert.True(vocalizer.IsBusy);

            vocalizer.Stop(true);
            Assert.False(vocalizer.IsBusy);
            Assert.Equal(VocalizerCallbackSubject.ErrorOccurred, subjects.Last());
            Assert.DoesNotContain(VocalizerCallbackSubject.Completed, subjects);
        }
    }
}
