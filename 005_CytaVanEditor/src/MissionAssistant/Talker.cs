/*
 * Wraps one vocalizer for a voice setting as a talker that keeps volume, speed, tone, alpha and
 * tone scale as percentages from 0 to 100, plus weighted components. The constructor takes those
 * percentages from a mapped feeling's direction or from the setting's initial values.
 * SetupVocalizer creates the vocalizer lazily and, before each speak, duration, slice or save
 * call, converts the percentages back into the vocalizer's own units. Speak streams synthesized
 * samples into the current scene's sound player in chunks, and Destroy releases the vocalizer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CytaVan.Audio;
using CytaVan.Editor.Data;
using CytaVan.Editor.Properties;
using CytaVan.Editor.Utilities;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.RemoteService.InterdomainDatagram;

namespace CytaVan.Editor.MissionAssistant
{
    public sealed class Talker : MarshalByRefObject, ITalker
    {
        private uint volume;

        private uint speed;

        private uint tone;

        private uint alpha;

        private uint toneScale;

        private IVocalizer vocalizer;

        private const int MaxTextLength = 100;

        /// <summary>
        /// Holds samples synthesized during Speak that have not yet gone to the player; each Speak
        /// replaces it, and it is set to null once an utterance completes or fails.
        /// </summary>
        private List<double> generatedSamples;

        public uint Volume
        {
            get
            {
                return this.volume;
            }
            set
            {
                // Values above 100 are stored as 100; the other four setters apply the same clamp.
                this.volume = ((value <= 100u) ? value : 100u);
            }
        }

        public uint Speed
        {
            get
            {
                return this.speed;
            }
            set
            {
                this.speed = ((value <= 100u) ? value : 100u);
            }
        }

        public uint Tone
        {
            get
            {
                return this.tone;
            }
            set
            {
                this.tone = ((value <= 100u) ? value : 100u);
            }
        }

        public uint Alpha
        {
            get
            {
                return this.alpha;
            }
            set
            {
                this.alpha = ((value <= 100u) ? value : 100u);
            }
        }

        public uint ToneScale
        {
            get
            {
                return this.toneScale;
            }
            set
            {
                this.toneScale = ((value <= 100u) ? value : 100u);
            }
        }

        public TalkerComponentCollection Components { get; private set; }

        public VocalizerSetting VocalizerSetting { get; private set; }

        public string WorkingDirectory => TalkingServiceHost.Instance.TalkingService.WorkingDirectory;

        public Talker(VocalizerSetting vocalizerSetting)
        {
            this.VocalizerSetting = vocalizerSetting;
            // A feeling is used only when the runtime direction map names one for this voice id
            // and the personality with the same id holds a feeling of that name; otherwise the
            // initial values below apply.
            string directionName = ObjectHolder.RuntimeSettings.TalkingService.DirectionMap.GetValueOrDefault(vocalizerSetting.Id);
            Personality personality = TextVocal.Personalities.FirstOrDefault((Personality item) => item.Id == vocalizerSetting.Id);
            if (directionName != null && personality != null && personality.Any((Feeling item) => item.Name == directionName))
            {
                Feeling feeling = personality.First((Feeling item) => item.Name == directionName);
                // These fields are assigned directly, so the setters' clamp to 100 does not apply
                // to the converted values.
                volume = ImmediateToPercentage(feeling.Direction.Volume.Value, vocalizerSetting.VolumeSetting);
                speed = ImmediateToPercentage(feeling.Direction.Speed.Value, vocalizerSetting.SpeedSetting);
                tone = ImmediateToPercentage(feeling.Direction.Tone.Value, vocalizerSetting.ToneSetting);
                alpha = ImmediateToPercentage(feeling.Direction.Alpha.Value, vocalizerSetting.AlphaSetting);
                toneScale = ImmediateToPercentage(feeling.Direction.LogF0Scale.Value, vocalizerSetting.LogF0ScaleSetting);
                // The query captures the counter and advances it as the collection enumerates,
                // giving ids such as "{Id}-01" and "{Id}-02" to the components whose group matches
                // the voice id; a stored value of 0.5 becomes 50.
                int index = 1;
                Components = new TalkerComponentCollection((from item in feeling.Direction.Components
                                                            where item.Group == vocalizerSetting.Id
                                                            select new TalkerComponent(item.ComponentId, $"{vocalizerSetting.Id}-{index++:D2}", item.Title, (uint)(item.Value * 100.0))));
                return;
            }
            // Volume starts at the full percentage rather than from a setting's initial value.
            this.volume = 100u;
            this.speed = ImmediateToPercentage(vocalizerSetting.SpeedSetting.InitialValue, vocalizerSetting.SpeedSetting);
            this.tone = ImmediateToPercentage(vocalizerSetting.ToneSetting.InitialValue, vocalizerSetting.ToneSetting);
            this.alpha = ImmediateToPercentage(vocalizerSetting.AlphaSetting.InitialValue, vocalizerSetting.AlphaSetting);
            this.toneScale = ImmediateToPercentage(vocalizerSetting.LogF0ScaleSetting.InitialValue, vocalizerSetting.LogF0ScaleSetting);
            int componentIndex = 1;
            this.Components = new TalkerComponentCollection(from item in vocalizerSetting.Components
                                                            select new TalkerComponent(item.Id, $"{vocalizerSetting.Id}-{componentIndex++:D2}", item.Title, (uint)(item.InitialValue * 100.0)));
        }

        /// <summary>
        /// Returning null gives this remoting object an infinite lease, so it is not disconnected
        /// when a default lease would expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Once the vocalizer has been released, further calls do nothing; a later setup call
        /// creates a fresh vocalizer.
        /// </summary>
        public void Destroy()
        {
            if (this.vocalizer != null)
            {
                VocalizerCoordinator.Destroy(this.vocalizer);
                this.vocalizer = null;
            }
        }

        public SpeakingState Speak(string text)
        {
            try
            {
                // Returns null when no vocalizer can be set up or anything throws, so the caller
                // then has no state to wait on.
                if (SetupVocalizer() && this.vocalizer != null)
                {
                    if (text.Length > 100)
                    {
                        Notice.ShowWarning(string.Format(Resources.Message_Information_CutExcessTextOnLine, 100), Array.Empty<object>());
                        text = text.Substring(0, 100);
                    }
                    SpeakingState speakingState = new SpeakingState();
                    // Stopping first halts any earlier utterance and its playback before the
                    // sample buffer is replaced.
                    Stop();
                    SoundPlayer player = App.Current.MainWindowCircuit.CurrentScene.AudioControl.SoundPlayer;
                    // Samples are gathered until at least 24000 are held before each hand-off to
                    // the player.
                    int bufferSize = (int)Math.Ceiling(24000.0);
                    this.generatedSamples = new List<double>(bufferSize);
                    // IsSucceeded reports only whether synthesis started; the samples arrive later
                    // through the callback.
                    speakingState.IsSucceeded = this.vocalizer.BeginTextToSamples(TalkerEmbeddedDirective.ReplaceToTSMetaText(this.VocalizerSetting, text), 0.0, 0.0, delegate (VocalizerCallbackSubject subject, object _, object appendix)
                    {
                        // An error ends the utterance as Completed does, so the waiter on the speaking state is released.
                        if (subject != VocalizerCallbackSubject.Completed && subject != VocalizerCallbackSubject.ErrorOccurred)
                        {
                            if (subject == VocalizerCallbackSubject.Synthesized)
                            {
                                this.generatedSamples.AddRange(appendix as double[]);
                                // Example: three batches of 10000 samples leave 30000 held after
                                // the third, and all of them are passed on at once before the
                                // buffer is emptied.
                                if (this.generatedSamples.Count >= bufferSize)
                                {
                                    // The first flush starts playback and registers the feedback
                                    // that breaks the speaking state; later flushes append to the
                                    // stream that is already playing.
                                    if (!player.IsPlaying)
                                    {
                                        player.PlaySamples(this.generatedSamples.ToArray(), delegate (FeedbackSubject e, uint b, uint c)
                                        {
                                            speakingState.Break();
                                        });
                                    }
                                    else
                                    {
                                        player.ContinueToPlaySamples(this.generatedSamples.ToArray());
                                    }
                                    this.generatedSamples.Clear();
                                }
                            }
                        }
                        else
                        {
                            // Remaining samples are flushed at the end. When playback never
                            // started, as for an utterance under 24000 samples, the whole buffer
                            // is played here even if it is empty, so the feedback that breaks the
                            // state is still registered.
                            if (!player.IsPlaying)
                            {
                                player.PlaySamples(this.generatedSamples.ToArray(), delegate (FeedbackSubject n, uint b, uint c)
                                {
                                    speakingState.Break();
                                });
                            }
                            else if (this.generatedSamples.Any())
                            {
                                player.ContinueToPlaySamples(this.generatedSamples.ToArray());
                            }
                            this.generatedSamples.Clear();
                            this.generatedSamples = null;
                        }
                    }, null);
                    return speakingState;
                }
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
            }
            return null;
        }

        public bool Stop()
        {
            // Returns false when no vocalizer exists yet; the player is stopped either way.
            bool flag = this.vocalizer != null && this.vocalizer.Stop(true);
            App.Current.MainWindowCircuit.CurrentScene.AudioControl.SoundPlayer.Stop();
            return flag;
        }

        public TimeSpan GetTextDuration(string text)
        {
            try
            {
                // The setup result is not checked; if no vocalizer exists, the call below throws
                // and the catch returns zero.
                SetupVocalizer();
                // The value from GetDuration is read as seconds.
                return TimeSpan.FromSeconds(this.vocalizer.GetDuration(TalkerEmbeddedDirective.ReplaceToTSMetaText(this.VocalizerSetting, text)));
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
                return TimeSpan.Zero;
            }
        }

        public VocalSlice[] Slice(string text)
        {
            try
            {
                SetupVocalizer();
                IPhonemeCluster phonemeCluster = vocalizer.CreatePhonemeCluster(TalkerEmbeddedDirective.ReplaceToTSMetaText(this.VocalizerSetting, text));
                double duration = 0.0;
                // Phoneme durations are queried before the loop reads each phoneme's Duration.
                phonemeCluster.QueryDuration();
                return phonemeCluster.Select(delegate (CytaVan.Talk.Primitives.Phoneme phoneme)
                {
                    // Arguments are evaluated left to right, so the start is the running total
                    // before this phoneme and the end is the total after it; durations 0.1 and 0.2
                    // give slices 0 to 0.1 and 0.1 to 0.3.
                    VocalSlice result = new VocalSlice(phoneme.Data, duration, duration += phoneme.Duration);
                    return result;
                }).ToArray();
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
                // Any failure yields an empty array rather than null.
                return new VocalSlice[0];
            }
        }

        public bool OutputWaveToFile(string text, string path)
        {
            try
            {
                // Relative paths are resolved against the talking service's working directory;
                // false is returned when the vocalizer cannot be created or saving throws.
                return SetupVocalizer() && this.vocalizer.Save(TalkerEmbeddedDirective.ReplaceToTSMetaText(this.VocalizerSetting, text), System.IO.Path.IsPathRooted(path) ? path : System.IO.Path.Combine(this.WorkingDirectory, path));
            }
            catch (Exception exception)
            {
                Logger.WriteErrorLog(exception);
                return false;
            }
        }

        /// <summary>
        /// Creates the vocalizer on first use and returns false only if creation fails. Each
        /// successful call rewrites all five effector values and the component weights, so changes
        /// made through the properties take effect at the next speak, duration, slice or save.
        /// </summary>
        private bool SetupVocalizer()
        {
            if (this.vocalizer == null)
            {
                this.vocalizer = VocalizerCoordinator.Create(VocalizerLevel.Primary, this.VocalizerSetting.Id, true);
                if (this.vocalizer == null)
                {
                    return false;
                }
            }
            this.vocalizer.Volume = PercentageToImmediate(this.Volume, this.VocalizerSetting.VolumeSetting);
            this.vocalizer.Speed = PercentageToImmediate(this.Speed, this.VocalizerSetting.SpeedSetting);
            this.vocalizer.Tone = PercentageToImmediate(this.Tone, this.VocalizerSetting.ToneSetting);
            this.vocalizer.Alpha = PercentageToImmediate(this.Alpha, this.VocalizerSetting.AlphaSetting);
            this.vocalizer.LogF0Scale = PercentageToImmediate(this.ToneScale, this.VocalizerSetting.LogF0ScaleSetting);
            // When every component weight is zero, the first one is raised to 100 in the talker's
            // own collection, so at least one weight is nonzero.
            if (this.Components.Any() && this.Components.All((ITalkerComponent item) => item.Value == 0))
            {
                this.Components.First().Value = 100u;
            }
            // Weights go to the vocalizer keyed by complete id as fractions, so 50 becomes 0.5.
            this.vocalizer.Components.UpdateBy(this.Components.ToDictionary((ITalkerComponent item) => item.CompleteId, (ITalkerComponent item) => (double)item.Value / 100.0));
            return true;
        }

        /// <summary>
        /// Speed is mapped exponentially around 50 and ignores the minimum: with a maximum of 2, 0
        /// gives 0.5, 50 gives 1 and 100 gives 2. Other effectors are linear: with a minimum of 0.5
        /// and a maximum of 2, 50 gives 0.5 + 0.5 × 1.5 = 1.25.
        /// </summary>
        private double PercentageToImmediate(uint value, BasicEffectorSetting setting)
        {
            if (setting.Name == BasicEffectorName.Speed)
            {
                return Math.Pow(setting.Maximum, ((double)value - 50.0) / 50.0);
            }
            return (double)value / 100.0 * (setting.Maximum - setting.Minimum) + setting.Minimum;
        }

        /// <summary>
        /// Inverse of PercentageToImmediate: speed 1 with a maximum of 2 gives (0 + 1) × 50 = 50.
        /// Rounding to three decimals before the cast absorbs tiny floating errors such as 49.9999,
        /// while a fraction such as 49.7 is truncated to 49.
        /// </summary>
        private uint ImmediateToPercentage(double value, BasicEffectorSetting setting)
        {
            if (setting.Name == BasicEffectorName.Speed)
            {
                return (uint)Math.Round((Math.Log(value, setting.Maximum) + 1.0) * 50.0, 3);
            }
            return (uint)Math.Round((value - setting.Minimum) / (setting.Maximum - setting.Minimum) * 100.0, 3);
        }
    }
}
