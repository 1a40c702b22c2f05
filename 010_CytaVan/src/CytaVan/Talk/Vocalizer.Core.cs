#pragma warning disable 1569

namespace CytaVan.Talk
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Threading;
    using Primitives;
    using tsjapanesetalker;
    using csbase;
    using std;

    /// <summary>日本語の発音を行います。</summary>
    public sealed unsafe partial class Vocalizer
    {
        private uint id_;

        private uint loadedVoiceCount_;
        private Dictionary<string, uint> indexMap_;
        private string loadedDictionaryPath_;
        private string loadedUserDictionaryPath_;
        private ICollection<string> loadedVoices_;
        private VocalComponents components_;

        /// <summary>
        /// The native engine is created on first use of Core and released by Destroy.
        /// </summary>
        private tsjapanesetalker.TSJapaneseTalker* pCore_;
        private VocalizerCallbackSourceFactory* pCallbackSources_;
        private ManualResetEvent busySignal_;
        private bool isBusy_;

        /// <summary>
        /// This lazily allocates 88 bytes of native memory and constructs the engine in it on first
        /// access.
        /// </summary>
        private TSJapaneseTalker* Core
        {
            get
            {
                if (pCore_ == null)
                {
                    TSJapaneseTalker* memory = (TSJapaneseTalker*)Native.@new(88ul);
                    bool success = false;
                    TSJapaneseTalker* coreInstance;
                    try
                    {
                        // If allocation returned null, pCore_ stays null and the next access tries
                        // again.
                        if (memory != null)
                        {
                            coreInstance = Native.TSJapaneseTalker_ctor(memory);
                            success = true;
                        }
                        else
                        {
                            coreInstance = null;
                            success = true;
                        }
                    }
                    finally
                    {
                        // success is false only when the constructor threw, so the raw memory is
                        // freed only on that path.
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

        /// <summary>辞書を再読込します。</summary>
        /// <returns>処理の成否。</returns>
        public VocalizerResult Reload()
        {
            // Reloads from the stored paths and voices, always as Japanese.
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
            // On failure this returns an empty array straight away. It does not wait, because no
            // completion callback will arrive.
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
            // A negative limit becomes zero, so WaitOne polls instead of throwing. A null signal
            // means no playback has ever started, so this returns true.
            return busySignal_ == null || busySignal_.WaitOne(limit >= TimeSpan.Zero ? limit : TimeSpan.Zero);
        }

        /// <summary>ビジー状態が解消するのを待機します。</summary>
        public void WaitForCompletion()
        {
            // The field is read once, so the null check and the wait use the same event.
            ManualResetEvent signal = busySignal_;
            if (signal != null)
            {
                signal.WaitOne();
            }
        }

        internal void SetComponent(string name, double value)
        {
            uint index;
            // Names that are not in the index map are silently ignored.
            if (indexMap_.TryGetValue(name, out index))
            {
                Native.TSJapaneseTalker_SetVocalComponent(Core, index, value);
            }
        }

        internal void SetComponent(uint index, double value)
        {
            // Indexes outside the loaded voices are ignored instead of being passed to the native
            // engine.
            if (index < loadedVoiceCount_)
            {
                Native.TSJapaneseTalker_SetVocalComponent(Core, index, value);
            }
        }

        internal void SetComponents(IVocalComponents components)
        {
            // Sorting by index passes values in voice order. Names that are not loaded are
            // skipped, so the list can have gaps. Distinct names map to distinct indexes, so Add
            // does not see duplicates.
            SortedList<uint, double> finalValueList = new SortedList<uint, double>();
            foreach (string name in components.Names)
            {
                uint index;
                if (indexMap_.TryGetValue(name, out index))
                {
                    finalValueList.Add(index, components[name]);
                }
            }
            SetComponents(finalValueList.Values);
        }

        internal void SetComponents(IDictionary<string, double> valueMap)
        {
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
            // An unknown name reads as 0, which cannot be told apart from a stored 0.
            return indexMap_.TryGetValue(name, out index) ? Native.TSJapaneseTalker_GetVocalComponent(Core, index) : 0;
        }

        internal double GetComponent(uint index)
        {
            // An index out of range reads as 0.
            return index < loadedVoiceCount_ ? Native.TSJapaneseTalker_GetVocalComponent(Core, index) : 0;
        }

        internal IEnumerable<string> VocalComponentNames
        {
            get
            {
                return indexMap_.Keys;
            }
        }

        internal bool DirectlySynthesize(
            TSSynthCondition* condition,
            TSAnalyzedText* text,
            TSForcedParam* forcedParam)
        {
            return Native.TSJapaneseTalker_DirectlySynthesize(Core, condition, text, forcedParam) == TSErrorCode.None;
        }

        /// <summary>
        /// Each name's index is its position in paths. If two paths share a file name, the later
        /// index wins and the earlier one becomes unreachable by name.
        /// </summary>
        private void RemakeIndexMap(IEnumerable<string> paths)
        {
            Dictionary<string, uint> iidm = indexMap_;
            if (iidm == null)
            {
                indexMap_ = new Dictionary<string, uint>();
            }
            else
            {
                iidm.Clear();
            }
            uint i = 0;
            foreach (string file in paths)
            {
                uint j = i++;
                indexMap_[Path.GetFileName(file)] = j;
            }
        }

        /// <summary>
        /// true means idle: the event is set and isBusy_ is cleared. false means busy: the event is
        /// reset and waiters block.
        /// </summary>
        private void ChangeSignal(bool value)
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
        /// user must be the Vocalizer itself. Completion marks it idle and releases
        /// WaitForCompletion.
        /// </summary>
        private static void OnCallbackCompleted(object user)
        {
            Vocalizer core = (Vocalizer)user;
            core.ChangeSignal(true);
        }
    }
}

#pragma warning restore 1569
