/*
 * Turns a left mouse press on the editor's base container into one action, chosen by the event
 * source, the play state, the analysis mode and the two edit-mode fields. A single press first
 * ends any open lyric text box. Otherwise, a press on the piano roll starts either a parameter
 * edit (grabbing a timing boundary, moving a curve inside a range selection, pen/line/eraser
 * drawing, or a new area selection) or a note edit (resize, move, select, create or erase). A
 * press on the info panel drags the start or end marker, selects or erases tempo, beat, key and
 * dynamics marks, or falls back to a Scale drag, and a press on the piano keyboard stops any
 * running audition and starts a keyboard audition. Most branches leave their state in fields such
 * as dragIndex, dragValue, prevParameter and the parameter index bounds, and capture the mouse so
 * later mouse events reach the panel that accepted the drag.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CytaVan.SongEditorControl.Models;

namespace CytaVan.SongEditorControl
{
    public partial class SongEditorControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Handles every left press on the container. ClickCount separates single presses, which do
        /// all the editing work, from further presses of a multi-click, which only stop
        /// clickDispatcherTimer in the final else.
        /// </summary>
        private void baseContainer_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The second press of a double click has ClickCount 2 and skips all edit logic, so it
            // cannot start a second drag or change a selection.
            if (e.ClickCount == 1)
            {
                // While a lyric text box is open, a press anywhere except on the box ends it
                // through lyricTextBoxEnd(true), and nothing else happens on that press because of
                // the else-if chain. A press on the box itself falls into the last else, which
                // deliberately gives no focus to the scroll viewer.
                if (lyricTextBox != null && e.Source != lyricTextBox)
                {
                    lyricTextBoxEnd(true);
                }
                else if (e.Source == pianoRollPanel)
                {
                    // A press on the piano roll clears the tempo, beat, key and dynamics
                    // selections before anything else, and it does so even during playback.
                    Score.UnselectAllTempo();
                    Score.UnselectAllBeat();
                    Score.UnselectAllKey();
                    Score.UnselectAllDynamics();

                    // During playback a press on the roll does nothing beyond clearing those four
                    // selections.
                    if (!IsPlay)
                    {
                        // isDragDone records whether a panel accepted a drag start. The mouse is
                        // captured only when it is true.
                        bool isDragDone = false;
                        // position is relative to the visible viewport. Adding the scroll offsets
                        // gives content coordinates, which the clock and pixel conversions below
                        // use. For example, X 100 with a horizontal offset of 400 gives pointX
                        // 500.
                        Point position = e.GetPosition(pianoRollPanel);
                        double pointX = position.X + pianoRollScrollViewer.HorizontalOffset;
                        double pointY = position.Y + pianoRollScrollViewer.VerticalOffset;

                        // Any analysis mode other than None sends the press to parameter editing.
                        // None sends it to note editing in the outer else branch.
                        if (AnalyzeMode != SongEditorControl.AnalyzeModeKind.None)
                        {
                            // Every press that reaches parameter editing unchecks the audition
                            // button.
                            auditionButton.IsChecked = false;
                            //パラメータ下部エリアではドラッグ編集モードになる
                            if (AnalyzeMode == AnalyzeModeKind.Parameter && editMode2 != EditMode.Select && editMode2 != EditMode.BulkSelect)
                            {
                                // ParameterTaskWait is called before Score.NewTiming is read or
                                // cloned below.
                                ParameterTaskWait();

                                // -1 means no timing boundary was hit. It stays -1 unless one of
                                // the searches below finds a boundary within 4 px of the cursor.
                                dragIndex = -1;

                                // Reset on every press so a flag from an earlier phoneme drag
                                // cannot carry over into this one.
                                isPhonemeTimingDrag = false;
                                // This test uses the viewport Y, without the scroll offset.
                                // Presses in the bottom strip, which starts 16 + LyricFontSize +
                                // 16 above the viewport bottom, search only every fifth timing
                                // entry; presses above the strip search all entries. With
                                // ViewportHeight 300 and LyricFontSize 12, the strip starts at Y
                                // 256.
                                if (e.GetPosition(pianoRollPanel).Y >= pianoRollPanel.ViewportHeight - (16 + LyricFontSize + 16))
                                {
                                    //発音タイミング
                                    double pointWaku = double.MaxValue;
                                    // Both arrays bound the loop, and the last entry of each is
                                    // never tested. An array of length 0 or 1 gives no hit, so
                                    // dragIndex stays -1.
                                    for (int i = 0; i < Score.BaseTiming.Length - 1 && i < Score.NewTiming.Length - 1; i++)
                                    {
                                        // Only indices 4, 9, 14 and so on are candidates in this
                                        // strip.
                                        if ((i + 1) % 5 == 0)
                                        {
                                            // FORCEDPARAM_DONTOVERWRITE in NewTiming marks an unedited entry, so
                                            // the base timing is shown and dragged in its place.
                                            double timing = Score.NewTiming[i] == Definition.FORCEDPARAM_DONTOVERWRITE ? Score.BaseTiming[i] : Score.NewTiming[i];
                                            // The timing is multiplied by 1000 before GetClock,
                                            // then converted from clock to pixels. With
                                            // PPQ 960 and MeterWidth 40, a clock of 960 maps to
                                            // 40 px.
                                            double wakuPosition = Score.GetClock(timing * 1000) * MeterWidth / Definition.PPQ; // 4分音符1個がMeterWidth
                                            // The loop stops at the first boundary at or beyond
                                            // pointX + 4, so no later boundary is checked, even if
                                            // one of them would lie closer.
                                            if (wakuPosition >= pointX + 4)
                                            {
                                                break;
                                            }
                                            else
                                            {
                                                // The closest boundary within 4 px on either side
                                                // wins. Because the test is strict, a tie keeps the
                                                // earlier index. With pointX 200, boundaries at 197
                                                // and 202 give distances 3 and 2, so the one at 202
                                                // is chosen.
                                                double waku = Math.Abs(wakuPosition - pointX);
                                                if (waku < 4 && waku < pointWaku)
                                                {
                                                    // Only this strip search sets the flag. The
                                                    // all-entries search below leaves it false, which is
                                                    // what tells the two kinds of timing grab apart.
                                                    isPhonemeTimingDrag = true;
                                                    dragIndex = i;
                                                    // dragValue starts as the timing that is shown for
                                                    // the entry, whether that is the base value or the
                                                    // edited one.
                                                    dragValue = timing;
                                                    pointWaku = waku;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    //全てのパラメータ
                                    double pointWaku = double.MaxValue;
                                    // This is the same nearest-within-4-px search with early stop,
                                    // but it runs over every entry and leaves isPhonemeTimingDrag
                                    // false.
                                    for (int i = 0; i < Score.BaseTiming.Length - 1 && i < Score.NewTiming.Length - 1; i++)
                                    {
                                        double timing = Score.NewTiming[i] == Definition.FORCEDPARAM_DONTOVERWRITE ? Score.BaseTiming[i] : Score.NewTiming[i];
                                        double wakuPosition = Score.GetClock(timing * 1000) * MeterWidth / Definition.PPQ; // 4分音符1個がMeterWidth
                                        if (wakuPosition >= pointX + 4)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            double waku = Math.Abs(wakuPosition - pointX);
                                            if (waku < 4 && waku < pointWaku)
                                            {
                                                dragIndex = i;
                                                dragValue = timing;
                                                pointWaku = waku;
                                            }
                                        }
                                    }
                                }
                                // The eraser resets the hit timing to FORCEDPARAM_DONTOVERWRITE at once, on the
                                // press. prevParameter is cloned before that write, so it holds
                                // the values as they were before the erase.
                                if (editMode2 == EditMode.Eraser)
                                {
                                    // In eraser mode a Param drag starts even when no boundary was
                                    // hit; the other modes start a drag only on a hit.
                                    isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                    prevParameter = (double[])Score.NewTiming.Clone();
                                    // Only an entry that has been edited is reset. A miss, or an
                                    // entry that already holds FORCEDPARAM_DONTOVERWRITE, leaves
                                    // the changed-index range empty.
                                    if (dragIndex >= 0 && Score.NewTiming[dragIndex] != Definition.FORCEDPARAM_DONTOVERWRITE)
                                    {
                                        Score.NewTiming[dragIndex] = Definition.FORCEDPARAM_DONTOVERWRITE;
                                        // min and max both point at the erased entry, so the
                                        // changed range so far covers that single index.
                                        maxParameterIndex = minParameterIndex = dragIndex;
                                    }
                                    else
                                    {
                                        // int.MaxValue and -1 form an empty range: any real index
                                        // later lowers min and raises max.
                                        minParameterIndex = int.MaxValue;
                                        maxParameterIndex = -1;
                                    }
                                }
                                else if (dragIndex >= 0)
                                {
                                    isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                    // prevParameter holds the timings as they are at the press,
                                    // before the drag changes them.
                                    prevParameter = (double[])Score.NewTiming.Clone();

                                    // The changed range starts as the single grabbed index.
                                    maxParameterIndex = minParameterIndex = dragIndex;
                                }

                            }
                            else
                            {
                                // This branch covers Select and BulkSelect in any analysis mode,
                                // and every edit mode in the analysis modes other than Parameter.
                                dragIndex = -1;

                                //新規パラメータエリア内では
                                double high = pianoRollPanel.ViewportHeight - Definition.GraphMarginTop - Definition.GraphMarginBottom; // pianoRollPanel全体の高さからパラメータ表示行の上下の余白分を引いた高さ
                                // high and elementOffsetPos are the defaults for the C0, VibAmp,
                                // VibFrq and Alpha graphs. Each of these graphs is pinned to the
                                // viewport bottom and its value axis rises from elementOffsetPos
                                // over high pixels. LogF0 replaces both values with a pitch-based
                                // scale.
                                double elementOffsetPos = pianoRollPanel.ViewportHeight - Definition.GraphMarginBottom - 1; //pianoRollPanel全体の高さからパラメータ表示行の下の余白分を引いた高さ、移動(ParamMove)時の位置
                                // index is the parameter frame under the cursor: pointX is
                                // converted to a clock, GetTime converts that clock, and the
                                // result is divided by 5. If GetTime returns 52, index is 10.
                                int index = (int)(Score.GetTime((int)(Definition.PPQ * pointX / MeterWidth)) / 5);

                                if (editMode2 == EditMode.Select || editMode2 == EditMode.BulkSelect)
                                {
                                    // Holding Alt turns snapping off. Otherwise X is floored to
                                    // the quantize grid. With MeterWidth 40, Quantize 240 and
                                    // PPQ 960, the grid is 10 px, so an X of 37 becomes 30.
                                    if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                                    {
                                        double quantizedWidth = MeterWidth * Quantize / Definition.PPQ;
                                        pointX = Math.Floor(pointX / quantizedWidth) * quantizedWidth;
                                    }
                                    // pointClock is taken from the snapped X, so the
                                    // inside-selection test below works on the grid position and
                                    // not on the raw cursor.
                                    int pointClock = (int)(pointX * Definition.PPQ / MeterWidth);

                                    // 選択範囲内ではパラメータの移動
                                    if (RangeSelectionMode != RangeSelectionModeKind.None && pointClock >= RangeSelectionClock && pointClock < RangeSelectionClock + RangeSelectionDuration && index >= 0)
                                    {
                                        // Inside an existing range selection, a press within
                                        // PitchEditHitTestRange pixels of the drawn curve at index
                                        // starts a ParamMove drag. A miss, or a press outside the
                                        // selection, falls through to a fresh area selection
                                        // below.
                                        switch (AnalyzeMode)
                                        {
                                            case AnalyzeModeKind.LogF0:
                                                // LogF0 and the two vibrato cases skip frames where
                                                // both the edited and the base value are unset,
                                                // since no curve point is drawn there to hit. C0 and
                                                // Alpha make no such check.
                                                if (index < Score.NewLogF0.Length && (Score.NewLogF0[index] != Definition.FORCEDPARAM_DONTOVERWRITE || Score.BaseLogF0[index] != Definition.FORCEDPARAM_DONTOVERWRITE))
                                                {
                                                    // LogF0 is drawn on the pitch grid. Its height is
                                                    // NoteHeight * PitchRawBottom and its baseline moves
                                                    // with the vertical scroll, unlike the other graphs,
                                                    // which stay pinned to the viewport bottom.
                                                    high = NoteHeight * Definition.PitchRawBottom;
                                                    elementOffsetPos = high - pianoRollScrollViewer.VerticalOffset + NoteHeight / 2d + 0.5;
                                                    // The shown value is the edited one if it is set,
                                                    // otherwise the base value.
                                                    double org = Score.NewLogF0[index] == Definition.FORCEDPARAM_DONTOVERWRITE ? Score.BaseLogF0[index] : Score.NewLogF0[index];
                                                    // Maps the value to a viewport Y. LogF0Min sits at
                                                    // elementOffsetPos, and a full LogF0Range rises high
                                                    // pixels above it, so a value halfway up the range
                                                    // lands high/2 above the baseline.
                                                    double logF0Y = elementOffsetPos - ((org - Definition.LogF0Min) * high / Definition.LogF0Range);
                                                    // The hit band is half-open, from logF0Y -
                                                    // PitchEditHitTestRange inclusive to logF0Y +
                                                    // PitchEditHitTestRange exclusive, and it is
                                                    // measured in viewport Y, not content Y.
                                                    if (e.GetPosition(pianoRollPanel).Y < logF0Y + Definition.PitchEditHitTestRange &&
                                                        e.GetPosition(pianoRollPanel).Y >= logF0Y - Definition.PitchEditHitTestRange)
                                                    {
                                                        // The ParamMove drag starts at the snapped content X
                                                        // (raw X when Alt is held) and the content Y.
                                                        isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.ParamMove);
                                                    }
                                                }
                                                break;
                                            case AnalyzeModeKind.C0:
                                                if (index < Score.NewC0.Length)
                                                {
                                                    // C0 uses the same edited-or-base choice, with the
                                                    // default viewport-bottom scale and the
                                                    // C0Min/C0Range mapping.
                                                    double org = Score.NewC0[index] == Definition.FORCEDPARAM_DONTOVERWRITE ? Score.BaseC0[index] : Score.NewC0[index];
                                                    double c0Y = elementOffsetPos - ((org - Definition.C0Min) * high / Definition.C0Range);
                                                    if (e.GetPosition(pianoRollPanel).Y < c0Y + Definition.PitchEditHitTestRange &&
                                                        e.GetPosition(pianoRollPanel).Y >= c0Y - Definition.PitchEditHitTestRange)
                                                    {
                                                        isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.ParamMove);
                                                    }
                                                }
                                                break;
                                            case AnalyzeModeKind.VibAmp:
                                                if (index < Score.NewVibAmp.Length && (Score.NewVibAmp[index] != Definition.FORCEDPARAM_DONTOVERWRITE || Score.BaseVibAmp[index] != Definition.FORCEDPARAM_DONTOVERWRITE))
                                                {
                                                    // VibAmp repeats the LogF0 pattern on the default
                                                    // scale, using VibAmpMin and VibAmpRange.
                                                    double org = Score.NewVibAmp[index] == Definition.FORCEDPARAM_DONTOVERWRITE ? Score.BaseVibAmp[index] : Score.NewVibAmp[index];
                                                    double vibAmpY = elementOffsetPos - ((org - Definition.VibAmpMin) * high / Definition.VibAmpRange);
                                                    if (e.GetPosition(pianoRollPanel).Y < vibAmpY + Definition.PitchEditHitTestRange &&
                                                        e.GetPosition(pianoRollPanel).Y >= vibAmpY - Definition.PitchEditHitTestRange)
                                                    {
                                                        isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.ParamMove);
                                                    }
                                                }
                                                break;
                                            case AnalyzeModeKind.VibFrq:
                                                if (index < Score.NewVibFrq.Length && (Score.NewVibFrq[index] != Definition.FORCEDPARAM_DONTOVERWRITE || Score.BaseVibFrq[index] != Definition.FORCEDPARAM_DONTOVERWRITE))
                                                {
                                                    // VibFrq repeats the same pattern with VibFrqMin and
                                                    // VibFrqRange.
                                                    double org = Score.NewVibFrq[index] == Definition.FORCEDPARAM_DONTOVERWRITE ? Score.BaseVibFrq[index] : Score.NewVibFrq[index];
                                                    double vibFrqY = elementOffsetPos - ((org - Definition.VibFrqMin) * high / Definition.VibFrqRange);
                                                    if (e.GetPosition(pianoRollPanel).Y < vibFrqY + Definition.PitchEditHitTestRange &&
                                                        e.GetPosition(pianoRollPanel).Y >= vibFrqY - Definition.PitchEditHitTestRange)
                                                    {
                                                        isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.ParamMove);
                                                    }
                                                }
                                                break;
                                            case AnalyzeModeKind.Alpha:
                                                {
                                                    // Alphaの場合
                                                    if (index < Score.NewAlpha.Length)
                                                    {
                                                        // Alpha has no edited-or-base choice here. The shown
                                                        // value is the edited entry plus the engine offset
                                                        // Score.CS7EngineAlpha, with no unset check.
                                                        double org = Score.NewAlpha[index] + Score.CS7EngineAlpha;

                                                        double alphaY = elementOffsetPos - ((org - Definition.AlphaMin) * high / Definition.AlphaRange);
                                                        if (e.GetPosition(pianoRollPanel).Y < alphaY + Definition.PitchEditHitTestRange &&
                                                            e.GetPosition(pianoRollPanel).Y >= alphaY - Definition.PitchEditHitTestRange)
                                                        {
                                                            isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.ParamMove);
                                                        }
                                                    }
                                                }
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    // A press that started no ParamMove, including every press
                                    // outside the selection, begins a new area selection at the
                                    // snapped X, with Y passed as 0.
                                    if (!isDragDone)
                                    {
                                        isDragDone = pianoRollPanel.DragStart(pointX, 0, PianoRollPanel.DragModeKind.Area);
                                        // BulkSelect makes a Bulk selection and Select a Single
                                        // one. The range starts empty at the press clock, and
                                        // RangeSelectionAdjustClock is reset.
                                        RangeSelectionMode = editMode2 == EditMode.BulkSelect ? RangeSelectionModeKind.Bulk : RangeSelectionModeKind.Single;
                                        // With pointX 30, MeterWidth 40 and PPQ 960, the selection
                                        // starts at clock 720.
                                        RangeSelectionClock = (int)(pointX * Definition.PPQ / MeterWidth);
                                        RangeSelectionDuration = 0;
                                        RangeSelectionAdjustClock = 0;
                                    }
                                }
                                else if (editMode2 == EditMode.Pen || editMode2 == EditMode.Line || editMode2 == EditMode.Eraser)
                                {
                                    // パラメータの描画
                                    ParameterTaskWait();
                                    // A negative frame index starts no drawing and sets no drag
                                    // state.
                                    if (index >= 0)
                                    {
                                        // Unlike the timing search, dragIndex here is the frame
                                        // under the cursor. The changed-index range starts empty,
                                        // as int.MaxValue and -1.
                                        dragIndex = index;
                                        minParameterIndex = int.MaxValue;
                                        maxParameterIndex = -1;
                                        // Each case turns the viewport Y back into a parameter
                                        // value with the inverse of the curve mapping, clamps it
                                        // to that parameter's range, stores it in dragValue,
                                        // starts a Param drag and then clones the array it edits
                                        // into prevParameter.
                                        double value;
                                        switch (AnalyzeMode)
                                        {
                                            case AnalyzeModeKind.LogF0:
                                                high = NoteHeight * Definition.PitchRawBottom;
                                                elementOffsetPos = high - pianoRollScrollViewer.VerticalOffset + NoteHeight / 2d + 0.5;
                                                // The unscrolled position.Y is used because
                                                // elementOffsetPos already includes the scroll
                                                // offset. With high 600, LogF0Range 3 and a press
                                                // 200 px above the baseline, value is LogF0Min + 1.
                                                value = (elementOffsetPos - position.Y) * Definition.LogF0Range / high + Definition.LogF0Min;
                                                // Clamping means a press above or below the graph
                                                // still yields the edge value, LogF0Max or LogF0Min.
                                                value = Math.Min(Definition.LogF0Max, Math.Max(Definition.LogF0Min, value));
                                                dragValue = value;
                                                isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                                // prevParameter is a snapshot of NewLogF0 taken
                                                // before the drag begins writing.
                                                prevParameter = (double[])Score.NewLogF0.Clone();
                                                break;
                                            case AnalyzeModeKind.C0:
                                                // C0 uses the default viewport-bottom scale and
                                                // clamps between C0Min and C0Max.
                                                value = (elementOffsetPos - position.Y) * Definition.C0Range / high + Definition.C0Min;
                                                value = Math.Min(Definition.C0Max, Math.Max(Definition.C0Min, value));
                                                dragValue = value;
                                                isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                                prevParameter = (double[])Score.NewC0.Clone();
                                                break;
                                            case AnalyzeModeKind.VibAmp:
                                                value = (elementOffsetPos - position.Y) * Definition.VibAmpRange / high + Definition.VibAmpMin;
                                                // The vibrato cases clamp their top at Min + Range
                                                // instead of a separate maximum.
                                                value = Math.Min(Definition.VibAmpMin + Definition.VibAmpRange, Math.Max(Definition.VibAmpMin, value));
                                                dragValue = value;
                                                isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                                prevParameter = (double[])Score.NewVibAmp.Clone();
                                                break;
                                            case AnalyzeModeKind.VibFrq:
                                                value = (elementOffsetPos - position.Y) * Definition.VibFrqRange / high + Definition.VibFrqMin;
                                                value = Math.Min(Definition.VibFrqMin + Definition.VibFrqRange, Math.Max(Definition.VibFrqMin, value));
                                                dragValue = value;
                                                isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                                prevParameter = (double[])Score.NewVibFrq.Clone();
                                                break;
                                            case AnalyzeModeKind.Alpha:
                                                value = (elementOffsetPos - position.Y) * Definition.AlphaRange / high + Definition.AlphaMin;
                                                // Alpha is clamped between AlphaMin and AlphaMax.
                                                // The value stored in dragValue is on the same scale
                                                // as the hit test above, which includes
                                                // CS7EngineAlpha.
                                                value = Math.Min(Definition.AlphaMax, Math.Max(Definition.AlphaMin, value));
                                                dragValue = value;
                                                isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Param);
                                                prevParameter = (double[])Score.NewAlpha.Clone();
                                                break;
                                            // Any other analysis mode sets no drag value and
                                            // starts no drag.
                                            default:
                                                break;
                                        }
                                    }
                                }
                            }
                            if (isDragDone)
                            {
                                // Capturing the mouse sends the rest of the gesture's mouse events
                                // to the piano roll, even when the pointer leaves it.
                                Mouse.Capture(pianoRollPanel);
                            }
                        }
                        else
                        {
                            //歌詞入力、ノート編集エリア内では
                            ScoreNote ScoreNote = Score.CheckNotePosition(pointX, pointY);
                            // In note editing, eraser mode deletes the clicked note right away,
                            // while every other mode starts a drag.
                            if (editMode2 != EditMode.Eraser)
                            { // 消しゴムモード以外で
                                if (ScoreNote != null)
                                { // ノートの上にカーソルがあれば
                                    //ノートのサイズの変更方法を変える
                                    double noteX = MeterWidth * ScoreNote.Clock / Definition.PPQ;
                                    // noteX and noteWidth convert the note's clock and duration
                                    // into content pixels. With MeterWidth 40 and PPQ 960, a note
                                    // at clock 1920 with duration 480 spans X 80 to 100.
                                    double noteWidth = MeterWidth * ScoreNote.Duration / Definition.PPQ;
                                    double noteMaxX = noteX + noteWidth;
                                    // The grip width is SelectedNoteResizeWidth for wide notes,
                                    // and noteWidth / SelectedNoteResizeThreshold for notes
                                    // narrower than 8 times the threshold. With a threshold of 4,
                                    // a 20 px note gets 5 px grips, which leaves a 10 px middle
                                    // for moving.
                                    double gripWidth = noteWidth < 8 * SelectedNoteResizeThreshold ? noteWidth / SelectedNoteResizeThreshold : SelectedNoteResizeWidth;

                                    // The left grip is tested first, so where the two grips
                                    // overlap on a tiny note, the left edge wins.
                                    if (pointX >= noteX && pointX < noteX + gripWidth)
                                    {
                                        RangeSelectionMode = RangeSelectionModeKind.None;
                                        // Resize drags start at the note's edge X rather than at
                                        // the cursor, and they cancel any range selection.
                                        isDragDone = pianoRollPanel.NoteDragStart(noteX, pointY, PianoRollPanel.DragModeKind.SizeW, ScoreNote);      // サイズ左端編集
                                    }
                                    else if (pointX >= noteMaxX - gripWidth && pointX < noteMaxX)
                                    {
                                        RangeSelectionMode = RangeSelectionModeKind.None;
                                        isDragDone = pianoRollPanel.NoteDragStart(noteMaxX, pointY, PianoRollPanel.DragModeKind.SizeE, ScoreNote);          // サイズ右端編集
                                    }
                                    else
                                    {
                                        // When editMode is BulkSelect and there is no range
                                        // selection, moving a note first opens an empty Bulk range
                                        // at clock 0.
                                        if (editMode == EditMode.BulkSelect && RangeSelectionMode == RangeSelectionModeKind.None)
                                        {
                                            RangeSelectionMode = RangeSelectionModeKind.Bulk;
                                            RangeSelectionDuration = RangeSelectionAdjustClock = RangeSelectionClock = 0;
                                        }
                                        isDragDone = pianoRollPanel.NoteDragStart(pointX, pointY, PianoRollPanel.DragModeKind.Move, ScoreNote);             // サイズ移動
                                        // This runs after NoteDragStart, so it is the last write
                                        // to DragNoteDirection on this press.
                                        if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0) pianoRollPanel.DragNoteDirection = PianoRollPanel.DragDirection.None; //shiftを押したら方向固定
                                    }

                                    // The selection is updated after the drag has started. Right
                                    // Ctrl toggles the note; left Ctrl is not checked, because
                                    // GetKeyStates is asked only for Key.RightCtrl. Shift extends
                                    // the selection, and a plain press on an unselected note
                                    // selects only that note. A plain press on a note that is
                                    // already selected leaves the selection unchanged.
                                    if ((Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0) // 右Ctrlが押されていれば
                                    {
                                        // Outside BulkSelect, each selection change drops the
                                        // range selection. In BulkSelect with a Bulk range, it
                                        // collapses the range to zero length instead.
                                        if (editMode2 != EditMode.BulkSelect)
                                        {
                                            RangeSelectionMode = RangeSelectionModeKind.None;
                                        }
                                        else if (RangeSelectionMode == RangeSelectionModeKind.Bulk)
                                        {
                                            RangeSelectionDuration = 0;
                                        }
                                        ScoreNote.IsSelected = !ScoreNote.IsSelected;
                                        // Toggling can leave nothing selected, so the audition
                                        // button follows the selected-note count.
                                        auditionButton.IsEnabled = Score.CountSelectedNote() > 0;
                                    }
                                    else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                                    {
                                        if (editMode2 != EditMode.BulkSelect)
                                        {
                                            RangeSelectionMode = RangeSelectionModeKind.None;
                                        }
                                        else if (RangeSelectionMode == RangeSelectionModeKind.Bulk)
                                        {
                                            RangeSelectionDuration = 0;
                                        }
                                        ScoreNote.IsSelected = true; // 通る
                                        // The clicked note is selected before
                                        // SelectNoteSelectedArea runs.
                                        Score.SelectNoteSelectedArea();
                                        auditionButton.IsEnabled = true;
                                    }
                                    else if (!ScoreNote.IsSelected)
                                    {
                                        if (editMode2 != EditMode.BulkSelect)
                                        {
                                            RangeSelectionMode = RangeSelectionModeKind.None;
                                        }
                                        else if (RangeSelectionMode == RangeSelectionModeKind.Bulk)
                                        {
                                            RangeSelectionDuration = 0;
                                        }
                                        // All notes are cleared before the clicked note is
                                        // selected.
                                        Score.UnselectAllNote();
                                        ScoreNote.IsSelected = true;
                                        auditionButton.IsEnabled = true;
                                    }
                                    // With a Bulk range active, a zero-length range first gets
                                    // SelectRangeSelectedNote(0, 0), and then SelectElement is
                                    // called over RangeSelectionClock and RangeSelectionDuration.
                                    if (RangeSelectionMode == RangeSelectionModeKind.Bulk)
                                    {
                                        if (RangeSelectionDuration == 0)
                                        {
                                            SelectRangeSelectedNote(0, 0);
                                        }
                                        Score.SelectElement(RangeSelectionClock, RangeSelectionDuration, true);
                                    }
                                    // With auto playback on, clickDispatcherTimer starts with its
                                    // audition flag set. The second press of a double click stops
                                    // this timer in the final else branch.
                                    if (IsAutoPlayback)
                                    {
                                        clickDispatcherTimerIsAudition = true;
                                        clickDispatcherTimer.Start();
                                    }
                                    // dragBeginPoint stores the viewport position, not the content
                                    // position.
                                    dragBeginPoint = position;
                                }
                                else
                                { // ノートの上にカーソルがなければ
                                    // A press on empty space deselects every note, disables the
                                    // audition button and unchecks it at the end of this branch.
                                    Score.UnselectAllNote();
                                    auditionButton.IsEnabled = false;
                                    if (editMode2 == EditMode.BulkSelect)
                                    {
                                        // This is the same quantize snap as in the parameter area
                                        // selection, and it is skipped while Alt is held.
                                        if ((Keyboard.Modifiers & ModifierKeys.Alt) == 0)
                                        {
                                            double quantizedWidth = MeterWidth * Quantize / Definition.PPQ;
                                            pointX = Math.Floor(pointX / quantizedWidth) * quantizedWidth;
                                        }
                                        isDragDone = pianoRollPanel.DragStart(pointX, 0, PianoRollPanel.DragModeKind.Area);
                                        RangeSelectionMode = RangeSelectionModeKind.Bulk;
                                        RangeSelectionClock = (int)(pointX * Definition.PPQ / MeterWidth);
                                        RangeSelectionDuration = 0;
                                        RangeSelectionAdjustClock = 0;
                                    }
                                    else
                                    {
                                        // Select mode starts a Select drag; any other non-eraser
                                        // mode reaching this point starts a Create drag at the raw
                                        // cursor position.
                                        RangeSelectionMode = RangeSelectionModeKind.None;
                                        if (editMode2 == EditMode.Select)
                                        {
                                            isDragDone = pianoRollPanel.NoteDragStart(pointX, pointY, PianoRollPanel.DragModeKind.Select);
                                        }
                                        else
                                        {
                                            isDragDone = pianoRollPanel.NoteDragStart(pointX, pointY, PianoRollPanel.DragModeKind.Create);
                                        }
                                    }
                                    auditionButton.IsChecked = false;
                                }
                                if (isDragDone)
                                {
                                    Mouse.Capture(pianoRollPanel);
                                }
                            }
                            else
                            { // 消しゴムモード中（クリックで削除）
                                // All notes are unselected first, so the hit note is the only
                                // selected note when DeleteSelectedElement runs.
                                // UpdateTotalSeconds follows the deletion.
                                Score.UnselectAllNote();
                                if (ScoreNote != null)
                                {
                                    ScoreNote.IsSelected = true;
                                    Score.DeleteSelectedElement(true);
                                    UpdateTotalSeconds();
                                    // The audition button follows the selected-note count left
                                    // after the deletion.
                                    auditionButton.IsEnabled = Score.CountSelectedNote() > 0;
                                }
                                else
                                {
                                    RangeSelectionMode = RangeSelectionModeKind.None;
                                    auditionButton.IsEnabled = false;
                                }
                                auditionButton.IsChecked = false;
                                // An Erase drag starts whether or not a note was hit.
                                isDragDone = pianoRollPanel.DragStart(pointX, pointY, PianoRollPanel.DragModeKind.Erase);
                                if (isDragDone)
                                {
                                    Mouse.Capture(pianoRollPanel);
                                }
                            }

                            // Both panels redraw after every note-area press, including eraser
                            // clicks.
                            pianoRollPanel.InvalidateVisual();
                            pianoInfoPanel.InvalidateVisual();

                            // Keyboard focus returns to the scroll viewer after every note-area
                            // press.
                            Keyboard.Focus(pianoRollScrollViewer);
                        }
                    }
                }
                else
                {
                    //ピアノロールのキャプチャ中、もしくは歌詞編集TextBoxでもScrollViewerにフォーカスを与えないと
                    //キーボードからの操作が出来ない。
                    if (!pianoRollScrollViewer.IsKeyboardFocused && e.Source != lyricTextBox)
                        Keyboard.Focus(pianoRollScrollViewer);

                    //拍子、調子、ダイナミクスエリアの次に
                    if (e.Source == pianoInfoPanel)
                    {
                        // isScale marks presses that fell through the rows without a hit. Those
                        // presses start a Scale drag at the end.
                        bool isScale = false;
                        Point position = e.GetPosition(pianoInfoPanel);

                        // During playback, no ruler editing happens. The timer starts with its
                        // audition flag cleared, and the Scale drag below still starts because
                        // IsPlay is true.
                        if (IsPlay)
                        {
                            //再生中はカーソル移動
                            clickDispatcherTimerIsAudition = false;
                            clickDispatcherTimer.Start();
                        }
                        else
                        {
                            // Hit tests along X use content coordinates, while the viewport
                            // position.Y chooses the ruler row.
                            double xPos = position.X + pianoInfoScrollViewer.HorizontalOffset;
                            double yPos = position.Y + pianoInfoScrollViewer.VerticalOffset;

                            //時刻表示エリア内では、スタート、エンドマーカーをマウスで移動
                            double high = 19;
                            // Ruler rows stack downward from Y 19, each enabled row 20 px tall,
                            // and a hidden row takes no space. With tempo and key shown but beat
                            // hidden, tempoTop is 39, beatTop is 39 and keyTop is 59.
                            double tempoTop = IsTempoRulerChecked ? high + 20 : high;
                            double beatTop = IsBeatRulerChecked ? tempoTop + 20 : tempoTop;
                            double keyTop = IsKeyRulerChecked ? beatTop + 20 : beatTop;
                            // The marker test comes before the tempo row test, so Y 19 to 23 goes
                            // to the markers even though the tempo row starts at 19.
                            if (position.Y < 24)
                            {
                                //エンド・スタートマーカーからのクリック
                                double p0 = StartMarker * MeterWidth / Definition.PPQ;
                                // The end marker's grab area lies to the left of EndMarker's
                                // pixel. With EndMarker 3840, MeterWidth 40 and PPQ 960, the
                                // marker sits at X 160 and its grab area runs from 160 -
                                // StartEndMarkerWidth up to 160.
                                double p1 = EndMarker * MeterWidth / Definition.PPQ - StartEndMarkerWidth;
                                // The start marker is tested before the end marker, so where their
                                // grab areas overlap, the start marker wins. Each marker also
                                // needs its enable flag and a Y below
                                // StartEndMarkerMeasurementHeight.
                                if ((position.Y < StartEndMarkerMeasurementHeight) && IsStartMarkerEnable && (xPos >= p0 && xPos < p0 + StartEndMarkerWidth))
                                {
                                    pianoInfoPanel.DragStart(xPos, yPos, PianoInfoPanel.DragModeKind.StartMarker);
                                    Mouse.Capture(pianoInfoPanel);
                                }
                                else if ((position.Y < StartEndMarkerMeasurementHeight) && IsEndMarkerEnable && (xPos >= p1 && xPos < p1 + StartEndMarkerWidth))
                                {
                                    pianoInfoPanel.DragStart(xPos, yPos, PianoInfoPanel.DragModeKind.EndMarker);
                                    Mouse.Capture(pianoInfoPanel);
                                }
                                else
                                {
                                    // A press in the marker row that misses both markers becomes a
                                    // Scale drag.
                                    isScale = true;
                                }
                            }
                            else if (IsTempoRulerChecked && position.Y >= high && position.Y < tempoTop)
                            {
                                //テンポ表示エリア

                                Score.UnselectAllBeat();
                                // A press in a ruler row clears the other three rulers'
                                // selections; the row's own selection is handled by the modifier
                                // rules below.
                                Score.UnselectAllKey();
                                Score.UnselectAllDynamics();

                                // A null result is treated as a miss in the tempo row.
                                ScoreTempo ScoreTempo = Score.CheckTempoPosition(xPos);
                                if (ScoreTempo != null)
                                { // テンポ表示の上にカーソルがあれば

                                    if (editMode2 != EditMode.Eraser)
                                    {
                                        // The drag starts before the selection changes, and
                                        // NewClock is reset to Clock on each press.
                                        pianoInfoPanel.DragStart(xPos, yPos, PianoInfoPanel.DragModeKind.Tempo, ScoreTempo);

                                        ScoreTempo.NewClock = ScoreTempo.Clock;
                                        // Tempo marks follow the same modifier rules as notes:
                                        // right Ctrl toggles, Shift selects the mark and calls
                                        // SelectTempoSelectedArea, and a plain press on an
                                        // unselected mark selects only that mark.
                                        if ((Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0) // 右Ctrlが押されていれば
                                        {
                                            ScoreTempo.IsSelected = !ScoreTempo.IsSelected;
                                        }
                                        else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                                        {
                                            ScoreTempo.IsSelected = true; // 通る
                                            Score.SelectTempoSelectedArea();
                                        }
                                        else if (!ScoreTempo.IsSelected)
                                        {
                                            Score.UnselectAllTempo();
                                            ScoreTempo.IsSelected = true;
                                        }
                                        Mouse.Capture(pianoInfoPanel);
                                    }
                                    else
                                    {
                                        // In eraser mode, an unselected mark replaces the tempo
                                        // selection, while a selected mark keeps the current
                                        // selection. DeleteSelectedElement then runs, followed by
                                        // UpdateTotalSeconds.
                                        if (!ScoreTempo.IsSelected)
                                        {
                                            Score.UnselectAllTempo();
                                            ScoreTempo.IsSelected = true;
                                        }
                                        Score.DeleteSelectedElement(true);
                                        UpdateTotalSeconds();
                                    }
                                    // Any hit on a tempo mark clears the note selection and the
                                    // range selection and disables the audition button.
                                    Score.UnselectAllNote();
                                    RangeSelectionMode = RangeSelectionModeKind.None;
                                    auditionButton.IsEnabled = false;

                                }
                                else
                                { // テンポ表示の上にカーソルがなければ
                                    // A miss in the tempo row clears the tempo selection and falls
                                    // back to a Scale drag.
                                    Score.UnselectAllTempo();
                                    isScale = true;
                                }
                            }
                            else if (IsBeatRulerChecked && position.Y >= tempoTop && position.Y < beatTop)
                            {
                                //拍子表示エリア

                                Score.UnselectAllTempo();
                                Score.UnselectAllKey();
                                Score.UnselectAllDynamics();

                                ScoreBeat ScoreBeat = Score.CheckBeatPosition(xPos);
                                if (ScoreBeat != null)
                                { // 拍子表示の上にカーソルがあれば

                                    if (editMode2 != EditMode.Eraser)
                                    {
                                        pianoInfoPanel.DragStart(xPos, yPos, PianoInfoPanel.DragModeKind.Beat, ScoreBeat);

                                        // Beat marks first refresh their measures from clocks, and
                                        // only then are NewMeasure and NewClock seeded from
                                        // Measure and Clock.
                                        Score.SetBeatMeasureFromClock();
                                        ScoreBeat.NewMeasure = ScoreBeat.Measure;
                                        ScoreBeat.NewClock = ScoreBeat.Clock;
                                        if ((Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0) // 右Ctrlが押されていれば
                                        {
                                            ScoreBeat.IsSelected = !ScoreBeat.IsSelected;
                                        }
                                        else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                                        {
                                            ScoreBeat.IsSelected = true; // 通る
                                            Score.SelectBeatSelectedArea();
                                        }
                                        else if (!ScoreBeat.IsSelected)
                                        {
                                            Score.UnselectAllBeat();
                                            ScoreBeat.IsSelected = true;
                                        }
                                        Mouse.Capture(pianoInfoPanel);
                                    }
                                    else
                                    {
                                        if (!ScoreBeat.IsSelected)
                                        {
                                            Score.UnselectAllBeat();
                                            ScoreBeat.IsSelected = true;
                                        }
                                        // Beat deletion runs only when BeatChangeCheck returns a
                                        // non-zero value. Otherwise the beat stays, though it
                                        // remains selected.
                                        if (BeatChangeCheck() != 0)
                                        {
                                            Score.DeleteSelectedElement(true);
                                            UpdateTotalSeconds();
                                        }
                                    }
                                    Score.UnselectAllNote();
                                    RangeSelectionMode = RangeSelectionModeKind.None;
                                    auditionButton.IsEnabled = false;
                                }
                                else
                                { // 拍子表示の上にカーソルがなければ
                                    Score.UnselectAllBeat();
                                    isScale = true;
                                }
                            }
                            else if (IsKeyRulerChecked && position.Y >= beatTop && position.Y < keyTop)
                            {
                                //調子表示エリア

                                Score.UnselectAllTempo();
                                Score.UnselectAllBeat();
                                Score.UnselectAllDynamics();

                                // The key row works the same way as the tempo row, using
                                // CheckKeyPosition, SelectKeySelectedArea and the key selection.
                                ScoreKey ScoreKey = Score.CheckKeyPosition(xPos);
                                if (ScoreKey != null)
                                { // 調表示の上にカーソルがあれば

                                    if (editMode2 != EditMode.Eraser)
                                    {
                                        pianoInfoPanel.DragStart(xPos, yPos, PianoInfoPanel.DragModeKind.Key, ScoreKey);

                                        ScoreKey.NewClock = ScoreKey.Clock;
                                        if ((Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0) // 右Ctrlが押されていれば
                                        {
                                            ScoreKey.IsSelected = !ScoreKey.IsSelected;
                                        }
                                        else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                                        {
                                            ScoreKey.IsSelected = true; // 通る
                                            Score.SelectKeySelectedArea();
                                        }
                                        else if (!ScoreKey.IsSelected)
                                        {
                                            Score.UnselectAllKey();
                                            ScoreKey.IsSelected = true;
                                        }
                                        Mouse.Capture(pianoInfoPanel);
                                    }
                                    else
                                    {
                                        if (!ScoreKey.IsSelected)
                                        {
                                            Score.UnselectAllKey();
                                            ScoreKey.IsSelected = true;
                                        }
                                        Score.DeleteSelectedElement(true);
                                        UpdateTotalSeconds();
                                    }
                                    Score.UnselectAllNote();
                                    RangeSelectionMode = RangeSelectionModeKind.None;
                                    auditionButton.IsEnabled = false;
                                }
                                else
                                { // 調表示の上にカーソルがなければ
                                    Score.UnselectAllKey();
                                    isScale = true;
                                }
                            }
                            else if (IsDynamicsRulerChecked && position.Y >= keyTop)
                            {
                                //ダイナミクス表示エリア

                                Score.UnselectAllTempo();
                                Score.UnselectAllBeat();
                                Score.UnselectAllKey();

                                // The dynamics row takes every Y from keyTop downward, and
                                // otherwise works the same way as the tempo row with the dynamics
                                // methods.
                                ScoreDynamics ScoreDynamics = Score.CheckDynamicsPosition(xPos);
                                if (ScoreDynamics != null)
                                { // ダイナミクス表示の上にカーソルがあれば
                                    if (editMode2 != EditMode.Eraser)
                                    {
                                        pianoInfoPanel.DragStart(xPos, yPos, PianoInfoPanel.DragModeKind.Dynamics, ScoreDynamics);

                                        ScoreDynamics.NewClock = ScoreDynamics.Clock;
                                        if ((Keyboard.GetKeyStates(Key.RightCtrl) & KeyStates.Down) > 0) // 右Ctrlが押されていれば
                                        {
                                            ScoreDynamics.IsSelected = !ScoreDynamics.IsSelected;
                                        }
                                        else if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0)
                                        {
                                            ScoreDynamics.IsSelected = true; // 通る
                                            Score.SelectDynamicsSelectedArea();
                                        }
                                        else if (!ScoreDynamics.IsSelected)
                                        {
                                            Score.UnselectAllDynamics();
                                            ScoreDynamics.IsSelected = true;
                                        }
                                        Mouse.Capture(pianoInfoPanel);
                                    }
                                    else
                                    {
                                        if (!ScoreDynamics.IsSelected)
                                        {
                                            Score.UnselectAllDynamics();
                                            ScoreDynamics.IsSelected = true;
                                        }
                                        Score.DeleteSelectedElement(true);
                                        UpdateTotalSeconds();
                                    }
                                    Score.UnselectAllNote();
                                    RangeSelectionMode = RangeSelectionModeKind.None;
                                    auditionButton.IsEnabled = false;
                                }
                                else
                                { // ダイナミクス表示の上にカーソルがなければ
                                    Score.UnselectAllDynamics();
                                    isScale = true;
                                }
                            }
                        }

                        // A Scale drag starts for every miss and for every press during playback.
                        // It uses viewport coordinates, unlike the marker and mark drags, and it
                        // records HorizontalSliderValue at the moment of the press.
                        if (isScale || IsPlay)
                        {
                            // pianoInfoDragDirection is reset to None at the start of each Scale
                            // drag.
                            pianoInfoDragDirection = DragDirection.None;
                            pianoInfoPanel.DragStart(position.X, position.Y, PianoInfoPanel.DragModeKind.Scale); //再生中はカーソル移動
                            dragBeginHorizontalSliderValue = HorizontalSliderValue;
                            Mouse.Capture(pianoInfoPanel);
                        }

                        // Both panels redraw after every info-panel press.
                        pianoInfoPanel.InvalidateVisual();
                        pianoRollPanel.InvalidateVisual();
                    }
                    else if (e.Source == pianoKeyPanel)
                    {
                        // ピアノキーボードをクリックした場合
                        if (!IsPlay && Score != null && Score.singer != null && (parameterTask == null || parameterTask.IsCompleted))
                        {
                            // A keyboard audition needs no playback, a loaded singer, and a
                            // parameterTask that is null or completed. NoteTested is raised before
                            // anything else.
                            NoteTested(this, EventArgs.Empty);
                            // A running audition is stopped first: synthesis stops, Score.isBusy
                            // and isAudition are cleared, and AuditionStoped is raised.
                            if (isAudition)
                            {
                                Score.SynthesizeStop();
                                Score.isBusy = false;
                                isAudition = false;
                                AuditionStoped(this, EventArgs.Empty);
                                // When the running audition was not a keyboard one, a Single range
                                // selection outside analysis mode is dropped and the audition
                                // button is unchecked.
                                if (!isKeyboardAudition)
                                {
                                    if (AnalyzeMode == AnalyzeModeKind.None && RangeSelectionMode == RangeSelectionModeKind.Single)
                                    {
                                        RangeSelectionMode = RangeSelectionModeKind.None;
                                    }
                                    if (auditionButton != null)
                                    {
                                        auditionButton.IsChecked = false;
                                    }
                                }
                            }
                            // isKeyboardAudition is set before AuditionStarted is raised, and
                            // isAudition is set last.
                            isKeyboardAudition = true;
                            AuditionStarted(this, EventArgs.Empty);
                            isAudition = true;
                        }
                    }
                }
            }
            else
            {
                //ダブルクリックの場合はDispatcherTimerを止める
                clickDispatcherTimer.Stop();
            }
        }
    }
}
