using CytaVan.SevenSegmentControl;
using CytaVan.SongEditorControl.Memento;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.IO.Compression;
using System.Text.RegularExpressions;
using System.Security.Policy;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using CytaVan.Audio;


namespace CytaVan.SongEditorControl.Models {
    /// <summary>
    /// 譜面。
    /// </summary>
    public partial class Score : IDisposable {
        /// <summary>
        /// 要素を指定された範囲内に配置する。
        /// </summary>
        /// <param name="duplicate">同時に複製を行うか。</param>
        /// <returns>配置された要素数。</returns>
        internal int UpdateNoteLocation(bool duplicate) {
            // The lowest allowed clock comes from the first BeatList entry, divided before
            // multiplying: with BeatType 4 and Beats 3 it is 3840 / 4 * 3 = 2880, and with
            // BeatType 8 and Beats 6 it is 3840 / 8 * 6 = 2880. Any selected note whose pending
            // clock is below it makes the whole call fail.
            int limitMin = 3840 / BeatList[0].BeatType * BeatList[0].Beats;

            // チェック
            foreach (ScoreElement element in ElementList) {
                // This pass only reads, so a single out-of-range selected note returns -1 before
                // any note, list or event is touched.
                if (element.Type == ScoreElementType.Note && element.IsSelected) {
                    ScoreNote note = (ScoreNote)element;
                    int pitch = note.NewPitchOctave * 12 + note.NewPitchStep;
                    // The pitch is octave * 12 + step and must lie in 0..0x67: octave 8 with step
                    // 7 gives 103 and passes, step 8 gives 104 and fails. A shift below octave 0
                    // yields a negative value and also fails.
                    if (note.NewClock < limitMin || pitch < 0 || pitch > 0x67) {
                        return -1;
                    }
                }
            }

            // 更新
            List<ScoreElement> stateEditList = new List<ScoreElement>();
            // stateRemoveList starts empty here and is only passed on to CheckNoteOverlap and to
            // the Changed event.
            List<ScoreElement> stateRemoveList = new List<ScoreElement>();
            List<ScoreElement> stateAddList = new List<ScoreElement>();
            int count = 0;

            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note) {
                    ScoreNote note = (ScoreNote)element;
                    if (note.IsSelected) {
                        // Only selected notes whose pending values differ from their current ones
                        // are handled and counted, so a zero move returns 0 and raises no event.
                        if (note.Clock != note.NewClock || (int)note.Duration != note.NewDuration || note.PitchStep != note.NewPitchStep || (int)note.PitchOctave != note.NewPitchOctave) {
                            int fifths = 0;
                            int mode = 0;

                            // Duplicating leaves the original in place and deselects it. The clone
                            // gets the pending values, has its memento reference cleared, and is
                            // reported as an added element rather than an edited one.
                            if (duplicate) {
                                ScoreNote dup = (ScoreNote)note.Clone();
                                dup.memento = null;
                                dup.Clock = dup.NewClock;
                                dup.Duration = (uint)dup.NewDuration;
                                dup.PitchStep = dup.NewPitchStep;
                                dup.PitchOctave = (uint)dup.NewPitchOctave;
                                stateAddList.Add(dup);
                                note.IsSelected = false;
                                // A DoReMi note's lyric follows its pitch, so it is rebuilt from
                                // the new step and the key found at the new clock. When no key is
                                // found, fifths and mode stay 0.
                                if (dup.DoReMi) {
                                    ScoreKey key = GetKey(dup.Clock);
                                    if (key != null) {
                                        fifths = key.Fifths;
                                        mode = key.Mode;
                                    }
                                    dup.Lyric = GetDefaultLyric(dup.PitchStep, fifths, mode);
                                }
                            }
                            else {
                                // PrepareMemento runs before any field changes, so whatever it
                                // captures reflects the note as it was before the move.
                                note.PrepareMemento(TrackId);
                                stateEditList.Add(note);
                                note.Clock = note.NewClock;
                                note.Duration = (uint)note.NewDuration;
                                note.PitchStep = note.NewPitchStep;
                                note.PitchOctave = (uint)note.NewPitchOctave;
                                if (note.DoReMi) {
                                    ScoreKey key = GetKey(note.Clock);
                                    if (key != null) {
                                        fifths = key.Fifths;
                                        mode = key.Mode;
                                    }
                                    note.Lyric = GetDefaultLyric(note.PitchStep, fifths, mode);
                                }
                            }
                            count++;
                        }
                    }
                }
            }

            // The copies are appended only after the loop, because adding to a List while a
            // foreach enumerates it throws InvalidOperationException.
            if (stateAddList.Count > 0) {
                ElementList.AddRange(stateAddList);
            }

            if (count > 0) {
                // The overlap check gets the edited notes for a move, or the added copies for a
                // duplicate. CheckLyric2 may append further notes to stateEditList whose lyric
                // error or syllable state changed, and they then appear in the Changed event.
                CheckNoteOverlap(stateEditList.Count > 0 ? stateEditList : stateAddList, stateEditList, stateRemoveList, false);
                AutoSlur();
                UpdateTotalLength();
                CheckLyric2(stateEditList);
                ScoreElement.Changed(this, new ElementChangedEventArgs(stateEditList, stateAddList, stateRemoveList, false));
            }

            // The result is -1 on a range failure, otherwise the number of notes moved or
            // duplicated.
            return count;
        }

        /// <summary>
        /// 選択中音符の息フラグの設定を確認する。
        /// </summary>
        /// <returns>設定状態</returns>
        /// 1 = すべて有効
        /// 0 = すべて無効
        /// -1 = 一部分が有効
        internal int CheckSelectedNoteBreath() {
            // Counts breath on and off among the selected notes only. With no selected note both
            // counts stay 0, and the result is 0, the same as all off.
            int on = 0, off = 0;

            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note) {
                    ScoreNote note = (ScoreNote)element;
                    if (note.IsSelected) {
                        if (note.Breath) {
                            on++;
                        }
                        else {
                            off++;
                        }
                    }
                }
            }

            // A mix of both states gives -1.
            if (on > 0 && off > 0) {
                return -1;
            }

            if (on > 0) {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// 選択中音符の音程を変更する。
        /// </summary>
        /// <param name="value">変更値。</param>
        /// <returns>先頭音符。</returns>
        internal ScoreNote PitchShiftSelectedNote(int value) {
            // The returned note is the selected note whose new pitch lies farthest in the shift
            // direction. It is null only when nothing is selected.
            ScoreNote note = null;
            int pitch = 0;

            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note && element.IsSelected) {
                    ScoreNote sn = (ScoreNote)element;

                    // Only the pending fields and, for DoReMi notes, the lyric are written. Clock,
                    // Duration and pitch stay as they are, and there is no range check here;
                    // UpdateNoteLocation's check pass rejects pitches outside 0..0x67.
                    sn.NewPitchStep = sn.PitchStep + value;
                    sn.NewPitchOctave = (int)sn.PitchOctave;
                    sn.NewClock = sn.Clock;
                    sn.NewDuration = (int)sn.Duration;

                    // Steps below zero borrow from the octave: step 2 shifted by -5 gives -3,
                    // which becomes step 9 with the octave lowered by one.
                    while (sn.NewPitchStep < 0) {
                        sn.NewPitchStep += 12;
                        sn.NewPitchOctave--;
                    }

                    // Steps of 12 or more carry into the octave: step 10 shifted by +5 gives 15,
                    // so the octave becomes the old octave + 1 and the step becomes 3. The borrow
                    // loop above only leaves steps in 0..11, so the two branches never both change
                    // a note.
                    if (sn.NewPitchStep >= 12) {
                        sn.NewPitchOctave = (int)sn.PitchOctave + sn.NewPitchStep / 12;
                        sn.NewPitchStep %= 12;
                    }

                    int p = sn.NewPitchOctave * 12 + sn.NewPitchStep;
                    // For a downward shift the lowest result wins, and for an upward shift the
                    // highest. With value 0, and on ties, the first selected note in list order is
                    // kept.
                    if (note == null || (value < 0 && p < pitch || value > 0 && p > pitch)) {
                        note = sn;
                        pitch = p;
                    }

                    // The lyric is rebuilt right away, even though the pitch is still only
                    // pending. A shift of ±12 leaves the step unchanged after normalising, so the
                    // lyric is kept.
                    if (sn.DoReMi && sn.NewPitchStep != sn.PitchStep) {
                        int newFifth = 0;
                        int newMode = 0;
                        // NewClock was just set equal to Clock, so this is the key at the note's
                        // current position.
                        ScoreKey key = GetKey(sn.NewClock);
                        if (key != null) {
                            newFifth = key.Fifths;
                            newMode = key.Mode;
                        }
                        sn.Lyric = GetDefaultLyric(sn.NewPitchStep, newFifth, newMode);
                    }
                }
            }

            return note;
        }

        /// <summary>
        /// 選択中の音符の数を取得する。
        /// </summary>
        internal int CountSelectedNote() {
            // Walks the whole list on each call, so the cost is linear in the element count.
            int count = 0;

            for (int i = 0; i < ElementList.Count; i++) {
                if (ElementList[i].Type == ScoreElementType.Note && ElementList[i].IsSelected) {
                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// startNote以降の音符数と歌詞を取得する。
        /// </summary>
        /// <param name="startNote">音符</param>
        /// <param name="Separate">区切り文字</param>
        /// <param name="lyrics">歌詞</param>
        internal int CountOnwardNote(ScoreNote startNote, String Separate, out String lyrics) {
            // lyrics stays null when no note qualifies. A null Lyric adds nothing, but the first
            // concatenation still turns lyrics into "", so the separator is inserted before every
            // later note. For example, lyrics "a", "b", "c" with "/" give "a/b/c".
            lyrics = null;
            if (startNote != null) {
                int count = 0;
                foreach (ScoreElement element in ElementList) {
                    // The filter is by clock, not by position, so startNote itself and any note
                    // sharing its clock are included, in ElementList order.
                    if (element.Type == ScoreElementType.Note && element.Clock >= startNote.Clock) {
                        if (lyrics != null) {
                            lyrics += Separate;
                        }
                        lyrics += ((ScoreNote)element).Lyric;
                        count++;
                    }
                }

                return count;
            }

            return 0;
        }

        /// <summary>
        /// 選択中の音符の取得。
        /// 自信が無い場合はStateDragAddNote中のみ使う。
        /// </summary>
        internal ScoreNote GetSelectedNote() {
            // Returns the first selected note in list order, or null when none is selected; other
            // selected notes are ignored.
            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note && element.IsSelected) {
                    return (ScoreNote)element;
                }
            }
            return null;
        }

        /// <summary>
        /// startNote以降の歌詞を置き換える。
        /// </summary>
        /// <param name="lyric">歌詞</param>
        /// <param name="startNote">開始音符</param>
        /// <param name="separate">改行区切りフラグ</param>
        internal bool SetOnwardNoteLyric(String lyric, ScoreNote startNote, Boolean separate) {
            // lyric must not be null, because its Length is read. The result is true when any
            // Language 0 note received an invalid lyric.
            bool error = false;
            if (startNote != null && lyric.Length > 0) {
                List<ScoreElement> stateEditList = new List<ScoreElement>();

                // Language 0 assigns kana. Notes beyond the end of the text keep their lyrics, and
                // text beyond the last note is ignored.
                if (Language == 0) {
                    int charPosition = 0;
                    if (separate) {
                        // In separate mode each token between full-width spaces, spaces, CR, LF or
                        // tab goes to one note. For example, "さ くら" gives "さ" and then "くら".
                        string[] lines = lyric.Split(new char[] { '　', ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (ScoreElement element in ElementList) {
                            if (element.Type == ScoreElementType.Note && element.Clock >= startNote.Clock) {
                                if (charPosition >= lines.Length) {
                                    break;
                                }

                                ScoreNote note = (ScoreNote)element;
                                note.PrepareMemento(TrackId);
                                stateEditList.Add(note);

                                note.Lyric = lines[charPosition++];
                                note.DoReMi = false;
                                CheckLyric(note);
                                error |= note.LyricError;
                            }
                        }
                    }
                    else {
                        // In character mode each note receives one character plus any run of
                        // following characters that appear in smallLetters. CR, LF, space and
                        // full-width space between them are skipped.
                        foreach (ScoreElement element in ElementList) {
                            if (element.Type == ScoreElementType.Note && element.Clock >= startNote.Clock) {
                                for (; charPosition < lyric.Length; charPosition++) {
                                    string c = lyric.Substring(charPosition, 1);
                                    if (c != "\r" && c != "\n" && c != " " && c != "　") {
                                        break;
                                    }
                                }

                                // When the text runs out, the loop stops and the remaining notes
                                // keep their old lyrics.
                                if (charPosition >= lyric.Length) {
                                    break;
                                }

                                int charEnd = charPosition + 1;
                                while (charEnd < lyric.Length) {
                                    string c = lyric.Substring(charEnd, 1);
                                    bool found = false;
                                    foreach (string sl in smallLetters) {
                                        if (sl.Equals(c)) {
                                            charEnd++;
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found) {
                                        break;
                                    }
                                }

                                ScoreNote note = (ScoreNote)element;
                                note.PrepareMemento(TrackId);
                                stateEditList.Add(note);

                                // DoReMi is cleared so that later pitch changes no longer
                                // regenerate this lyric. error collects the result with OR, so one
                                // bad note makes the whole call report an error.
                                note.Lyric = lyric.Substring(charPosition, (charEnd - charPosition));
                                note.DoReMi = false;
                                CheckLyric(note);
                                error |= note.LyricError;
                                charPosition = charEnd;
                            }
                        }
                    }
                }
                else if (Language == 1) {
                    // On the English path, error is not updated, so the return value stays false
                    // there. CheckLyric2 recomputes lyric errors and syllables over the whole
                    // score, and may add more notes to stateEditList.
                    EnglishLyricsSeparate(lyric, startNote, separate, stateEditList);
                    CheckLyric2(stateEditList);
                }

                // The phoneme sequence is rebuilt after all lyrics are written, so it sees the
                // final text.
                GetPhonemeSequence();

                // The event is raised whenever the input passed the guard, even if no note
                // followed startNote and the edit list is empty.
                ScoreElement.Changed(this, new ElementChangedEventArgs(stateEditList, null, null, false));
            }

            return error;
        }

        /// <summary>
        /// startNote以降の歌詞をテストする。
        /// </summary>
        /// <param name="lyric">歌詞</param>
        /// <param name="startNote">開始音符</param>
        /// <param name="separate">改行区切りフラグ</param>
        internal bool TestOnwardNoteLyric(String lyric, ScoreNote startNote, Boolean separate) {
            bool error = false;
            // Runs a dry run of SetOnwardNoteLyric's Language 0 splitting on a scratch note, so
            // the score, the mementos and the events are left untouched. Its splitting rules must
            // stay in step with that method to give matching answers. For other languages it
            // returns false.
            ScoreNote note = new ScoreNote();
            if (startNote != null && lyric.Length > 0) {
                if (Language == 0) {
                    int charPosition = 0;
                    if (separate) {
                        string[] lines = lyric.Split(new char[] { '　', ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (ScoreElement element in ElementList) {
                            if (element.Type == ScoreElementType.Note && element.Clock >= startNote.Clock) {
                                if (charPosition >= lines.Length) {
                                    break;
                                }

                                // The single scratch note is reused for each token; its LyricError
                                // is overwritten every time, so the OR into error keeps the
                                // result.
                                note.Lyric = lines[charPosition++];
                                CheckLyric(note);
                                error |= note.LyricError;
                            }
                        }
                    }
                    else {
                        foreach (ScoreElement element in ElementList) {
                            if (element.Type == ScoreElementType.Note && element.Clock >= startNote.Clock) {
                                for (; charPosition < lyric.Length; charPosition++) {
                                    string c = lyric.Substring(charPosition, 1);
                                    if (c != "\r" && c != "\n" && c != " " && c != "　") {
                                        break;
                                    }
                                }

                                if (charPosition >= lyric.Length) {
                                    break;
                                }

                                int charEnd = charPosition + 1;
                                while (charEnd < lyric.Length) {
                                    string c = lyric.Substring(charEnd, 1);
                                    bool found = false;
                                    foreach (string sl in smallLetters) {
                                        if (sl.Equals(c)) {
                                            charEnd++;
                                            found = true;
                                            break;
                                        }
                                    }
                                    if (!found) {
                                        break;
                                    }
                                }

                                note.Lyric = lyric.Substring(charPosition, (charEnd - charPosition));
                                CheckLyric(note);
                                error |= note.LyricError;
                                charPosition = charEnd;
                            }
                        }
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// 指定音符の歌詞を置き換える。
        /// </summary>
        /// <param name="note">音符。</param>
        /// <param name="lyric">歌詞。</param>
        /// <param name="phonetic">発音記号。</param>
        internal bool SetNoteLyric(ScoreNote note, string lyric, string phonetic, bool isEnglishLyricsSeparate) {
            // A null note returns false and changes nothing. Null lyric and phonetic values are
            // treated as empty strings.
            if (note != null) {
                if (lyric == null) {
                    lyric = "";
                }

                if (phonetic == null) {
                    phonetic = "";
                }
                else {
                    // Trailing separators are trimmed, so "AH B |" becomes "AH B" and does not
                    // produce an empty final token in CheckLyric.
                    phonetic = phonetic.TrimEnd(new char[] { ' ', ',', '|' });
                }

                bool lyricChanged = !lyric.Equals(note.Lyric);
                // The phonetic counts as changed only if it differs from both Phonetic and
                // BasePhonetic, so re-entering the base pronunciation that GetSelectedNoteProperty
                // shows is not treated as an edit.
                bool phoneticChanged = !phonetic.Equals(note.Phonetic) && !phonetic.Equals(note.BasePhonetic);
                // && binds tighter than ||, so for any Language other than 0 the edit always
                // proceeds. For Language 0 it needs a non-empty lyric or phonetic and a real
                // change.
                if (Language != 0 || (lyric.Length > 0 || phonetic.Length > 0) && (lyricChanged || phoneticChanged)) {
                    List<ScoreElement> stateEditList = new List<ScoreElement>();
                    note.PrepareMemento(TrackId);
                    stateEditList.Add(note);

                    // In this split mode the phonetic argument is ignored, and the lyric is spread
                    // over this note and the following ones by EnglishLyricsSeparate.
                    if (Language == 1 & isEnglishLyricsSeparate)
                    {
                        ScoreNote startNote = note;
                        Boolean separate = true;
                        EnglishLyricsSeparate(lyric, startNote, separate, stateEditList);
                    }
                    else
                    {
                        // Only this note is changed here, and its lyric and phonetic are validated
                        // by CheckLyric.
                        note.Lyric = lyric;
                        note.Phonetic = phonetic;
                        note.DoReMi = false;
                        CheckLyric(note);
                    }
                    // CheckLyric2 acts only for Language 1, where it may add neighbouring notes to
                    // the edit list before the event is raised.
                    CheckLyric2(stateEditList);
                    GetPhonemeSequence();

                    ScoreElement.Changed(this, new ElementChangedEventArgs(stateEditList, null, null, false));
                }

                // This is evaluated even when nothing changed. It is true when the lyric is valid,
                // or when a non-empty phonetic is valid.
                return !note.LyricError || (!string.IsNullOrEmpty(note.Phonetic) && !note.PhoneticError);
            }

            return false;
        }

        /// <summary>
        /// For Language 0 the lyric must consist only of hiragana (ぁ-ん), katakana (ァ-ヴ), ー, ※ and
        /// ’, and a lyric that is exactly ※ or ’ is still an error. For other languages LyricError
        /// is left for CheckLyric2.
        /// </summary>
        private void CheckLyric(ScoreNote note) {
            if (note.Lyric != null && Language == 0) {
                note.LyricError = note.Lyric == "※" || note.Lyric == "’" || !Regex.IsMatch(note.Lyric, @"^[ぁ-んァ-ヴー※’]+$");
            }

            // PhoneticError is reset on each call, and an empty or null phonetic leaves it false.
            note.PhoneticError = false;
            if (note.Phonetic != null && note.Phonetic.Length > 0) {
                // CytaVan AI用発音記号
                foreach (string phonetics in note.Phonetic.Split(new char[] { ' ', ',', '|' })) {
                    // '*' and '~' are removed before the lookup. A token that ends up empty, for
                    // example from two adjacent separators in "AH  B", marks an error.
                    string p = phonetics.Replace("*", "");
                    p = p.Replace("~", "");
                    if (p.Length == 0) {
                        note.PhoneticError = true;
                        break;
                    }

                    int i = 0;
                    // Linear search of the symbol table for this Language. The first unknown
                    // symbol sets the error and stops the check.
                    for (; i < PhoneticCmu[Language].Length && !p.Equals(PhoneticCmu[Language][i]); i++) ;
                    if (i >= PhoneticCmu[Language].Length) {
                        note.PhoneticError = true;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// For Language 1 only, walks ElementList in order, keeping the computed results in
        /// parallel arrays, and then writes back the differences. In the Syllabic values used, 0 is
        /// a standalone word, 1 starts a joined chain, 2 is inside one and 3 ends it. For example,
        /// contiguous notes "hap", "-py", "day" end up as 1, 3, 0.
        /// </summary>
        private void CheckLyric2(List<ScoreElement> elementList) {
            if (Language == 1) {
                bool[] updateList = new bool[ElementList.Count];
                bool[] errorList = new bool[ElementList.Count];
                int[] syllabicList = new int[ElementList.Count];
                // clock holds the running end of the previous note. prevNoteIndex is the note a
                // hyphenated lyric could join.
                int clock = 0;
                int prevNoteIndex = -1;
                for (int i = 0; i < ElementList.Count; i++) {
                    // Any element that starts after the running end, note or not, breaks the
                    // chain: an open chain ending at 2 is closed as 3, and no later lyric can join
                    // across the gap.
                    if (ElementList[i].Clock > clock) {
                        if (prevNoteIndex >= 0 && syllabicList[prevNoteIndex] == 2) {
                            syllabicList[prevNoteIndex] = 3;
                        }
                        prevNoteIndex = -1;
                        clock = ElementList[i].Clock;
                    }

                    if (ElementList[i].Type == ScoreElementType.Note) {
                        ScoreNote note = (ScoreNote)ElementList[i];
                        errorList[i] = note.LyricError;
                        syllabicList[i] = note.Syllabic;
                        // The stored error is cleared here, and the computed value is written back
                        // in the second pass.
                        note.LyricError = false;
                        bool joined;
                        // An empty lyric is turned into "-", a continuation, and flagged so that
                        // the second pass writes it back.
                        if (note.Lyric == null || note.Lyric.Length == 0) {
                            note.Lyric = "-";
                            updateList[i] = true;
                            joined = true;
                        }
                        else if (note.Lyric == "-") {
                            errorList[i] = false;
                            joined = true;
                        }
                        else {
                            joined = note.Lyric.StartsWith("-");
                            // A lyric made only of apostrophes, dots or dollar signs is an error.
                            // Otherwise the text after an optional leading hyphen must use only
                            // letters, ', . and $: "-ing" passes, "la1" fails.
                            if (Regex.IsMatch(note.Lyric, @"^['\.\$]+$")) {
                                errorList[i] = true;
                            }
                            else {
                                string s = joined ? note.Lyric.Substring(1) : note.Lyric;
                                errorList[i] = !Regex.IsMatch(s, @"^[a-zA-Z'\.\$]+$");
                            }
                        }

                        if (joined) {
                            // A continuation with nothing before it in the same contiguous run, or
                            // after a note with a lyric or phonetic error, is marked as an error.
                            // It still receives syllable 2.
                            if (prevNoteIndex == -1 || errorList[prevNoteIndex] || ((ScoreNote)ElementList[prevNoteIndex]).PhoneticError) {
                                errorList[i] = true;
                            }
                            else if (syllabicList[prevNoteIndex] == 0) {
                                syllabicList[prevNoteIndex] = 1;
                            }
                            else if (syllabicList[prevNoteIndex] == 3) {
                                syllabicList[prevNoteIndex] = 2;
                            }
                            syllabicList[i] = 2;
                        }
                        else {
                            // A new word is standalone, and it closes any chain left open on the
                            // previous note.
                            syllabicList[i] = 0;
                            if (prevNoteIndex >= 0 && syllabicList[prevNoteIndex] == 2) {
                                syllabicList[prevNoteIndex] = 3;
                            }
                        }

                        clock += (int)note.Duration;
                        prevNoteIndex = i;
                    }
                }
                // Closes a chain that is still open when the list ends.
                if (prevNoteIndex >= 0 && syllabicList[prevNoteIndex] == 2) {
                    syllabicList[prevNoteIndex] = 3;
                }

                // Only notes with a difference are written. When a list is given, each affected
                // note not already in it gets PrepareMemento and is appended, so the caller's
                // event covers it. With null, from CheckLyricAll, values are written without a
                // memento.
                for (int i = 0; i < ElementList.Count; i++) {
                    if (ElementList[i].Type == ScoreElementType.Note) {
                        ScoreNote note = (ScoreNote)ElementList[i];
                        if (updateList[i] || (errorList[i] != note.LyricError) || (syllabicList[i] != note.Syllabic)) {
                            if (elementList != null && !elementList.Contains(ElementList[i])) {
                                note.PrepareMemento(TrackId);
                                elementList.Add(note);
                            }
                            note.LyricError = errorList[i];
                            note.Syllabic = syllabicList[i];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Revalidates every note's lyric and phonetic, then recomputes the English syllables. No
        /// memento is prepared and no event is raised.
        /// </summary>
        internal void CheckLyricAll() {
            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note) {
                    CheckLyric((ScoreNote)element);
                }
            }
            CheckLyric2(null);
        }

        /// <summary>
        /// 選択中音符のプロパティを取得する。
        /// </summary>
        /// <param name="step">音程（音階）。</param>
        /// <param name="octave">音程（オクターブ）。</param>
        /// <param name="duration">長さ。</param>
        /// <param name="lyric">歌詞発音。</param>
        /// <param name="breath">息。</param>
        /// <param name="slurStart">スラー開始。</param>
        /// <param name="slurStop">スラー終了。</param>
        /// <returns>選択中音符の数。</returns>
        internal int GetSelectedNoteProperty(out int? step, out uint? octave, out uint? duration, out string lyric, out string phonetic, out bool? breath, out bool? slurStart, out bool? slurStop, out int? clock, out int? measure, out int? beat, out int? tick) {
            // Each out value holds the value shared by all selected notes, or null when they
            // differ or when nothing is selected. The return value is the selected count.
            step = null;
            octave = null;
            duration = null;
            lyric = null;
            phonetic = null;
            breath = null;
            slurStart = null;
            slurStop = null;
            clock = null;
            measure = null;
            beat = null;
            tick = null;
            int count = 0;

            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note && element.IsSelected) {
                    ScoreNote note = (ScoreNote)element;

                    // Once a value becomes null it stays null, because comparing null with a value
                    // is false. For example, steps 2, 2, 5 give 2, then 2, then null.
                    step = count == 0 || step == note.PitchStep ? (int?)note.PitchStep : null;
                    octave = count == 0 || octave == note.PitchOctave ? (uint?)note.PitchOctave : null;
                    duration = count == 0 || duration == note.Duration ? (uint?)note.Duration : null;

                    lyric = count == 0 || lyric == note.Lyric ? note.Lyric : null;
                    // The phonetic shown is the note's own Phonetic, or BasePhonetic when that is
                    // empty.
                    String ph = String.IsNullOrEmpty(note.Phonetic) ? note.BasePhonetic : note.Phonetic;
                    phonetic = count == 0 || phonetic == ph ? (string)ph : null;
                    breath = count == 0 || breath == note.Breath ? (bool?)note.Breath : null;
                    slurStart = count == 0 || slurStart == note.SlurStart ? (bool?)note.SlurStart : null;
                    slurStop = count == 0 || slurStop == note.SlurStop ? (bool?)note.SlurStop : null;

                    clock = count == 0 || clock == note.Clock ? (int?)note.Clock : null;

                    int tmpmeasure, tmpbeat, tmptick;
                    // measure, beat and tick come from GetLocation at the current clock; its other
                    // two outputs are discarded.
                    GetLocation(note.Clock, out tmpmeasure, out tmpbeat, out tmptick, out _, out _);
                    measure = count == 0 || measure == tmpmeasure ? (int?)tmpmeasure : null;
                    beat = count == 0 || beat == tmpbeat ? (int?)tmpbeat : null;
                    tick = count == 0 || tick == tmptick ? (int?)tmptick : null;

                    count++;
                }
            }

            return count;
        }

        /// <summary>
        /// 選択中音符のプロパティを変更する。
        /// </summary>
        /// <param name="step">音程（音階）。</param>
        /// <param name="octave">音程（オクターブ）。</param>
        /// <param name="duration">長さ。</param>
        /// <param name="lyric">歌詞発音</param>
        /// <param name="breath">息</param>
        /// <param name="slurStart">スラー開始</param>
        /// <param name="slurStop">スラー終了</param>
        /// <returns>選択中音符の数。</returns>
        internal int SetSelectedNoteProperty(int? step, uint? octave, int? duration, string lyric, string phonetic, string phoneticPrev, bool? breath, bool? slurStart, bool? slurStop, int? clock, int? measure, int? beat, int? tick, bool stepRelative, bool durationRelative, bool clockRelative, bool measureRelative, bool beatRelative, bool tickRelative) {
            List<ScoreElement> stateEditList = new List<ScoreElement>();
            List<ScoreElement> stateRemoveList = new List<ScoreElement>();

            // The same lower clock limit as in UpdateNoteLocation, for example 2880 for BeatType 4
            // and Beats 3.
            int limitMin = 3840 / BeatList[0].BeatType * BeatList[0].Beats;

            //移動範囲制限追加
            foreach (ScoreElement element in ElementList)
            {
                if (element.Type == ScoreElementType.Note && element.IsSelected)
                {
                    ScoreNote note = (ScoreNote)element;
                    // The pending fields are reset from the current values first, so leftovers
                    // from an earlier pitch shift are not applied. NewDuration is not reset, which
                    // is why it is applied later only when duration has a value.
                    note.NewPitchStep = note.PitchStep;
                    note.NewPitchOctave = (int)note.PitchOctave;
                    if (step.HasValue)
                    {
                        // A relative step wraps the same way as PitchShiftSelectedNote: step 11
                        // shifted by +3 gives step 2 in the next octave.
                        if (stepRelative)
                        {
                            note.NewPitchStep += step.Value;
                            while (note.NewPitchStep < 0)
                            {
                                note.NewPitchStep += 12;
                                note.NewPitchOctave--;
                            }
                            if (note.NewPitchStep >= 12)
                            {
                                note.NewPitchOctave = note.NewPitchOctave + note.NewPitchStep / 12;
                                note.NewPitchStep %= 12;
                            }
                        }
                        else if (octave.HasValue)
                        {
                            // An absolute step is applied only together with an octave. A step
                            // with no octave and no relative flag leaves the pitch unchanged.
                            note.NewPitchOctave = (int)octave.Value;
                            note.NewPitchStep = step.Value;
                        }
                    }
                    note.NewClock = note.Clock;
                    if (clock.HasValue)
                    {
                        note.NewClock = clockRelative ? note.Clock + clock.Value : clock.Value;
                    }
                    int currentMeasure, currentBeat, currentTick;
                    GetLocation(note.Clock, out currentMeasure, out currentBeat, out currentTick, out _, out _);
                    // If any of measure, beat or tick is given, the result replaces the clock
                    // value above. Parts that are not given come from the note's current location,
                    // so measure +1 (relative) from measure 3 beat 2 gives measure 4 beat 2 with
                    // the same tick.
                    if (measure.HasValue || beat.HasValue || tick.HasValue)
                    {
                        int newMeasure = measure.HasValue ? (measureRelative ? currentMeasure + measure.Value : measure.Value) : currentMeasure;
                        int newBeat = beat.HasValue ? (beatRelative ? currentBeat + beat.Value : beat.Value) : currentBeat;
                        int newTick = tick.HasValue ? (tickRelative ? currentTick + tick.Value : tick.Value) : currentTick;
                        note.NewClock = GetClock(newMeasure, newBeat, newTick);
                    }
                    if (duration.HasValue)
                    {
                        note.NewDuration = durationRelative ? (int)note.Duration + duration.Value : duration.Value;
                        // 短すぎるか
                        if (note.NewDuration <= 120)
                        {
                            note.NewDuration = 120;
                        }
                        // 長すぎるか
                        else if (note.NewDuration > 230400)
                        {
                            note.NewDuration = 230400;
                        }
                        else
                        {
                            // The duration snaps to the grid, 120 or 160, with the smaller
                            // remainder; ties go to 160. For example, 250 gives remainders 10 and
                            // 90, so it becomes 2 * 120 = 240. 200 gives 80 and 40, so it becomes
                            // 1 * 160 = 160. 500 gives 20 and 20, so it becomes 3 * 160 = 480.
                            int remainder120 = note.NewDuration % 120;
                            int remainder160 = note.NewDuration % 160;
                            if (remainder120 < remainder160)
                            {
                                note.NewDuration = (int)Math.Round((double)note.NewDuration / 120, MidpointRounding.AwayFromZero) * 120;
                            }
                            else
                            {
                                note.NewDuration = (int)Math.Round((double)note.NewDuration / 160, MidpointRounding.AwayFromZero) * 160;
                            }
                        }
                    }
                    int pitch = note.NewPitchOctave * 12 + note.NewPitchStep;
                    // A failure returns -1 before any note is changed, although the pending fields
                    // of notes already visited have been overwritten.
                    if (note.NewClock < limitMin || pitch < 0 || pitch > 0x67)
                    {
                        return -1;
                    }
                }
            }

            int count = 0;

            foreach (ScoreElement element in ElementList) {
                if (element.Type == ScoreElementType.Note && element.IsSelected) {
                    ScoreNote note = (ScoreNote)element;
                    note.PrepareMemento(TrackId);
                    stateEditList.Add(note);

                    note.PitchStep = note.NewPitchStep;
                    note.PitchOctave = (uint)note.NewPitchOctave;
                    note.Clock = note.NewClock;

                    // NewDuration was only set when a duration was given, so otherwise the stored
                    // Duration is kept.
                    if (duration.HasValue) {
                        note.Duration = (uint)note.NewDuration;
                    }

                    bool lyricChanged = false;
                    // The lyric is applied when given, different, and when either it or the
                    // phonetic is non-empty. An empty lyric together with an empty phonetic never
                    // clears anything.
                    if (lyric != null && note.Lyric != lyric && (lyric.Length > 0 || (phonetic != null && phonetic.Length > 0))) {
                        note.Lyric = lyric;
                        note.DoReMi = false;
                        lyricChanged = true;
                    }

                    // The phonetic is compared with phoneticPrev, the value the caller started
                    // from, rather than with the note's own Phonetic.
                    if (phonetic != null && phonetic != phoneticPrev && (phonetic.Length > 0 || (lyric != null && lyric.Length > 0))) {
                        note.Phonetic = phonetic;
                        lyricChanged = true;
                    }

                    if (lyricChanged) {
                        CheckLyric(note);
                    }

                    // Breath and slur flags are copied to every selected note when given; null
                    // leaves each note's own value.
                    if (breath.HasValue) {
                        note.Breath = (bool)breath;
                    }

                    if (slurStart.HasValue) {
                        note.SlurStart = (bool)slurStart;
                    }

                    if (slurStop.HasValue) {
                        note.SlurStop = (bool)slurStop;
                    }

                    count++;
                }
            }

            if (count > 0) {

                // The edited notes are checked for overlap, and any removals are reported in the
                // event together with the edits.
                CheckNoteOverlap(stateEditList, stateEditList, stateRemoveList, false);
                AutoSlur();
                UpdateTotalLength();

                CheckLyric2(stateEditList);

                ScoreElement.Changed(this, new ElementChangedEventArgs(stateEditList, null, stateRemoveList, false));
            }

            return count;
        }

        /// <summary>
        /// 選択中音符の先頭から末尾までにスラーを設定する。
        /// </summary>
        /// <returns>スラー設定を変更した音符数</returns>
        internal int SlurSelectedElement() {
            List<ScoreElement> stateEditList = new List<ScoreElement>();

            // Snapshots every note's slur flags by list index. Selected notes have their flags
            // cleared, which removes any slur marks inside the selection.
            bool[] start = new bool[ElementList.Count];
            bool[] stop = new bool[ElementList.Count];
            int count = 0;
            int first = -1;
            int last = -1;
            for (int i = 0; i < ElementList.Count; i++) {
                if (ElementList[i].Type == ScoreElementType.Note) {
                    ScoreNote note = (ScoreNote)ElementList[i];
                    start[i] = note.SlurStart;
                    stop[i] = note.SlurStop;
                    if (note.IsSelected) {
                        // last is set only by the second and later selected notes, so a single
                        // selected note leaves it at -1 and the method changes nothing.
                        if (first < 0) {
                            first = i;
                        }
                        else {
                            last = i;
                        }
                        start[i] = false;
                        stop[i] = false;
                    }
                }
            }
            if (first >= 0 && last >= 0) {
                // This toggles the slur: if the first note already starts a slur and the last
                // already stops one, both flags stay cleared and the slur is removed; otherwise a
                // slur from first to last is set.
                if (!((ScoreNote)ElementList[first]).SlurStart || !((ScoreNote)ElementList[last]).SlurStop) {
                    start[first] = true;
                    stop[last] = true;
                }
                // Repair pass in list order: a stop with no open start is dropped, and a start
                // while another is open clears the earlier start. With starts at A and C and a
                // stop at D, only C to D remains.
                int prev = -1;
                for (int i = 0; i < ElementList.Count; i++) {
                    if (ElementList[i].Type == ScoreElementType.Note) {
                        if (stop[i]) {
                            if (prev >= 0) {
                                prev = -1;
                            }
                            else {
                                stop[i] = false;
                            }
                        }
                        if (start[i]) {
                            if (prev >= 0) {
                                start[prev] = false;
                            }
                            prev = i;
                        }
                    }
                }
                // Only notes whose flags differ get a memento and an entry in the edit list, and
                // count is the number of such notes.
                for (int i = 0; i < ElementList.Count; i++) {
                    if (ElementList[i].Type == ScoreElementType.Note) {
                        ScoreNote note = (ScoreNote)ElementList[i];
                        if (note.SlurStart != start[i] || note.SlurStop != stop[i]) {
                            note.PrepareMemento(TrackId);
                            stateEditList.Add(note);
                            note.SlurStart = start[i];
                            note.SlurStop = stop[i];
                            count++;
                        }
                    }
                }
                if (count > 0) {
                    ScoreElement.Changed(this, new ElementChangedEventArgs(stateEditList, null, null, false));
                }
            }

            return count;
        }

        private void EnglishLyricsSeparate(string lyric, ScoreNote startNote, Boolean separate, List<ScoreElement> elementList)
        {
            if (Language == 1) {
                // Only Language 1 is handled. Tokens are split on space, CR, LF and tab.
                string[] lyrics = lyric.Split(new char[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (separate) {
                    List<String> tmpLyrics = new List<string>();
                    for (int i = 0; i < lyrics.Length; i++) {
                        // A token followed by a hyphenated token is kept as typed, as a pair. Any
                        // other word is split by EnglishWordSeparate, and every part after the
                        // first gets a leading "-". If "happy" were split into "hap" and "py", the
                        // tokens would become "hap" and "-py".
                        if (i < (lyrics.Length - 1) && lyrics[i + 1].StartsWith("-")) {
                            tmpLyrics.Add(lyrics[i++]);
                            tmpLyrics.Add(lyrics[i]);
                        }
                        else {
                            string[] lyricsSeparated = EnglishWordSeparate(lyrics[i]);
                            for (int j = 0; j < lyricsSeparated.Length; j++) {
                                string s = j == 0 ? lyricsSeparated[j] : "-" + lyricsSeparated[j];
                                tmpLyrics.Add(s);
                            }
                        }
                    }
                    lyrics = tmpLyrics.ToArray();
                }

                // Tokens are assigned one per note from startNote's clock onward, and the loop
                // stops when they run out. The caller runs CheckLyric2 on the notes collected
                // here.
                int lyricPosition = 0;
                for (int i = 0; i < ElementList.Count; i++) {
                    if (lyricPosition >= lyrics.Length) {
                        break;
                    }
                    if (ElementList[i].Type == ScoreElementType.Note && ElementList[i].Clock >= startNote.Clock) {
                        ScoreNote note = (ScoreNote)ElementList[i];
                        note.PrepareMemento(TrackId);
                        elementList.Add(note);

                        note.Lyric = lyrics[lyricPosition++];
                        while (lyricPosition < lyrics.Length && lyrics[lyricPosition].StartsWith("-")) {
                            // Hyphenated tokens are merged into this note, with the hyphens
                            // trimmed, only while the next element starts after this note ends. A
                            // note at 0 with duration 480 followed by one at 480 stops merging, so
                            // "-py" goes to the next note; with the next note at 960 the lyric
                            // becomes "happy".
                            if ((i < ElementList.Count - 1) && (note.Clock + note.Duration >= ElementList[i + 1].Clock)) {
                                break;
                            }
                            note.Lyric += lyrics[lyricPosition++].Trim(new char[] { '-' });
                        }

                        note.DoReMi = false;
                    }
                }
            }
        }
    }
}
