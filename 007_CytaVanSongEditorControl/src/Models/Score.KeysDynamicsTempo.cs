/*
 * Manages the key, dynamics, tempo and time-signature marks of a score: adding them, hit-testing
 * them at a horizontal pixel, widening or clearing a selection, moving or duplicating the
 * selection, and removing marks that end up on the same clock. Keys and dynamics live in the
 * instance's ElementList beside other element types and report edits through ScoreElement.Changed,
 * while tempo and beat marks live in the static TempoList and BeatList, shared by every Score, and
 * raise TempoChanged or BeatChanged. Each edit adds or moves marks, re-sorts the list, then runs
 * the matching overlap pass, and lookups such as GetKey depend on that sorted order. A measure
 * spans 960 * 4 / beatType * beats clock ticks (3840 in 4/4), and the key and beat code converts
 * between clocks and measures with that length. A lazily loaded syllable separator also splits
 * English words.
 */
using CytaVan.SongEditorControl.Memento;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;

using System.Windows;

namespace CytaVan.SongEditorControl.Models
{
    public partial class Score : IDisposable
    {
        /// <summary>
        /// Returns the separator's split of word, or null when the separator cannot be loaded. The
        /// separator is created on first use from the type held in tssingerTSSyllableSeparatorCLI
        /// and is then kept for later calls.
        /// </summary>
        private string[] EnglishWordSeparate(string word)
        {

            if (tsSyllableSeparatorCLI == null)
            {
                tsSyllableSeparatorCLI = Activator.CreateInstance(tssingerTSSyllableSeparatorCLI);
                // A failed load, either with no VoiceDicPath or with a nonzero result from Load,
                // drops the instance again, so the next call retries creation and loading instead
                // of using a separator that never loaded.
                if (string.IsNullOrEmpty(VoiceDicPath) || tsSyllableSeparatorCLI.Load(VoiceDicPath, "") != 0)
                {
                    tsSyllableSeparatorCLI = null;
                    return null;
                }
            }

            return tsSyllableSeparatorCLI.Separate(word);
        }

        /// <summary>
        /// Inserts a new, selected key mark at beat 0 of the given measure, with its clock taken
        /// from GetClock. If another key already sits on that clock, the overlap pass keeps the
        /// selected one, so an unselected old key is removed and reported as deleted.
        /// </summary>
        internal void AddKeyLocation(int fifths, int mode, int measure)
        {
            List<ScoreElement> modifiedElements = new List<ScoreElement>();
            List<ScoreElement> notModifiedElements = new List<ScoreElement>();
            List<ScoreElement> deleltedElements = new List<ScoreElement>();


            int newKeyClock = GetClock(measure, 0, 0);
            ScoreKey newKey = new ScoreKey(fifths, mode) { Clock = newKeyClock, Measure = measure, IsSelected = true };
            ElementList.Add(newKey);
            // Sorting must come before CleanKeyOverlap, which only compares keys that are
            // neighbours in list order.
            ElementList.Sort();
            CleanKeyOverlap(deleltedElements);
            UpdateTotalLength();

            modifiedElements.Add(newKey);
            UpdateDefaultLyric(notModifiedElements);
            // The new key goes in the second list of the event arguments, the same slot
            // UpdateKeyLocation uses for duplicated copies, and keys removed by the overlap pass
            // go in the third.
            ScoreElement.Changed(this, new ElementChangedEventArgs(null, modifiedElements, deleltedElements, true));
        }

        /// <summary>
        /// Moves each key in ElementList back to the start of the measure it falls in, judged by
        /// the time signatures in BeatList, and rewrites its Measure. BeatList is split into runs
        /// of equal signature, and keys up to the clock where the signature next changes are
        /// handled with that run's measure length. Returns true if at least one key was visited,
        /// even if none moved, and false when BeatList is null or empty. ElementList must be sorted
        /// by clock.
        /// </summary>
        internal bool SetKeyMeasureFromClock()
        {
            bool ret = false;
            if (BeatList != null && BeatList.Count > 0)
            {
                var elementIndex = 0;
                // beatIndex starts at 1 because entry 0 only supplies the opening signature; later
                // entries with that same signature are skipped, so a run ends only where beats or
                // beat type really change.
                var beatIndex = 1;
                var startMeasure = 0;
                int nextMeasure;
                var startClock = 0;
                int nextClock;

                int currentBeats = BeatList[0].Beats;
                int currentBeatType = BeatList[0].BeatType;

                do
                {
                    int beats = currentBeats;
                    int beatType = currentBeatType;
                    // MaxValue means no later signature change was found, so the current run
                    // covers every remaining key.
                    nextClock = int.MaxValue;
                    nextMeasure = int.MaxValue;
                    // Ticks per measure, evaluated left to right: 4/4 gives 3840 / 4 * 4 = 3840,
                    // and 6/8 gives 480 * 6 = 2880.
                    int pulse = 960 * 4 / beatType * beats;

                    while (beatIndex < BeatList.Count)
                    {
                        var beatItem = BeatList[beatIndex++];
                        if (beats != beatItem.Beats || beatType != beatItem.BeatType)
                        {
                            // The measure where the new signature starts is counted in whole
                            // measures of the current run from startClock: a 3/4 entry at clock
                            // 7680 after 4/4 from clock 0 starts measure 7680 / 3840 = 2.
                            nextMeasure = (beatItem.Clock - startClock) / pulse + startMeasure;
                            nextClock = beatItem.Clock;
                            currentBeats = beatItem.Beats;
                            currentBeatType = beatItem.BeatType;
                            break;
                        }
                    }

                    while (elementIndex < ElementList.Count)
                    {
                        var element = ElementList[elementIndex];
                        if (element.Type == ScoreElementType.Key)
                        {
                            var key = (ScoreKey)element;
                            // Keys past the change belong to the next run; elementIndex is kept,
                            // so the next pass resumes at this key. A key exactly on nextClock is
                            // still handled here.
                            if (key.Clock > nextClock)
                            {
                                break;
                            }
                            // Integer division rounds down to the enclosing measure. With 4/4 from
                            // clock 0, a key at 5000 gives m = 1 and moves to clock 3840, measure
                            // 1. In a 3/4 run from clock 7680 and measure 2, a key at 9000 gives m
                            // = 0 and lands on 7680, measure 2.
                            var m = (key.Clock - startClock) / pulse;
                            key.Clock = startClock + pulse * m;
                            key.Measure = startMeasure + m;
                            ret = true;
                        }
                        elementIndex++;
                    }

                    startClock = nextClock;
                    startMeasure = nextMeasure;
                }
                while (elementIndex < ElementList.Count);
            }
            return ret;
        }

        /// <summary>
        /// Hit test by x pixel: a key covers MeterWidth * Clock / 960 up to that plus TextWidth +
        /// 4. The list is scanned from its end, so where labels overlap, the later key in list
        /// order is returned, and null means nothing was hit. For example, MeterWidth 40, Clock
        /// 1920 and TextWidth 20 give the span from 80 up to, but not including, 104.
        /// </summary>
        internal ScoreKey CheckKeyPosition(double x)
        {
            for (int i = ElementList.Count - 1; i >= 0; i--)
            {
                if (ElementList[i].Type == ScoreElementType.Key)
                {
                    var key = (ScoreKey)ElementList[i];
                    double keyPosition = MeterWidth * key.Clock / 960d;
                    double endPosition = key.TextWidth + 4;
                    if (x >= keyPosition && x < keyPosition + endPosition)
                    {
                        return key;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Applies new fifths, mode and measure to an existing key and does nothing when none of
        /// them differs. A key at clock 0 keeps its place: its measure is neither compared nor
        /// changed, only its fifths and mode.
        /// </summary>
        internal void ChangeKey(ScoreKey scoreKey, int fifths, int mode, int measure)
        {
            List<ScoreElement> modifiedElements = new List<ScoreElement>();
            List<ScoreElement> deleltedElements = new List<ScoreElement>();

            if (fifths != scoreKey.Fifths || mode != scoreKey.Mode || (scoreKey.Clock > 0 && measure != scoreKey.Measure))
            {
                // PrepareMemento is called while the key still holds its old values, ahead of
                // every assignment below.
                scoreKey.PrepareMemento(TrackId);
                scoreKey.Fifths = fifths;
                scoreKey.Mode = mode;
                if (scoreKey.Clock > 0)
                {
                    scoreKey.Measure = measure;
                    // The clock is recomputed from the measure, so a key moved by measure always
                    // lands on beat 0 of that measure.
                    scoreKey.Clock = GetClock(measure, 0, 0);
                }
                ElementList.Sort();
                CleanKeyOverlap(deleltedElements);
                UpdateTotalLength();

                modifiedElements.Add(scoreKey);
                UpdateDefaultLyric(modifiedElements);
                // Unlike AddKeyLocation, the edited key goes in the first list of the event
                // arguments.
                ScoreElement.Changed(this, new ElementChangedEventArgs(modifiedElements, null, deleltedElements, true));
            }

        }

        /// <summary>
        /// Extends the key selection to every key lying strictly between the earliest and latest
        /// selected key clocks. For example, with selected keys at 0 and 7680, a key at 3840
        /// becomes selected too. With no key selected, the bounds stay at int.MaxValue and
        /// -int.MaxValue, so nothing matches and nothing changes.
        /// </summary>
        internal void SelectKeySelectedArea()
        {
            int selectedStart = int.MaxValue;
            int selectedEnd = -int.MaxValue;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    if (item.IsSelected)
                    {
                        if (selectedStart > item.Clock)
                        {
                            selectedStart = item.Clock;
                        }
                        if (selectedEnd < item.Clock)
                        {
                            selectedEnd = item.Clock;
                        }
                    }
                }
            }
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    if (item.Clock > selectedStart && item.Clock < selectedEnd)
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        internal void SelectAllKey()
        {
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    item.IsSelected = true;
                }
            }
        }

        internal void UnselectAllKey()
        {
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Returns the selected key only when exactly one key is selected; it returns null when
        /// none is selected and as soon as a second selected key is seen.
        /// </summary>
        internal ScoreKey GetSelectedKey()
        {
            ScoreKey ret = null;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    if (item.IsSelected)
                    {
                        if (ret == null)
                        {
                            ret = (ScoreKey)item;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Commits a pending move of the selected keys from Clock and Measure to NewClock and
        /// NewMeasure, which must already be set. With duplicate false the keys themselves move;
        /// with duplicate true each one is cloned onto the new position, and the original stays put
        /// and is deselected. Keys whose NewClock equals Clock are skipped. Returns how many keys
        /// were moved or copied, where 0 leaves the score untouched and raises no event, or -1 when
        /// a move would shift the key at clock 0.
        /// </summary>
        internal int UpdateKeyLocation(bool duplicate)
        {
            List<ScoreElement> modifiedElements;
            List<ScoreElement> notModifiedElements;
            List<ScoreElement> deleltedElements;
            int updatedCount;

            // Only a real move is refused for the start key; duplicating it is allowed, since the
            // original at clock 0 stays where it is.
            if (!duplicate)
            {
                foreach (ScoreElement item in ElementList)
                {
                    if (item.Type == ScoreElementType.Key)
                    {
                        ScoreKey key = (ScoreKey)item;
                        if (key.IsSelected && key.Clock == 0 && key.NewClock != 0)
                        {
                            // do nothing if the start key modified
                            return -1;
                        }
                    }
                }
            }

            modifiedElements = new List<ScoreElement>();
            notModifiedElements = new List<ScoreElement>();
            deleltedElements = new List<ScoreElement>();

            updatedCount = 0;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Key)
                {
                    var key = (ScoreKey)item;
                    if (key.IsSelected)
                    {
                        if (key.Clock != key.NewClock)
                        {
                            if (duplicate)
                            {
                                var newKey = (ScoreKey)key.Clone();
                                // The copy starts without a memento, whatever the clone took from
                                // the original.
                                newKey.memento = null;
                                newKey.Measure = newKey.NewMeasure;
                                newKey.Clock = newKey.NewClock;
                                notModifiedElements.Add(newKey);
                                key.IsSelected = false;
                            }
                            else
                            {
                                // As in ChangeKey, PrepareMemento runs before Measure and Clock
                                // are overwritten.
                                key.PrepareMemento(TrackId);
                                modifiedElements.Add(key);
                                key.Measure = key.NewMeasure;
                                key.Clock = key.NewClock;
                            }
                            updatedCount++;
                        }
                    }
                }
            }

            // Copies are collected and appended only after the loop, because adding to ElementList
            // during the foreach would make the list's enumerator throw on its next step.
            if (notModifiedElements.Count > 0)
            {
                ElementList.AddRange(notModifiedElements);
            }
            if (updatedCount > 0)
            {
                // These steps run only when something changed. Moved or copied keys may now share
                // a clock with existing keys, which the overlap pass then removes and reports.
                ElementList.Sort();
                CleanKeyOverlap(deleltedElements);
                UpdateTotalLength();
                UpdateDefaultLyric(modifiedElements);
                ScoreElement.Changed(this, new ElementChangedEventArgs(modifiedElements, notModifiedElements, deleltedElements, true));
            }
            return updatedCount;
        }

        /// <summary>
        /// Removes keys that share a clock with the key before them in list order and adds each
        /// removed key to deleltedElements. ElementList must already be sorted, so that equal
        /// clocks sit side by side. Of such a pair, the later key is removed unless it is selected
        /// or pasted, in which case the earlier one goes. For example, an unselected key followed
        /// by a selected key at 3840 loses the unselected one.
        /// </summary>
        internal void CleanKeyOverlap(List<ScoreElement> deleltedElements)
        {
            var elementEnum = ElementList.GetEnumerator();
            ScoreKey prevKey = null;
            while (elementEnum.MoveNext())
            {
                if (elementEnum.Current.Type == ScoreElementType.Key)
                {
                    var key = (ScoreKey)elementEnum.Current;
                    if (prevKey != null && key.Clock == prevKey.Clock)
                    {
                        var deleteKey = key.IsSelected || key.IsPaste ? prevKey : key;
                        deleltedElements.Add(deleteKey);
                        // Removing from the list invalidates the enumerator, so a fresh one is
                        // taken and the scan starts again from the front. Setting key to null
                        // clears prevKey, so the first key of the new scan is not compared with
                        // the removed pair.
                        ElementList.Remove(deleteKey);
                        elementEnum = ElementList.GetEnumerator();
                        key = null;
                    }
                    prevKey = key;
                }
            }
        }

        /// <summary>
        /// Returns the key in force at clock: the last key whose clock is not after it, or null
        /// when there is none. The loop stops at the first element of any type past clock, so
        /// ElementList must be sorted by clock.
        /// </summary>
        internal ScoreKey GetKey(int clock)
        {
            ScoreKey ret = null;
            foreach (var element in ElementList)
            {
                if (element.Clock > clock)
                {
                    break;
                }
                if (element.Type == ScoreElementType.Key)
                {
                    ret = (ScoreKey)element;
                }
            }
            return ret;
        }

        internal int CountKey()
        {
            var count = 0;
            foreach (var element in ElementList)
            {
                if (element.Type == ScoreElementType.Key)
                {
                    count++;
                }
            }
            return count;
        }

        /// <summary>
        /// Follows the same flow as AddKeyLocation, but the mark goes at the given raw clock rather
        /// than at a measure start, and no default-lyric update follows.
        /// </summary>
        internal void AddDynamicsLocation(int dynamics, int clock)
        {
            List<ScoreElement> modifiedElements = new List<ScoreElement>();
            List<ScoreElement> deleltedElements = new List<ScoreElement>();

            ScoreDynamics newDynamics = new ScoreDynamics(dynamics) { Clock = clock, IsSelected = true };
            ElementList.Add(newDynamics);
            ElementList.Sort();
            CleanDynamicsOverlap(deleltedElements);
            UpdateTotalLength();

            modifiedElements.Add(newDynamics);
            ScoreElement.Changed(this, new ElementChangedEventArgs(null, modifiedElements, deleltedElements, true));
        }

        /// <summary>
        /// Uses the same hit test as CheckKeyPosition, applied to dynamics marks.
        /// </summary>
        internal ScoreDynamics CheckDynamicsPosition(double x)
        {
            for (int i = ElementList.Count - 1; i >= 0; i--)
            {
                if (ElementList[i].Type == ScoreElementType.Dynamics)
                {
                    var dynamics = (ScoreDynamics)ElementList[i];
                    double dynamicsPosition = MeterWidth * dynamics.Clock / 960d;
                    double endPosition = dynamics.TextWidth + 4;
                    if (x >= dynamicsPosition && x < dynamicsPosition + endPosition)
                    {
                        return dynamics;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike ChangeKey, the clock is compared and changed even for a mark at clock 0, and it
        /// is taken as given rather than derived from a measure.
        /// </summary>
        internal void ChangeDynamics(ScoreDynamics scoreDynamics, int dynamics, int clock)
        {
            List<ScoreElement> modifiedElements = new List<ScoreElement>();
            List<ScoreElement> deleltedElements = new List<ScoreElement>();

            if (dynamics != scoreDynamics.Dynamics || clock != scoreDynamics.Clock)
            {
                scoreDynamics.PrepareMemento(TrackId);
                scoreDynamics.Dynamics = dynamics;
                scoreDynamics.Clock = clock;
                ElementList.Sort();
                CleanDynamicsOverlap(deleltedElements);
                UpdateTotalLength();

                modifiedElements.Add(scoreDynamics);
                ScoreElement.Changed(this, new ElementChangedEventArgs(modifiedElements, null, deleltedElements, true));
            }

        }

        /// <summary>
        /// Follows the same rule as SelectKeySelectedArea: dynamics strictly between the earliest
        /// and latest selected clocks become selected.
        /// </summary>
        internal void SelectDynamicsSelectedArea()
        {
            int selectedStart = int.MaxValue;
            int selectedEnd = -int.MaxValue;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Dynamics)
                {
                    if (item.IsSelected)
                    {
                        if (selectedStart > item.Clock)
                        {
                            selectedStart = item.Clock;
                        }
                        if (selectedEnd < item.Clock)
                        {
                            selectedEnd = item.Clock;
                        }
                    }
                }
            }
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Dynamics)
                {
                    if (item.Clock > selectedStart && item.Clock < selectedEnd)
                    {
                        item.IsSelected = true;
                    }
                }
            }
        }

        internal void SelectAllDynamics()
        {
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Dynamics)
                {
                    item.IsSelected = true;
                }
            }
        }

        internal void UnselectAllDynamics()
        {
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Dynamics)
                {
                    item.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Returns null unless exactly one dynamics mark is selected.
        /// </summary>
        internal ScoreDynamics GetSelectedDynamics()
        {
            ScoreDynamics ret = null;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Dynamics)
                {
                    if (item.IsSelected)
                    {
                        if (ret == null)
                        {
                            ret = (ScoreDynamics)item;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Performs the same commit as UpdateKeyLocation for dynamics marks, moving only the clock,
        /// since no measure is kept for them. Returns the count of moved or copied marks, or -1
        /// when a real move would shift the mark at clock 0.
        /// </summary>
        internal int UpdateDynamicsLocation(bool duplicate)
        {
            List<ScoreElement> modifiedElements;
            List<ScoreElement> notModifiedElements;
            List<ScoreElement> deleltedElements;
            int updatedCount;

            if (!duplicate)
            {
                foreach (ScoreElement item in ElementList)
                {
                    if (item.Type == ScoreElementType.Dynamics)
                    {
                        var dynamics = (ScoreDynamics)item;
                        if (dynamics.IsSelected && dynamics.Clock == 0 && dynamics.NewClock != 0)
                        {
                            // do nothing if the start dynamics modified
                            return -1;
                        }
                    }
                }
            }

            modifiedElements = new List<ScoreElement>();
            notModifiedElements = new List<ScoreElement>();
            deleltedElements = new List<ScoreElement>();

            updatedCount = 0;
            foreach (ScoreElement item in ElementList)
            {
                if (item.Type == ScoreElementType.Dynamics)
                {
                    var dynamics = (ScoreDynamics)item;
                    if (dynamics.IsSelected)
                    {
                        if (dynamics.Clock != dynamics.NewClock)
                        {
                            if (duplicate)
                            {
                                var newDynamics = (ScoreDynamics)dynamics.Clone();
                                newDynamics.memento = null;
                                newDynamics.Clock = newDynamics.NewClock;
                                notModifiedElements.Add(newDynamics);
                                dynamics.IsSelected = false;
                            }
                            else
                            {
                                dynamics.PrepareMemento(TrackId);
                                modifiedElements.Add(dynamics);
                                dynamics.Clock = dynamics.NewClock;
                            }
                            updatedCount++;
                        }
                    }
                }
            }

            // Appending after the loop keeps ElementList unchanged while the foreach enumerates
            // it.
            if (notModifiedElements.Count > 0)
            {
                ElementList.AddRange(notModifiedElements);
            }
            if (updatedCount > 0)
            {
                ElementList.Sort();
                CleanDynamicsOverlap(deleltedElements);
                UpdateTotalLength();
                ScoreElement.Changed(this, new ElementChangedEventArgs(modifiedElements, notModifiedElements, deleltedElements, true));
            }
            return updatedCount;
        }

        /// <summary>
        /// Applies the same overlap rule as CleanKeyOverlap to dynamics: of two marks on one clock,
        /// the later one is removed unless it is selected or pasted, and the scan restarts with a
        /// new enumerator after each removal.
        /// </summary>
        internal void CleanDynamicsOverlap(List<ScoreElement> deleltedElements)
        {
            var elementEnum = ElementList.GetEnumerator();
            ScoreDynamics prevDynamics = null;
            while (elementEnum.MoveNext())
            {
                if (elementEnum.Current.Type == ScoreElementType.Dynamics)
                {
                    var dynamics = (ScoreDynamics)elementEnum.Current;
                    if (prevDynamics != null && dynamics.Clock == prevDynamics.Clock)
                    {
                        var deleteDynamics = dynamics.IsSelected || dynamics.IsPaste ? prevDynamics : dynamics;
                        deleltedElements.Add(deleteDynamics);
                        ElementList.Remove(deleteDynamics);
                        elementEnum = ElementList.GetEnumerator();
                        dynamics = null;
                    }
                    prevDynamics = dynamics;
                }
            }
        }

        /// <summary>
        /// Returns the dynamics mark in force at clock, or null when none precedes it; ElementList
        /// must be sorted by clock.
        /// </summary>
        internal ScoreDynamics GetDynamics(int clock)
        {
            ScoreDynamics ret = null;
            foreach (var element in ElementList)
            {
                if (element.Clock > clock)
                {
                    break;
                }
                if (element.Type == ScoreElementType.Dynamics)
                {
                    ret = (ScoreDynamics)element;
                }
            }
            return ret;
        }

        /// <summary>
        /// TempoList is static and so shared by all Score instances. The change is announced
        /// through the static TempoChanged with a null sender rather than through
        /// ScoreElement.Changed, and removed tempos are not reported.
        /// </summary>
        internal static void AddTempoLocation(double tempo, int clock)
        {
            ScoreTempo newTempo = new ScoreTempo(tempo) { Clock = clock, IsSelected = true };
            TempoList.Add(newTempo);
            TempoList.Sort();
            CleanTempoOverlap();

            TempoChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Hit-tests TempoList with the same span as CheckKeyPosition: from MeterWidth * Clock /
        /// 960 for TextWidth + 4 pixels, checking later entries first.
        /// </summary>
        internal static ScoreTempo CheckTempoPosition(double x)
        {
            for (int i = TempoList.Count - 1; i >= 0; i--)
            {
                var tempo = TempoList[i];
                double tempoPosition = MeterWidth * tempo.Clock / 960d;
                double endPosition = tempo.TextWidth + 4;
                if (x >= tempoPosition && x < tempoPosition + endPosition)
                {
                    return tempo;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects every tempo strictly between the earliest and latest selected tempo clocks; with
        /// nothing selected, nothing changes.
        /// </summary>
        internal static void SelectTempoSelectedArea()
        {
            int selectedStart = int.MaxValue;
            int selectedEnd = -int.MaxValue;
            foreach (var item in TempoList)
            {
                if (item.IsSelected)
                {
                    if (selectedStart > item.Clock)
                    {
                        selectedStart = item.Clock;
                    }
                    if (selectedEnd < item.Clock)
                    {
                        selectedEnd = item.Clock;
                    }
                }
            }
            foreach (var item in TempoList)
            {
                if (item.Clock > selectedStart && item.Clock < selectedEnd)
                {
                    item.IsSelected = true;
                }
            }
        }

        internal static void SelectAllTempo()
        {
            foreach (var item in TempoList)
            {
                item.IsSelected = true;
            }
        }

        internal static void UnselectAllTempo()
        {
            foreach (var item in TempoList)
            {
                item.IsSelected = false;
            }
        }

        /// <summary>
        /// Returns null unless exactly one tempo is selected.
        /// </summary>
        internal static ScoreTempo GetSelectedTempo()
        {
            ScoreTempo ret = null;
            foreach (var item in TempoList)
            {
                if (item.IsSelected)
                {
                    if (ret == null)
                    {
                        ret = item;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Commits the pending NewClock of each selected tempo, or clones the tempo there when
        /// duplicate is true. Returns the number moved or copied, 0 without any event, or -1 when a
        /// real move would shift the tempo at clock 0.
        /// </summary>
        internal static int UpdateTempoLocation(bool duplicate)
        {
            List<ScoreTempo> notModifiedTempo;

            if (!duplicate)
            {
                foreach (var item in TempoList)
                {
                    if (item.IsSelected && item.Clock == 0 && item.NewClock != 0)
                    {
                        // do nothing if the start tempo modified
                        return -1;
                    }
                }
            }

            notModifiedTempo = new List<ScoreTempo>();

            var updatedCount = 0;
            foreach (var item in TempoList)
            {
                if (item.IsSelected)
                {
                    if (item.Clock != item.NewClock)
                    {
                        if (duplicate)
                        {
                            var newTempo = (ScoreTempo)item.Clone();
                            newTempo.memento = null;
                            newTempo.Clock = newTempo.NewClock;
                            notModifiedTempo.Add(newTempo);
                            item.IsSelected = false;
                        }
                        else
                        {
                            item.Clock = item.NewClock;
                        }
                        updatedCount++;
                    }
                }
            }

            // Clones are added after the loop so that TempoList is not changed mid-enumeration.
            if (notModifiedTempo.Count > 0)
            {
                TempoList.AddRange(notModifiedTempo);
            }
            if (updatedCount > 0)
            {
                TempoList.Sort();
                CleanTempoOverlap();
                TempoChanged(null, EventArgs.Empty);
            }
            return updatedCount;
        }

        /// <summary>
        /// Removes one tempo from each pair of neighbouring tempos with the same clock in the
        /// sorted TempoList. The test here looks at the earlier tempo: if it is selected or pasted,
        /// the later one goes; otherwise the earlier one goes. A selected tempo in either position
        /// therefore survives against an unselected one. After each removal the scan restarts with
        /// a new enumerator.
        /// </summary>
        internal static void CleanTempoOverlap()
        {
            var tempoEnum = TempoList.GetEnumerator();
            ScoreTempo prevTempo = null;
            while (tempoEnum.MoveNext())
            {
                ScoreTempo tempo = tempoEnum.Current;
                if (prevTempo != null && tempo.Clock == prevTempo.Clock)
                {
                    var deleteTempo = prevTempo.IsSelected || prevTempo.IsPaste ? tempo : prevTempo;
                    TempoList.Remove(deleteTempo);
                    tempoEnum = TempoList.GetEnumerator();
                    tempo = null;
                }
                prevTempo = tempo;
            }
        }

        /// <summary>
        /// Sets a new tempo value and, except for the tempo at clock 0, a new clock; does nothing
        /// when neither differs. TempoList is re-sorted and cleaned because the new clock may land
        /// on another tempo.
        /// </summary>
        internal static void ChangeTempo(ScoreTempo scoreTempo, double tempo, int clock)
        {
            if (tempo != scoreTempo.Tempo || (scoreTempo.Clock > 0 && clock != scoreTempo.Clock))
            {
                scoreTempo.Tempo = tempo;
                if (scoreTempo.Clock > 0)
                {
                    scoreTempo.Clock = clock;
                }
                TempoList.Sort();
                CleanTempoOverlap();
                TempoChanged(null, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Copies TempoList into an array of clones. The overload below turns such an array back
        /// into a new list, again passing each entry through Clone.
        /// </summary>
        internal static ScoreTempo[] CloneTempoElements()
        {
            var cloneElements = new ScoreTempo[TempoList.Count];
            for (int i = 0; i < TempoList.Count; i++)
            {
                cloneElements[i] = (ScoreTempo)TempoList[i].Clone();
            }
            return cloneElements;
        }

        internal static List<ScoreTempo> CloneTempoElements(ScoreTempo[] tempoElements)
        {
            var cloneElements = new List<ScoreTempo>();
            for (int i = 0; i < tempoElements.Length; i++)
            {
                cloneElements.Add((ScoreTempo)tempoElements[i].Clone());
            }
            return cloneElements;
        }

        /// <summary>
        /// Adds a time signature at beat 0 of the given measure. The measures of existing entries
        /// are first refreshed from their clocks, and the new entry's clock comes from GetClock.
        /// After sorting, every clock is rebuilt from its measure, because the new signature
        /// changes the measure length and so shifts the clock of every later entry.
        /// </summary>
        internal static void AddBeatLocation(int beats, int beatType, int measure)
        {
            SetBeatMeasureFromClock();
            var newClock = GetClock(measure, 0, 0);
            ScoreBeat newBeat = new ScoreBeat(beats, beatType) { Clock = newClock, Measure = measure, IsSelected = true };
            BeatList.Add(newBeat);
            BeatList.Sort();
            SetBeatClockFromMeasure();
            CleanBeatOverlap();
            BeatChanged(null, EventArgs.Empty);
        }

        /// <summary>
        /// Recomputes each beat entry's Measure from its Clock, counting whole measures of the
        /// previous entry's signature; the list must be non-empty and sorted. For example, 4/4 at
        /// clock 0 followed by 3/4 at clock 7680 gives measures 0 and 7680 / 3840 = 2. A clock
        /// between measure boundaries is rounded down by the integer division.
        /// </summary>
        internal static void SetBeatMeasureFromClock()
        {
            int measure = 0;
            var clock = 0;
            int beats = BeatList[0].BeatType;
            int beatType = BeatList[0].BeatType;
            foreach (var item in BeatList)
            {
                var pulse = 960 * 4 / beatType * beats;

                measure = item.Measure = (item.Clock - clock) / pulse + measure;
                clock = item.Clock;

                beats = item.Beats;
                beatType = item.BeatType;
            }
        }

        /// <summary>
        /// Does the inverse of SetBeatMeasureFromClock: walks the sorted list, adding the measure
        /// gap times the previous signature's ticks per measure. For example, 4/4 at measure 0, 3/4
        /// at measure 2 and 6/8 at measure 5 get clocks 0, 2 * 3840 = 7680 and 7680 + 3 * 2880 =
        /// 16320.
        /// </summary>
        internal static void SetBeatClockFromMeasure()
        {
            var measure = 0;
            var clock = 0;
            int beats = BeatList[0].Beats;
            int beatType = BeatList[0].BeatType;
            foreach (var item in BeatList)
            {
                var pulse = 960 * 4 / beatType * beats;

                clock += (item.Measure - measure) * pulse;
                item.Clock = clock;

                measure = item.Measure;
                beats = item.Beats;
                beatType = item.BeatType;
            }
        }

        /// <summary>
        /// Hit-tests BeatList with the same span rule and later-first order as the other position
        /// checks.
        /// </summary>
        internal static ScoreBeat CheckBeatPosition(double x)
        {
            for (int i = BeatList.Count - 1; i >= 0; i--)
            {
                var beat = BeatList[i];
                double beatPosition = MeterWidth * beat.Clock / 960d;
                double endPosition = beat.TextWidth + 4;
                if (x >= beatPosition && x < beatPosition + endPosition)
                {
                    return beat;
                }
            }
            return null;
        }

        /// <summary>
        /// Selects every beat entry strictly between the earliest and latest selected clocks; with
        /// nothing selected, nothing changes.
        /// </summary>
        internal static void SelectBeatSelectedArea()
        {
            int selectedStart = int.MaxValue;
            int selectedEnd = -int.MaxValue;
            foreach (var item in BeatList)
            {
                if (item.IsSelected)
                {
                    if (selectedStart > item.Clock)
                    {
                        selectedStart = item.Clock;
                    }
                    if (selectedEnd < item.Clock)
                    {
                        selectedEnd = item.Clock;
                    }
                }
            }
            foreach (var item in BeatList)
            {
                if (item.Clock > selectedStart && item.Clock < selectedEnd)
                {
                    item.IsSelected = true;
                }
            }
        }
    }
}
