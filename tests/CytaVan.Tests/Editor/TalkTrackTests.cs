using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using CytaVan.Talk.Primitives;
using CytaVan.Tests.Talk;
using Xunit;

namespace CytaVan.Tests.Editor
{
    /// <summary>
    /// The editor's VocalLauncher (internal) with a vocalizer of the built CytaVan.Talk.dll, and WaveSoundCircuit. The
    /// coordinator and the talk line (TextVocalCircuit) can't load on Mono: the coordinator finds its cast through
    /// ObjectHolder (its ToolBar field is a ToolBarControl: PresentationFramework), and the line, like every unit
    /// circuit, holds its SceneCircuit, whose WPF fields need PresentationCore.
    /// </summary>
    public class TalkTrackTests : IDisposable
    {
        private const string Line = "今日は、いい天気？";
        private readonly string folder = Path.Combine(Path.GetTempPath(), "talktrack-" + Guid.NewGuid().ToString("N"));
        private readonly IVocalizer vocalizer;
        private readonly object launcher;

        public TalkTrackTests()
        {
            Directory.CreateDirectory(folder);
            vocalizer = VocalizerTests.CreateLoaded(folder);
            var launcherType = typeof(global::CytaVan.Editor.Definitions).Assembly.GetType("CytaVan.Editor.MissionAssistant.VocalLauncher", true);
            launcher = Activator.CreateInstance(launcherType, true);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private object Call(string name, params object[] arguments)
        {
            return launcher.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance).Invoke(launcher, arguments);
        }

        private List<VocalizerCallbackSubject> Launch(string text)
        {
            var subjects = new List<VocalizerCallbackSubject>();
            VocalizerCallback callback = (subject, tag, appendix) => { lock (subjects) subjects.Add(subject); };
            Call("Launch", vocalizer, vocalizer.CreatePhonemeCluster(text), 0d, 0d, callback, null);
            return subjects;
        }

        /// <summary>
        /// Lines of one cast share a vocalizer, which stops its synthesis when another begins: the
        /// launcher runs them in turn, each to its end, and GetSamples waits behind them and gives
        /// the line's 48 kHz samples.
        /// </summary>
        [Fact]
        public void SynthesesOnOneVocalizerRunInTurn()
        {
            Call("GetReady");
            var first = Launch(Line + Line + Line);
            var second = Launch(Line);
            var samples = (double[])Call("GetSamples", vocalizer, vocalizer.CreatePhonemeCluster(Line), 0d, 0d);

            Assert.Equal(Math.Round(vocalizer.GetDuration(Line) * 48000), samples.Length);
            Assert.Equal(VocalizerCallbackSubject.Completed, first.Last());
            Assert.Equal(VocalizerCallbackSubject.Completed, second.Last());
            Assert.DoesNotContain(VocalizerCallbackSubject.ErrorOccurred, first.Concat(second));
        }

        /// <summary>
        /// Withdraw (playback stopped) drops the launches not yet begun; the next session launches again.
        /// </summary>
        [Fact]
        public void WithdrawDropsWaitingLaunches()
        {
            Call("GetReady");
            var started = new System.Threading.ManualResetEventSlim();
            var release = new System.Threading.ManualResetEventSlim();
            VocalizerCallback holding = (subject, tag, appendix) => { if (subject == VocalizerCallbackSubject.Started) { started.Set(); release.Wait(); } };
            Call("Launch", vocalizer, vocalizer.CreatePhonemeCluster(Line), 0d, 0d, holding, null);
            var waiting = Launch(Line);
            Assert.True(started.Wait(5000));
            Call("Withdraw");
            release.Set();
            vocalizer.WaitForCompletion();
            System.Threading.Thread.Sleep(200);
            Assert.Empty(waiting);

            Call("GetReady");
            var next = Launch(Line);
            Call("GetSamples", vocalizer, vocalizer.CreatePhonemeCluster(Line), 0d, 0d);
            Assert.Equal(VocalizerCallbackSubject.Completed, next.Last());
        }

        /// <summary>
        /// The track export's WaveSoundCircuit: interleaved 16-bit samples saved as a WAV that reads
        /// back with its channels, rate and data.
        /// </summary>
        [Fact]
        public void WaveSoundSavesInterleavedSamples()
        {
            var path = Path.Combine(folder, "mix.wav");
            var wave = new global::CytaVan.Editor.Adapters.WaveSoundCircuit(path);
            wave.Update(new short[] { 1, -1, 300, -300, short.MaxValue, short.MinValue }, 48000, 2);
            wave.Save();

            var header = new global::CytaVan.Audio.RIFFHeaderAssistant(path);
            Assert.Equal(new object[] { (ushort)2, 48000u, 12u }, new object[] { header.Format.Channels, header.Format.SamplesPerSecond, header.BitsLength });
            var bytes = File.ReadAllBytes(path).Skip((int)header.BitsOffset).ToArray();
            Assert.Equal(new short[] { 1, -1, 300, -300, short.MaxValue, short.MinValue }, Enumerable.Range(0, 6).Select(i => BitConverter.ToInt16(bytes, i * 2)).ToArray());
        }
    }
}
