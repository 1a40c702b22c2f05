// Stands in for the native singing engine behind 004 tssinger (CytaVan.Song). It works from the
// score it is given: one phoneme group per note from its lyric (kana, Latin letters, or a
// bracketed phonetic such as "か[k,a]"), "sil" for leading/trailing rests and "pau" for the
// others, "br" for a breath; note boundaries (1 start, 2 end, 3 both, 0 otherwise); five state
// end times per phoneme in seconds; 5 ms frames of c0 (ln amplitude from the dynamics mark),
// logF0 (ln Hz of the note pitch, A4 = 440 Hz), vibrato amplitude (cents) and frequency (Hz),
// and logF0 with the vibrato applied; unvoiced frames (rests, "cl") carry -1e10, "no data".
// Forced values replace the generated ones except -2e10, "not edited". Synthesis renders a tone
// at the sung pitch and level as 48 kHz mono doubles (16-bit scale) on a worker thread, in 100 ms
// blocks, then calls the end callback, also after Stop. The Generate calls are synchronous. It
// also writes the score it holds as MusicXML.
namespace tssinger
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Threading;
    using System.Xml.Linq;

    internal sealed class SingEngine
    {
        internal const double FramePeriod = 0.005;
        const int SampleRate = 48000;
        const int BlockLength = 4800;
        const double Unedited = -2e10;
        const double NoData = -1e10;
        const double TicksPerQuarter = 960;
        // c0 is ln amplitude: 60 dB is full scale; the dynamics marks pppp..ffff give 30..60 dB.
        static readonly double FullScaleC0 = 60 * Math.Log(10) / 20;
        static readonly double PauseC0 = -21 * Math.Log(10) / 20;

        static readonly Dictionary<char, string> Kana = (
            "あa いi うu えe おo かka きki くku けke こko がga ぎgi ぐgu げge ごgo さsa しshi すsu せse そso " +
            "ざza じji ずzu ぜze ぞzo たta ちchi つtsu てte とto だda ぢji づzu でde どdo なna にni ぬnu ねne のno " +
            "はha ひhi ふfu へhe ほho ばba びbi ぶbu べbe ぼbo ぱpa ぴpi ぷpu ぺpe ぽpo まma みmi むmu めme もmo " +
            "やya ゆyu よyo らra りri るru れre ろro わwa ゐi ゑe をo んN っcl ゔvu ぁa ぃi ぅu ぇe ぉo ゃa ゅu ょo ゎa")
            .Split(' ').ToDictionary(e => e[0], e => e.Substring(1));

        sealed class Segment
        {
            internal double Length;
            internal bool IsNote;
            internal string Lyric;
            internal int Midi;
            internal int Level;
            internal bool TieStop;
            internal bool Breath;
        }

        internal sealed class Phoneme
        {
            internal string Name;
            internal int Boundary;
            internal bool Voiced;
            internal int Midi;
            internal int Level;
            internal double Length;
        }

        internal sealed class Analysis
        {
            internal List<Phoneme> Phonemes;
            internal double Total;
            internal double[] Timing, C0, LogF0, VibAmp, VibFrq, LogF0WithVib;
        }

        readonly object sync = new object();
        // The score as given: copies of the notes and rests, and the marks (tempo as a double,
        // Beat, key as (Mode, fifths), SuddenDynamics), in order.
        readonly List<object> score = new List<object>();
        string language;
        VoiceBank voices;
        double alpha;
        volatile bool running, stopping;

        internal bool SetLanguages(string language, string dictionaryFolder)
        {
            // Accepts only the languages "j" and "e" and only checks that the folder exists, so no
            // dictionary in it is read here, unlike the native engine, which loads its language
            // data from that folder.
            if ((language != "j" && language != "e") || !Directory.Exists(dictionaryFolder)) return false;
            this.language = language;
            return true;
        }

        internal bool SetVoices(VoiceBank bank)
        {
            if (bank == null || bank.Path == null) return false;
            voices = bank;
            return true;
        }

        internal void UnsetVoices() { voices = null; }

        internal void ClearScore() { lock (sync) score.Clear(); }
        internal void SetAlpha(double value) { alpha = value; }
        internal void AddTempoMark(double bpm) { lock (sync) score.Add(bpm); }
        internal void AddBeatMark(Beat beat) { lock (sync) score.Add(beat); }
        internal void AddKeyMark(Mode mode, int fifths) { lock (sync) score.Add(Tuple.Create(mode, fifths)); }
        internal void AddSuddenDynamicsMark(SuddenDynamics dynamics) { lock (sync) score.Add(dynamics); }
        internal void AddNote(Note note) { lock (sync) score.Add(new Note(note)); }
        internal void AddRest(Rest rest) { lock (sync) score.Add(new Rest(rest)); }

        /// <summary>The notes and rests in seconds, with the level of the dynamics mark before each.</summary>
        List<Segment> Segments()
        {
            var list = new List<Segment>();
            double tempo = 120;
            var level = SuddenDynamics.N;
            foreach (var mark in score)
            {
                var note = mark as Note;
                if (mark is double) tempo = (double)mark;
                else if (mark is SuddenDynamics) level = (SuddenDynamics)mark;
                else if (mark is Rest) list.Add(new Segment { Length = ((Rest)mark).Duration * 60.0 / (tempo * TicksPerQuarter) });
                else if (note != null) list.Add(new Segment
                {
                    Length = note.Duration * 60.0 / (tempo * TicksPerQuarter),
                    IsNote = true,
                    Lyric = note.Lyric ?? "",
                    Midi = (int)(note.Pitch.Octave + 1) * 12 + (int)note.Pitch.Step,
                    Level = (int)level,
                    TieStop = note.TieStop,
                    Breath = note.Breath,
                });
            }
            return list;
        }

        /// <summary>
        /// Writes the score as MusicXML (divisions 960 per quarter), cutting notes at the
        /// barlines of the beat marks into tied pieces.
        /// </summary>
        internal bool SaveMusicXml(string path)
        {
            List<object> marks;
            lock (sync) marks = score.ToList();
            var part = new XElement("part", new XAttribute("id", "P1"));
            XElement measure = null;
            long position = 0, measureStart = 0, measureEnd = 0, measureLength = 3840;
            Func<XElement> current = () =>
            {
                if (measure == null || position >= measureEnd)
                {
                    measure = new XElement("measure", new XAttribute("number", part.Elements().Count() + 1));
                    if (part.IsEmpty) measure.Add(new XElement("attributes", new XElement("divisions", (int)TicksPerQuarter)));
                    part.Add(measure);
                    measureStart = position;
                    measureEnd = position + measureLength;
                }
                return measure;
            };
            Func<XElement> attributes = () =>
            {
                var m = current();
                if (m.LastNode is XElement && ((XElement)m.LastNode).Name == "attributes") return (XElement)m.LastNode;
                m.Add(new XElement("attributes"));
                return (XElement)m.LastNode;
            };
            foreach (var mark in marks)
            {
                var note = mark as Note;
                var beat = mark as Beat;
                var key = mark as Tuple<Mode, int>;
                if (mark is double)
                {
                    current().Add(new XElement("sound", new XAttribute("tempo", (double)mark)));
                }
                else if (beat != null)
                {
                    var time = new XElement("time", new XElement("beats", beat.Beats), new XElement("beat-type", beat.BeatType));
                    attributes().Add(time);
                    measureLength = 3840 / beat.BeatType * beat.Beats;
                    if (position == measureStart) measureEnd = measureStart + measureLength;
                }
                else if (key != null)
                {
                    var element = new XElement("key", new XElement("fifths", key.Item2), new XElement("mode", key.Item1 == Mode.MINOR ? "minor" : "major"));
                    var a = attributes();
                    if (a.Element("time") != null) a.Element("time").AddBeforeSelf(element);
                    else a.Add(element);
                }
                else if (mark is SuddenDynamics)
                {
                    var dynamics = (SuddenDynamics)mark;
                    current().Add(new XElement("direction", new XElement("direction-type", new XElement("dynamics",
                        dynamics == SuddenDynamics.N ? new XElement("other-dynamics", "n") : new XElement(dynamics.ToString().ToLowerInvariant())))));
                }
                else
                {
                    long left = note != null ? note.Duration : ((Rest)mark).Duration;
                    for (bool first = true; left > 0; first = false)
                    {
                        var m = current();
                        long piece = Math.Min(left, measureEnd - position);
                        left -= piece;
                        position += piece;
                        m.Add(MusicXmlNote(note, piece, first, left == 0));
                    }
                }
            }
            try
            {
                new XDocument(new XElement("score-partwise", new XAttribute("version", "3.0"),
                    new XElement("part-list", new XElement("score-part", new XAttribute("id", "P1"), new XElement("part-name", "Song"))),
                    part)).Save(path);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>One piece of a note (null = rest); the lyric and marks go on the first piece.</summary>
        static XElement MusicXmlNote(Note note, long duration, bool first, bool last)
        {
            if (note == null) return new XElement("note", new XElement("rest"), new XElement("duration", duration));
            var step = note.Pitch.Step.ToString();
            var pitch = new XElement("pitch", new XElement("step", step.Substring(0, 1)));
            if (step.Length > 1) pitch.Add(new XElement("alter", -1));
            pitch.Add(new XElement("octave", note.Pitch.Octave));
            var x = new XElement("note", pitch, new XElement("duration", duration));
            var notations = new XElement("notations");
            if (!first || note.TieStop) notations.Add(new XElement("tied", new XAttribute("type", "stop")));
            if (!last || note.TieStart) notations.Add(new XElement("tied", new XAttribute("type", "start")));
            if (first && note.SlurStart) notations.Add(new XElement("slur", new XAttribute("type", "start")));
            if (last && note.SlurStop) notations.Add(new XElement("slur", new XAttribute("type", "stop")));
            var articulations = new XElement("articulations");
            if (first && note.Accent) articulations.Add(new XElement("accent"));
            if (first && note.Staccato) articulations.Add(new XElement("staccato"));
            if (first && note.Breath) articulations.Add(new XElement("breath-mark"));
            if (!articulations.IsEmpty) notations.Add(articulations);
            if (!notations.IsEmpty) x.Add(notations);
            if (first && !string.IsNullOrEmpty(note.Lyric))
                x.Add(new XElement("lyric", new XElement("syllabic", note.Syllabic.ToString().ToLowerInvariant()), new XElement("text", note.Lyric)));
            return x;
        }

        static bool IsVowel(string name) { return name == "N" || name.IndexOfAny("aeiou".ToCharArray()) >= 0; }

        /// <summary>The phoneme names of one lyric; empty for a lyric that only continues the last note.</summary>
        static List<string> Split(string lyric)
        {
            var names = new List<string>();
            int open = lyric.IndexOf('[');
            if (open >= 0 && lyric.EndsWith("]"))
            {
                foreach (var part in lyric.Substring(open + 1, lyric.Length - open - 2).Split(',', ' ', '|'))
                {
                    var name = part.Replace("*", "").Replace("~", "");
                    if (name.Length > 0) names.Add(name);
                }
                return names;
            }
            if (lyric.Any(ch => ch >= '\u3041' && ch <= '\u30FC'))
            {
                foreach (char raw in lyric)
                {
                    char c = raw >= 'ァ' && raw <= 'ヶ' ? (char)(raw - 0x60) : raw;
                    string roman;
                    if (c == 'ー')
                    {
                        var vowel = names.LastOrDefault(IsVowel);
                        if (vowel != null) names.Add(vowel);
                    }
                    else if (!Kana.TryGetValue(c, out roman))
                    {
                        continue;
                    }
                    else if ("ぁぃぅぇぉゃゅょゎ".IndexOf(c) >= 0 && names.Count > 0 && IsVowel(names[names.Count - 1]))
                    {
                        // A small kana replaces the vowel before it: き+ゃ = ky a, し+ゃ = sh a, ふ+ぁ = f a.
                        names.RemoveAt(names.Count - 1);
                        int last = names.Count - 1;
                        if ("ゃゅょ".IndexOf(c) >= 0 && last >= 0 && !IsVowel(names[last]) && names[last] != "sh" && names[last] != "ch" && names[last] != "j")
                            names[last] += "y";
                        names.Add(roman);
                    }
                    else if (roman == "N" || roman == "cl" || roman.Length == 1)
                    {
                        names.Add(roman);
                    }
                    else
                    {
                        names.Add(roman.Substring(0, roman.Length - 1));
                        names.Add(roman.Substring(roman.Length - 1));
                    }
                }
                return names;
            }
            // Latin letters: each run of vowel letters and each run of consonant letters is one phoneme.
            var run = new StringBuilder();
            bool runVowel = false;
            foreach (char ch in lyric.ToLowerInvariant())
            {
                if (ch < 'a' || ch > 'z') continue;
                bool vowel = "aeiouy".IndexOf(ch) >= 0;
                if (run.Length > 0 && vowel != runVowel)
                {
                    names.Add(run.ToString());
                    run.Clear();
                }
                run.Append(ch);
                runVowel = vowel;
            }
            if (run.Length > 0) names.Add(run.ToString());
            return names;
        }

        static List<Phoneme> Phonemes(List<Segment> segments)
        {
            var list = new List<Phoneme>();
            Phoneme lastSung = null;
            foreach (var s in segments)
            {
                var previous = list.Count > 0 ? list[list.Count - 1] : null;
                if (!s.IsNote)
                {
                    if (previous != null && previous.Name == "pau") previous.Length += s.Length;
                    else list.Add(new Phoneme { Name = "pau", Length = s.Length });
                    continue;
                }
                var names = Split(s.Lyric);
                if (names.Count == 0)
                {
                    // A tied note without a lyric holds the last phoneme on; any other empty
                    // lyric repeats it.
                    if (s.TieStop && lastSung != null && previous == lastSung)
                    {
                        lastSung.Length += s.Length;
                        continue;
                    }
                    names.Add(lastSung != null ? lastSung.Name : "a");
                }
                double span = s.Length;
                if (s.Breath && previous != null && previous.Name != "pau")
                {
                    double breath = Math.Min(0.1, span / 4);
                    list.Add(new Phoneme { Name = "br", Length = breath });
                    span -= breath;
                }
                // Consonants take up to 50 ms each, the vowels share the rest of the note.
                int vowels = names.Count(IsVowel);
                double consonant = vowels == 0 ? span / names.Count : Math.Min(0.05, span / 2 / Math.Max(1, names.Count - vowels));
                double vowelLength = vowels == 0 ? 0 : (span - consonant * (names.Count - vowels)) / vowels;
                for (int i = 0; i < names.Count; i++)
                {
                    lastSung = new Phoneme
                    {
                        Name = names[i],
                        Boundary = names.Count == 1 ? 3 : i == 0 ? 1 : i == names.Count - 1 ? 2 : 0,
                        Voiced = names[i] != "cl",
                        Midi = s.Midi,
                        Level = s.Level,
                        Length = IsVowel(names[i]) ? vowelLength : consonant,
                    };
                    list.Add(lastSung);
                }
            }
            if (list.Count > 0 && list[0].Name == "pau") list[0].Name = "sil";
            if (list.Count > 1 && list[list.Count - 1].Name == "pau") list[list.Count - 1].Name = "sil";
            return list;
        }

        static void Force(double[] generated, double[] forced)
        {
            for (int i = 0; forced != null && i < generated.Length && i < forced.Length; i++)
            {
                if (forced[i] != Unedited) generated[i] = forced[i];
            }
        }

        static bool HasData(double value) { return value > NoData; }

        /// <summary>
        /// Every curve here comes from fixed rules (each phoneme at its note's pitch, a level from
        /// the dynamics mark, vibrato amplitude 0 at 5.5 Hz) and none from the voice bank, whereas
        /// the native engine generates them with its loaded voice model.
        /// </summary>
        internal Analysis Analyze(ForcedParam forced)
        {
            var a = new Analysis();
            List<Segment> segments;
            lock (sync) segments = Segments();
            a.Phonemes = Phonemes(segments);
            a.Total = segments.Sum(s => s.Length);
            a.Timing = new double[a.Phonemes.Count * 5];
            double start = 0;
            for (int i = 0; i < a.Phonemes.Count; i++)
            {
                for (int k = 0; k < 5; k++) a.Timing[i * 5 + k] = start + a.Phonemes[i].Length * (k + 1) / 5;
                start += a.Phonemes[i].Length;
            }
            Force(a.Timing, forced.Timing);

            int frames = (int)Math.Ceiling(a.Total / FramePeriod);
            a.C0 = new double[frames];
            a.LogF0 = new double[frames];
            a.VibAmp = new double[frames];
            a.VibFrq = new double[frames];
            a.LogF0WithVib = new double[frames];
            for (int t = 0, p = 0; t < frames; t++)
            {
                while (p < a.Phonemes.Count - 1 && a.Timing[p * 5 + 4] <= t * FramePeriod) p++;
                var phoneme = a.Phonemes[p];
                bool voiced = phoneme.Voiced;
                a.LogF0[t] = voiced ? Math.Log(440 * Math.Pow(2, (phoneme.Midi - 69) / 12.0)) : NoData;
                a.C0[t] = voiced ? (30 + 3 * phoneme.Level) * Math.Log(10) / 20 : PauseC0;
                a.VibAmp[t] = voiced ? 0 : NoData;
                a.VibFrq[t] = voiced ? 5.5 : NoData;
            }
            Force(a.C0, forced.C0);
            Force(a.LogF0, forced.LogF0);
            Force(a.VibAmp, forced.VibAmp);
            Force(a.VibFrq, forced.VibFrq);
            for (int t = 0; t < frames; t++)
            {
                bool vibrato = HasData(a.VibAmp[t]) && HasData(a.VibFrq[t]);
                a.LogF0WithVib[t] = !HasData(a.LogF0[t]) ? NoData : !vibrato ? a.LogF0[t] :
                    a.LogF0[t] + a.VibAmp[t] * Math.Log(2) / 1200 * Math.Sin(2 * Math.PI * a.VibFrq[t] * t * FramePeriod);
            }
            return a;
        }

        internal bool Generate(ForcedParam forced, GeneratedParam into)
        {
            if (voices == null || language == null) return false;
            into.Set(Analyze(forced));
            return true;
        }

        internal unsafe bool Synthesize(TSSynthCondition* condition, Notifier notifier, ForcedParam forced)
        {
            if (voices == null || language == null || running) return false;
            var a = Analyze(forced);
            long first = Math.Max(0, (long)(condition->begin * SampleRate));
            long last = (long)((condition->end > 0 ? condition->end : a.Total) * SampleRate);
            var synthesized = notifier.Synthesized;
            var end = notifier.End;
            running = true;
            stopping = false;
            var worker = new Thread(() => Render(a, first, last, synthesized, end)) { IsBackground = true, Name = "SingEngine" };
            worker.Start();
            if (condition->wait != 0) worker.Join();
            return true;
        }

        internal bool Stop()
        {
            if (!running) return false;
            stopping = true;
            return true;
        }

        static double Amplitude(Analysis a, long t)
        {
            if (t >= a.C0.Length || !HasData(a.LogF0WithVib[t]) || !HasData(a.C0[t])) return 0;
            return 32767 * Math.Exp(a.C0[t] - FullScaleC0);
        }

        static double Hertz(Analysis a, long t)
        {
            return t < a.LogF0WithVib.Length && HasData(a.LogF0WithVib[t]) ? Math.Exp(a.LogF0WithVib[t]) : 0;
        }

        /// <summary>
        /// Renders a plain sine tone that follows the pitch and level curves, in place of the
        /// singing voice that the native engine synthesizes from its voice model.
        /// </summary>
        void Render(Analysis a, long first, long last, TSSingerCLI.CallbackDelegateIpInt synthesized, TSSingerCLI.CallbackDelegate end)
        {
            var block = new double[BlockLength];
            IntPtr buffer = Marshal.AllocHGlobal(BlockLength * sizeof(double));
            try
            {
                double phase = 0;
                for (long n = first; n < last && !stopping; )
                {
                    int count = (int)Math.Min(BlockLength, last - n);
                    for (int i = 0; i < count; i++, n++)
                    {
                        double frame = n / (SampleRate * FramePeriod);
                        long t = (long)frame;
                        double amplitude = Amplitude(a, t) + (Amplitude(a, t + 1) - Amplitude(a, t)) * (frame - t);
                        phase += 2 * Math.PI * Hertz(a, t < a.LogF0WithVib.Length && HasData(a.LogF0WithVib[t]) ? t : t + 1) / SampleRate;
                        if (phase > 2 * Math.PI) phase -= 2 * Math.PI;
                        block[i] = amplitude * Math.Sin(phase);
                    }
                    Marshal.Copy(block, 0, buffer, count);
                    if (synthesized != null) synthesized(buffer, count);
                }
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
                running = false;
                if (end != null) end();
            }
        }
    }

    /// <summary>The callbacks a synthesis reports to.</summary>
    internal sealed class Notifier
    {
        internal TSSingerCLI.CallbackDelegateIpInt Synthesized;
        internal TSSingerCLI.CallbackDelegate End;
    }

    /// <summary>Edited curves that replace the generated ones (null = none).</summary>
    internal sealed class ForcedParam
    {
        internal double[] Timing, C0, LogF0, VibAmp, VibFrq, Alpha;
    }

    /// <summary>The last generated parameters, in unmanaged memory as the callbacks read them.</summary>
    internal sealed class GeneratedParam
    {
        readonly List<IntPtr> blocks = new List<IntPtr>();
        internal IntPtr Phonemes, Boundaries, Timing, C0, LogF0, VibAmp, VibFrq, LogF0WithVib;
        internal int PhonemeCount, TimingCount, FrameCount;

        internal void Set(SingEngine.Analysis a)
        {
            Free();
            PhonemeCount = a.Phonemes.Count;
            TimingCount = a.Timing.Length;
            FrameCount = a.C0.Length;
            var names = new IntPtr[PhonemeCount];
            var boundaries = new IntPtr[PhonemeCount];
            for (int i = 0; i < PhonemeCount; i++)
            {
                names[i] = Keep(Marshal.StringToHGlobalAnsi(a.Phonemes[i].Name));
                boundaries[i] = (IntPtr)a.Phonemes[i].Boundary;
            }
            Phonemes = Copy(names);
            Boundaries = Copy(boundaries);
            Timing = Copy(a.Timing);
            C0 = Copy(a.C0);
            LogF0 = Copy(a.LogF0);
            VibAmp = Copy(a.VibAmp);
            VibFrq = Copy(a.VibFrq);
            LogF0WithVib = Copy(a.LogF0WithVib);
        }

        IntPtr Keep(IntPtr block)
        {
            blocks.Add(block);
            return block;
        }

        IntPtr Copy(double[] values)
        {
            var block = Keep(Marshal.AllocHGlobal(Math.Max(1, values.Length) * sizeof(double)));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        IntPtr Copy(IntPtr[] values)
        {
            var block = Keep(Marshal.AllocHGlobal(Math.Max(1, values.Length) * IntPtr.Size));
            Marshal.Copy(values, 0, block, values.Length);
            return block;
        }

        internal void Free()
        {
            foreach (var block in blocks) Marshal.FreeHGlobal(block);
            blocks.Clear();
        }
    }

    /// <summary>A voice bank: its model file.</summary>
    internal sealed class VoiceBank
    {
        internal string Path;

        /// <summary>
        /// Only checks that the file exists and keeps its path; the model is never opened here,
        /// while the native engine loads it.
        /// </summary>
        internal bool Load(string path)
        {
            if (!File.Exists(path)) return false;
            Path = path;
            return true;
        }
    }

    /// <summary>
    /// English syllable dictionary: each line holds a word with hyphens between its syllables
    /// ("hel-lo"), optionally followed by other columns; '#' starts a comment line.
    /// </summary>
    internal sealed class SyllableDictionary
    {
        readonly Dictionary<string, int[]> words = new Dictionary<string, int[]>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Reads the *.dic files of a folder (or one file) and an optional user file; 0 = loaded.</summary>
        internal int Load(string dictionaryPath, string userDictionaryPath)
        {
            var files = new List<string>();
            if (Directory.Exists(dictionaryPath)) files.AddRange(Directory.GetFiles(dictionaryPath, "*.dic"));
            else if (File.Exists(dictionaryPath)) files.Add(dictionaryPath);
            if (files.Count == 0) return -1;
            if (!string.IsNullOrEmpty(userDictionaryPath))
            {
                if (!File.Exists(userDictionaryPath)) return -2;
                files.Add(userDictionaryPath);
            }
            foreach (var line in files.SelectMany(File.ReadLines))
            {
                var entry = line.Trim();
                if (entry.Length == 0 || entry[0] == '#') continue;
                var parts = entry.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries)[0].Split('-');
                words[string.Concat(parts)] = parts.Select(p => p.Length).ToArray();
            }
            return 0;
        }

        /// <summary>The word cut into its syllables, keeping its letters' case; an unknown word comes back whole.</summary>
        internal string[] Separate(string word)
        {
            int[] lengths;
            if (word == null || !words.TryGetValue(word, out lengths)) return new[] { word };
            var syllables = new string[lengths.Length];
            for (int i = 0, at = 0; i < lengths.Length; at += lengths[i++]) syllables[i] = word.Substring(at, lengths[i]);
            return syllables;
        }
    }
}
