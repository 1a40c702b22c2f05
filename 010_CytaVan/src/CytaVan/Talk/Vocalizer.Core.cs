/*
 * Drives the native Japanese talker engine. It creates the engine lazily, loads a dictionary and
 * voice files, pushes cached voice parameters, and turns text or phoneme clusters into speech on a
 * device, into sample arrays or into a WAV file. Every synthesis path goes through BeginSynthesis,
 * which stops any earlier run, converts the input to a cluster with durations, marks the instance
 * busy and starts a background thread. That thread calls the engine and reports progress through a
 * VocalizerCallback. The busy flag and busySignal_ are the state shared between that thread and
 * callers: ChangeSignal sets them, and Stop and WaitForCompletion read them. Voice components are
 * addressed through indexMap_ by the file name of each loaded voice.
 */
#pragma warning disable 1569

namespace CytaVan.Talk
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using Primitives;
    using tsjapanesetalker;
    using csbase;
    using std;

    /// <summary>日本語の発音を行います。</summary>
    public sealed unsafe partial class Vocalizer
    {
        /// <summary>
        /// Unique per instance, taken from the static counter in the constructor.
        /// </summary>
        private uint id_;

        /// <summary>
        /// Number of voice paths passed to the last successful Load; zero means not ready and makes
        /// every component index out of range.
        /// </summary>
        private uint loadedVoiceCount_;
        /// <summary>
        /// Maps each voice's file name, without directory, to its position in the loaded voice
        /// list.
        /// </summary>
        private Dictionary<string, uint> indexMap_;
        /// <summary>
        /// The three load arguments are kept so Reload can repeat the last successful Load.
        /// </summary>
        private string loadedDictionaryPath_;
        private string loadedUserDictionaryPath_;
        private ICollection<string> loadedVoices_;
        private VocalComponents components_;

        /// <summary>
        /// Created on first use by Core and freed in Destroy.
        /// </summary>
        private tsjapanesetalker.TSJapaneseTalker* pCore_;
        private VocalizerCallbackSourceFactory* pCallbackSources_;
        /// <summary>
        /// Created on the first busy change; while it is null no synthesis has started and waits
        /// return at once.
        /// </summary>
        private ManualResetEvent busySignal_;
        /// <summary>
        /// True from the start of a synthesis until its worker reports completion.
        /// </summary>
        private bool isBusy_;

        private TSJapaneseTalker* Core
        {
            get
            {
                if (pCore_ == null)
                {
                    // The same byte count is passed to delete in Destroy, so the two must stay
                    // equal.
                    TSJapaneseTalker* memory = (TSJapaneseTalker*)Native.@new(88ul);
                    bool success = false;
                    TSJapaneseTalker* coreInstance;
                    try
                    {
                        if (memory != null)
                        {
                            coreInstance = Native.TSJapaneseTalker_ctor(memory);
                            success = true;
                        }
                        else
                        {
                            // With no memory the engine stays null here and pCore_ stays null, so
                            // the next access tries again.
                            coreInstance = null;
                            success = true;
                        }
                    }
                    finally
                    {
                        // Frees the raw memory only when the constructor call threw, so a failed
                        // construction leaves no allocation behind.
                        if (!success)
                        {
                            Native.delete((void*)memory, 88ul);
                        }
                    }
                    pCore_ = coreInstance;
                }
                return pCore_;
            }
        }

        private void InnerDispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        private static int idCounter_;
        private double volume_;
        private double speed_ = 1.0;
        private double tone_;
        private double alpha_ = 0.55;
        private double logF0Scale_ = 1.0;

        /// <summary>インスタンスを生成します（<see cref="Activator.CreateInstance(Type, bool)"/>から）。</summary>
        private Vocalizer()
        {
            // Interlocked keeps ids unique even when instances are created on several threads; the
            // first id is 1.
            id_ = (uint)Interlocked.Increment(ref idCounter_);
            components_ = new VocalComponents(this);
            indexMap_ = new Dictionary<string, uint>();
        }

        /// <summary>インスタンスを破棄します。</summary>
        ~Vocalizer()
        {
            Dispose(false);
        }

        /// <summary>発音を止めて、エンジンを解放します。</summary>
        public void Destroy()
        {
            // Waits for any running synthesis before the engine is freed, since the worker thread
            // still uses it.
            Stop(true);
            if (pCore_ != null)
            {
                Native.TSJapaneseTalker_dtor(pCore_);
                Native.delete((void*)pCore_, 88ul);
                pCore_ = null;
            }
            // Zero voices make IsReady false; a later Core access builds a fresh engine.
            loadedVoiceCount_ = 0u;
        }

        /// <summary>音量（dB）。</summary>
        public double Volume
        {
            get { return volume_; }
            // Each setter caches the value and sends it to the engine, creating the engine if
            // needed; Invalidate resends the cached values.
            set { volume_ = value; Native.TSJapaneseTalker_SetVoiceParameter(Core, TSVoiceParameter.Volume, value); }
        }

        /// <summary>話す速さ（倍率）。</summary>
        public double Speed
        {
            get { return speed_; }
            set { speed_ = value; Native.TSJapaneseTalker_SetVoiceParameter(Core, TSVoiceParameter.Speed, value); }
        }

        /// <summary>声の高さ（半音）。</summary>
        public double Tone
        {
            get { return tone_; }
            set { tone_ = value; Native.TSJapaneseTalker_SetVoiceParameter(Core, TSVoiceParameter.Tone, value); }
        }

        /// <summary>声質のパラメータAlpha。</summary>
        public double Alpha
        {
            get { return alpha_; }
            set { alpha_ = value; Native.TSJapaneseTalker_SetVoiceParameter(Core, TSVoiceParameter.Alpha, value); }
        }

        /// <summary>対数ピッチのスケール。</summary>
        public double LogF0Scale
        {
            get { return logF0Scale_; }
            set { logF0Scale_ = value; Native.TSJapaneseTalker_SetVoiceParameter(Core, TSVoiceParameter.LogF0Scale, value); }
        }

        /// <summary>辞書と音声を読み込みます。音声ごとのファイル名が成分の名前になります。</summary>
        /// <returns>処理の成否。ファイルがなければ<see cref="VocalizerResult.IOError"/>。</returns>
        public VocalizerResult Load(string dictionary, string userDictionary, ICollection<string> voices, Language language)
        {
            if (language != Language.Japanese)
            {
                // Rejected before Unload, so a wrong language leaves the current voices loaded.
                return VocalizerResult.InvalidInputError;
            }
            // Any earlier run is stopped and its voices dropped before the new load, so a failed
            // load leaves nothing loaded.
            Unload();
            // A null voice collection loads no voices; Load can then succeed while IsReady stays
            // false.
            string[] paths = voices == null ? new string[0] : new List<string>(voices).ToArray();
            TSErrorCode code = Native.TSJapaneseTalker_Load(Core, dictionary, userDictionary, paths);
            if (code != TSErrorCode.None)
            {
                // Codes up to LogicError are converted by their integer value; anything larger
                // becomes UnknownError.
                return code <= TSErrorCode.LogicError ? (VocalizerResult)(int)code : VocalizerResult.UnknownError;
            }
            // Reload reads these again; a failed load keeps the last good ones.
            loadedDictionaryPath_ = dictionary;
            loadedUserDictionaryPath_ = userDictionary;
            loadedVoices_ = voices;
            // Example: voices a/x.voice and b/y.voice give the map x.voice to 0 and y.voice to 1,
            // and a count of 2.
            RemakeIndexMap(paths);
            loadedVoiceCount_ = (uint)paths.Length;
            // Pushes the cached volume, speed, tone, alpha and pitch scale into the engine for the
            // newly loaded voices.
            Invalidate();
            return VocalizerResult.Success;
        }

        /// <summary>発音を止めて、辞書と音声を手放します。</summary>
        public void Unload()
        {
            Stop(true);
            Native.TSJapaneseTalker_Unload(Core);
            loadedVoiceCount_ = 0u;
            // Clears the name map, so component lookups by name find nothing until the next Load.
            RemakeIndexMap(new string[0]);
        }

        /// <summary>声質のパラメータをエンジンに渡し直します。</summary>
        public void Invalidate()
        {
            Volume = volume_;
            Speed = speed_;
            Tone = tone_;
            Alpha = alpha_;
            LogF0Scale = logF0Scale_;
        }

        /// <summary>指定されたテキストを発音します。</summary>
        /// <returns>処理の成否。</returns>
        public bool Play(object text, double beginSeconds, double endSeconds, bool asynchronous)
        {
            if (!BeginPlay(text, beginSeconds, endSeconds, null, null))
            {
                return false;
            }
            if (!asynchronous)
            {
                // Blocks until the worker sets the busy signal.
                WaitForCompletion();
            }
            return true;
        }

        /// <summary>指定されたテキストを発音開始します。</summary>
        /// <returns>処理の成否。</returns>
        public bool BeginPlay(object text, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag)
        {
            return BeginSynthesis(text, beginSeconds, endSeconds, callback, callbackTag, true);
        }

        /// <summary>テキストから音声データの生成を開始します。Synthesizedのtagはそれまでに渡した秒数です。</summary>
        /// <returns>処理の成否。</returns>
        public bool BeginTextToSamples(object text, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag)
        {
            return BeginSynthesis(text, beginSeconds, endSeconds, callback, callbackTag, false);
        }

        /// <summary>指定されたテキストから、16ビット48kHzモノラルのWAVファイルを保存します。</summary>
        /// <returns>処理の成否。</returns>
        public bool Save(object text, string fileName, double beginSeconds, double endSeconds)
        {
            // Samples are gathered on the worker thread, and the event releases this thread when
            // the run ends.
            PendingResult pending = new PendingResult(new List<double>(), new ManualResetEvent(false));
            bool completed = false;
            if (!BeginTextToSamples(text, beginSeconds, endSeconds, (subject, tag, appendix) =>
                {
                    if (subject == VocalizerCallbackSubject.Synthesized)
                    {
                        pending.Result.AddRange((double[])appendix);
                    }
                    else if (subject == VocalizerCallbackSubject.Completed || subject == VocalizerCallbackSubject.ErrorOccurred)
                    {
                        // Only Completed counts as success; ErrorOccurred also releases the wait
                        // but makes Save return false without creating the file.
                        completed = subject == VocalizerCallbackSubject.Completed;
                        pending.Signal.Set();
                    }
                }, null))
            {
                return false;
            }
            pending.Signal.WaitOne();
            if (!completed)
            {
                return false;
            }
            using (BinaryWriter writer = new BinaryWriter(File.Create(fileName)))
            {
                // Two bytes per 16-bit mono sample; for 48,000 samples dataLength is 96,000 and
                // the RIFF size field 96,036.
                int dataLength = pending.Result.Count * 2;
                writer.Write(Encoding.ASCII.GetBytes("RIFF"));
                writer.Write(36 + dataLength);
                writer.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                // A 16-byte fmt chunk follows: format 1 (PCM), one channel, the output rate, bytes
                // per second at two bytes per sample, block align 2 and 16 bits per sample.
                writer.Write(16);
                writer.Write((short)1);
                writer.Write((short)1);
                writer.Write(OutputSampleRate);
                writer.Write(OutputSampleRate * 2);
                writer.Write((short)2);
                writer.Write((short)16);
                writer.Write(Encoding.ASCII.GetBytes("data"));
                writer.Write(dataLength);
                foreach (double sample in pending.Result)
                {
                    // Samples are rounded and clamped to the short range, so 40000.4 is written as
                    // 32767 and -12.6 as -13.
                    writer.Write((short)Math.Max(short.MinValue, Math.Min(short.MaxValue, Math.Round(sample))));
                }
            }
            return true;
        }

        /// <summary>テキストを発音したときの秒数を返します。</summary>
        public double GetDuration(object text)
        {
            // A PhonemeCluster argument already built for this vocalizer comes back as the same
            // object.
            PhonemeCluster cluster = ClusterOf(text);
            try
            {
                // A VocalizerException from a failed query propagates, but the finally block still
                // frees a cluster created here.
                cluster.QueryDuration();
                double seconds = 0;
                foreach (Phoneme phoneme in cluster)
                {
                    seconds += phoneme.Duration;
                }
                return seconds;
            }
            finally
            {
                // Only clusters made in this call are freed; the caller's own cluster is left
                // intact.
                if (!ReferenceEquals(cluster, text))
                {
                    cluster.Destroy();
                }
            }
        }

        /// <summary>発音を中止します。</summary>
        /// <param name="wait">止まるまで待つとき真。</param>
        /// <returns>処理の成否。</returns>
        public bool Stop(bool wait)
        {
            // Stopping while idle does nothing, and the result is true in every case.
            if (isBusy_)
            {
                Native.TSJapaneseTalker_Stop(Core, true);
                if (wait)
                {
                    WaitForCompletion();
                }
            }
            return true;
        }

        /// <summary>テキスト（文字列か音素列）をこのインスタンスの音素列にします。</summary>
        private PhonemeCluster ClusterOf(object text)
        {
            PhonemeCluster cluster = text as PhonemeCluster;
            // Anything other than a cluster is turned into a string and analysed without accent
            // data.
            return cluster != null ? cluster.Translate(this) : PhonemeCluster.Create(this, Convert.ToString(text), null);
        }

        /// <summary>
        /// Synthesis runs on a worker thread: Started, then Synthesized chunks (tag = seconds already
        /// delivered, appendix = double[]) and Phrase at the end of each accent phrase (appendix = the
        /// cluster with its durations), then Completed, or ErrorOccurred when it failed or was stopped.
        /// The instance is busy until then.
        /// </summary>
        private bool BeginSynthesis(object text, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag, bool playsOnDevice)
        {
            // No synthesis starts until at least one voice is loaded.
            if (!IsReady)
            {
                return false;
            }
            // Waits for the previous run to finish before a new one is prepared.
            Stop(true);
            PhonemeCluster cluster;
            try
            {
                cluster = ClusterOf(text);
                cluster.QueryDuration();
            }
            catch (VocalizerException)
            {
                return false;
            }
            Native.TSJapaneseTalker_Stop(Core, false);
            // Marked busy before the thread starts, so a Stop or wait issued right after this
            // returns already sees the run.
            ChangeSignal(false);
            // The worker frees the cluster afterwards only when it is not the caller's object; a
            // null callback is replaced by an empty delegate.
            Thread worker = new Thread(() => Synthesize(cluster, !ReferenceEquals(cluster, text), beginSeconds, endSeconds, callback ?? delegate { }, callbackTag, playsOnDevice));
            // A background thread doesn't keep the process alive.
            worker.IsBackground = true;
            worker.Start();
            return true;
        }

        private void Synthesize(PhonemeCluster cluster, bool ownsCluster, double beginSeconds, double endSeconds, VocalizerCallback callback, object callbackTag, bool playsOnDevice)
        {
            TSSynthSink sink = (samples, seconds) =>
            {
                if (samples != null)
                {
                    callback(VocalizerCallbackSubject.Synthesized, seconds, samples);
                }
                else
                {
                    callback(VocalizerCallbackSubject.Phrase, callbackTag, cluster);
                }
            };
            // The handle keeps the sink delegate alive while native code holds it as a pointer,
            // and is freed as soon as synthesis returns.
            GCHandle handle = GCHandle.Alloc(sink);
            Exception error = null;
            bool succeeded = false;
            try
            {
                // Inside the try, so an exception thrown by the Started callback is reported as
                // ErrorOccurred.
                callback(VocalizerCallbackSubject.Started, callbackTag, null);
                TSSynthCondition condition = new TSSynthCondition();
                condition.BeginSeconds = beginSeconds;
                condition.EndSeconds = endSeconds;
                condition.Sink = GCHandle.ToIntPtr(handle);
                condition.PlaysOnDevice = playsOnDevice ? 1 : 0;
                succeeded = cluster.Synthesize(&condition);
            }
            catch (Exception ex)
            {
                // The exception is passed as the appendix of ErrorOccurred.
                error = ex;
            }
            finally
            {
                handle.Free();
                if (ownsCluster)
                {
                    // The cluster is destroyed before the final callback, so its analysis is gone
                    // by then.
                    cluster.Destroy();
                }
            }
            try
            {
                callback(succeeded ? VocalizerCallbackSubject.Completed : VocalizerCallbackSubject.ErrorOccurred, callbackTag, error);
            }
            finally
            {
                // In a finally block, so the busy state ends even if the final callback throws.
                OnCallbackCompleted(this);
            }
        }

        internal void SetComponents(IList<double> values)
        {
            // values[i] goes to the voice at index i.
            for (int i = 0; i < values.Count; ++i)
            {
                SetComponent((uint)i, values[i]);
            }
        }

        internal TSAnalyzedText* Analyze(string text, ICollection<AccentState> accents)
        {
            TSAnalyzedText* result;
            // A null accent collection is passed to the engine as null; otherwise it is copied
            // into an array.
            TSErrorCode code = Native.TSJapaneseTalker_Analyze(Core, text, accents == null ? null : new List<AccentState>(accents).ToArray(), &result);
            if (code != TSErrorCode.None)
            {
                // The engine's error code is put into the message.
                throw new VocalizerException(string.Format("テキストを解析できません ({0})", code));
            }
            return result;
        }

        internal bool QueryDuration(TSAnalyzedText* text, TSForcedParam* forcedParam, double[] durations)
        {
            // True only when the engine reports no error; durations holds the results then.
            return Native.TSJapaneseTalker_QueryDuration(Core, text, forcedParam, durations) == TSErrorCode.None;
        }

        internal static string GetWordwiseDescription(TSAnalyzedText* text)
        {
            return Native.TSAnalyzedText_GetWordwiseDescription(text);
        }

        /// <summary>辞書を再読込します。</summary>
        /// <returns>処理の成否。</returns>
        public VocalizerResult Reload()
        {
            // Repeats the last successful Load with the same dictionary, user dictionary and
            // voices.
            return Load(loadedDictionaryPath_, loadedUserDictionaryPath_, loadedVoices_, Language.Japanese);
        }

        /// <summary> 指定されたテキストを発音します。</summary>
        /// <param name="text"> 発音するテキスト。</param>
        /// <param name="asynchronous">非同期で再生するとき真。</param>
        /// <returns>処理の成否。</returns>
        public bool Play(object text, bool asynchronous)
        {
            return Play(text, 0, 0, asynchronous);
        }

        /// <summary>指定されたテキストを発音開始します。</summary>
        /// <param name="text">発音するテキスト。</param>
        /// <param name="callback"><see cref="VocalizerCallback"/>。</param>
        /// <param name="callbackTag"><see cref="VocalizerCallback"/>に与えられる値。</param>
        /// <returns>処理の成否。</returns>
        public bool BeginPlay(object text, VocalizerCallback callback, object callbackTag)
        {
            return BeginPlay(text, 0, 0, callback, callbackTag);
        }

        /// <summary>指定されたテキストから、指定されたファイルを保存します。</summary>
        /// <param name="text">発音するテキスト。</param>
        /// <param name="fileName">保存するファイル名。</param>
        /// <returns>処理の成否。</returns>
        public bool Save(object text, string fileName)
        {
            return Save(text, fileName, 0, 0);
        }

        /// <inheritdoc />
        public IPhonemeCluster CreatePhonemeCluster(string text, ICollection<AccentState> accents)
        {
            return PhonemeCluster.Create(this, text, accents);
        }

        /// <inheritdoc />
        public IPhonemeCluster CreatePhonemeCluster(string text)
        {
            return PhonemeCluster.Create(this, text, null);
        }

        /// <inheritdoc />
        public AccentState[] GenerateAccentsForText(string text)
        {
            return new AccentState[0];
        }

        /// <inheritdoc />
        public Primitives.AccentedSentence GenerateAccentedSentence(string text)
        {
            return AccentedSentence.Create(this, text);
        }

        /// <summary>テキストから音声データを生成して返します。</summary>
        /// <param name="text">テキスト。</param>
        /// <param name="beginSeconds">音声データの始点を指定する秒数。</param>
        /// <param name="endSeconds">音声データの終点を指定する秒数。</param>
        /// <returns>指定したテキストから生成した音声データ。</returns>
        public double[] TextToSamples(object text, double beginSeconds, double endSeconds)
        {
            TextToSamplesContext context = new TextToSamplesContext();
            // The context gathers every Synthesized chunk and is released by Completed or
            // ErrorOccurred; if starting fails an empty array is returned.
            if (!BeginTextToSamples(text, beginSeconds, endSeconds, context.CreateVocalizerCallback(), context))
            {
                return new double[0];
            }
            context.Wait();
            return context.GetSamples();
        }

        /// <summary> 再生中の音声を中止します。</summary>
        /// <returns>処理の成否。</returns>
        public bool Stop()
        {
            return Stop(false);
        }

        /// <summary>指定されたタイムアウト値までビジー状態が解消するのを待機します。</summary>
        /// <param name="limit">待機するタイムアウト時間。</param>
        /// <returns>処理の成否。</returns>
        public bool WaitForCompletion(TimeSpan limit)
        {
            // A null signal means nothing was ever started, so the result is true at once; a
            // negative limit is treated as zero, which only polls.
            return busySignal_ == null || busySignal_.WaitOne(limit >= TimeSpan.Zero ? limit : TimeSpan.Zero);
        }

        /// <summary>ビジー状態が解消するのを待機します。</summary>
        public void WaitForCompletion()
        {
            // Read once into a local so the check and the wait use the same event.
            ManualResetEvent signal = busySignal_;
            if (signal != null)
            {
                signal.WaitOne();
            }
        }

        internal void SetComponent(string name, double value)
        {
            uint index;
            // Names not in the map are ignored.
            if (indexMap_.TryGetValue(name, out index))
            {
                Native.TSJapaneseTalker_SetVocalComponent(Core, index, value);
            }
        }

        internal void SetComponent(uint index, double value)
        {
            // Indices at or beyond the loaded voice count are ignored.
            if (index < loadedVoiceCount_)
            {
                Native.TSJapaneseTalker_SetVocalComponent(Core, index, value);
            }
        }

        internal void SetComponents(IVocalComponents components)
        {
            // Collects values keyed by voice index; SortedList keeps them in ascending index
            // order.
            SortedList<uint, double> finalValueList = new SortedList<uint, double>();
            foreach (string name in components.Names)
            {
                uint index;
                if (indexMap_.TryGetValue(name, out index))
                {
                    finalValueList.Add(index, components[name]);
                }
            }
            // Hands the values on in ascending index order to SetComponents(IList), which sets
            // them by position.
            SetComponents(finalValueList.Values);
        }

        internal void SetComponents(IDictionary<string, double> valueMap)
        {
            // Same as the IVocalComponents overload, reading names and values from the dictionary.
            SortedList<uint, double> finalValueList = new SortedList<uint, double>();
            foreach (string name in valueMap.Keys)
            {
                uint index;
                if (indexMap_.TryGetValue(name, out index))
                {
                    finalValueList.Add(index, valueMap[name]);
                }
            }
            SetComponents(finalValueList.Values);
        }

        internal double GetComponent(string name)
        {
            uint index;
            // Unknown names read as 0.
            return indexMap_.TryGetValue(name, out index) ? Native.TSJapaneseTalker_GetVocalComponent(Core, index) : 0;
        }

        internal double GetComponent(uint index)
        {
            // Indices beyond the loaded count read as 0.
            return index < loadedVoiceCount_ ? Native.TSJapaneseTalker_GetVocalComponent(Core, index) : 0;
        }

        internal IEnumerable<string> VocalComponentNames
        {
            get
            {
                // The live key collection of the map, not a copy.
                return indexMap_.Keys;
            }
        }

        internal bool DirectlySynthesize(
            TSSynthCondition* condition,
            TSAnalyzedText* text,
            TSForcedParam* forcedParam)
        {
            // True only when the engine returns no error code.
            return Native.TSJapaneseTalker_DirectlySynthesize(Core, condition, text, forcedParam) == TSErrorCode.None;
        }

        private void RemakeIndexMap(IEnumerable<string> paths)
        {
            Dictionary<string, uint> indexMap = indexMap_;
            if (indexMap == null)
            {
                indexMap_ = new Dictionary<string, uint>();
            }
            else
            {
                // The dictionary is cleared and reused; keys are file names only, so if two paths
                // share a file name the later path's index wins.
                indexMap.Clear();
            }
            uint i = 0;
            foreach (string file in paths)
            {
                uint j = i++;
                indexMap_[Path.GetFileName(file)] = j;
            }
        }

        private void ChangeSignal(bool value)
        {
            if (busySignal_ == null)
            {
                busySignal_ = new ManualResetEvent(false);
            }
            if (value)
            {
                // Cleared before the event is set, so a waiter that wakes sees the instance idle.
                isBusy_ = false;
                busySignal_.Set();
            }
            else
            {
                // The event is reset first, so WaitForCompletion blocks from this point until the
                // worker sets it again.
                busySignal_.Reset();
                isBusy_ = true;
            }
        }

        private static void OnCallbackCompleted(object user)
        {
            // Ends the busy state of the given instance and releases every waiter.
            Vocalizer core = (Vocalizer)user;
            core.ChangeSignal(true);
        }
    }
}

#pragma warning restore 1569
