/*
 * Gives callers an enumerable view of the phonemes produced by a vocalizer's analysis, together
 * with the source text. Instances come from Create, which builds a cluster and runs Rebuild on it,
 * or from Translate, which copies a cluster for another vocalizer through Snap. Disposing releases
 * the native analysis through Destroy in the other part of this class. The phoneme values are read
 * back from phonemes_ when durations are queried or speech is synthesized.
 */
namespace CytaVan.Talk
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.ExceptionServices;
    using System.Security;
    using tsjapanesetalker;
    using Primitives;

    /// <summary>音素列</summary>
    public sealed unsafe partial class PhonemeCluster : IPhonemeCluster, IDisposable
    {
        /// <summary>
        /// The text last analysed; returned by ToString and Source.
        /// </summary>
        private string source_;
        private Phoneme[] phonemes_;
        /// <summary>
        /// The engine this cluster was analysed with; analysis, duration queries and synthesis all
        /// go through it.
        /// </summary>
        private Vocalizer vocalizer_;

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="vocalizer">
        /// <see cref="Vocalizer.CreatePhonemeCluster(string)"/><br />
        /// <see cref="Vocalizer.CreatePhonemeCluster(string, System.Collections.Generic.ICollection{CytaVan.Talk.Primitives.AccentState})"/><br />
        /// を呼び出したインスタンス。
        /// </param>
        public PhonemeCluster(Vocalizer vocalizer)
        {
            vocalizer_ = vocalizer;
            pAnalyzedText_ = null;
            pForcedParamWrapper_ = null;
            // Rejects construction from any assembly other than this one by throwing
            // SecurityException.
            if (!Assembly.GetCallingAssembly().Equals(Assembly.GetExecutingAssembly()))
            {
                throw new SecurityException("Assembly permission denied");
            }
        }

        private void InnerDispose()
        {
            Destroy();
            GC.SuppressFinalize(this);
        }

        private void InnerFinalize()
        {
            Destroy();
        }

        /// <summary>インスタンスを生成して、指定されたテキストから音素列を構築します。</summary>
        /// <param name="vocalizer">
        /// <see cref="Vocalizer.CreatePhonemeCluster(string)"/><br />
        /// <see cref="Vocalizer.CreatePhonemeCluster(string, System.Collections.Generic.ICollection{CytaVan.Talk.Primitives.AccentState})"/><br />
        /// を呼び出したインスタンス。
        /// </param>
        public static PhonemeCluster Create(Vocalizer vocalizer, string text, ICollection<AccentState> accents)
        {
            PhonemeCluster result = new PhonemeCluster(vocalizer);
            // If Rebuild throws, the exception propagates; the partly built instance holds no
            // native analysis yet.
            result.Rebuild(text, accents);
            return result;
        }

        /// <inheritdoc />
        public void Rebuild(string text)
        {
            Rebuild(text, (ICollection<AccentState>)null);
        }

        /// <summary>指定された<see cref="Vocalizer"/>向けの音素列を返します。</summary>
        public PhonemeCluster Translate(Vocalizer otherVocalizer)
        {
            // Equal vocalizers get this same object back, so callers must compare references
            // before freeing a translated result.
            if (vocalizer_.Equals(otherVocalizer))
            {
                return this;
            }

            PhonemeCluster result = new PhonemeCluster(otherVocalizer);
            // Snap copies the analysis and each phoneme's volume, speed, tone and duration onto
            // the new instance.
            result.Snap(this);
            return result;
        }

        /// <summary>文字列表現を返します。</summary>
        /// <returns>文字列表現。</returns>
        public override sealed string ToString()
        {
            return source_;
        }

        /// <summary>列挙子を返します。</summary>
        /// <returns>IEnumerator。</returns>
        public IEnumerator<Phoneme> GetEnumerator()
        {
            // Enumerates the current phoneme array; after Destroy it is empty.
            return ((IEnumerable<Phoneme>)phonemes_).GetEnumerator();
        }

        /// <summary>列挙子を返します。</summary>
        /// <returns>IEnumerator</returns>
        public IEnumerator GetEnumerator_NonGeneric()
        {
            return this.GetEnumerator();
        }

        /// <summary>GetEnumerator</summary>
        /// <returns>IEnumerator。</returns>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator_NonGeneric();
        }

        /// <inheritdoc />
        public Primitives.AccentedSentence GenerateAccentedSentence()
        {
            // Null when nothing has been analysed, for example after Destroy.
            return pAnalyzedText_ != null ? AccentedSentence.Create(pAnalyzedText_) : null;
        }

        /// <inheritdoc />
        public string GetWordwiseDescription()
        {
            // Empty string when there is no vocalizer or no analysis to describe.
            return vocalizer_ == null || pAnalyzedText_ == null
                ? string.Empty
                : Vocalizer.GetWordwiseDescription(pAnalyzedText_);
        }

        /// <summary>
        /// 音素列の元になったテキスト。
        /// </summary>
        public string Source
        {
            get
            {
                return source_;
            }
        }

        /// <summary>該当する単語(及び音素)を返します。</summary>
        public Phoneme this[uint index]
        {
            get
            {
                // The array indexer throws IndexOutOfRangeException when index is not below Count.
                return phonemes_[index];
            }
        }

        /// <summary>単語(及び音素)の数を返します。</summary>
        public int Count
        {
            get
            {
                return phonemes_.Length;
            }
        }

        /// <summary>音素列全体の発生時間</summary>
        public TimeSpan Duration
        {
            get
            {
                double durationSeconds = 0;
                foreach (Phoneme phoneme in phonemes_)
                {
                    durationSeconds += phoneme.Speed;
                }
                return TimeSpan.FromSeconds(durationSeconds);
            }
        }

        /// <summary>インスタンスを破棄します。</summary>
        [HandleProcessCorruptedStateExceptions]
        protected void Dispose(bool disposing)
        {
            // Both branches release native resources; only the disposing path also suppresses
            // finalization.
            if (disposing)
            {
                Destroy();
                GC.SuppressFinalize(this);
            }
            else
            {
                Destroy();
            }
        }

        /// <summary>インスタンスを破棄します。</summary>
        public void Dispose()
        {
            // Dispose(true) already suppresses finalization, so this second call has no further
            // effect.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
