using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Threading;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.Primitives.TSTalker2Assistance;
using CytaVan.Tests.Controls;
using Xunit;

namespace CytaVan.Tests.Talk
{
    public class VocalizerTests : IDisposable
    {
        private const string Sentence = "今日は、いい天気？";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "vocalizer-" + Guid.NewGuid().ToString("N"));
        private readonly List<string> voices = new List<string>();
        private readonly string dictionary;

        public VocalizerTests()
        {
            Directory.CreateDirectory(folder);
            dictionary = Path.Combine(folder, "system.dic");
            File.WriteAllLines(dictionary, new[] { "今日,キョウ,1", "天気,テンキ,1" });
            foreach (var name in new[] { "a.voice", "b.voice" })
            {
                voices.Add(Path.Combine(folder, name));
                File.WriteAllText(voices.Last(), name);
            }
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        /// <summary>As the editor's VocalizerFactory does: by reflection from CytaVan.Talk.dll.</summary>
        private IVocalizer CreateLoaded(string userDictionary = null)
        {
            var type = ControlResourceTests.LoadBeside("CytaVan.Talk").GetType("CytaVan.Talk.Vocalizer", true);
            var vocalizer = (IVocalizer)Activator.CreateInstance(type, true);
            Assert.Equal(VocalizerResult.Success, vocalizer.Load(dictionary, userDictionary, voices, Language.Japanese));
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
            File.WriteAllText(userDictionary, string.Empty);
            var vocalizer = CreateLoaded(userDictionary);
            Assert.Equal("sil ky o u h a pau i i t e N k i sil", string.Join(" ", vocalizer.CreatePhonemeCluster(Sentence).Select(p => p.Data)));

            var phrase = new global::CytaVan.Editor.Data.UserPhrase("今日 [コンニチ] POS=\"名詞\",POS_GROUP1=\"固有名詞\",POS_GROUP2=\"一般\",POS_GROUP3=\"*\",CTYPE=\"*\",CFORM=\"*\",PRIORITY=\"3\",ORIGINAL=\"今日\",READ=\"コンニチ\",ACCENT=\"0\"");
            File.WriteAllLines(userDictionary, new[] { phrase.ToString_20160511版() });
            Assert.Equal(VocalizerResult.Success, vocalizer.Reload());
            Assert.Equal("sil k o N n i ch i h a pau i i t e N k i sil", string.Join(" ", vocalizer.CreatePhonemeCluster(Sentence).Select(p => p.Data)));
        }

        [Fact]
        public void LoadedVoicesAnalyseASentenceIntoTimedPhonemesAndItsTaggedText()
        {
            var vocalizer = CreateLoaded();
            Assert.Equal(new[] { "a.voice", "b.voice" }, vocalizer.Components.Names.ToArray());
            Assert.Equal(VocalizerResult.IOError, vocalizer.Load(dictionary, null, new[] { Path.Combine(folder, "missing.voice") }, Language.Japanese));
            Assert.False(vocalizer.IsReady);
            vocalizer.Reload();
            Assert.True(vocalizer.IsReady);

            var cluster = vocalizer.CreatePhonemeCluster(Sentence);
            cluster.QueryDuration();
            Assert.Equal("sil ky o u h a pau i i t e N k i sil", string.Join(" ", cluster.Select(p => p.Data)));
            Assert.All(cluster, p => Assert.True(p.Duration > 0));
            Assert.True(cluster[(uint)cluster.Count - 1].MeansQuestionableSilence);
            Assert.Equal(AccentState.High, cluster[1].AccentState); // キョ of 今日 (nucleus 1)

            var wrapper = new TaggedTextWrapper(cluster.GetWordwiseDescription());
            Assert.Equal(new[] { "今日は", "、", "いい", "天気" }, wrapper.Phrases.Select(p => p.Text).ToArray());
            wrapper.DividePhrase(7); // テ|ンキ: the edited tagged text goes back through the engine with its edit history
            var edited = vocalizer.CreatePhonemeCluster(wrapper.GetEditedDefinition());
            Assert.Equal(cluster.Count, edited.Count);
            Assert.Equal(5, new TaggedTextWrapper(edited.GetWordwiseDescription()).PhraseCount);
            Assert.Contains("sbd=", edited.GetWordwiseDescription());
        }

        [Fact]
        public void SamplesMatchTheDurationAndSaveWritesA16BitMonoWave()
        {
            var vocalizer = CreateLoaded();
            var samples = vocalizer.TextToSamples(Sentence, 0, 0);
            Assert.Equal(Math.Round(vocalizer.GetDuration(Sentence) * vocalizer.OutputSampleRate), samples.Length);
            Assert.Contains(samples, s => Math.Abs(s) > 1000);
            Assert.Equal(48000 / 2, vocalizer.TextToSamples(Sentence, 0.25, 0.75).Length);

            var path = Path.Combine(folder, "out.wav");
            Assert.True(vocalizer.Save(Sentence, path));
            var wave = File.ReadAllBytes(path);
            Assert.Equal("RIFF", System.Text.Encoding.ASCII.GetString(wave, 0, 4));
            Assert.Equal(1, BitConverter.ToInt16(wave, 22));
            Assert.Equal(48000, BitConverter.ToInt32(wave, 24));
            Assert.Equal(16, BitConverter.ToInt16(wave, 34));
            Assert.Equal(samples.Length * 2, BitConverter.ToInt32(wave, 40));
        }

        [Fact]
        public void StopEndsAPlaybackEarly()
        {
            var vocalizer = CreateLoaded();
            var subjects = new List<VocalizerCallbackSubject>();
            var firstChunk = new ManualResetEvent(false);
            Assert.True(vocalizer.BeginPlay(Sentence + Sentence + Sentence, (subject, tag, appendix) =>
            {
                lock (subjects) subjects.Add(subject);
                if (subject == VocalizerCallbackSubject.Synthesized) firstChunk.Set();
            }, null));
            Assert.True(firstChunk.WaitOne(5000));
            Assert.True(vocalizer.IsBusy);

            vocalizer.Stop(true);
            Assert.False(vocalizer.IsBusy);
            Assert.Equal(VocalizerCallbackSubject.ErrorOccurred, subjects.Last());
            Assert.DoesNotContain(VocalizerCallbackSubject.Completed, subjects);
        }

        [Fact]
        public void AClusterMadeOutsideTheTalkAssemblyIsRefused()
        {
            var vocalizer = (CytaVan.Talk.Vocalizer)CreateLoaded();
            Assert.Throws<SecurityException>(() => new CytaVan.Talk.PhonemeCluster(vocalizer));
        }
    }
}
