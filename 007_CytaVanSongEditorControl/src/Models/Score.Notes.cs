/*
 * Manages the notes of a Score. It turns the element list into a time-ordered stream for the
 * singer, keeps the first/last-note and total-length bookkeeping up to date, and hit-tests and
 * selects notes by pixel rectangles. It also places new notes on a snapped grid, resolves
 * overlaps, quantizes, sets automatic slurs and closes gaps between notes. Pixel geometry maps 960
 * clocks to MeterWidth pixels horizontally and one NoteHeight row per semitone downward from
 * Definition.PitchRawBottom. AddNotePosition chains CheckNoteOverlap, AutoSlur, UpdateTotalLength,
 * the lyric checks and GetPhonemeSequence before raising a single ScoreElement.Changed event.
 * TestFillSpaces stores the firstSelectNoteIndex/lastSelectNoteIndex range that FillSpaces reads,
 * so it must run first with no list changes in between.
 */
using CytaVan.SongEditorControl.Memento;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        /// <summary>
        /// ノート全体の0クロック目を最初にして、
        /// ノート音程と指定リストを合わせた最後のクロック位置までをScoreに登録します。
        /// </summary>
        /// <param name="isErrorNoteInclude">
        /// 歌詞エラーの含んでいるノートを
        /// 含めるかどうかを指定します。
        /// </param>
        internal void ToScore(bool isErrorNoteInclude)
        {
            // The conversion runs only when a singer is attached; otherwise nothing is sent and
            // TotalLength is left as it was.
            if (singer != null)
            {
                singer.SetAlpha(CS7EngineAlpha);
                // eraser is a scratch list that merges elements, tempos and beats; splitting
                // happens only here, so ElementList and its original notes are not modified by
                // this method.
                var eraser = new List<ScoreElement>();
                foreach (var item in ElementList)
                {
                    // A dynamics element at or before clock 0 whose value is 5 is left out of the
                    // stream; every other element is copied in.
                    if (item.Type == ScoreElementType.Dynamics && item.Clock <= 0 &&
                        ((ScoreDynamics)item).Dynamics == 5)
                    {
                        // テンプレートが強弱指定なら飛ばす
                        continue;
                    }
                    eraser.Add(item);
                }
                foreach (var item in TempoList)
                {
                    eraser.Add(item);
                }
                foreach (var item in BeatList)
                {
                    eraser.Add(item);
                }

                // The later passes need one ordering across notes, tempos and beats: split
                // detection walks it, and rest insertion assumes ascending clocks.
                eraser.Sort();

                // The enumerator is held by hand so it can be replaced after eraser is modified;
                // each split restarts the scan from the head of the list.
                IEnumerator<ScoreElement> enumerator = eraser.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    if (enumerator.Current.Type == ScoreElementType.Note)
                    {
                        var note = (ScoreNote)enumerator.Current;
                        // With fewer than two tempo entries no note is split at tempo positions.
                        if (TempoList.Count >= 2)
                        {
                            foreach (var tempo in TempoList)
                            {
                                // The comparisons are strict, so a tempo exactly at a note's start
                                // or end does not split it. Example: a note at 960 with duration
                                // 960 and a tempo at 1440 give a TieStart half at 960 of 480 and a
                                // TieStop half at 1440 of 480.
                                if (note.Clock < tempo.Clock && note.Clock + note.Duration > tempo.Clock)
                                {
                                    var splitNote0 = (ScoreNote)note.Clone();
                                    splitNote0.Duration = (uint)(tempo.Clock - note.Clock);
                                    splitNote0.TieStart = true;
                                    var splitNote1 = (ScoreNote)note.Clone();
                                    splitNote1.Clock = (int)tempo.Clock;
                                    splitNote1.Duration = note.Duration - splitNote0.Duration;
                                    splitNote1.TieStop = true;
                                    // For Language 0 the second half gets an empty lyric. For
                                    // Language 1 it gets "-" and both halves get new Syllabic
                                    // values. For any other Language both halves keep the cloned
                                    // lyric.
                                    if (Language == 0)
                                    {
                                        splitNote1.Lyric = "";
                                    }
                                    else if (Language == 1)
                                    {
                                        // Syllabic 0 becomes 1 and 3, 1 becomes 1 and 2, and 3
                                        // becomes 2 and 3; any other value, such as 2, stays the
                                        // same on both halves.
                                        if (note.Syllabic == 0)
                                        {
                                            splitNote0.Syllabic = 1;
                                            splitNote1.Syllabic = 3;
                                        }
                                        else if (note.Syllabic == 1)
                                        {
                                            splitNote0.Syllabic = 1;
                                            splitNote1.Syllabic = 2;
                                        }
                                        else if (note.Syllabic == 3)
                                        {
                                            splitNote0.Syllabic = 2;
                                            splitNote1.Syllabic = 3;
                                        }
                                        splitNote1.Lyric = "-";
                                    }
                                    // The second half's phonetic is cleared for every language, so
                                    // the tied continuation carries no phonemes of its own.
                                    splitNote1.Phonetic = "";

                                    eraser.Add(splitNote0);
                                    eraser.Add(splitNote1);
                                    // Only the scratch copy of the note is replaced; ElementList
                                    // still holds the unsplit original.
                                    eraser.Remove(note);
                                    // Restarting after the change means the new halves are visited
                                    // again, so a note crossing several tempo positions ends up as
                                    // a chain of tied pieces.
                                    enumerator = eraser.GetEnumerator();
                                    break;
                                }
                            }
                        }

                        // The Contains check skips the beat pass when the tempo pass already
                        // replaced the note; its halves come back through the restarted enumerator
                        // and are checked against beats then.
                        if (BeatList.Count >= 2 && eraser.Contains(note))
                        {
                            foreach (var beat in BeatList)
                            {
                                if (note.Clock < beat.Clock && note.Clock + note.Duration > beat.Clock)
                                {
                                    var splitNote0 = (ScoreNote)note.Clone();
                                    splitNote0.Duration = (uint)(beat.Clock - note.Clock);
                                    splitNote0.TieStart = true;
                                    var splitNote1 = (ScoreNote)note.Clone();
                                    splitNote1.Clock = (int)beat.Clock;
                                    splitNote1.Duration = note.Duration - splitNote0.Duration;
                                    splitNote1.TieStop = true;
                                    if (Language == 0)
                                    {
                                        splitNote1.Lyric = "";
                                    }
                                    else if (Language == 1)
                                    {
                                        if (note.Syllabic == 0)
                                        {
                                            splitNote0.Syllabic = 1;
                                            splitNote1.Syllabic = 3;
                                        }
                                        else if (note.Syllabic == 1)
                                        {
                                            splitNote0.Syllabic = 1;
                                            splitNote1.Syllabic = 2;
                                        }
                                        else if (note.Syllabic == 3)
                                        {
                                            splitNote0.Syllabic = 2;
                                            splitNote1.Syllabic = 3;
                                        }
                                        splitNote1.Lyric = "-";
                                    }
                                    splitNote1.Phonetic = "";

                                    eraser.Add(splitNote0);
                                    eraser.Add(splitNote1);
                                    eraser.Remove(note);
                                    enumerator = eraser.GetEnumerator();
                                    break;
                                }
                            }
                        }
                    }
                }

                // Split halves were appended at the end of eraser, so it is sorted again before
                // the stream is emitted.
                eraser.Sort();

                // clock tracks the end of what has been sent so far; any gap before the next
                // element is filled with a rest.
                int clock = 0;
                foreach (var ce in eraser)
                {
                    // Example: with clock at 1920 and the next element at 2400, a rest of 480
                    // starting at 1920 is sent first and clock jumps to 2400. Rests use PitchStep
                    // -1.
                    if (ce.Clock > clock)
                    {
                        var rest = new ScoreNote()
                        {
                            PitchStep = -1,
                            Clock = clock,
                            Duration = (uint)(ce.Clock - clock)
                        };
                        clock = (int)ce.Clock;
                        singer.ToScore(rest);
                    }

                    // Only notes advance clock. A skipped error note advances nothing, so its span
                    // becomes part of the rest sent before the next element.
                    if (ce.Type == ScoreElementType.Note)
                    {
                        var note = (ScoreNote)ce;
                        // When error notes are excluded, a note is dropped only if it has a lyric
                        // error and its phonetic is empty or also flagged as an error.
                        if (!isErrorNoteInclude && note.LyricError &&
                            (string.IsNullOrEmpty(note.Phonetic) || note.PhoneticError))
                        {
                            continue;
                        }
                        clock += (int)note.Duration;
                    }
                    singer.ToScore(ce);
                }

                int startMeasure;
                int startMeasureTickPosition;
                int endMeasure;
                int endMeasureTickPosition;
                int positionMeasureDenominator;
                // The measure position of the stream's end is what the following line rounds up to
                // a measure boundary.
                GetLocation(clock, out startMeasure, out startMeasureTickPosition, out endMeasure, out endMeasureTickPosition, out positionMeasureDenominator);

                // 次の小節の始めの位置。最後のノートが小節の始めちょうどなら、1小節後になる
                var nextMeasureClock = GetClock(startMeasure + (startMeasureTickPosition == 0 && endMeasureTickPosition == 0 ? 1 : 2), 0, 0);
                // TotalLength is overwritten here with the end of the emitted stream.
                TotalLength = nextMeasureClock;

                // The closing rest pads from the last emitted end to the next measure start, so
                // the singer's stream ends on a measure boundary.
                var nextMeasureRest = new ScoreNote()
                {
                    PitchStep = -1,
                    Clock = clock,
                    Duration = (uint)(nextMeasureClock - clock)
                };
                singer.ToScore(nextMeasureRest);
                // eraser is only scratch, and clearing it drops its references to the split
                // clones.
                eraser.Clear();
            }
        }

        /// <summary>
        /// Recomputes FirstNote, LastNote, LastNoteClock and TotalLength from ElementList,
        /// TempoList and BeatList. It then raises MaxLength if needed but never lowers it.
        /// </summary>
        internal void UpdateTotalLength()
        {
            LastNoteClock = 0;
            FirstNote = LastNote = null;
            int keyClock = 0;
            foreach (var item in ElementList)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)item;
                    // A candidate replaces LastNote when its end is past the current LastNote's
                    // start clock; LastNoteClock then takes that candidate's end.
                    if (LastNote == null || LastNote.Clock < note.Clock + note.Duration)
                    {
                        LastNote = note;
                        LastNoteClock = note.Clock + (int)note.Duration;
                    }
                    // FirstNote is the earliest start; among equal starts the first in list order
                    // is kept.
                    if (FirstNote == null || FirstNote.Clock > note.Clock)
                    {
                        FirstNote = note;
                    }
                }
                else if (item.Type == ScoreElementType.Key)
                {
                    // keyClock collects the latest key, tempo or beat position, so the length also
                    // covers marks placed after the last note.
                    if (keyClock < item.Clock)
                    {
                        keyClock = item.Clock;
                    }
                }
            }
            foreach (var tempo in TempoList)
            {
                if (keyClock < tempo.Clock)
                {
                    keyClock = tempo.Clock;
                }
            }
            foreach (var beat in BeatList)
            {
                if (keyClock < beat.Clock)
                {
                    keyClock = beat.Clock;
                }
            }

            int startMeasure;
            int startMeasureTickPosition;
            int endMeasure;
            int endMeasureTickPosition;
            int positionMeasureDenominator;
            // The later of the last note's end and the last mark decides which measure the length
            // is rounded up from.
            GetLocation(Math.Max(LastNoteClock, keyClock), out startMeasure, out startMeasureTickPosition, out endMeasure, out endMeasureTickPosition, out positionMeasureDenominator);

            // 次の小節の始めの位置。最後のノートが小節の始めちょうどなら、1小節後になる
            TotalLength = GetClock(startMeasure + (startMeasureTickPosition == 0 && endMeasureTickPosition == 0 ? 1 : 2), 0, 0);

            // Because MaxLength only grows, shortening the score keeps the earlier maximum.
            if (MaxLength < TotalLength)
            {
                MaxLength = TotalLength;
            }
        }

        /// <summary>
        /// エレメントが一致するものを返します。
        /// </summary>
        /// <param name="matchElement">一致させる要素</param>
        /// <returns>なかったらnull</returns>
        internal ScoreElement FindElement(ScoreElement matchElement)
        {
            // Non-note elements match on CompareTo alone. The first match in list order is
            // returned, and null if nothing matches.
            if (matchElement.Type != ScoreElementType.Note)
            {
                foreach (ScoreElement item in ElementList)
                {
                    if (item.CompareTo(matchElement) == 0)
                    {
                        return item;
                    }
                }
            }
            else
            {
                var matchNote = (ScoreNote)matchElement;
                // 音符の場合はノートの時間と音程も一致させる
                foreach (ScoreElement item in ElementList)
                {
                    // A note must match on CompareTo and also have the same Duration, PitchStep
                    // and PitchOctave.
                    if (item.CompareTo(matchElement) == 0)
                    {
                        var note = (ScoreNote)item;
                        if (note.Duration == matchNote.Duration &&
                            note.PitchStep == matchNote.PitchStep && note.PitchOctave == matchNote.PitchOctave)
                        {
                            return item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 今編集してるノートの直前の音符があるかないかで自動スラー処理を行います。
        /// </summary>
        internal void AutoSlur()
        {
            // ElementList is sorted in place before the mode check, because slur chaining depends
            // on neighbours in time order. With SlurMode 0 existing slur flags are left as they
            // are.
            ElementList.Sort();
            if (SlurMode > 0)
            {
                // Starting with prevNote null means the first eligible note never joins a slur.
                int prevClock = 0;
                ScoreNote prevNote = null;
                foreach (ScoreElement elm in this.ElementList)
                {
                    if (elm.Type == ScoreElementType.Note)
                    {
                        var note = (ScoreNote)elm;
                        // Overlapped or lyric-error notes are skipped entirely: their flags stay
                        // untouched and they do not become prevNote, so the next note is compared
                        // with the note before them.
                        if (!note.Overlap && !note.LyricError)
                        {
                            // Flags are cleared on every eligible note before being rebuilt, so
                            // slurs from earlier runs do not linger after notes move.
                            note.SlurStart = note.SlurStop = false;
                            // A pair joins only when both are pitched and the note starts exactly
                            // where the previous one ends. Example: a previous note at 960 with
                            // duration 480 ends at 1440; a note at 1440 qualifies, one at 1480
                            // does not.
                            if (note.Clock == prevClock && prevNote != null && prevNote.PitchStep >= 0 && note.PitchStep >= 0)
                            {
                                // SlurMode 2 or higher joins every touching pair; mode 1 joins
                                // only when the vowel rule matches.
                                if (SlurMode >= 2)
                                {
                                    AutoSlurContinuation(prevNote, note);
                                }
                                else if (SlurMode >= 1)
                                {
                                    AutoSlurVowel(prevNote, note);
                                }
                            }
                            prevClock = note.Clock + (int)note.Duration;
                            prevNote = note;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Extends a chain rather than opening a new slur each time. Example: for touching notes A,
        /// B and C, the first pair sets A start and B stop; the next pair clears B's stop and sets
        /// C's stop, giving one slur from A to C.
        /// </summary>
        private void AutoSlurContinuation(ScoreNote prevNote, ScoreNote note)
        {
            if (prevNote.SlurStop)
            {
                prevNote.SlurStop = false;
            }
            else
            {
                prevNote.SlurStart = true;
            }
            note.SlurStop = true;
        }

        /// <summary>
        /// Each vowelTable row is a group. A pair joins when the previous lyric ends with any entry
        /// of a row and the current lyric starts with any entry of the same row, using the same
        /// chaining rule as AutoSlurContinuation.
        /// </summary>
        private void AutoSlurVowel(ScoreNote prevNote, ScoreNote note)
        {
            for (int i = 0; i < vowelTable.Length; i++)
            {
                foreach (var prevLyric in vowelTable[i])
                {
                    if (prevNote.Lyric.EndsWith(prevLyric))
                    {
                        foreach (var lyric in vowelTable[i])
                        {
                            if (note.Lyric.StartsWith(lyric))
                            {
                                if (prevNote.SlurStop)
                                {
                                    prevNote.SlurStop = false;
                                }
                                else
                                {
                                    prevNote.SlurStart = true;
                                }
                                note.SlurStop = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定位置にノートがあるかどうか調べて最後にマッチしたノートを返します。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <returns>ノートがない場合はnull</returns>
        internal ScoreNote CheckNotePosition(double x, double y)
        {
            // The scan runs backward, so when rectangles overlap, the note latest in list order is
            // the one returned.
            for (int i = ElementList.Count - 1; i >= 0; i--)
            {
                if (ElementList[i].Type == ScoreElementType.Note)
                {
                    ScoreNote note = (ScoreNote)ElementList[i];
                    // Example: with MeterWidth 240, a note at clock 1920 with duration 480 spans x
                    // from 480 to 600; its row comes from the octave*12+step index counted down
                    // from PitchRawBottom.
                    var rectLeft = Score.MeterWidth * note.Clock / 960;
                    var rectWidth = Score.MeterWidth * note.Duration / 960;
                    var rectTop = (Definition.PitchRawBottom - (note.PitchOctave * 12 + note.PitchStep)) * Score.NoteHeight;
                    // The bounds are half-open: the left and top edges hit and the right and
                    // bottom edges do not, so touching notes never both match one point.
                    if (x >= rectLeft && x < rectLeft + rectWidth && y >= rectTop && y < rectTop + Score.NoteHeight)
                    {
                        return note;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 指定エリアを調べて特定エリア内のノートをすべて選択し、見つかったノートの数を返します。
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        /// <param name="w"></param>
        /// <param name="h"></param>
        /// <returns></returns>
        internal int SelectNoteArea(double x, double y, double w, double h)
        {
            int result = 0;
            // Every note's selection is cleared before testing, so the area replaces the current
            // selection rather than adding to it.
            for (int i = ElementList.Count - 1; i >= 0; i--)
            {
                if (ElementList[i].Type == ScoreElementType.Note)
                {
                    ScoreNote note = (ScoreNote)ElementList[i];
                    note.IsSelected = false;
                    var rectLeft = Score.MeterWidth * note.Clock / 960;
                    var rectWidth = Score.MeterWidth * note.Duration / 960;
                    var rectTop = (Definition.PitchRawBottom - (note.PitchOctave * 12 + note.PitchStep)) * Score.NoteHeight;
                    // The overlap test is strict, so a note that only touches an edge of the area
                    // is not selected, and an area of zero width or height selects nothing.
                    if (x + w > rectLeft && x < rectLeft + rectWidth && y + h > rectTop && y < rectTop + Score.NoteHeight)
                    {
                        note.IsSelected = true;
                        result++;
                    }
                }
            }

            // CurrentSelectedNote is cleared so no single note stays focused after an area
            // selection.
            this.CurrentSelectedNote = null;
            return result;
        }

        /// <summary>
        /// 選択されているノートがすべて含まれるエリアだけ、選択し直す
        /// </summary>
        internal void SelectNoteSelectedArea()
        {
            // The horizontal span of the selected notes is measured first. Re-selecting that span
            // over the full pitch height also selects unselected notes lying between them.
            var minX = double.MaxValue;
            var maxX = double.MinValue;
            foreach (var item in ElementList)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)item;
                    if (note.IsSelected)
                    {
                        var rectLeft = Score.MeterWidth * note.Clock / 960;
                        var rectWidth = Score.MeterWidth * note.Duration / 960;
                        if (minX > rectLeft)
                        {
                            minX = rectLeft;
                        }
                        if (maxX < rectLeft + rectWidth)
                        {
                            maxX = rectLeft + rectWidth;
                        }
                    }
                }
            }
            // If nothing was selected, minX is still MaxValue and the selection is left unchanged.
            if (minX != double.MaxValue)
            {
                // The strip starts at y 0 and is 104 note rows tall.
                SelectNoteArea(minX, 0, maxX - minX, Score.NoteHeight * 104);
            }
        }

        /// <summary>
        /// ノートをすべて選択状態にします。
        /// </summary>
        internal void SelectAllNote()
        {
            foreach (var item in ElementList)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    item.IsSelected = true;
                }
            }
            this.CurrentSelectedNote = null;
        }

        /// <summary>
        /// ノートをすべて非選択状態にします。
        /// </summary>
        internal void UnselectAllNote()
        {
            foreach (var item in ElementList)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    item.IsSelected = false;
                }
            }

            this.CurrentSelectedNote = null;
        }

        /// <summary>
        /// Unlike SelectAllNote, this marks elements of every type, not only notes.
        /// </summary>
        internal void SelectAllElement()
        {
            foreach (var item in ElementList)
            {
                item.IsSelected = true;
            }
            this.CurrentSelectedNote = null;
        }

        /// <summary>
        /// 要素をすべて非選択状態にします。
        /// </summary>
        internal void UnselectAllElement()
        {
            foreach (var item in ElementList)
            {
                item.IsSelected = false;
            }

            this.CurrentSelectedNote = null;
        }

        /// <summary>
        /// When IsDoremiFollowKey is on and keyFifths lies in -7..7, the step is made relative to
        /// the key's root before indexing DoReMi by Language; other fifths values use the absolute
        /// step.
        /// </summary>
        string GetDefaultLyric(int step, int keyFifths, int keyMode)
        {
            if (IsDoremiFollowKey && keyFifths >= -7 && keyFifths <= 7)
            {
                if (keyMode != 0)
                {
                    // A non-zero keyMode adds 9 before the root is subtracted.
                    step += 9;
                }
                // Adding 12 keeps the value non-negative before the modulo. Example: step 2 with a
                // root of 4 gives (2-4+12)%12 = 10.
                step = (step - ScoreKey.RootStep[keyMode][keyFifths + 7] + 12) % 12;
            }
            return DoReMi[Language][step];
        }

        void UpdateDefaultLyric(List<ScoreElement> changedNotes)
        {
            // This runs only when there is no default lyric and solfege follows the key; notes
            // with DoReMi false keep their typed lyrics.
            if (string.IsNullOrEmpty(Score.DefaultLyric) && Score.IsDoremiFollowKey)
            {
                foreach (var item in ElementList)
                {
                    if (item.Type == ScoreElementType.Note)
                    {
                        var note = (ScoreNote)item;
                        if (note.DoReMi)
                        {
                            int keyFifths = 0;
                            int keyMode = 0;
                            // With no key at the note's clock, fifths 0 and mode 0 are used.
                            var key = GetKey(note.Clock);
                            if (key != null)
                            {
                                keyFifths = key.Fifths;
                                keyMode = key.Mode;
                            }
                            var lyric = GetDefaultLyric(note.PitchStep, keyFifths, keyMode);
                            if (note.Lyric != lyric)
                            {
                                // The memento is prepared before the lyric changes, and the note
                                // goes into changedNotes so the caller can report it.
                                note.PrepareMemento(TrackId);
                                changedNotes.Add(note);
                                note.Lyric = lyric;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 指定させた位置に新規ノートを貼り付けます。
        /// </summary>
        /// <param name="x">貼り付けX座標</param>
        /// <param name="y">貼り付けY座標</param>
        /// <param name="duration">持続時間</param>
        /// <param name="isSolid">他のノートに重なるかどうか</param>
        /// <returns>
        /// <para>0: ノートの長さが0、またはノートを置けなかった</para>
        /// <para>-1: 最初の小節内、または音程が範囲外なので置けない</para>
        /// <para>n: 貼り付けたノート数</para>
        /// </returns>
        internal int AddNotePosition(double x, double y, int duration, bool isSolid)
        {
            // A zero duration returns 0 without touching the score.
            if (duration != 0)
            {
                // x is converted to a clock at 960 clocks per MeterWidth pixels and floored.
                int clock = (int)Math.Floor(x * 960 / Score.MeterWidth);
                // A negative duration comes from extending leftward. Example: clock 1000 with
                // duration -300 becomes clock 700 with duration 300.
                if (duration < 0)
                {
                    // マイナスの場合は長さもクロックもプラスにします。
                    clock += duration;
                    duration = -duration;
                }
                // clock2 keeps the unsnapped end, so snapping the start changes the length and the
                // end stays near where it was.
                var clock2 = clock + duration;
                // クロック調整
                clock = (int)Math.Round(clock / 40.0, MidpointRounding.AwayFromZero) * 40;
                if (clock % (32 * 40) != 0 && clock % (16 * 40) != 0 && clock % (8 * 40) != 0 && clock % (4 * 40) != 0)
                {
                    clock = (int)Math.Round(clock / 120.0, MidpointRounding.AwayFromZero) * 120;
                }

                // 長さ調整
                duration = clock2 - clock;
                // The length is the distance to the old end, rounded to 40. Example: clock2 1300
                // with clock 960 gives 340, which rounds away from zero to 360.
                duration = (int)Math.Round(duration / 40.0, MidpointRounding.AwayFromZero) * 40;

                // 最初の小節には置かない
                if (BeatList.Count > 0)
                {
                    // The first measure's length comes from the first beat entry, dividing before
                    // multiplying. Example: 4/4 gives 3840/4*4 = 3840, and 3/4 gives 2880. A note
                    // starting inside it is rejected with -1.
                    var maxOneBeatClock = 32 * 120 / BeatList[0].BeatType * BeatList[0].Beats;
                    if (clock < maxOneBeatClock)
                    {
                        return -1;
                    }
                }

                // 音高を合わせる
                var step = (int)Math.Floor(y / Score.NoteHeight) + 4;
                var pitchStep = 11 - step % 12;
                var pitchOctave = 8 - step / 12;
                if (pitchOctave < 0)
                {
                    return -1;
                }

                int keyFifths = 0;
                int keyMode = 0;
                var key = GetKey(clock);
                if (key != null)
                {
                    keyFifths = key.Fifths;
                    keyMode = key.Mode;
                }

                // eraser receives notes trimmed by the overlap check, activeElementList holds the
                // new note and is emptied if that note is swallowed, and deleltedNotes receives
                // notes the new note removed.
                var eraser = new List<ScoreElement>();
                var activeElementList = new List<ScoreElement>();
                var deleltedNotes = new List<ScoreElement>();
                var note = new ScoreNote()
                {
                    Clock = clock,
                    Duration = (uint)duration,
                    PitchStep = pitchStep,
                    PitchOctave = (uint)pitchOctave,
                    Lyric = DefaultLyric,
                    IsSelected = true
                };
                // With no default lyric, a solfege syllable is used and the note is flagged DoReMi
                // so UpdateDefaultLyric can rewrite it when the key changes.
                if (string.IsNullOrEmpty(DefaultLyric))
                {
                    note.Lyric = GetDefaultLyric(note.PitchStep, keyFifths, keyMode);
                    note.DoReMi = true;
                }
                // The note joins ElementList before the overlap check, so it takes part in the
                // scan and can be removed by it.
                ElementList.Add(note);
                activeElementList.Add(note);

                CheckNoteOverlap(activeElementList, eraser, deleltedNotes, isSolid);

                // If the note was removed for lying wholly inside another, no further step runs
                // and 0 is returned.
                if (activeElementList.Count > 0)
                {
                    // Slurs and length are settled first. Then lyrics are checked for the new note
                    // and the trimmed neighbours, phonemes are rebuilt, and one Changed event
                    // carries the trimmed, added and deleted lists.
                    AutoSlur();
                    UpdateTotalLength();

                    CheckLyric(note);
                    CheckLyric2(eraser);
                    GetPhonemeSequence();
                    ScoreElement.Changed(this, new ElementChangedEventArgs(eraser, activeElementList, deleltedNotes, false));

                    return activeElementList.Count;
                }
            }

            return 0;
        }

        /// <summary>
        /// 各ノートの長さを他のノートに被らないように調整させます。
        /// </summary>
        /// <param name="activeElementList">被っていると実際に被る。被っていないと被るかどうかだけチェック。</param>
        /// <param name="changedNotes">切ったりした要素を返す</param>
        /// <param name="isSolid">重ならせるかどうか。trueだと重ならなくなるように部分的に削除する。</param>
        internal int CheckNoteOverlap(List<ScoreElement> activeElementList, List<ScoreElement> changedNotes, List<ScoreElement> deleltedNotes, bool isSolid)
        {
            // The result is 3 when another note was removed or had its start pushed, and 2 when
            // only a tail was cut. Adjusting the active notes under isSolid adds nothing to it.
            int result = 0;
            foreach (var item in ElementList)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)item;
                    // NewClock and NewDuration snapshot every note before any edit; a swallowed
                    // note is restored from them before it is recorded as deleted.
                    note.NewClock = note.Clock;
                    note.NewDuration = (int)note.Duration;
                }
            }

            // The loop walks a copy, so removing from activeElementList does not disturb it. After
            // each change the enumerator restarts, so a note is rechecked with its new bounds
            // until no overlap remains.
            var activeElementList2 = new List<ScoreElement>(activeElementList);
            IEnumerator<ScoreElement> enumerator = activeElementList2.GetEnumerator();

            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)enumerator.Current;
                    foreach (var item2 in ElementList)
                    {
                        if (item2.Type == ScoreElementType.Note)
                        {
                            var note2 = (ScoreNote)item2;
                            if (note2 != note)
                            {
                                if (isSolid)
                                {
                                    // Under isSolid the active note gives way; a note contained in
                                    // another, including an exact match, is removed from both
                                    // lists.
                                    if (note.Clock >= note2.Clock &&
                                        note.Clock + note.Duration <= note2.Clock + note2.Duration)
                                    {
                                        // 他のノートに完全に包含されている場合
                                        ElementList.Remove(note);
                                        activeElementList.Remove(note);
                                        activeElementList2 = new List<ScoreElement>(activeElementList);
                                        enumerator = activeElementList2.GetEnumerator();
                                        break;
                                    }
                                    else if (note2.Clock <= note.Clock &&
                                        note.Clock < note2.Clock + note2.Duration)
                                    {
                                        // 他のノートの後ろに重なっている場合
                                        note.Duration -= (uint)note2.Clock + note2.Duration - (uint)note.Clock;
                                        note.Clock = note2.Clock + (int)note2.Duration;
                                        enumerator = activeElementList2.GetEnumerator();
                                        break;
                                    }
                                    else if (note.Clock < note2.Clock &&
                                        note.Clock + note.Duration > note2.Clock)
                                    {
                                        // 他のノートの前に重なっている場合
                                        note.Duration -= (uint)note.Clock + note.Duration - (uint)note2.Clock;
                                        enumerator = activeElementList2.GetEnumerator();
                                        break;
                                    }
                                }
                                else if (note2.Clock >= note.Clock &&
                                    note2.Clock + note2.Duration <= note.Clock + note.Duration)
                                {
                                    // ノートに完全に包含されている場合
                                    note2.Clock = note2.NewClock;
                                    note2.Duration = (uint)note2.NewDuration;
                                    note2.Overlap = false;
                                    deleltedNotes.Add(note2);
                                    ElementList.Remove(note2);
                                    result = 3;
                                    enumerator = activeElementList2.GetEnumerator();
                                    break;
                                }
                                else if (note.Clock <= note2.Clock &&
                                    note2.Clock < note.Clock + note.Duration)
                                {
                                    // ノートの左に重なっている場合
                                    note2.PrepareMemento(TrackId);
                                    note2.Duration -= (uint)note.Clock + note.Duration - (uint)note2.Clock;
                                    note2.Clock = note.Clock + (int)note.Duration;
                                    note2.Overlap = true;
                                    result = 3;
                                    enumerator = activeElementList2.GetEnumerator();
                                    break;
                                }
                                else if (note2.Clock < note.Clock &&
                                    note2.Clock + note2.Duration > note.Clock)
                                {
                                    // ノートの右に重なっている場合
                                    note2.PrepareMemento(TrackId);
                                    note2.Duration -= (uint)note2.Clock + note2.Duration - (uint)note.Clock;
                                    note2.Overlap = true;
                                    result |= 2;
                                    enumerator = activeElementList2.GetEnumerator();
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // Overlap is used only as a transient marker here. Clearing it before AutoSlur matters
            // because AutoSlur skips notes still flagged.
            foreach (var item in ElementList)
            {
                if (item.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)item;
                    if (note.Overlap)
                    {
                        note.Overlap = false;
                        changedNotes.Add(note);
                    }
                }
            }

            // Slurs are rebuilt last so they reflect the final positions.
            AutoSlur();
            return result;
        }

        /// <summary>
        /// 各ノートの長さを被らぬように左詰で調整させる。
        /// 重なり処理のクロックをそのままにしたバージョン。
        /// </summary>
        internal int NormalizeNoteOverlap()
        {
            int result = 0;

            // Each earlier note is trimmed to end where a later overlapping note starts. The inner
            // scan stops at the first later note starting at or after its end, so this relies on
            // ElementList being in clock order.
            for (int i = 0; i < ElementList.Count - 1; i++)
            {
                if (ElementList[i].Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)ElementList[i];
                    for (int j = i + 1; j < ElementList.Count; j++)
                    {
                        if (ElementList[j].Type == ScoreElementType.Note)
                        {
                            var note2 = (ScoreNote)ElementList[j];
                            // Once a note's duration is 0, later notes no longer change it.
                            if (note.Duration > 0)
                            {
                                // 音符長0は完全長さ被り
                                if (note.Clock == note2.Clock)
                                {
                                    // A note sharing its start with a later note gets length 0 and
                                    // is removed below.
                                    note.Duration = 0;
                                    result = 3;
                                }
                                else if (note.Clock + note.Duration <= note2.Clock)
                                {
                                    // 便利なのでbreakしている
                                    break;
                                }
                                else
                                {
                                    // Example: a note at 960 with duration 960 and a later note at
                                    // 1440 are cut to 960-(1920-1440) = 480.
                                    note.Duration -= (uint)note.Clock + note.Duration - (uint)note2.Clock;
                                    result |= 2;
                                }
                            }
                        }
                    }
                }
            }

            // Zero-length notes are removed; the enumerator restarts after each removal, so the
            // scan resumes from the head of the list.
            IEnumerator<ScoreElement> enumerator = ElementList.GetEnumerator();
            while (enumerator.MoveNext())
            {
                if (enumerator.Current.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)enumerator.Current;
                    if (note.Duration == 0)
                    {
                        this.ElementList.Remove(note);
                        enumerator = ElementList.GetEnumerator();
                    }
                }
            }

            AutoSlur();
            return result;
        }

        /// <summary>
        /// ノートのクロックを3連符・4連符・5連符などを含めて120,40クロック単位で丸めます。
        /// </summary>
        internal int QuantizeNote()
        {
            int result = 0;
            foreach (var elm in ElementList)
            {
                if (elm.Type == ScoreElementType.Note)
                {
                    var note = (ScoreNote)elm;
                    // The start snaps as in AddNotePosition, but the 120 fallback rounds the
                    // original clock. Example: 1010 rounds to 1000, which is not a multiple of
                    // 160, so it becomes 960.
                    var clock = (int)Math.Round(note.Clock / 40.0, MidpointRounding.AwayFromZero) * 40;
                    if (clock % (32 * 40) != 0 && clock % (16 * 40) != 0 && clock % (8 * 40) != 0 && clock % (4 * 40) != 0)
                    {
                        clock = (int)Math.Round(note.Clock / 120.0, MidpointRounding.AwayFromZero) * 120;
                    }
                    // The end snaps the same way from the new start. Example: start 960 with
                    // duration 500 gives 1460; that rounds to 1480, which fails the 160 test, so
                    // 1460/120 rounds to 1440.
                    var clock2 = (uint)Math.Round((clock + note.Duration) / 40.0, MidpointRounding.AwayFromZero) * 40;
                    if (clock2 % (32 * 40) != 0 && clock2 % (16 * 40) != 0 && clock2 % (8 * 40) != 0 && clock2 % (4 * 40) != 0)
                    {
                        clock2 = (uint)Math.Round((clock + note.Duration) / 120.0, MidpointRounding.AwayFromZero) * 120;
                    }

                    // Bit 1 means a start moved and bit 2 means a length changed;
                    // NormalizeNoteOverlap's bits are merged in later.
                    if (note.Clock != clock)
                    {
                        note.Clock = clock;
                        result |= 1;
                    }
                    var duration = clock2 - (uint)clock;
                    if (note.Duration != duration)
                    {
                        // Lengths under 120 are raised to 120; other lengths are rounded to 40.
                        if (duration < 120)
                        {
                            note.Duration = 120;
                        }
                        else
                        {
                            note.Duration = (uint)Math.Round(duration / 40.0, MidpointRounding.AwayFromZero) * 40;
                        }
                        result |= 2;
                    }
                }
            }

            // Snapping can push notes into one another, so overlaps are normalized before slurs
            // and total length are recomputed.
            result |= NormalizeNoteOverlap();

            AutoSlur();
            UpdateTotalLength();
            return result;
        }

        /// <summary>
        /// ノートとノートの間に休符が入っていたらその間を詰めます。
        /// </summary>
        internal int FillSpaces(int duration)
        {
            int changeCount = 0;
            // Range comes from TestFillSpaces, which must run first. Elements inside the range
            // that are not notes are skipped.
            if (duration > 0 && duration <= 960 && lastSelectNoteIndex < ElementList.Count)
            {
                var changedElements = new List<ScoreElement>();

                ScoreNote prevNote = null;
                for (int i = firstSelectNoteIndex; i <= lastSelectNoteIndex; i++)
                {
                    if (ElementList[i].Type != ScoreElementType.Note)
                    {
                        continue;
                    }
                    var note = (ScoreNote)ElementList[i];
                    if (prevNote != null)
                    {
                        // Example: a previous note at 960 with duration 400 ends at 1360 and the
                        // next note starts at 1440, so diff is 80; with duration 120 the previous
                        // note grows to 480.
                        var diff = note.Clock - (prevNote.Clock + (int)prevNote.Duration);
                        if (diff <= duration)
                        {
                            prevNote.PrepareMemento(TrackId);
                            changedElements.Add(prevNote);
                            // The sum is done in long because diff is signed and Duration is
                            // unsigned.
                            prevNote.Duration = (uint)((long)prevNote.Duration + diff);
                            changeCount++;
                        }
                    }
                    prevNote = note;
                }

                // A single Changed event is raised, and only when at least one note was extended.
                if (changeCount > 0)
                {
                    ScoreElement.Changed(this, new ElementChangedEventArgs(changedElements, null, null, false));
                }
            }
            return changeCount;
        }

        internal bool TestFillSpaces()
        {
            // Finds the index span of the selected notes; when none are selected it falls back to
            // the span of all notes.
            int first = firstSelectNoteIndex = ElementList.Count;
            int last = lastSelectNoteIndex = 0;
            for (int i = 0; i < ElementList.Count; i++)
            {
                if (ElementList[i].Type == ScoreElementType.Note)
                {
                    last = i;
                    if (i < first)
                    {
                        first = i;
                    }
                    if (ElementList[i].IsSelected)
                    {
                        lastSelectNoteIndex = i;
                        if (i < firstSelectNoteIndex)
                        {
                            firstSelectNoteIndex = i;
                        }
                    }
                }
            }
            // With no notes at all, first stays at Count and last at 0, so FillSpaces's loop runs
            // zero times.
            if (firstSelectNoteIndex >= ElementList.Count)
            {
                firstSelectNoteIndex = first;
                lastSelectNoteIndex = last;
            }
            // Example: with notes at indices 2, 5 and 7 and the last two selected, the range is
            // 5..7 and true is returned; a single selected note gives equal bounds and false.
            return firstSelectNoteIndex != lastSelectNoteIndex;
        }
    }
}
