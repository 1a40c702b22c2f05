/*
 * Converts between this score's in-memory lists and two XML formats: a MusicXML importer and a
 * song document writer and reader built on LINQ to XML. Import walks the first part measure by
 * measure and gathers tempos, beats and score elements into local lists, using a clock of 960
 * ticks per quarter note and following repeat barlines and numbered endings. It then replaces
 * ElementList (and TempoList and BeatList for a conductor import), applies pickup and lead-in
 * shifts, and runs the cleanup helpers. Saving wraps ToSongXml's output in a
 * Scenario/Sequence/Scene/Units/Unit envelope, and loading walks that same path back to the first
 * Song element. ToParameterXml and ToAlphaParameterXml compress per-frame parameter arrays into
 * run-length Data elements.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Diagnostics;
using System.Text.RegularExpressions;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        // MusicXML読込
        internal string LoadFromMusicXml(string fileName, bool isConductorImport)
        {
            // Parsed tempos and beats collect here but only replace TempoList and BeatList on a
            // conductor import; otherwise they are discarded and the existing conductor lists
            // stay.
            var tempoList = new List<ScoreTempo>();
            var beatsList = new List<ScoreBeat>();
            var noteList = new List<ScoreElement>();

            // Running tick position. Each note's duration advances it, and when a time signature
            // is known it is reset at every measure start to the previous measure start plus one
            // nominal measure length.
            var measureClock = 0;
            // Nominal measure length in ticks from the latest time signature. It stays 0 until the
            // first time element, so measures before that are placed end to end by their note
            // durations alone.
            var defaultMeasureLength = 0;
            var startBarlineClock = 0;
            // Index of the measure holding the latest forward repeat, the target of a backward
            // repeat jump; it starts at 0, so a backward repeat with no forward repeat goes back
            // to the first measure.
            var startBarlineNumber = 0;
            // Holds a tick count, not an index: how far the first measure falls short of a full
            // measure. A value of 0 means no pickup was found and the pickup shift after the loop
            // is skipped.
            var startBarlineMeasureIndex = 0;
            var pickupEndClock = 0;
            // Used when no divisions element appears before the first note.
            var divisions = 4u;
            // Head of the current tie chain; later notes of the same pitch are merged into it
            // instead of being added as separate notes.
            ScoreNote lastNote = null;
            // Smallest note clock seen before any shift, compared with the first measure length to
            // decide whether a lead-in measure is inserted.
            var firstNoteClock = int.MaxValue;
            var title = "";
            // The latest key is kept so that GetDefaultLyric can be called with it when a note has
            // no lyric.
            var fifths = 0;
            var modeC = 0;

            try
            {
                // A missing file or malformed XML throws here and is caught at the end of the
                // method, which then returns null.
                var xRootElement = XDocument.Load(fileName).Root;
                // Each credit with credit-words overwrites title, and the loop stops at the first
                // credit whose credit-type is "title". So a title credit wins, and without one the
                // last credit's words are used. With no credits, the title stays "".
                foreach (var xCredit in xRootElement.Elements("credit"))
                {
                    if (xCredit == null)
                        continue;
                    var xCreditWords = xCredit.Element("credit-words");
                    if (xCreditWords == null)
                        continue;
                    title = xCreditWords.Value;
                    var xCreditType = xCredit.Element("credit-type");
                    if (xCreditType != null && xCreditType.Value == "title")
                        break;
                }
                // Only the first part is imported; any further parts are ignored.
                XElement xPartElement = xRootElement.Element("part");
                if (xPartElement != null)
                {
                    // The measures are copied into a list so that repeats can revisit them by
                    // index.
                    var xMeasureList = new List<XElement>();
                    foreach (var xMeasure in xPartElement.Elements("measure"))
                        xMeasureList.Add(xMeasure);
                    var measureIndex = 0;
                    var nextIndex = 0;
                    var endingNumber = 1;
                    // nextIndex normally advances by one, but a backward repeat resets it to
                    // startBarlineNumber, which is why this is a while loop over indices rather
                    // than a foreach.
                    while (nextIndex < xMeasureList.Count)
                    {
                        measureIndex = (nextIndex++);
                        var xMeasure = xMeasureList[measureIndex];
                        // The start of each measure is snapped to the nominal grid, so a measure
                        // whose notes sum to more or less than the time signature still leaves the
                        // next one on a barline.
                        if (defaultMeasureLength > 0)
                        {
                            var tmp = startBarlineClock + defaultMeasureLength;
                            // Pickup detection on the second measure. Example in 4/4: L is 3840.
                            // If the first measure holds one quarter note, measureClock is 960 and
                            // tmp is 3840. That gives a gap of 2880, and pickup elements are later
                            // moved so the pickup ends on the barline at 3840.
                            if (measureIndex == 1 && measureClock < tmp)
                            {
                                startBarlineMeasureIndex = tmp - measureClock;
                                pickupEndClock = tmp;
                            }
                            measureClock = tmp;
                        }
                        startBarlineClock = measureClock;
                        var skipMeasure = false;
                        foreach (var xElement in xMeasure.Elements())
                        {
                            switch (xElement.Name.LocalName)
                            {
                                case "barline":
                                    {
                                        var xLocation = xElement.Attribute("location");
                                        // Barlines without an ending element count as ending
                                        // number 1.
                                        var number = 1;
                                        var xEnding = xElement.Element("ending");
                                        XAttribute xEndingType = null;
                                        if (xEnding != null)
                                        {
                                            xEndingType = xEnding.Attribute("type");
                                            var xNumber = xEnding.Attribute("number");
                                            if (xNumber != null)
                                                number = int.Parse(xNumber.Value);
                                        }
                                        var xRepeat = xElement.Element("repeat");
                                        if (xLocation != null)
                                        {
                                            if (xLocation.Value == "left")
                                            {
                                                if (xEndingType != null && xEndingType.Value == "start")
                                                {
                                                    // An ending that doesn't match the current pass is
                                                    // skipped. Example: on the second pass endingNumber
                                                    // is 2, so the measure starting ending 1 is skipped
                                                    // and the measure starting ending 2 is read.
                                                    if (number != endingNumber)
                                                    {
                                                        nextIndex = measureIndex + 1;
                                                        // nextIndex already equals measureIndex + 1 here;
                                                        // skipMeasure stops reading this measure's remaining
                                                        // elements after this barline.
                                                        skipMeasure = true;
                                                    }
                                                }
                                                else if (xRepeat != null)
                                                {
                                                    var xDirection = xRepeat.Attribute("direction");
                                                    if (xDirection != null && xDirection.Value == "forward")
                                                        startBarlineNumber = measureIndex;
                                                }
                                            }
                                            else if (xLocation.Value == "right" && xRepeat != null)
                                            {
                                                var xDirection = xRepeat.Attribute("direction");
                                                // Because a plain backward repeat counts as ending
                                                // 1, it only jumps while endingNumber is 1. After
                                                // the first jump, endingNumber becomes 2, so on the
                                                // next pass the same barline is passed over and the
                                                // loop moves on.
                                                if (xDirection != null && xDirection.Value == "backward" && number == endingNumber)
                                                {
                                                    endingNumber++;
                                                    // The rest of this measure's elements are still read
                                                    // before the jump takes effect.
                                                    nextIndex = startBarlineNumber;
                                                }
                                            }
                                        }
                                        break;
                                    }
                                case "attributes":
                                    {
                                        var xDivisions = xElement.Element("divisions");
                                        // Divisions per quarter note. Later note durations are
                                        // scaled by it, so it must be read before the notes that
                                        // use it.
                                        if (xDivisions != null)
                                            divisions = uint.Parse(xDivisions.Value);

                                        var xKey = xElement.Element("key");
                                        if (xKey != null)
                                        {
                                            var xFifths = xKey.Element("fifths");
                                            if (xFifths != null)
                                            {
                                                fifths = int.Parse(xFifths.Value);
                                                var xMode = xKey.Element("mode");
                                                // Minor maps to mode 1 and anything else, including
                                                // no mode element, to 0. The key is placed at
                                                // measureClock.
                                                modeC = (xMode != null && xMode.Value == "minor") ? 1 : 0;
                                                var scoreKey = new ScoreKey(fifths, modeC);
                                                scoreKey.Clock = measureClock;
                                                noteList.Add(scoreKey);
                                            }
                                        }

                                        var xTime = xElement.Element("time");
                                        if (xTime != null)
                                        {
                                            var xBeats = xTime.Element("beats");
                                            var xBeatType = xTime.Element("beat-type");
                                            if (xBeats != null && xBeatType != null)
                                            {
                                                int beats = int.Parse(xBeats.Value);
                                                int beatType = int.Parse(xBeatType.Value);
                                                var scoreBeats = new ScoreBeat(beats, beatType);
                                                scoreBeats.Clock = measureClock;
                                                beatsList.Add(scoreBeats);
                                                // Integer ticks per measure from 960 per quarter.
                                                // Example: 6/8 gives 3840 / 8 = 480, times 6 = 2880.
                                                // A beat type that doesn't divide 3840 evenly is
                                                // truncated.
                                                defaultMeasureLength = (4 * 960) / beatType * beats;
                                            }
                                        }
                                        break;
                                    }
                                case "sound":
                                    {
                                        var xTempo = xElement.Attribute("tempo");
                                        if (xTempo != null)
                                        {
                                            // The tempo is stamped at measureClock, which is the
                                            // measure start plus the durations of the notes
                                            // already read in this measure.
                                            var tempo = new ScoreTempo(Double.Parse(xTempo.Value));
                                            tempo.Clock = measureClock;
                                            tempoList.Add(tempo);
                                        }
                                        break;
                                    }
                                case "direction":
                                    {
                                        var xSound = xElement.Element("sound");
                                        if (xSound != null)
                                        {
                                            var xTempo = xSound.Attribute("tempo");
                                            if (xTempo != null)
                                            {
                                                var tempo = new ScoreTempo(Double.Parse(xTempo.Value));
                                                tempo.Clock = measureClock;
                                                tempoList.Add(tempo);
                                            }
                                        }
                                        var xDirectionType = xElement.Element("direction-type");
                                        // continue moves on to the next child of the measure. A
                                        // direction without dynamics still records any tempo read
                                        // above.
                                        if (xDirectionType == null)
                                            continue;
                                        var xDynamics = xDirectionType.Element("dynamics");
                                        if (xDynamics == null)
                                            continue;
                                        foreach (var xmlDynamic in xDynamics.Elements())
                                        {
                                            // Dynamics tags map to 0 through 10, with 5 for any
                                            // unlisted tag, and the clamp narrows this to 2
                                            // through 8. So pppp, ppp and pp all become 2, and ff,
                                            // fff and ffff all become 8.
                                            int intensity = 5;
                                            switch (xmlDynamic.Name.LocalName)
                                            {
                                                case "pppp": intensity = 0; break;
                                                case "ppp": intensity = 1; break;
                                                case "pp": intensity = 2; break;
                                                case "p": intensity = 3; break;
                                                case "mp": intensity = 4; break;
                                                case "mf": intensity = 6; break;
                                                case "f": intensity = 7; break;
                                                case "ff": intensity = 8; break;
                                                case "fff": intensity = 9; break;
                                                case "ffff": intensity = 10; break;
                                            }
                                            intensity = Math.Min(8, Math.Max(2, intensity));
                                            var dynamics = new ScoreDynamics(intensity);
                                            dynamics.Clock = measureClock;
                                            // Each child of dynamics adds its own dynamics element
                                            // at the same clock.
                                            noteList.Add(dynamics);
                                        }
                                        break;
                                    }
                                case "note":
                                    {
                                        // Note 要素をインスタンス化してから各パラメーターを取得。
                                        var note = new ScoreNote();
                                        // The note starts where the previous non-chord note ended.
                                        note.Clock = measureClock;
                                        if (xElement.Element("rest") != null)
                                            note.PitchStep = -1;

                                        var xDuration = xElement.Element("duration");
                                        if (xDuration != null)
                                        {
                                            // Duration in ticks, capped at 230400, which is 240
                                            // quarter notes. Example: divisions 480 and duration
                                            // 240 give 960 * 240 / 480 = 480 ticks, an eighth
                                            // note.
                                            var tmp = 960u * uint.Parse(xDuration.Value) / divisions;
                                            note.Duration = (tmp > 230400u) ? 230400u : tmp;
                                            measureClock += (int)note.Duration;
                                        }
                                        if (xElement.Element("chord") != null)
                                        {
                                            // 和音の場合は前の音符と時刻が同じであるとみなす。
                                            measureClock -= (int)note.Duration;
                                            note.Clock -= (int)note.Duration;
                                        }

                                        var pitch = xElement.Element("pitch");
                                        if (pitch != null)
                                        {
                                            var step = pitch.Element("step");
                                            if (step != null)
                                            {
                                                // Steps map to semitones within the octave, 0 for C
                                                // up to 11 for B.
                                                switch (step.Value)
                                                {
                                                    case "C": note.PitchStep = 0; break;
                                                    case "D": note.PitchStep = 2; break;
                                                    case "E": note.PitchStep = 4; break;
                                                    case "F": note.PitchStep = 5; break;
                                                    case "G": note.PitchStep = 7; break;
                                                    case "A": note.PitchStep = 9; break;
                                                    case "B": note.PitchStep = 11; break;
                                                }
                                            }
                                            var xOctave = pitch.Element("octave");
                                            if (xOctave != null)
                                                note.PitchOctave = uint.Parse(xOctave.Value);

                                            var xAlter = pitch.Element("alter");
                                            if (xAlter != null)
                                            {
                                                // The alter is added to the semitone. A negative
                                                // result wraps into the octave below. Example: C
                                                // flat in octave 4 gives 0 - 1 = -1, which becomes
                                                // 11 in octave 3, so B3. A non-integer alter makes
                                                // int.Parse throw and the import returns null.
                                                note.PitchStep += int.Parse(xAlter.Value);
                                                while (note.PitchStep < 0)
                                                {
                                                    note.PitchStep += 12;
                                                    note.PitchOctave--;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Unpitched notes take their displayed step and
                                            // octave, with no alter applied.
                                            var xUnpitched = xElement.Element("unpitched");
                                            if (xUnpitched != null)
                                            {
                                                var xDisplayStep = xUnpitched.Element("display-step");
                                                if (xDisplayStep != null)
                                                {
                                                    switch (xDisplayStep.Value)
                                                    {
                                                        case "C": note.PitchStep = 0; break;
                                                        case "D": note.PitchStep = 2; break;
                                                        case "E": note.PitchStep = 4; break;
                                                        case "F": note.PitchStep = 5; break;
                                                        case "G": note.PitchStep = 7; break;
                                                        case "A": note.PitchStep = 9; break;
                                                        case "B": note.PitchStep = 11; break;
                                                    }
                                                }
                                                var xDisplayOctave = xUnpitched.Element("display-octave");
                                                if (xDisplayOctave != null)
                                                    note.PitchOctave = uint.Parse(xDisplayOctave.Value);
                                            }
                                        }

                                        var lyric = xElement.Element("lyric");
                                        if (lyric != null)
                                        {
                                            var syllabic = lyric.Element("syllabic");
                                            if (syllabic != null)
                                            {
                                                // Syllabic values are stored as 0 for single, 1 for
                                                // begin, 2 for middle and 3 for end. Any other value
                                                // leaves Syllabic unchanged.
                                                switch (syllabic.Value)
                                                {
                                                    case "single": note.Syllabic = 0; break;
                                                    case "begin": note.Syllabic = 1; break;
                                                    case "middle": note.Syllabic = 2; break;
                                                    case "end": note.Syllabic = 3; break;
                                                }
                                            }
                                            var text = lyric.Element("text");
                                            if (text != null)
                                            {
                                                // When Language is 0, a lone "-" lyric is replaced
                                                // by the character "ー".
                                                note.Lyric = ((Language == 0 && text.Value == "-") ? "ー" : text.Value);

                                                //文字列内に音素列が設定されているか
                                                var phonIndex = note.Lyric.IndexOf("[");
                                                if (phonIndex >= 0)
                                                {
                                                    var phonLastIndex = note.Lyric.LastIndexOf("]");
                                                    // A bracketed part needs at least one character
                                                    // between the first "[" and the last "]". Example:
                                                    // "la[l a]" has "[" at 2 and "]" at 6, so Phonetic
                                                    // becomes "l a" and Lyric becomes "la". "[]" or a
                                                    // lone "[" is left in the lyric.
                                                    if (phonLastIndex - phonIndex >= 2)
                                                    {
                                                        note.Phonetic = note.Lyric.Substring(phonIndex + 1, phonLastIndex - phonIndex - 1);
                                                        // When the bracket starts the text, no lyric text is
                                                        // left and Lyric becomes null.
                                                        note.Lyric = (phonIndex > 0 ? note.Lyric.Substring(0, phonIndex) : null);
                                                    }
                                                }
                                                if (note.Syllabic == 2 || note.Syllabic == 3)
                                                {
                                                    // Middle and end syllables are marked with a leading
                                                    // "-", which the merge step below also checks for.
                                                    if (note.Lyric != null && !note.Lyric.StartsWith("-"))
                                                        note.Lyric = "-" + note.Lyric;
                                                }
                                                CheckLyric(note);
                                            }
                                        }

                                        // タイが設定されているか
                                        var hasStem = false;

                                        // notations要素に記述された読込状態を反映させる。
                                        var notations = xElement.Element("notations");
                                        if (notations != null)
                                        {
                                            foreach (var xmlNotation in notations.Elements())
                                            {
                                                switch (xmlNotation.Name.LocalName)
                                                {
                                                    case "tied":
                                                        {
                                                            var xType = xmlNotation.Attribute("type");
                                                            if (xType != null)
                                                            {
                                                                // A tie start or stop only sets hasStem, which
                                                                // drives the tie-chain handling further down.
                                                                if (xType.Value == "start")
                                                                {
                                                                    note.TieStart = true;
                                                                    hasStem = true;
                                                                }
                                                                else if (xType.Value == "stop")
                                                                {
                                                                    note.TieStop = true;
                                                                    hasStem = true;
                                                                }
                                                            }
                                                            break;
                                                        }
                                                    case "slur":
                                                        {
                                                            var xType = xmlNotation.Attribute("type");
                                                            if (xType != null)
                                                            {
                                                                if (xType.Value == "start")
                                                                    note.SlurStart = true;
                                                                else if (xType.Value == "stop")
                                                                    note.SlurStop = true;
                                                            }
                                                            break;
                                                        }
                                                    case "articulations":
                                                        {
                                                            var xBreath = xmlNotation.Element("breath-mark");
                                                            if (xBreath != null)
                                                                note.Breath = true;
                                                            break;
                                                        }
                                                    case "technical":
                                                        {
                                                            // An up-bow mark is treated the same as a breath
                                                            // mark.
                                                            var xBow = xmlNotation.Element("up-bow");
                                                            if (xBow != null)
                                                                note.Breath = true;
                                                            break;
                                                        }
                                                }
                                            }
                                        }

                                        // Merging into the tie head. For a same-pitch note after a
                                        // head with no lyric, the new note takes the head's start
                                        // clock and adds the head's duration. Otherwise the head
                                        // absorbs the new note's duration, lyric, breath and slur
                                        // flags, and the new note is marked as a rest so it is not
                                        // added. A different pitch ends the chain.
                                        if (lastNote != null)
                                        {
                                            if (lastNote.PitchOctave == note.PitchOctave && lastNote.PitchStep == note.PitchStep)
                                            {
                                                if (lastNote.Lyric == null || lastNote.Lyric.Length == 0)
                                                {
                                                    note.Clock = lastNote.Clock;
                                                    note.Duration += lastNote.Duration;
                                                }
                                                else
                                                {
                                                    if (note.Lyric != null && note.Lyric != "-")
                                                        lastNote.Lyric += note.Lyric;
                                                    lastNote.Duration += note.Duration;
                                                    lastNote.Breath = note.Breath;
                                                    lastNote.SlurStart |= note.SlurStart;
                                                    lastNote.SlurStop |= note.SlurStop;
                                                    note.PitchStep = -1;
                                                }
                                            }
                                            else
                                                lastNote = null;
                                        }
                                        // Example with three tied notes of the same pitch: the
                                        // first (start only) becomes the head. The second (stop
                                        // and start) is merged, and neither branch runs, so the
                                        // head stays. The third (stop only) is merged, and the
                                        // chain is then cleared. The tie flags are reset on every
                                        // note.
                                        if (hasStem)
                                        {
                                            if (!note.TieStop)
                                                lastNote = note;
                                            else if (!note.TieStart)
                                                lastNote = null;
                                            note.TieStart = note.TieStop = false;
                                        }
                                        if (note.PitchStep >= 0)
                                        {
                                            // Only when Language is 0, an empty lyric gets
                                            // DefaultLyric, or a lyric from GetDefaultLyric when
                                            // DefaultLyric is empty, using the latest key read.
                                            if (string.IsNullOrEmpty(note.Lyric) && Language == 0)
                                            {
                                                note.Lyric = DefaultLyric;
                                                if (string.IsNullOrEmpty(DefaultLyric))
                                                {
                                                    note.Lyric = GetDefaultLyric(note.PitchStep, fifths, modeC);
                                                    note.DoReMi = true;
                                                }
                                            }
                                            noteList.Add(note);
                                            if (firstNoteClock > note.Clock)
                                                firstNoteClock = note.Clock;
                                        }
                                        break;
                                    }
                            }
                            if (skipMeasure)
                                break;
                        }
                    }

                    // Each conductor list gets a default entry when nothing was parsed at clock 0,
                    // and is then sorted before it replaces the score's list.
                    if (isConductorImport)
                    {
                        int tempoBeginningCount = 0;
                        foreach (var scoreTempo in tempoList)
                        {
                            if (scoreTempo.Clock == 0)
                                ++tempoBeginningCount;
                        }
                        if (tempoBeginningCount == 0)
                            tempoList.Add(new ScoreTempo(defaultTempo));
                        TempoList = tempoList;
                        TempoList.Sort();

                        int beatsBeginningCount = 0;
                        foreach (var scoreBeat in beatsList)
                        {
                            if (scoreBeat.Clock == 0)
                                ++beatsBeginningCount;
                        }
                        if (beatsBeginningCount == 0)
                            beatsList.Add(new ScoreBeat(defaultBeats, defaultBeatType));
                        BeatList = beatsList;
                        BeatList.Sort();
                    }

                    // Defaults are added when no key or dynamics sits at clock 0: key 0 in major
                    // mode and dynamics 5.
                    int keyBeginningCount = 0;
                    int dynamicsBeginningCount = 0;
                    foreach (var scoreElement in noteList)
                    {
                        if (scoreElement.Clock == 0)
                        {
                            if (scoreElement.Type == ScoreElementType.Key)
                                ++keyBeginningCount;
                            if (scoreElement.Type == ScoreElementType.Dynamics)
                                ++dynamicsBeginningCount;
                        }
                    }
                    if (keyBeginningCount == 0)
                        noteList.Add(new ScoreKey(0, 0));
                    if (dynamicsBeginningCount == 0)
                        noteList.Add(new ScoreDynamics(5));
                    // ElementList is replaced wholesale and sorted before the clock shifts below.
                    ElementList = noteList;
                    ElementList.Sort();

                    if (startBarlineMeasureIndex != 0)
                    {
                        // Only notes and dynamics before the end of the pickup measure move, by
                        // the gap found earlier. Keys, tempos and beats stay where they are.
                        foreach (var scoreElement in ElementList)
                        {
                            if (scoreElement.Type == ScoreElementType.Note || scoreElement.Type == ScoreElementType.Dynamics)
                            {
                                if (scoreElement.Clock < pickupEndClock)
                                    scoreElement.Clock += startBarlineMeasureIndex;
                            }
                        }
                    }

                    // Uses the first entry of BeatList after sorting, whether that list came from
                    // this import or was already on the score.
                    var firstMeasureLength = (4 * 960) / BeatList[0].BeatType * BeatList[0].Beats;
                    // When the first note falls inside the first measure, everything is pushed
                    // back by one measure to leave an empty lead-in measure. Example in 4/4: a
                    // note at tick 0 moves to 3840.
                    if (ElementList.Count > 0 && firstNoteClock < firstMeasureLength)
                    {
                        if (isConductorImport)
                        {
                            // Index 0 is skipped, so the first tempo and the first beat stay at
                            // the start.
                            for (int iTempo = 1; iTempo < TempoList.Count; ++iTempo)
                                TempoList[iTempo].Clock += firstMeasureLength;
                            for (int iBeats = 1; iBeats < BeatList.Count; ++iBeats)
                                BeatList[iBeats].Clock += firstMeasureLength;
                        }
                        foreach (var scoreElement in ElementList)
                        {
                            // Keys and dynamics at clock 0 stay at the start, and every other
                            // element moves.
                            if ((scoreElement.Type != ScoreElementType.Key && scoreElement.Type != ScoreElementType.Dynamics)
                                    || scoreElement.Clock > 0)
                            {
                                scoreElement.Clock += firstMeasureLength;
                            }
                        }
                    }

                    // These helpers run after all clock shifts, so they see the final positions.
                    // The list passed in is a new empty list.
                    var tieNoteList = new List<ScoreElement>();
                    CleanKeyOverlap(tieNoteList);
                    CleanDynamicsOverlap(tieNoteList);
                    CheckLyric2(null);
                    GetPhonemeSequence();
                    SetKeyMeasureFromClock();
                }
            }
            catch (Exception e)
            {
                Trace.WriteLine(e);
                return null;
            }
            // On success the caller gets the title, or "" when the file had no credits.
            return title;
        }


        // Song情報XML保存
        internal void SaveSongXml(string fileName)
        {
            // There is no try/catch here, so a failed save, or an empty TempoList or BeatList,
            // throws to the caller.
            var xDocument = new XDocument();
            var xScenario = new XElement("Scenario", new XAttribute("Code", "7251BC4B6168E7B2992FA620BD3E1E77"));
            xDocument.Add(xScenario);
            var xSequence = new XElement("Sequence", new XAttribute("Id", ""));
            xScenario.Add(xSequence);
            XElement xScene = new XElement("Scene", new XAttribute("Id", ""));
            xSequence.Add(xScene);
            var xUnits = new XElement("Units");
            xScene.Add(xUnits);
            // The Unit's Group attribute repeats the Id of the SingerSong Group below, linking the
            // unit to that group. Its Duration is GetTime(TotalLength) taken as milliseconds and
            // written in TimeSpan text form.
            var xUnit = new XElement("Unit", new XAttribute("Id", ""), new XAttribute("Category", "SingerSong"), new XAttribute("Group", "bda686ef-efc1-4c04-95da-68f1f333cfc9"), new XAttribute("StartTime", "00:00:00"), new XAttribute("Duration", TimeSpan.FromMilliseconds(GetTime(TotalLength)).ToString()));
            xUnits.Add(xUnit);
            var xGroups = new XElement("Groups");
            xScene.Add(xGroups);
            var xTextVocal = new XElement("Group", new XAttribute("Id", "48b95b88-00a3-49b3-8bc5-d4409da1d9d1"), new XAttribute("Category", "TextVocal"), new XAttribute("Name", "音声"), new XAttribute("Color", "#FF1E90FF"), new XAttribute("Volume", "1"), new XAttribute("Pan", "0"), new XAttribute("IsSolo", "false"), new XAttribute("IsMuted", "false"));
            xGroups.Add(xTextVocal);
            var xSinger = new XElement("Group", new XAttribute("Id", "bda686ef-efc1-4c04-95da-68f1f333cfc9"), new XAttribute("Category", "SingerSong"), new XAttribute("Name", "歌声"), new XAttribute("Color", "#FFFF0000"), new XAttribute("Volume", "1"), new XAttribute("Pan", "0"), new XAttribute("IsSolo", "false"), new XAttribute("IsMuted", "false"));
            xGroups.Add(xSinger);
            // The sound setting records only the first beat and the first tempo.
            var soundsetting = new XElement("SoundSetting", new XAttribute("Rhythm", BeatList[0].Beats.ToString() + "/" + BeatList[0].BeatType.ToString()), new XAttribute("Tempo", TempoList[0].Tempo.ToString()));
            xScene.Add(soundsetting);
            // If ToSongXml fails, it returns null, Add ignores null content, and the file is saved
            // without a Song element; LoadFromSongXml then returns -1 for it.
            var xSong = ToSongXml(true);
            xUnit.Add(xSong);

            xDocument.Save(fileName);
        }

        internal XElement ToSongXml(bool containsConductor)
        {
            try
            {
                // The version attribute comes from the application settings, so saved files carry
                // whatever version is configured at save time.
                XElement xSong = new XElement("Song", new XAttribute("Version", Properties.Settings.Default.保存形式バージョン));

                // Tempo and beat lists are written only when the caller asks for the conductor;
                // each entry appends its own child element through ToXML.
                if (containsConductor)
                {
                    var xTempo = new XElement("Tempo");
                    foreach (ScoreTempo tempo in TempoList)
                    {
                        tempo.ToXML(xTempo);
                    }
                    xSong.Add(xTempo);
                    var xBeat = new XElement("Beat");
                    foreach (ScoreBeat beat in BeatList)
                    {
                        beat.ToXML(xBeat);
                    }
                    xSong.Add(xBeat);
                }
                var xScore = new XElement("Score");
                foreach (ScoreElement element in ElementList)
                {
                    element.ToXML(xScore);
                }
                // xScore is added before its attributes are set. This still works because Add
                // inserts the element itself rather than a copy when it has no parent.
                xSong.Add(xScore);
                // Alpha is written only when it differs from AlphaCenter, using the "R" format so
                // the value reads back unchanged.
                if (Alpha != AlphaCenter)
                    xScore.SetAttributeValue("Alpha", Alpha.ToString("R"));
                // Vibrato is written only when it is off, so a missing attribute stands for on.
                if (!IsVibrato)
                    xScore.SetAttributeValue("Vibrato", IsVibrato);

                var xParameter = new XElement("Parameter");
                var xTiming = ToParameterXml(NewTiming, "Timing");
                // Each curve is added only when it is non-null and has at least one child, and the
                // Parameter element itself only when one curve was added.
                if (xTiming != null && xTiming.HasElements)
                    xParameter.Add(xTiming);
                var xLogF0 = ToParameterXml(NewLogF0, "LogF0");
                if (xLogF0 != null && xLogF0.HasElements)
                    xParameter.Add(xLogF0);
                var xC0 = ToParameterXml(NewC0, "C0");
                if (xC0 != null && xC0.HasElements)
                    xParameter.Add(xC0);
                var xVibAmp = ToParameterXml(NewVibAmp, "VibAmp");
                if (xVibAmp != null && xVibAmp.HasElements)
                    xParameter.Add(xVibAmp);
                var xVibFrq = ToParameterXml(NewVibFrq, "VibFrq");
                if (xVibFrq != null && xVibFrq.HasElements)
                    xParameter.Add(xVibFrq);
                if (NewAlpha != null)
                {
                    var xAlpha = ToAlphaParameterXml(NewAlpha, "Alpha");
                    if (xAlpha != null && xAlpha.HasElements)
                        xParameter.Add(xAlpha);
                }
                if (xParameter.HasElements)
                    xSong.Add(xParameter);
                return xSong;
            }
            catch (Exception ex)
            {
                // Errors are logged and null is returned instead of a partial element.
                Trace.WriteLine(ex);
            }
            return null;
        }

        /// <summary>
        /// Run-length encodes a frame array. The value -2e+10 marks a gap that writes nothing. The
        /// value -1e+10 writes NoData elements. Other values write Data elements whose text is the
        /// value in "R" format. The first element after the start or a gap carries Index, and a run
        /// longer than one carries Repeat.
        /// </summary>
        private XElement ToParameterXml(double[] data, XName name)
        {
            if (data == null)
                return null;

            var xParameter = new XElement(name, new XAttribute("Length", data.Length));
            XElement xDataPrev = null;
            XElement xNoDataPrev = null;
            bool hasData = false;
            // prev starts at the gap marker so the first value is never seen as a repeat.
            double prev = -2e+10;
            int repeat = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == -2e+10)
                {
                    // Clearing both element references after a gap means the next value always
                    // starts a new element with an Index, even if it equals the value before the
                    // gap.
                    hasData = false;
                    xNoDataPrev = null;
                    xDataPrev = null;
                }
                else if (data[i] == -1e+10)
                {
                    if (prev == -1e+10 && xNoDataPrev != null)
                    {
                        // Repeat counts the whole run including the first element, so it first
                        // appears with the value 2.
                        xNoDataPrev.SetAttributeValue("Repeat", ++repeat);
                    }
                    else
                    {
                        // Example: [-2e+10, 3, 3, 3, -1e+10, -1e+10, 4] with Length 7 gives Data
                        // Index 1 Repeat 3 "3", then NoData Repeat 2, then Data "4", with no Index
                        // after the first element.
                        xNoDataPrev = (hasData ? new XElement("NoData") : new XElement("NoData", new XAttribute("Index", i)));
                        xParameter.Add(xNoDataPrev);
                        repeat = 1;
                    }
                    // Setting prev to the no-data marker means a following real value never
                    // extends an earlier Data run across the NoData elements.
                    prev = -1e+10;
                    hasData = true;
                }
                else
                {
                    // A Data run continues only when the value is exactly equal to the previous
                    // frame.
                    if (prev == data[i] && xDataPrev != null)
                    {
                        xDataPrev.SetAttributeValue("Repeat", ++repeat);
                    }
                    else
                    {
                        xDataPrev = (hasData ? new XElement("Data", data[i].ToString("R")) :
                            new XElement("Data", data[i].ToString("R"), new XAttribute("Index", i)));
                        xParameter.Add(xDataPrev);
                        prev = data[i];
                        repeat = 1;
                    }
                    hasData = true;
                }
            }

            return xParameter;
        }

        /// <summary>
        /// Same encoding as ToParameterXml, except that 0 is the gap marker and there is no NoData
        /// element. Example: [0, 0.5, 0.5, 0, 0.5] gives Data Index 1 Repeat 2 "0.5" and then Data
        /// Index 4 "0.5".
        /// </summary>
        private XElement ToAlphaParameterXml(double[] data, XName name)
        {
            if (data == null)
                return null;

            var xParameter = new XElement(name, new XAttribute("Length", data.Length));
            XElement xDataPrev = null;
            bool hasData = false;
            double prev = 0;
            int repeat = 0;
            for (int i = 0; i < data.Length; i++)
            {
                if (data[i] == 0)
                {
                    hasData = false;
                    // prev is not reset at a gap, but clearing xDataPrev forces a new element with
                    // an Index after it.
                    xDataPrev = null;
                }
                else
                {
                    if (prev == data[i] && xDataPrev != null)
                    {
                        xDataPrev.SetAttributeValue("Repeat", ++repeat);
                    }
                    else
                    {
                        xDataPrev = (hasData ? new XElement("Data", data[i].ToString("R")) :
                             new XElement("Data", data[i].ToString("R"), new XAttribute("Index", i)));
                        xParameter.Add(xDataPrev);
                        prev = data[i];
                        repeat = 1;
                    }
                    hasData = true;
                }
            }

            return xParameter;
        }


        // Song情報XML読込
        internal int LoadFromSongXml(string fileName)
        {
            try
            {
                // The root element's name is not checked; only the Sequence, Scene, Units, Unit
                // and Song path written by SaveSongXml is followed, taking the first Sequence,
                // Scene and Units.
                var xDocument = XDocument.Load(fileName);
                var xSequence = xDocument.Root.Element("Sequence");
                if (xSequence != null)
                {
                    var xScene = xSequence.Element("Scene");
                    if (xScene != null)
                    {
                        var xUnits = xScene.Element("Units");
                        if (xUnits != null)
                        {
                            foreach (var xUnit in xUnits.Elements("Unit"))
                            {
                                var xSong = xUnit.Element("Song");
                                if (xSong != null)
                                {
                                    // The first Unit that contains a Song is restored, and
                                    // RestoreSongXml's result is returned as is.
                                    return RestoreSongXml(xSong, true, false);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
            // -1 means the expected path was not found or loading threw.
            return -1;
        }
    }
}
