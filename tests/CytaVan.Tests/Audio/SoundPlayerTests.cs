/*
 * Exercises the sound player and sound buffer, most of it against the default output device. A
 * scheduled silent clip must raise its events in order, and a stopped schedule must report nothing
 * more and return to position zero. A source stored again after being mixed must take the length
 * of its new samples. A sample preview's handler must run exactly once. Waits use timeouts, so a
 * missing or stalled device fails a test instead of hanging it.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CytaVan.Audio;
using Xunit;

namespace CytaVan.Tests.Audio
{
    public class SoundPlayerTests
    {
        /// <summary>
        /// Stores (int)(48000 * seconds) zero samples, e.g. 14,400 for 0.3 s, and describes them
        /// from zero to the buffer's own duration.
        /// </summary>
        private static GeneralDescription Silence(double seconds)
        {
            var buffer = new SoundBuffer(48000, 2);
            buffer.StoreSamples(48000, 1, new double[(int)(48000 * seconds)]);
            return new GeneralDescription(TimeSpan.Zero, buffer.Duration, buffer);
        }

        [Fact]
        public void ScheduleRaisesStartedProgressCompletedInOrderAndStopEndsIt()
        {
            var events = new List<string>();
            var completed = new ManualResetEventSlim();
            var started = new ManualResetEventSlim();
            // Player events may arrive on other threads, so every append and every read of the
            // list holds its lock.
            Action<string> add = name => { lock (events) events.Add(name); };
            using (var player = new SoundPlayer())
            {
                Assert.True(player.OpenDefaultDevice());
                player.PlaybackStarted += (s, e) => { add("Started"); started.Set(); };
                player.ProgressChanged += (s, e) => add("Progress");
                player.EndPointArrival += (s, e) => add("EndPoint");
                player.PlaybackCompleted += (s, e) => { add("Completed"); completed.Set(); };

                player.Schedule(Silence(0.3));
                player.BeginSchedule();
                Assert.True(player.IsPlaying);
                Assert.True(completed.Wait(TimeSpan.FromSeconds(5)));
                lock (events)
                {
                    Assert.Equal("Started", events[0]);
                    Assert.Equal("Completed", events[events.Count - 1]);
                    // Three progress events is the count expected for the 0.3 s clip; a different
                    // length changes it.
                    Assert.Equal(3, events.FindAll(name => name == "Progress").Count);
                    Assert.True(events.IndexOf("EndPoint") < events.IndexOf("Completed"));
                }
                Assert.True(player.IsStopped);
                Assert.True(player.CurrentPosition >= TimeSpan.FromMilliseconds(300));

                // A long schedule, stopped once it runs: nothing more is reported.
                player.EndSchedule();
                // The position is reset and the started event re-armed so the second run's start
                // can be awaited on its own.
                player.ResetPosition();
                player.Schedule(Silence(5));
                started.Reset();
                player.BeginSchedule();
                Assert.True(started.Wait(TimeSpan.FromSeconds(5)));
                player.Stop();
                Assert.True(player.IsStopped);
                // The first sleep lets callbacks already under way finish. An equal count 300 ms
                // later shows Stop ended all reporting.
                Thread.Sleep(500);
                int count;
                lock (events) count = events.Count;
                Thread.Sleep(300);
                lock (events) Assert.Equal(count, events.Count);
                Assert.Equal(TimeSpan.Zero, player.CurrentPosition);
            }
        }

        /// <summary>
        /// A source that has been mixed (mixing trims what it has played) and is then stored
        /// again, as a talk line is when it plays again, has the length of its new samples.
        /// </summary>
        [Fact]
        public void ASourceStoredAgainAfterMixingHasItsNewLength()
        {
            var source = new SoundBuffer(48000, 1);
            source.StoreSamples(48000, 1, new double[4800]);
            var mix = new SoundBuffer(48000, 1, TimeSpan.FromMilliseconds(100));
            // Only the first 50 ms of the 100 ms (4,800-sample) source is mixed here.
            mix.Mix(TimeSpan.Zero, TimeSpan.FromMilliseconds(50), new IPlaybackDescription[] { new GeneralDescription(TimeSpan.Zero, TimeSpan.FromMilliseconds(100), source) });
            source.StoreSamples(48000, 1, new double[4800]);
            Assert.Equal(TimeSpan.FromMilliseconds(100), source.Duration);
        }

        [Fact]
        public void PlaySamplesCallsItsHandlerOnce()
        {
            using (var player = new SoundPlayer())
            {
                Assert.True(player.OpenDefaultDevice());
                var calls = 0;
                var done = new ManualResetEventSlim();
                // Half a second (24,000 samples) is queued, and then 4,800 more are appended. The
                // handler counts with Interlocked because it may run on another thread.
                player.PlaySamples(new double[24000], -6f, 0.5f, (subject, progress, whole) => { Interlocked.Increment(ref calls); done.Set(); });
                player.ContinueToPlaySamples(new double[4800]);
                Assert.True(done.Wait(TimeSpan.FromSeconds(30)));
                // Called once the preview has played, and not again by Stop.
                player.Stop();
                Assert.Equal(1, calls);
            }
        }
    }
}
