/*
 * Keeps the engine's native analysis of a text alongside managed phonemes that callers can edit.
 * Rebuild, Snap and Destroy replace or release the analysis pointer and the forced-parameter
 * buffer together. Adopt fills phonemes_ from an analysis and allocates that buffer. Before
 * duration queries and synthesis, PrepareForcedParam copies each phoneme's current volume, speed
 * and tone into the buffer, so edits reach the engine.
 */
namespace CytaVan.Talk
{
    using System.Collections.Generic;
    using std;
    using tsjapanesetalker;
    using csbase;
    using Primitives;

    /// <summary>音素列</summary>
    public sealed unsafe partial class PhonemeCluster
    {
        /// <summary>
        /// Native analysis owned by this instance; null means nothing is analysed, and Destroy
        /// frees it.
        /// </summary>
        private TSAnalyzedText* pAnalyzedText_;
        /// <summary>
        /// Per-phoneme buffer sized in Adopt; freed and nulled together with the analysis.
        /// </summary>
        private TSForcedParamWrapper* pForcedParamWrapper_;

        /// <summary>解析結果を解放します。音素は空になります。</summary>
        public void Destroy()
        {
            // The null checks and resets make a second call harmless.
            if (pAnalyzedText_ != null)
            {
                Native.TSAnalyzedText_delete(pAnalyzedText_);
                pAnalyzedText_ = null;
            }
            if (pForcedParamWrapper_ != null)
            {
                Native.TSForcedParamWrapper_delete(pForcedParamWrapper_);
                pForcedParamWrapper_ = null;
            }
            // Empty rather than null, so enumeration and Count still work after release.
            phonemes_ = new Phoneme[0];
        }

        /// <summary>文を解析して組成を再構築します。</summary>
        /// <param name="text">文（プレーンテキスト、word要素つきテキスト、タグ付きテキスト）。</param>
        /// <param name="accents">音素ごとのアクセント。nullなら解析のまま。</param>
        public void Rebuild(string text, ICollection<AccentState> accents)
        {
            // Analysis comes first, so a failure leaves the cluster as it was.
            TSAnalyzedText* analyzedText = vocalizer_.Analyze(text, accents);
            Destroy();
            Adopt(analyzedText);
            source_ = text;
        }

        /// <summary>各音素の長さ（秒）を<see cref="Phoneme.Duration"/>に問い合わせます。</summary>
        public void QueryDuration()
        {
            if (pAnalyzedText_ == null)
            {
                return;
            }
            double[] durations = new double[phonemes_.Length];
            // Durations are written into the array in phoneme order, so index i of the result
            // belongs to phoneme i.
            if (!vocalizer_.QueryDuration(pAnalyzedText_, PrepareForcedParam(), durations))
            {
                throw new VocalizerException("時間長を問い合わせできません");
            }
            for (int i = 0; i < durations.Length; ++i)
            {
                phonemes_[i].Duration = durations[i];
            }
        }

        /// <summary>他の音素列の解析結果と音素の値をこのインスタンスに写します。</summary>
        internal void Snap(PhonemeCluster other)
        {
            Destroy();
            source_ = other.source_;
            if (other.pAnalyzedText_ == null)
            {
                return;
            }
            // Adopts a native copy, so each cluster frees its own analysis; the copy has the same
            // phonemes, so values are copied index by index.
            Adopt(Native.TSAnalyzedText_Copy(other.pAnalyzedText_));
            for (int i = 0; i < phonemes_.Length; ++i)
            {
                phonemes_[i].Volume = other.phonemes_[i].Volume;
                phonemes_[i].Speed = other.phonemes_[i].Speed;
                phonemes_[i].Tone = other.phonemes_[i].Tone;
                phonemes_[i].Duration = other.phonemes_[i].Duration;
            }
        }

        internal bool Synthesize(TSSynthCondition* condition)
        {
            return vocalizer_.DirectlySynthesize(condition, pAnalyzedText_, PrepareForcedParam());
        }

        private void Adopt(TSAnalyzedText* analyzedText)
        {
            pAnalyzedText_ = analyzedText;
            TSPhonemeInfo[] infos = Native.TSAnalyzedText_GetPhonemes(analyzedText);
            phonemes_ = new Phoneme[infos.Length];
            for (int i = 0; i < infos.Length; ++i)
            {
                TSPhonemeInfo info = infos[i];
                // The array position becomes the phoneme's index.
                phonemes_[i] = new Phoneme(info.Symbol, (uint)i, info.Tone, info.Speed, info.Volume, info.Mark, info.State);
                phonemes_[i].MeansQuestionableSilence = info.MeansQuestionableSilence;
            }
            // One forced-parameter slot per phoneme, matching the array just built.
            pForcedParamWrapper_ = Native.TSForcedParamWrapper_new(infos.Length);
        }

        /// <summary>音素の（編集された）音量・長さ・高さをエンジンへ渡す形にします。</summary>
        private TSForcedParam* PrepareForcedParam()
        {
            for (int i = 0; i < phonemes_.Length; ++i)
            {
                // Overwrites every slot on each call, so the engine always sees the latest edited
                // values.
                Native.TSForcedParamWrapper_Set(pForcedParamWrapper_, i, phonemes_[i].Volume, phonemes_[i].Speed, phonemes_[i].Tone);
            }
            return Native.TSForcedParamWrapper_Get(pForcedParamWrapper_);
        }
    }
}
