/*
 * Edits time-signature beats and runs a clipboard held in static Clip* fields, which all Score
 * instances share. It covers selecting, moving, duplicating and deleting beats, notes, tempos and
 * other elements, plus copying, pasting and clearing per-frame parameter arrays.
 * UpdateBeatLocation, ChangeBeat and DeleteSelectedElement first bring each beat's measure in line
 * with its clock, then change beats, then recompute clocks from measures. Parameter arrays are
 * indexed in 5 ms steps from GetTime, and timing values are in seconds. Deletion writes -2.0E+10
 * into an entry (0 for Alpha), and paste skips entries holding -2.0E+10. Copy methods fill the
 * Clip* fields and ClipStatus, the paste methods read them, and NotChangeClip puts the fields back
 * after an action.
 */
using System;
using System.Collections.Generic;
using CytaVan.SongEditorControl.Memento;

namespace CytaVan.SongEditorControl.Models {
  public partial class Score : IDisposable {
    internal static void SelectAllBeat() {
      foreach (ScoreBeat beat in BeatList) {
        beat.IsSelected = true;
      }
    }
    internal static void UnselectAllBeat() {
      foreach (ScoreBeat beat in BeatList) {
        beat.IsSelected = false;
      }
    }
    /// <summary>
    /// Returns the selected beat only when exactly one beat is selected. When none is selected or a
    /// second one turns up, it returns null, so callers can't tell those two cases apart.
    /// </summary>
    internal static ScoreBeat GetSelectedBeat() {
      ScoreBeat selected = null;
      foreach (ScoreBeat beat in BeatList) {
        if (beat.IsSelected) {
          if (selected == null) {
            selected = beat;
          } else {
            return null;
          }
        }
      }
      return selected;
    }
    /// <summary>
    /// Moves each selected beat to its NewMeasure/NewClock. When duplicate is true, it adds a moved
    /// clone and leaves the original unselected where it was. Returns how many beats differed from
    /// their target, or -1 when a non-duplicating move would shift a selected beat at clock 0. In
    /// that case nothing is changed.
    /// </summary>
    internal static int UpdateBeatLocation(bool duplicate) {
      if (!duplicate) {
        foreach (ScoreBeat beat in BeatList) {
          if (beat.IsSelected && beat.Clock == 0) {
            if (beat.NewClock != 0 || beat.NewMeasure != 0) {
              return -1;
            }
          }
        }
      }
      // Measure must match the current clock before the comparison with NewMeasure below, so that
      // a beat is counted as changed only when it really moves.
      SetBeatMeasureFromClock();
      var duplicated = new List<ScoreBeat>();
      int changed = 0;
      foreach (ScoreBeat beat in BeatList) {
        if (!beat.IsSelected) {
          continue;
        }
        if (beat.Clock != beat.NewClock || beat.Measure != beat.NewMeasure) {
          if (duplicate) {
            var newBeat = (ScoreBeat)beat.Clone();
            // The clone is a new beat, so it must not carry the source beat's memento.
            newBeat.memento = null;
            newBeat.Measure = newBeat.NewMeasure;
            newBeat.Clock = newBeat.NewClock;
            duplicated.Add(newBeat);
            beat.IsSelected = false;
          } else {
            beat.Measure = beat.NewMeasure;
            beat.Clock = beat.NewClock;
          }
          changed++;
        }
      }
      if (duplicated.Count > 0) {
        BeatList.AddRange(duplicated);
      }

      // Sorting comes before SetBeatClockFromMeasure, and the overlap cleanup runs after it, so
      // that collisions are judged on the final clocks. Nothing is rebuilt and no event fires when
      // no beat moved.
      if (changed > 0) {
        BeatList.Sort();
        SetBeatClockFromMeasure();
        CleanBeatOverlap();
        BeatChanged(null, EventArgs.Empty);
      }
      return changed;
    }
    /// <summary>
    /// Walks neighbouring pairs of beats in list order and removes one beat of any pair that shares
    /// a clock or a measure. When the earlier beat is selected or pasted, the later one goes;
    /// otherwise the earlier one goes, so an edited beat wins over the beat it lands on.
    /// </summary>
    internal static void CleanBeatOverlap() {
      var e = BeatList.GetEnumerator();
      ScoreBeat before = null;
      while (e.MoveNext()) {
        var cur = e.Current;
        if (before != null) {
          if (before.Clock == cur.Clock || before.Measure == cur.Measure) {
            var remove = before.IsSelected || before.IsPaste ? cur : before;
            BeatList.Remove(remove);
            // Removing from a List invalidates the enumerator, so the walk restarts from the head.
            // Setting cur to null makes the next step begin a fresh pair instead of comparing
            // against the removed beat.
            e = BeatList.GetEnumerator();
            cur = null;
          }
        }
        before = cur;
      }
    }
    /// <summary>
    /// Applies a new signature, and for a beat after clock 0 also a new measure. A beat at clock 0
    /// keeps its position whatever measure is passed. The call does nothing unless a value differs.
    /// </summary>
    internal static void ChangeBeat(ScoreBeat scoreBeat, int beats, int beatType, int measure) {
      SetBeatMeasureFromClock();
      if (beats != scoreBeat.Beats || beatType != scoreBeat.BeatType || (scoreBeat.Clock > 0 && measure != scoreBeat.Measure)) {
        scoreBeat.Beats = beats;
        scoreBeat.BeatType = beatType;
        if (scoreBeat.Clock > 0) {
          // Snaps the beat to the start of the target measure, with beat and tick both 0.
          scoreBeat.Clock = GetClock(measure, 0, 0);
          scoreBeat.Measure = measure;
          BeatList.Sort();
        }
        SetBeatClockFromMeasure();
        CleanBeatOverlap();
        BeatChanged(null, EventArgs.Empty);
      }
    }
    /// <summary>
    /// Builds an array with the Clone of each beat in BeatList order. The overload below turns such
    /// an array back into a list, cloning each entry again, so the array can be reused afterwards.
    /// </summary>
    internal static ScoreBeat[] CloneBeatElements() {
      var beatElements = new ScoreBeat[BeatList.Count];
      for (int i = 0; i < BeatList.Count; i++) {
        beatElements[i] = (ScoreBeat)BeatList[i].Clone();
      }
      return beatElements;
    }
    internal static List<ScoreBeat> CloneBeatElements(ScoreBeat[] beatElements) {
      var beatList = new List<ScoreBeat>();
      for (int i = 0; i < beatElements.Length; i++) {
        beatList.Add((ScoreBeat)beatElements[i].Clone());
      }
      return beatList;
    }
    /// <summary>
    /// Selects whatever lies in [clock, clock + duration) and clears every other selection,
    /// including CurrentSelectedNote. Returns the number of items found in range. That number
    /// includes keys and beats that were left unselected because beatKeySelected was false.
    /// </summary>
    internal int SelectElement(int clock, int duration, bool isSelectBeatKey) {
      int selectedCount = 0;
      bool beatKeySelected = false;
      // Keys and beats get selected only when GetLocation reports zero for its second and third
      // outputs at both ends of the range.
      if (isSelectBeatKey) {
        GetLocation(clock, out int start, out int measure, out int beat, out int tick, out int dChange);
        if (measure == 0 && beat == 0) {
          GetLocation(clock + duration, out int end, out int measure2, out int beat2, out int tick2, out int dChange2);
          if (measure2 == 0 && beat2 == 0) {
            beatKeySelected = true;
          }
        }
      }
      foreach (var element in ElementList) {
        element.IsSelected = false;
        switch (element.Type) {
          case ScoreElementType.Note:
            var note = (ScoreNote)element;
            // Notes are chosen by overlap rather than by start. With clock 0 and duration 1920, a
            // note at 1800 lasting 240 is selected, because 0 < 2040 and 1800 < 1920.
            if (clock < note.Clock + note.Duration && note.Clock < clock + duration) {
              note.IsSelected = true;
              selectedCount++;
            }
            break;
          default:
            if (clock <= element.Clock && element.Clock < clock + duration) {
              element.IsSelected = (element.Type == ScoreElementType.Key) ? beatKeySelected : true;
              selectedCount++;
            }
            break;
        }
      }
      CurrentSelectedNote = null;
      foreach (var tempo in TempoList) {
        tempo.IsSelected = false;
        if (clock <= tempo.Clock && tempo.Clock < clock + duration) {
          tempo.IsSelected = true;
          selectedCount++;
        }
      }
      foreach (var beat in BeatList) {
        beat.IsSelected = false;
        if (clock <= beat.Clock && beat.Clock < clock + duration) {
          beat.IsSelected = beatKeySelected;
          selectedCount++;
        }
      }
      return selectedCount;
    }
    /// <summary>
    /// Removes selected notes, elements, tempos and beats, except any item at clock 0. Lyric, slur
    /// and length fix-ups and the change events run only when isMemento is true. The return value
    /// reports only whether a beat was removed.
    /// </summary>
    internal bool DeleteSelectedElement(bool isMemento) {
      bool deletedCount = false;
      bool isFullChange = false;
      bool deletedTempo = false;
      bool deletedBeat = false;
      List<ScoreElement> deletedElements = new List<ScoreElement>();
      var e = ElementList.GetEnumerator();
      while (e.MoveNext()) {
        if (e.Current.IsSelected && e.Current.Clock > 0) {
          deletedCount = true;
          // A deleted key or dynamics element flags the change event as a full change.
          isFullChange |= e.Current.Type == ScoreElementType.Key || e.Current.Type == ScoreElementType.Dynamics;
          deletedElements.Add(e.Current);
          ElementList.Remove(e.Current);
          // The list was modified, so enumeration starts over. Items already checked are
          // unselected or at clock 0 and are skipped again.
          e = ElementList.GetEnumerator();
        }
      }
      if (deletedCount && isMemento) {
        List<ScoreElement> insertedElements = new List<ScoreElement>();
        AutoSlur();
        UpdateTotalLength();
        CheckLyric2(insertedElements);
        ScoreElement.Changed(this, new ElementChangedEventArgs(insertedElements, null, deletedElements, isFullChange));
      }
      var t = TempoList.GetEnumerator();
      while (t.MoveNext()) {
        if (t.Current.IsSelected && t.Current.Clock > 0) {
          TempoList.Remove(t.Current);
          t = TempoList.GetEnumerator();
          deletedTempo = true;
        }
      }
      if (deletedTempo && isMemento) {
        TempoChanged(null, EventArgs.Empty);
      }
      // Measures are synced to clocks before removal. Then SetBeatClockFromMeasure can rebuild
      // clocks from the measures of the beats that remain.
      SetBeatMeasureFromClock();
      var b = BeatList.GetEnumerator();
      while (b.MoveNext()) {
        if (b.Current.IsSelected && b.Current.Clock > 0) {
          BeatList.Remove(b.Current);
          b = BeatList.GetEnumerator();
          deletedBeat = true;
        }
      }
      if (deletedBeat && isMemento) {
        SetBeatClockFromMeasure();
        BeatChanged(null, EventArgs.Empty);
      }
      return deletedBeat;
    }
    /// <summary>
    /// Clears the range [clock, clock + duration) without firing change events. Notes are cut at
    /// the range edges, other elements and tempos starting inside the range are removed, and keys
    /// and beats are removed only when isBeatKeyDelete is true. Items at clock 0 are kept. Returns
    /// whether a beat was removed.
    /// </summary>
    internal bool DeleteElement(int clock, int duration, bool isBeatKeyDelete) {
      bool deletedCount = false;
      bool deletedBeat = false;
      var e = ElementList.GetEnumerator();
      while (e.MoveNext()) {
        switch (e.Current.Type) {
          case ScoreElementType.Note:
            var note = (ScoreNote)e.Current;
            if (clock <= note.Clock && note.Clock + note.Duration <= clock + duration) {// 完全に含む
              deletedCount = true;
              ElementList.Remove(note);
              e = ElementList.GetEnumerator();
            } else if (clock <= note.Clock && note.Clock < clock + duration) {// 先頭が含まれる
              // Head inside the range: the note is trimmed to start at the range end. With range
              // 960–1440 and a note at 1200 lasting 480, the duration drops by 240 and the note
              // starts at 1440. It no longer matches any case, so the restart cannot loop.
              note.Duration -= (uint)(clock + duration - note.Clock);
              note.Clock = clock + duration;
              e = ElementList.GetEnumerator();
            } else if (note.Clock < clock && note.Clock + note.Duration > clock) {// 終了部分が含まれる
              // Reduces the duration to clock - note.Clock. A note at 720 lasting 480 with the
              // range starting at 960 keeps 240. A note that covers the whole range also lands
              // here, so it loses everything after the range start, including the part past the
              // range end.
              note.Duration -= (uint)note.Clock + note.Duration - (uint)clock;
              e = ElementList.GetEnumerator();
            }
            break;
          default:
            if (clock <= e.Current.Clock && e.Current.Clock < clock + duration && e.Current.Clock > 0) {
              if (isBeatKeyDelete || e.Current.Type != ScoreElementType.Key) {
                deletedCount = true;
                ElementList.Remove(e.Current);
                e = ElementList.GetEnumerator();
              }
            }
            break;
        }
      }
      if (deletedCount) {
        AutoSlur();
      }
      var t = TempoList.GetEnumerator();
      while (t.MoveNext()) {
        if (clock <= t.Current.Clock && t.Current.Clock < clock + duration && t.Current.Clock > 0) {
          TempoList.Remove(t.Current);
          t = TempoList.GetEnumerator();
        }
      }
      if (isBeatKeyDelete) {
        var b = BeatList.GetEnumerator();
        while (b.MoveNext()) {
          if (clock <= b.Current.Clock && b.Current.Clock < clock + duration && b.Current.Clock > 0) {
            deletedBeat = true;
            BeatList.Remove(b.Current);
            b = BeatList.GetEnumerator();
          }
        }
      }
      return deletedBeat;
    }
    /// <summary>
    /// Clears the parameter values that fall in the clock range. Mode 0 covers every array; 5 is
    /// timing, 1 LogF0, 2 C0, 3 VibAmp, 4 VibFrq and 6 Alpha. beginIndex and endIndex give the
    /// lowest and highest changed index across all arrays handled. The result is true when anything
    /// changed.
    /// </summary>
    internal bool DeleteParameter(int clock, int duration, int mode, out int beginIndex, out int endIndex) {
      beginIndex = int.MaxValue;
      endIndex = -1;
      if (mode == 0 || mode == 5) {
        if (NewTiming != null) {
          var startTime = GetTime(clock) / 1000;
          var endTime = GetTime(clock + duration) / 1000;
          // The loop stops at the first value past endTime, so it relies on NewTiming rising in
          // value. TimingNormalize receives the indices by ref and may widen or move them.
          for (int i = 0; i < NewTiming.Length; i++) {
            if (NewTiming[i] > endTime) {
              break;
            }
            if (NewTiming[i] >= startTime) {
              if (NewTiming[i] != -2.0E+10) {
                NewTiming[i] = -2.0E+10;
                if (beginIndex > i) beginIndex = i;
                endIndex = i;
              }
            }
          }
          TimingNormalize(ref beginIndex, ref endIndex);
        }
      }
      double startMS = GetTime(clock);
      double endMS = GetTime(clock + duration);
      // Converts milliseconds to 5 ms indices with an end that is exclusive and padded by one.
      // From 100 ms to 212 ms this gives 20 to ceil(42.4) + 1 = 44, so indices 20–43 are cleared.
      int startPara = (int)Math.Floor(startMS / 5d);
      int endPara = (int)Math.Ceiling(endMS / 5d) + 1;
      if (startPara < 0) {
        startPara = 0;
      }
      if (mode == 0 || mode == 1) {
        if (NewLogF0 != null) {
          // The clamped endPara carries over to the later arrays, so a shorter array also shortens
          // the range used for the arrays after it.
          if (endPara > NewLogF0.Length) {
            endPara = NewLogF0.Length;
          }
          for (int i = startPara; i < endPara; i++) {
            if (NewLogF0[i] != -2.0E+10) {
              NewLogF0[i] = -2.0E+10;
              if (beginIndex > i) beginIndex = i;
              endIndex = i;
            }
          }
        }
      }
      if (mode == 0 || mode == 2) {
        if (NewC0 != null) {
          if (endPara > NewC0.Length) {
            endPara = NewC0.Length;
          }
          for (int i = startPara; i < endPara; i++) {
            if (NewC0[i] != -2.0E+10) {
              NewC0[i] = -2.0E+10;
              if (beginIndex > i) beginIndex = i;
              endIndex = i;
            }
          }
        }
      }
      if (mode == 0 || mode == 3) {
        if (NewVibAmp != null) {
          if (endPara > NewVibAmp.Length) {
            endPara = NewVibAmp.Length;
          }
          for (int i = startPara; i < endPara; i++) {
            if (NewVibAmp[i] != -2.0E+10) {
              NewVibAmp[i] = -2.0E+10;
              if (beginIndex > i) beginIndex = i;
              endIndex = i;
            }
          }
        }
      }
      if (mode == 0 || mode == 4) {
        if (NewVibFrq != null) {
          if (endPara > NewVibFrq.Length) {
            endPara = NewVibFrq.Length;
          }
          for (int i = startPara; i < endPara; i++) {
            if (NewVibFrq[i] != -2.0E+10) {
              NewVibFrq[i] = -2.0E+10;
              if (beginIndex > i) beginIndex = i;
              endIndex = i;
            }
          }
        }
      }
      if (mode == 0 || mode == 6) {
        if (NewAlpha != null) {
          if (endPara > NewAlpha.Length) {
            endPara = NewAlpha.Length;
          }
          for (int i = startPara; i < endPara; i++) {
            // Alpha is cleared to 0 instead of the -2.0E+10 marker that the other arrays use.
            if (NewAlpha[i] != 0) {
              NewAlpha[i] = 0;
              if (beginIndex > i) beginIndex = i;
              endIndex = i;
            }
          }
        }
      }
      return endIndex >= 0;
    }
    /// <summary>
    /// Copies the parameters chosen by mode, using the same mode numbers as DeleteParameter, into
    /// the Clip* arrays. Arrays for modes that are not chosen keep their earlier clip contents.
    /// Each copy drops ClipElementList, so a later element paste has nothing to paste.
    /// </summary>
    internal void CopyParameter(int clock, int duration, int mode) {
      double startMS = GetTime(clock);
      double endMS = GetTime(clock + duration);
      if (mode == 0 || mode == 5) {
        var timingList = new List<double>();
        int paraNo = -1;
        for (int i = 0; i < NewTiming.Length; i++) {
          if (NewTiming[i] == -2.0E+10) {
            // A cleared timing entry is placed in time by its base value, and a set entry by its
            // own value. A set entry is stored as an offset from BaseTiming, so the paste can add
            // the offset to a different base.
            if (BaseTiming[i] < (startMS / 1000d) || BaseTiming[i] > (endMS / 1000d)) {
              continue;
            }
            timingList.Add(-2E+10);
          } else {
            if (NewTiming[i] < (startMS / 1000d) || NewTiming[i] > (endMS / 1000d)) {
              continue;
            }
            timingList.Add(NewTiming[i] - BaseTiming[i]);
          }
          if (paraNo < 0) {
            // Records the index modulo 5 of the first copied entry. PasteClipTiming starts only at
            // an index with the same remainder.
            paraNo = i % 5;
          }
        }
        if (timingList.Count > 0) {
          ClipTiming = timingList.ToArray();
          ClipTimingLineNo = paraNo;
          ClipStatus = ClipContents.Parameter;
        }
      }
      int startPara = (int)Math.Floor(startMS / 5d);
      int endPara = (int)Math.Ceiling(endMS / 5d) + 1;
      if (startPara < 0) {
        startPara = 0;
      }
      if (mode == 0 || mode == 1) {
        if (endPara > NewLogF0.Length) {
          endPara = NewLogF0.Length;
        }
        int count = endPara - startPara;
        if (count > 0) {
          ClipElementList = null;
          ClipLogF0 = new double[count];
          int k = startPara;
          for (int i = 0; i < count; i++) {
            ClipLogF0[i] = NewLogF0[k];
            k++;
          }
          ClipStatus = ClipContents.Parameter;
        }
      }
      if (mode == 0 || mode == 2) {
        if (endPara > NewC0.Length) {
          endPara = NewC0.Length;
        }
        int count = endPara - startPara;
        if (count > 0) {
          ClipElementList = null;
          ClipC0 = new double[count];
          int k = startPara;
          for (int i = 0; i < count; i++) {
            ClipC0[i] = NewC0[k];
            k++;
          }
          ClipStatus = ClipContents.Parameter;
        }
      }
      if (mode == 0 || mode == 3) {
        if (endPara > NewVibAmp.Length) {
          endPara = NewVibAmp.Length;
        }
        int count = endPara - startPara;
        if (count > 0) {
          ClipElementList = null;
          ClipVibAmp = new double[count];
          int k = startPara;
          for (int i = 0; i < count; i++) {
            ClipVibAmp[i] = NewVibAmp[k];
            k++;
          }
          ClipStatus = ClipContents.Parameter;
        }
      }
      if (mode == 0 || mode == 4) {
        if (endPara > NewVibFrq.Length) {
          endPara = NewVibFrq.Length;
        }
        int count = endPara - startPara;
        if (count > 0) {
          ClipElementList = null;
          ClipVibFrq = new double[count];
          int k = startPara;
          for (int i = 0; i < count; i++) {
            ClipVibFrq[i] = NewVibFrq[k];
            k++;
          }
          ClipStatus = ClipContents.Parameter;
        }
      }
      if (mode == 0 || mode == 6) {
        if (endPara > NewAlpha.Length) {
          endPara = NewAlpha.Length;
        }
        int count = endPara - startPara;
        if (count > 0) {
          ClipElementList = null;
          ClipAlpha = new double[count];
          int k = startPara;
          for (int i = 0; i < count; i++) {
            ClipAlpha[i] = NewAlpha[k];
            k++;
          }
          ClipStatus = ClipContents.Parameter;
        }
      }
    }
    /// <summary>
    /// Copies a whole range: elements, tempos, beats and every parameter array, together with the
    /// range's tempo, dynamics and, for whole-measure ranges, its beat, key and measure count. It
    /// replaces the current selection with the range. Returns true when elements or parameter data
    /// were copied. ClipStatus ends as Bulk either way.
    /// </summary>
    internal bool BulkCopy(int clock, int duration) {
      bool success = false;
      double startMS = GetTime(clock); // ms
      double endMS = GetTime(clock + duration); // ms
      ClipVibFrq = null;
      ClipVibAmp = null;
      ClipC0 = null;
      ClipLogF0 = null;
      ClipTiming = null;
      ClipRangeClock = clock;
      ClipRangeDuration = duration;
      GetLocation(clock, out int startMeasure, out int startBeat, out int startTick, out int startClock, out int startChange);
      int startBeatClock = GetClock(startMeasure, 0, 0);
      // Using clock + duration - 1 places a range that ends exactly on a barline in the measure
      // before it. The range counts as whole measures only when it starts at startMeasure's first
      // clock and ends at the first clock after endMeasure.
      GetLocation(clock + duration - 1, out int endMeasure, out int endBeat, out int endTick, out int endClock, out int endChange);
      int endBeatClock = GetClock(endMeasure + 1, 0, 0);
      if (clock == startBeatClock && duration == endBeatClock - startBeatClock) {
        ClipRangeBeat = GetBeatElement(clock);
        ClipRangeMeasureLength = endMeasure - startMeasure + 1;
        ClipRangeKey = GetKey(clock);
      } else {
        // ClipRangeMeasureLength is not reset here and keeps its previous value.
        ClipRangeBeat = null;
        ClipRangeKey = null;
      }
      ClipRangeTempo = GetTempoElement(clock);
      ClipRangeDynamics = GetDynamics(clock);
      SelectElement(clock, duration, true);
      // Element copying must happen before the parameter copy. CopySelectedElement nulls the
      // parameter clip arrays whenever it copies something, which would wipe values written
      // earlier.
      if (CopySelectedElement()) {
        // The margin is the gap between the range start and the earliest copied element, which
        // comes first because CopySelectedElement sorts the list.
        ClipElementMargin = (ClipElementList.Count > 0) ? ClipElementList[0].Clock - clock : 0;
        success = true;
      }
      var ms = GetTime(new int[] { clock, clock + duration });
      ClipRangeMilliseconds = ms[1] - ms[0];
      if (NewTiming != null) {
        var newTiming = new List<double>();
        int paraNo = -1;
        for (int i = 0; i < NewTiming.Length; i++) {
          if (NewTiming[i] == -2.0E+10) {
            if (BaseTiming[i] < (startMS / 1000d) || BaseTiming[i] > (endMS / 1000d)) {
              continue;
            }
            newTiming.Add(-2E+10);
          } else {
            if (NewTiming[i] < (startMS / 1000d) || NewTiming[i] > (endMS / 1000d)) {
              continue;
            }
            newTiming.Add(NewTiming[i] - BaseTiming[i]);
          }
          if (paraNo < 0) {
            paraNo = i % 5;
          }
        }
        if (newTiming.Count > 0) {
          ClipTiming = newTiming.ToArray();
          ClipTimingLineNo = paraNo;
          success = true;
        }
      }
      // All five arrays are copied only when NewLogF0 exists, and they are sized by NewLogF0's
      // length. The other arrays are therefore expected to be at least that long.
      if (NewLogF0 != null) {
        int startPara = (int)Math.Floor(startMS / 5d);
        int endPara = (int)Math.Ceiling(endMS / 5d) + 1;
        if (startPara < 0) {
          startPara = 0;
        }
        if (endPara > NewLogF0.Length) {
          endPara = NewLogF0.Length;
        }
        int count = endPara - startPara;
        if (count > 0) {
          ClipLogF0 = new double[count];
          int k = startPara;
          for (int i = 0; i < count; i++) {
            ClipLogF0[i] = NewLogF0[k];
            k++;
          }
          ClipC0 = new double[count];
          k = startPara;
          for (int i = 0; i < count; i++) {
            ClipC0[i] = NewC0[k];
            k++;
          }
          ClipVibAmp = new double[count];
          k = startPara;
          for (int i = 0; i < count; i++) {
            ClipVibAmp[i] = NewVibAmp[k];
            k++;
          }
          ClipVibFrq = new double[count];
          k = startPara;
          for (int i = 0; i < count; i++) {
            ClipVibFrq[i] = NewVibFrq[k];
            k++;
          }
          ClipAlpha = new double[count];
          k = startPara;
          for (int i = 0; i < count; i++) {
            ClipAlpha[i] = NewAlpha[k];
            k++;
          }
          success = true;
        }
      }
      ClipStatus = ClipContents.Bulk;
      return success;
    }
    /// <summary>
    /// Saves every Clip* range and data field, runs action, then writes the saved values back. The
    /// action can call copy methods such as BulkCopy to gather data, and the clipboard afterwards
    /// holds what it held before.
    /// </summary>
    internal static void NotChangeClip(Action action) {
      var oldList = ClipElementList;
      var oldTiming = ClipTiming;
      var oldC0 = ClipC0;
      var oldLogF0 = ClipLogF0;
      var oldVibAmp = ClipVibAmp;
      var oldVibFrq = ClipVibFrq;
      var oldAlpha = ClipAlpha;
      var oldMargin = ClipElementMargin;
      var oldClock = ClipRangeClock;
      var oldDuration = ClipRangeDuration;
      var oldMS = ClipRangeMilliseconds;
      var oldTempo = ClipRangeTempo;
      var oldBeat = ClipRangeBeat;
      var oldMeasureLength = ClipRangeMeasureLength;
      var oldKey = ClipRangeKey;
      var oldDynamics = ClipRangeDynamics;
      var oldTimingLineNo = ClipTimingLineNo;
      action();
      ClipElementList = oldList;
      ClipTiming = oldTiming;
      ClipC0 = oldC0;
      ClipLogF0 = oldLogF0;
      ClipVibAmp = oldVibAmp;
      ClipVibFrq = oldVibFrq;
      ClipAlpha = oldAlpha;
      ClipElementMargin = oldMargin;
      ClipRangeClock = oldClock;
      ClipRangeDuration = oldDuration;
      ClipRangeMilliseconds = oldMS;
      ClipRangeTempo = oldTempo;
      ClipRangeBeat = oldBeat;
      ClipRangeMeasureLength = oldMeasureLength;
      ClipRangeKey = oldKey;
      ClipRangeDynamics = oldDynamics;
      ClipTimingLineNo = oldTimingLineNo;
    }
#region ピッチシフト
    /// <summary>
    /// Shifts the written LogF0 frames in the range by Definition.Log2 * movePitch / 12, so
    /// movePitch 12 adds exactly Definition.Log2. Cleared entries are left alone. Indices are
    /// truncated, not floored and ceiled as in DeleteParameter, and the end index is excluded.
    /// </summary>
    internal void PitchShiftLogF0(int clock, int duration, int movePitch) {
      if (NewLogF0 != null && IsWroteNewLogF0) {
        int startPara = (int)(GetTime(clock) / 5d);
        int endPara = (int)(GetTime(clock + duration) / 5d);
        if (endPara > NewLogF0.Length) {
          endPara = NewLogF0.Length;
        }
        double dif = Definition.Log2 * movePitch / 12d;
        for (int i = startPara; i < endPara; i++) {
          if (NewLogF0[i] != -2.0E+10) {
            NewLogF0[i] += dif;
          }
        }
      }
    }
#endregion
#region パラメータ貼り付け
    /// <summary>
    /// Writes the clip's timing offsets onto BaseTiming from the first index at or after
    /// beginSeconds whose index modulo 5 equals ClipTimingLineNo. After that it takes one clip
    /// entry per index. A -2.0E+10 clip entry uses up its index but writes nothing. Returns
    /// endIndex, which is -1 when nothing was placed.
    /// </summary>
    internal int PasteClipTiming(double beginSeconds, out int beginIndex, out int endIndex) {
      beginIndex = int.MaxValue;
      endIndex = -1;
      for (int i = 0, k = 0; i < NewTiming.Length && k < ClipTiming.Length; i++) {
        if (BaseTiming[i] < beginSeconds) continue;

        if (beginIndex > i) {
          if (ClipTimingLineNo != i % 5) continue;
          beginIndex = i;
        }
        endIndex = i;
        if (ClipTiming[k] != -2.0E+10d) {
          NewTiming[i] = ClipTiming[k] + BaseTiming[i];
          IsWroteNewTiming = true;
        }
        k++;
      }
      TimingNormalize(ref beginIndex, ref endIndex);
      return endIndex;
    }
    internal int PasteClipLogF0(double beginMilliseconds, out int beginIndex, out int endIndex) {
      // The start index is floored from 5 ms steps, and endIndex is exclusive and not clamped.
      // With 1003 ms and a clip of 50 values the range is 200–250. The result is -1 when no index
      // fits inside the target array, and the written flag is set only when a value was stored.
      beginIndex = (int)Math.Floor(beginMilliseconds / 5d);
      endIndex = beginIndex + ClipLogF0.Length;
      int count = PasteClipParameterSub(ClipLogF0, NewLogF0, beginIndex, endIndex);
      if (count > 0) {
        IsWroteNewLogF0 = true;
      }
      return count;
    }
    internal int PasteClipC0(double beginMilliseconds, out int beginIndex, out int endIndex) {
      beginIndex = (int)Math.Floor(beginMilliseconds / 5d);
      endIndex = beginIndex + ClipC0.Length;
      int count = PasteClipParameterSub(ClipC0, NewC0, beginIndex, endIndex);
      if (count > 0) {
        IsWroteNewC0 = true;
      }
      return count;
    }
    internal int PasteClipVibAmp(double beginMilliseconds, out int beginIndex, out int endIndex) {
      beginIndex = (int)Math.Floor(beginMilliseconds / 5d);
      endIndex = beginIndex + ClipVibAmp.Length;
      int count = PasteClipParameterSub(ClipVibAmp, NewVibAmp, beginIndex, endIndex);
      if (count > 0) {
        IsWroteNewVibAmp = true;
      }
      return count;
    }
    internal int PasteClipVibFrq(double beginMilliseconds, out int beginIndex, out int endIndex) {
      beginIndex = (int)Math.Floor(beginMilliseconds / 5d);
      endIndex = beginIndex + ClipVibFrq.Length;
      int count = PasteClipParameterSub(ClipVibFrq, NewVibFrq, beginIndex, endIndex);
      if (count > 0) {
        IsWroteNewVibFrq = true;
      }
      return count;
    }
    internal int PasteClipAlpha(double beginMilliseconds, out int beginIndex, out int endIndex) {
      beginIndex = (int)Math.Floor(beginMilliseconds / 5d);
      endIndex = beginIndex + ClipAlpha.Length;
      int count = PasteClipParameterSub(ClipAlpha, NewAlpha, beginIndex, endIndex);
      if (count > 0) {
        IsWroteNewAlpha = true;
      }
      return count;
    }
    /// <summary>
    /// Copies the clip into forceData starting at beginIndex, stopping at forceData's end, and
    /// skips -2.0E+10 entries. Returns how many values were written, or -1 when the clamped range
    /// is empty.
    /// </summary>
    private int PasteClipParameterSub(double[] clipParameter, double[] forceData, int beginIndex, int endIndex) {
      int count = 0;
      if (endIndex > forceData.Length) {
        endIndex = forceData.Length;
      }
      if (endIndex <= beginIndex) {
        return -1;
      }
      int j = beginIndex;
      int k = 0;
      while (j < endIndex) {
        if (clipParameter[k] != -2.0E+10) {
          forceData[j] = clipParameter[k];
          count++;
        }
        j++;
        k++;
      }
      return count;
    }
#endregion
#region 音符クリップボード
    /// <summary>
    /// Replaces the clip with Clones of the selected elements, tempos and beats, and sets a
    /// ClipStatus flag for each kind found. The parameter clip arrays are dropped only when
    /// something was copied, so an empty selection leaves the parameter clipboard as it was.
    /// </summary>
    internal bool CopySelectedElement() {
      ClipElementList = new List<ScoreElement>();
      ClipStatus = ClipContents.Empty;
      foreach (ScoreElement element in ElementList) {
        if (element.IsSelected) {
          ClipElementList.Add((ScoreElement)element.Clone());
          ClipStatus |= ClipContents.Element;
        }
      }
      foreach (var tempo in TempoList) {
        if (tempo.IsSelected) {
          ClipElementList.Add((ScoreElement)tempo.Clone());
          ClipStatus |= ClipContents.Tempo;
        }
      }
      foreach (var beat in BeatList) {
        if (beat.IsSelected) {
          ClipElementList.Add((ScoreElement)beat.Clone());
          ClipStatus |= ClipContents.Beat;
        }
      }
      if (ClipElementList.Count > 0) {
        ClipVibFrq = null;
        ClipVibAmp = null;
        ClipC0 = null;
        ClipLogF0 = null;
        ClipTiming = null;
        // Sorting puts the earliest item first, and PasteClipElement aligns the paste on that
        // item.
        ClipElementList.Sort();
        return true;
      }
      return false;
    }
    /// <summary>
    /// Pastes Clones of the clip shifted so that its first item lands on clock. Each clone is
    /// marked IsPaste so the overlap cleanups keep it over existing items. Returns false without
    /// change when the clip or BeatList is empty.
    /// </summary>
    internal bool PasteClipElement(int clock) {
      bool isNoteKeyPasted = false;
      bool isKeyPasted = false;
      bool isDynamicsPasted = false;
      bool isTempoPasted = false;
      bool isBeatPasted = false;
      List<ScoreElement> insertedElement = new List<ScoreElement>();
      if (ClipElementList == null || ClipElementList.Count <= 0 || BeatList == null || BeatList.Count <= 0) {
        return false;
      }
      int diffClock = clock - ClipElementList[0].Clock;
      // With Beats 3 and BeatType 4 this is 3840 / 4 * 3 = 2880. A pasted note starting before
      // that clock is dropped.
      int firstMeasureClock = (3840 / BeatList[0].BeatType) * BeatList[0].Beats;
      foreach (var element in ClipElementList) {
        var newElement = (ScoreElement)element.Clone();
        newElement.Clock += diffClock;
        newElement.IsPaste = true;
        // Cloning again lets the same clip be pasted more than once. The memento is cleared so the
        // new element does not carry the source's.
        newElement.memento = null;
        switch (newElement.Type) {
          case ScoreElementType.Tempo:
            TempoList.Add((ScoreTempo)newElement);
            isTempoPasted = true;
            continue;
          case ScoreElementType.Beat:
            BeatList.Add((ScoreBeat)newElement);
            isBeatPasted = true;
            continue;
          case ScoreElementType.Note:
            if (newElement.Clock < firstMeasureClock) {
              continue;
            }
            ElementList.Add(newElement);
            CheckLyric((ScoreNote)newElement);
            insertedElement.Add(newElement);
            isNoteKeyPasted = true;
            break;
          default:
            if (newElement.Type == ScoreElementType.Key) {
              // A pasted key is moved to the first clock of the measure given by GetLocation's
              // second output, via GetClock(startMeasure, 0, 0).
              GetLocation(newElement.Clock, out int startMeasure, out int startBeat, out int startTick, out int startClock, out int startChange);
              newElement.Clock = GetClock(startMeasure, 0, 0);
              isKeyPasted = true;
            } else if (newElement.Type == ScoreElementType.Dynamics) {
              isDynamicsPasted = true;
            }
            ElementList.Add(newElement);
            insertedElement.Add(newElement);
            isNoteKeyPasted = true;
            break;
        }
      }
      // Overlap checks run while IsPaste is still set, which lets them tell pasted items from
      // existing ones. The flags are cleared only after those checks.
      if (isNoteKeyPasted) {
        var changedElement = new List<ScoreElement>();
        var deletedElement = new List<ScoreElement>();
        CheckNoteOverlap(insertedElement, changedElement, deletedElement, false);
        AutoSlur();
        if (isKeyPasted) {
          CleanKeyOverlap(deletedElement);
        }
        if (isDynamicsPasted) {
          CleanDynamicsOverlap(deletedElement);
        }
        foreach (ScoreElement element in ElementList) {
          element.IsPaste = false;
        }
        CheckLyric2(changedElement);
        ScoreElement.Changed(this, new ElementChangedEventArgs(changedElement, insertedElement, deletedElement, isKeyPasted));
      }
      if (isBeatPasted) {
        // Beats are sorted and their measures taken from the shifted clocks before
        // CleanBeatOverlap. Clocks are then rebuilt from the surviving measures.
        BeatList.Sort();
        SetBeatMeasureFromClock();
        CleanBeatOverlap();
        SetBeatClockFromMeasure();
        foreach (var beat in BeatList) {
          beat.IsPaste = false;
        }
        BeatChanged(null, EventArgs.Empty);
      }
      if (isTempoPasted) {
        TempoList.Sort();
        CleanTempoOverlap();
        foreach (var tempo in TempoList) {
          tempo.IsPaste = false;
        }
        TempoChanged(null, EventArgs.Empty);
      }
      UpdateTotalLength();
      return isNoteKeyPasted || isKeyPasted || isTempoPasted || isBeatPasted;
    }
#endregion
  }
}
