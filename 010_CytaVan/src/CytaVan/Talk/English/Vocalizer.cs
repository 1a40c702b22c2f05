/*
 * Drives a native tstalker.TSTalker for English speech. Core creates the talker on first use, and
 * the component getters and setters turn component names into indices through indexMap_ before
 * passing values to it through Module1 calls. RemakeIndexMap fills that map from file names, and
 * loadedVoiceCount_ bounds the index-based calls and decides IsReady. The short Play, BeginPlay,
 * Save and Stop overloads forward to fuller overloads, while TextToSamples turns the asynchronous
 * BeginTextToSamples into a blocking call. Busy state lives in busySignal_ and isBusy_, switched
 * by ChangeSignal and waited on by WaitForCompletion, and disposal frees the native talker and the
 * callback source factory.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.ConstrainedExecution;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Runtime;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Versioning;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Windows.Forms;
using CytaVan.Talk.Primitives;

namespace CytaVan.Talk.English
{
    public sealed partial class Vocalizer : IVocalizer, IDisposable
    {
        private object tag_;
        private SpeedToDurationConverter convertSpeedToDuration_;
        /// <summary>
        /// The static constructor sets these to values equal to OutputSampleRate and
        /// OutputChannels; 0x40 bits per sample is 64.
        /// </summary>
        public static uint DefaultSamplesPerSecond;
        public static uint DefaultBitsPerSample;
        public static uint DefaultChannels;
        private uint id_;
        private Language language_;
        private uint loadedVoiceCount_;
        /// <summary>
        /// Keys are file names without directories; values are zero-based positions assigned by
        /// RemakeIndexMap.
        /// </summary>
        private Dictionary<String, uint> indexMap_;
        private String loadedDictionaryPath_;
        private String loadedUserDictionaryPath_;
        private ICollection<String> loadedVoices_;
        private VocalComponents components_;
        private unsafe tstalker.TSTalker* pCore_;
        private unsafe VocalizerCallbackSourceFactory* pCallbackSources_;
        /// <summary>
        /// Signaled means idle. It is null until ChangeSignal first runs, and WaitForCompletion
        /// treats null as idle.
        /// </summary>
        private ManualResetEvent busySignal_;
        private Boolean isBusy_;
        private void OnDispose()
        {
            OnFinalize();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Frees the talker and then the callback source factory, nulling each pointer so a
        /// repeated call does nothing.
        /// </summary>
        private unsafe void OnFinalize()
        {
            IntPtr ptr1;
            tstalker.TSTalker* talkerPtr1 = pCore_;
            if (talkerPtr1 != null)
            {
                ptr1 = (IntPtr)talkerPtr1;
                Module1.btg(talkerPtr1);
                Module1.@delete(ptr1, 0x50L);
                pCore_ = null;
            }
            VocalizerCallbackSourceFactory* factoryPtr2 = pCallbackSources_;
            if (factoryPtr2 != null)
            {
                ptr1 = (IntPtr)factoryPtr2;
                Module1.bvz(factoryPtr2);
                Module1.@delete(ptr1, 0x18L);
                pCallbackSources_ = null;
            }
        }

        /// <summary>
        /// Passes back the dictionary paths, voices and language last stored in the loaded* fields
        /// and language_.
        /// </summary>
        public VocalizerResult Reload()
        {
            return Load(loadedDictionaryPath_, loadedUserDictionaryPath_, loadedVoices_, language_);
        }

        /// <summary>
        /// Frees only the native talker. The callback factory, indexMap_ and loadedVoiceCount_
        /// stay, so IsReady is unchanged and the next Core access builds a new talker.
        /// </summary>
        public unsafe void Unload()
        {
            tstalker.TSTalker* talkerPtr1 = pCore_;
            if (talkerPtr1 != null)
            {
                IntPtr address = (IntPtr)talkerPtr1;
                Module1.btg(talkerPtr1);
                Module1.@delete(address, 0x50L);
                pCore_ = null;
            }
        }

        /// <summary>
        /// Identical to Unload.
        /// </summary>
        public unsafe void Invalidate()
        {
            tstalker.TSTalker* talkerPtr1 = pCore_;
            if (talkerPtr1 != null)
            {
                IntPtr address = (IntPtr)talkerPtr1;
                Module1.btg(talkerPtr1);
                Module1.@delete(address, 0x50L);
                pCore_ = null;
            }
        }

        /// <summary>
        /// Like BeginPlay and Save below, forwards to the fuller overload with two zero Double
        /// arguments.
        /// </summary>
        public Boolean Play(Object text, Boolean asynchronous)
        {
            return Play(text, 0d, 0d, asynchronous);
        }

        public Boolean BeginPlay(Object text, VocalizerCallback callback, Object callbackTag)
        {
            return BeginPlay(text, 0d, 0d, callback, callbackTag);
        }

        public Boolean Save(Object text, String path)
        {
            return Save(text, path, 0d, 0d);
        }

        /// <summary>
        /// The accents argument is ignored.
        /// </summary>
        public IPhonemeCluster CreatePhonemeCluster(String text, ICollection<AccentState> accents)
        {
            return CreatePhonemeCluster(text);
        }

        /// <summary>
        /// Constructed from inside this assembly, so PhonemeCluster's calling-assembly check
        /// passes; the caller owns the returned IDisposable cluster.
        /// </summary>
        public IPhonemeCluster CreatePhonemeCluster(String text)
        {
            return new PhonemeCluster(this, text);
        }

        /// <summary>
        /// Always returns null, as does GenerateAccentedSentence.
        /// </summary>
        public AccentState[] GenerateAccentsForText(String text)
        {
            return null;
        }

        public AccentedSentence GenerateAccentedSentence(String text)
        {
            return null;
        }

        /// <summary>
        /// When BeginTextToSamples returns false, an empty array comes back without waiting.
        /// Otherwise the call blocks until the context sees Completed or ErrorOccurred, so an error
        /// yields only the samples delivered before it.
        /// </summary>
        public Double[] TextToSamples(Object text, Double beginSeconds, Double endSeconds)
        {
            TextToSamplesContext context1 = new TextToSamplesContext();
            if (BeginTextToSamples(text, beginSeconds, endSeconds, context1.CreateVocalizerCallback(), context1))
            {
                context1.Wait();
                return context1.GetSamples();
            }
            return new Double[0];
        }

        public Boolean Stop()
        {
            return Stop(false);
        }

        /// <summary>
        /// A negative limit is clamped to zero, which makes this a single check of the signal.
        /// Returns true when nothing has ever started or the signal is set within the limit, and
        /// false on timeout.
        /// </summary>
        public Boolean WaitForCompletion(TimeSpan limit)
        {
            if (busySignal_ != null)
            {
                TimeSpan span1;
                if (limit >= TimeSpan.Zero)
                {
                    span1 = limit;
                }
                else
                {
                    span1 = TimeSpan.Zero;
                }
                if (!busySignal_.WaitOne(span1))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Waits without a timeout; returns at once if busySignal_ was never created.
        /// </summary>
        public void WaitForCompletion()
        {
            ManualResetEvent event1 = busySignal_;
            if (event1 != null)
            {
                event1.WaitOne();
            }
            return;
        }

        /// <summary>
        /// Unknown names are ignored. Unlike the index overload, a mapped name is not checked
        /// against loadedVoiceCount_. Going through Core creates the native talker if it does not
        /// exist yet.
        /// </summary>
        internal unsafe void SetComponent(String name, Double value)
        {
            uint num1;
            if (indexMap_.TryGetValue(name, out num1))
            {
                Module1.bqr(Core, num1, value);
            }
        }

        /// <summary>
        /// Indices at or above loadedVoiceCount_ are ignored.
        /// </summary>
        internal unsafe void SetComponent(uint index, Double value)
        {
            if (index < loadedVoiceCount_)
            {
                Module1.bqr(Core, index, value);
            }
        }

        /// <summary>
        /// Names missing from indexMap_ are dropped. The SortedList orders values by index, and
        /// only the values are passed on. Supplying indices 0 and 2 therefore hands the next
        /// overload those two values in that order, with no gap for index 1.
        /// </summary>
        internal void SetComponents(IVocalComponents components)
        {
            SortedList<uint, double> list1 = new SortedList<uint, double>();
            using (IEnumerator<String> enumerator1 = components.Names.GetEnumerator())
            {
                while (enumerator1.MoveNext())
                {
                    String text1 = enumerator1.Current;
                    uint num1;
                    if (indexMap_.TryGetValue(text1, out num1))
                    {
                        list1.Add(num1, components[text1]);
                    }
                }
            }
            SetComponents(list1.Values);
        }

        /// <summary>
        /// Same mapping and ordering as the IVocalComponents overload, reading values from the
        /// dictionary.
        /// </summary>
        internal void SetComponents(IDictionary<String, Double> valueMap)
        {
            SortedList<uint, double> list1 = new SortedList<uint, double>();
            using (IEnumerator<String> enumerator1 = valueMap.Keys.GetEnumerator())
            {
                while (enumerator1.MoveNext())
                {
                    String text1 = enumerator1.Current;
                    uint num1;
                    if (indexMap_.TryGetValue(text1, out num1))
                    {
                        list1.Add(num1, valueMap[text1]);
                    }
                }
            }
            SetComponents(list1.Values);
        }

        /// <summary>
        /// An unknown name gives 0 rather than an error.
        /// </summary>
        internal unsafe Double GetComponent(String name)
        {
            double num1;
            uint num2;
            if (indexMap_.TryGetValue(name, out num2))
            {
                num1 = Module1.bqs(Core, num2);
            }
            else
            {
                num1 = 0D;
            }
            return num1;
        }

        /// <summary>
        /// An index at or above loadedVoiceCount_ gives 0.
        /// </summary>
        internal unsafe Double GetComponent(uint index)
        {
            double num1;
            if (index < loadedVoiceCount_)
            {
                num1 = Module1.bqs(Core, index);
            }
            else
            {
                num1 = 0D;
            }
            return num1;
        }

        /// <summary>
        /// Reports success only when Module1.bti returns zero; any other value gives false.
        /// </summary>
        internal unsafe Boolean DirectlySynthesize(tstalker.TSSynthCondition* condition, tstalker.TSAnalyzedText* text, tstalker.TSForcedParam* forcedParam)
        {
            ulong num1 = Module1.bti(Core, condition, text, forcedParam);
            if (num1 != 0L)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Indices follow enumeration order and the key is the file name alone. A later path with
        /// the same name overwrites the earlier entry while the counter still advances: for a/x,
        /// b/y, c/x the map ends as x to 2 and y to 1.
        /// </summary>
        private void RemakeIndexMap(IEnumerable<String> paths)
        {
            Dictionary<string, uint> dictionary1 = indexMap_;
            if (dictionary1 != null)
            {
                dictionary1.Clear();
            }
            else
            {
                indexMap_ = new Dictionary<String, uint>();
            }
            uint num1 = 0;
            using (IEnumerator<String> enumerator1 = paths.GetEnumerator())
            {
                while (enumerator1.MoveNext())
                {
                    String text1 = enumerator1.Current;
                    uint num3 = num1;
                    num1++;
                    indexMap_[Path.GetFileName(text1)] = num3;
                }
            }
        }

        /// <summary>
        /// True marks the end of work: the event is set and isBusy_ cleared. False marks a start:
        /// the event is reset and isBusy_ set.
        /// </summary>
        private void ChangeSignal(Boolean value)
        {
            if (busySignal_ == null)
            {
                busySignal_ = new ManualResetEvent(false);
            }
            if (value)
            {
                busySignal_.Set();
                isBusy_ = false;
            }
            else
            {
                busySignal_.Reset();
                isBusy_ = true;
            }
        }

        /// <summary>
        /// The user object must be the Vocalizer; it is switched back to idle.
        /// </summary>
        private static void OnCallbackCompleted(Object user)
        {
            ((Vocalizer)user).ChangeSignal(true);
        }

        public uint Id
        {
            get
            {
                return id_;
            }
        }

        public Language Language
        {
            get
            {
                return language_;
            }
        }

        /// <summary>
        /// Ready whenever at least one voice is loaded.
        /// </summary>
        public Boolean IsReady
        {
            get
            {
                int num1;
                if (loadedVoiceCount_ != 0L)
                {
                    num1 = 1;
                }
                else
                {
                    num1 = 0;
                }
                return (num1 != 0);
            }
        }

        public Boolean IsBusy
        {
            get
            {
                return isBusy_;
            }
        }

        public uint LoadedVoiceCount
        {
            get
            {
                return loadedVoiceCount_;
            }
        }

        public IVocalComponents Components
        {
            get
            {
                return components_;
            }
        }

        public Object Tag
        {
            get
            {
                return tag_;
            }
            set
            {
                tag_ = value;
            }
        }

        public SpeedToDurationConverter ConvertSpeedToDuration
        {
            get
            {
                return convertSpeedToDuration_;
            }
            set
            {
                convertSpeedToDuration_ = value;
            }
        }

        /// <summary>
        /// Fixed at 48000 Hz mono, matching the static defaults.
        /// </summary>
        public int OutputSampleRate
        {
            get
            {
                return 48000;
            }
        }

        public int OutputChannels
        {
            get
            {
                return 1;
            }
        }

        /// <summary>
        /// A live view of indexMap_'s keys: it reflects later RemakeIndexMap calls, and changing
        /// the map during enumeration throws.
        /// </summary>
        internal IEnumerable<String> VocalComponentNames
        {
            get
            {
                return indexMap_.Keys;
            }
        }

        /// <summary>
        /// Creates the talker on first access by allocating 0x50 bytes and passing them to
        /// Module1.bqe. If that call throws, the block is freed and the exception rethrown, leaving
        /// pCore_ null so the next access tries again.
        /// </summary>
        private unsafe tstalker.TSTalker* Core
        {
            get
            {
                if (pCore_ == null)
                {
                    tstalker.TSTalker* talkerPtr1 = (tstalker.TSTalker*)Module1.@new(0x50L);
                    try
                    {
                        if (talkerPtr1 != null)
                        {
                            talkerPtr1 = Module1.bqe(talkerPtr1);
                        }
                        else
                        {
                            talkerPtr1 = null;
                        }
                    }
                    catch
                    {
                        Module1.@delete((IntPtr)talkerPtr1, 0x50L);
                        throw;
                    }
                    pCore_ = talkerPtr1;
                }
                return pCore_;
            }
        }

        /// <summary>
        /// Disposing also suppresses finalization through OnDispose; the finalizer path only frees
        /// native memory.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
            else
            {
                OnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        static Vocalizer()
        {
            DefaultChannels = 1;
            DefaultBitsPerSample = 0x40;
            DefaultSamplesPerSecond = 48000;
        }
    }
}
