namespace tssinger
{
    using System;

    public partial class TSSynthConditionCLI
    {
        /// <summary>
        /// The range to synthesize, in seconds from the score start (end 0 = to the end of the
        /// score); with wait the call returns only after the last block and the end callback.
        /// </summary>
        unsafe public TSSynthConditionCLI(double beginSec, double endSec, bool wait)
        {
            impl = (TSSynthCondition*)Module1.@new((ulong)sizeof(TSSynthCondition));
            impl->begin = beginSec;
            impl->end = endSec;
            impl->wait = wait ? 1 : 0;
        }

        unsafe private void _Dispose()
        {
            if (impl != null)
            {
                Module1.delete(impl, (ulong)sizeof(TSSynthCondition));
                impl = null;
            }
        }
    }

    public partial class TSVoicesCLI
    {
        unsafe public TSVoicesCLI()
        {
            tsvoices = Module1.TSVoicesCtor((TSVoices*)Module1.@new((ulong)sizeof(TSVoices)));
        }

        /// <summary>
        /// Loads the voice model file; false when it cannot be read.
        /// </summary>
        unsafe public bool Load(string path)
        {
            return Module1.Voices(tsvoices).Load(path);
        }

        unsafe private void _Dispose()
        {
            if (tsvoices != null)
            {
                Module1.TSVoicesDtor(tsvoices);
                Module1.delete(tsvoices, (ulong)sizeof(TSVoices));
                tsvoices = null;
            }
        }
    }

    public partial class TSSyllableSeparatorCLI
    {
        unsafe public TSSyllableSeparatorCLI()
        {
            tssyllableSeparator = Module1.TSSyllableSeparatorCtor((TSSyllableSeparator*)Module1.@new((ulong)sizeof(TSSyllableSeparator)));
        }

        /// <summary>
        /// Loads the syllable dictionary (a folder of dictionaries or one file) and an optional
        /// user dictionary ("" for none). Returns 0 on success.
        /// </summary>
        unsafe public int Load(string dictionaryPath, string userDictionaryPath)
        {
            return Module1.Separator(tssyllableSeparator).Load(dictionaryPath, userDictionaryPath);
        }

        /// <summary>
        /// Splits an English word into its syllables.
        /// </summary>
        unsafe public string[] Separate(string word)
        {
            return Module1.Separator(tssyllableSeparator).Separate(word);
        }

        unsafe private void _Dispose()
        {
            if (tssyllableSeparator != null)
            {
                Module1.TSSyllableSeparatorDtor(tssyllableSeparator);
                Module1.delete(tssyllableSeparator, (ulong)sizeof(TSSyllableSeparator));
                tssyllableSeparator = null;
            }
        }
    }

    public partial class TSSingerCLI
    {
        unsafe public bool SetLanguages(string language, string dictionaryPath)
        {
            return Module1.Singer(singer).SetLanguages(language, dictionaryPath);
        }

        unsafe public bool SetVoices(TSVoicesCLI voices)
        {
            return Module1.Singer(singer).SetVoices(Module1.Voices(voices.tsvoices));
        }

        unsafe public void UnsetVoices()
        {
            Module1.Singer(singer).UnsetVoices();
        }

        #region ITSScoreCLI メンバ
        unsafe public void ClearScore()
        {
            Module1.Singer(singer).ClearScore();
        }

        unsafe public void SetAlpha(double alpha)
        {
            Module1.Singer(singer).SetAlpha(alpha);
        }

        /// <summary>
        /// Quarter notes per minute; note and rest durations count 960 per quarter note.
        /// </summary>
        unsafe public void AddTempoMark(double tempo)
        {
            Module1.Singer(singer).AddTempoMark(tempo);
        }

        unsafe public void AddBeatMark(Beat beat)
        {
            Module1.Singer(singer).AddBeatMark(beat);
        }

        unsafe public void AddKeyMark(Mode mode, int fifths)
        {
            Module1.Singer(singer).AddKeyMark(mode, fifths);
        }

        unsafe public void AddSuddenDynamicsMark(SuddenDynamics dynamics)
        {
            Module1.Singer(singer).AddSuddenDynamicsMark(dynamics);
        }

        /// <summary>
        /// The note is copied, so the caller may reuse the object.
        /// </summary>
        unsafe public void AddNote(Note note)
        {
            Module1.Singer(singer).AddNote(note);
        }

        unsafe public void AddRest(Rest rest)
        {
            Module1.Singer(singer).AddRest(rest);
        }
        #endregion

        /// <summary>
        /// Starts synthesizing the score from beginSec to endSec (0 = the end). The samples
        /// (48 kHz mono doubles) arrive in blocks through synthesized, then end is called, also
        /// after Stop. Forced curves (null = none) replace the generated values except where
        /// they hold -2e10. False when no voice or language is set or a synthesis is running.
        /// </summary>
        unsafe public bool Synthesize(double beginSec, double endSec, CallbackDelegateIpInt synthesized, CallbackDelegate end, bool wait,
            double[] timing, double[] c0, double[] logF0, double[] vibAmp, double[] vibFrq, double[] alpha)
        {
            if (condition != null) condition.Dispose();
            condition = new TSSynthConditionCLI(beginSec, endSec, wait);
            var callbacks = Module1.Notifier(notifier);
            callbacks.Synthesized = synthesized;
            callbacks.End = end;
            SetForced(timing, c0, logF0, vibAmp, vibFrq, alpha);
            return Module1.Singer(singer).Synthesize(condition.impl, callbacks, Module1.Forced(forcedParam));
        }

        public bool Synthesize(double beginSec, double endSec, CallbackDelegateIpInt synthesized, CallbackDelegate end, bool wait)
        {
            return Synthesize(beginSec, endSec, synthesized, end, wait, null, null, null, null, null, null);
        }

        /// <summary>
        /// Writes the score as a MusicXML file; false when it cannot be written.
        /// </summary>
        unsafe public bool SaveScoreToMusicXML(string fileName)
        {
            return Module1.Singer(singer).SaveMusicXml(fileName);
        }

        unsafe public bool Stop()
        {
            return Module1.Singer(singer).Stop();
        }

        unsafe private void SetForced(double[] timing, double[] c0, double[] logF0, double[] vibAmp, double[] vibFrq, double[] alpha)
        {
            var forced = Module1.Forced(forcedParam);
            forced.Timing = timing;
            forced.C0 = c0;
            forced.LogF0 = logF0;
            forced.VibAmp = vibAmp;
            forced.VibFrq = vibFrq;
            forced.Alpha = alpha;
        }

        unsafe private GeneratedParam Generate(double[] timing, double[] c0, double[] logF0, double[] vibAmp, double[] vibFrq)
        {
            SetForced(timing, c0, logF0, vibAmp, vibFrq, null);
            var generated = Module1.Generated(generatedParam);
            return Module1.Singer(singer).Generate(Module1.Forced(forcedParam), generated) ? generated : null;
        }

        /// <summary>
        /// Reports the phonemes (ANSI strings) and their note boundaries before returning.
        /// </summary>
        public bool GeneratePhonemeSequence(CallbackDelegateIpInt2 callback)
        {
            var g = Generate(null, null, null, null, null);
            if (g == null) return false;
            callback(g.Phonemes, g.PhonemeCount, g.Boundaries, g.PhonemeCount);
            return true;
        }

        /// <summary>
        /// Reports phonemes, boundaries and the five state end times (seconds) of each phoneme.
        /// </summary>
        public bool GenerateTimingParameter(CallbackDelegateIpInt3 callback)
        {
            var g = Generate(null, null, null, null, null);
            if (g == null) return false;
            callback(g.Phonemes, g.PhonemeCount, g.Boundaries, g.PhonemeCount, g.Timing, g.TimingCount);
            return true;
        }

        /// <summary>
        /// Reports the 5 ms curves c0, logF0, vibrato amplitude and frequency for the given
        /// timing (null = the generated one).
        /// </summary>
        public bool GenerateParameter(CallbackDelegateIpInt4 callback, double[] timing)
        {
            var g = Generate(timing, null, null, null, null);
            if (g == null) return false;
            callback(g.C0, g.FrameCount, g.LogF0, g.FrameCount, g.VibAmp, g.FrameCount, g.VibFrq, g.FrameCount);
            return true;
        }

        /// <summary>
        /// Reports everything generated: phonemes, boundaries, timing, c0, logF0, vibrato
        /// amplitude and frequency, and logF0 with the vibrato.
        /// </summary>
        public bool GenerateParameter(CallbackDelegateIpInt8 callback)
        {
            var g = Generate(null, null, null, null, null);
            if (g == null) return false;
            callback(g.Phonemes, g.PhonemeCount, g.Boundaries, g.PhonemeCount, g.Timing, g.TimingCount, g.C0, g.FrameCount,
                g.LogF0, g.FrameCount, g.VibAmp, g.FrameCount, g.VibFrq, g.FrameCount, g.LogF0WithVib, g.FrameCount);
            return true;
        }

        /// <summary>
        /// Reports logF0 with the vibrato applied, from the given curves over the generated ones.
        /// </summary>
        public bool GenerateLogF0WithVibParameter(CallbackDelegateIpInt callback, double[] timing, double[] c0, double[] logF0, double[] vibAmp, double[] vibFrq)
        {
            var g = Generate(timing, c0, logF0, vibAmp, vibFrq);
            if (g == null) return false;
            callback(g.LogF0WithVib, g.FrameCount);
            return true;
        }

        unsafe private void _Dispose()
        {
            if (singer != null)
            {
                Module1.TSSingerDtor(singer);
                Module1.delete(singer, 64ul);
                singer = null;
            }
            if (notifier != null)
            {
                Module1.TSNotifierDtor(notifier);
                Module1.delete(notifier, 40ul);
                notifier = null;
            }
            if (generatedParam != null)
            {
                Module1.TSGeneratedParamDtor(generatedParam);
                Module1.delete(generatedParam, 224ul);
                generatedParam = null;
            }
            if (forcedParam != null)
            {
                Module1.TSForcedParamDtor(forcedParam);
                Module1.delete(forcedParam, 152ul);
                forcedParam = null;
            }
            if (condition != null)
            {
                condition.Dispose();
                condition = null;
            }
        }
    }
} // namespace tssinger
