/*
 * Works out what the piano-roll cursor and the value tooltip should show while the pointer moves
 * over the analysis curve picked by AnalyzeMode. SetCursorToolTip finds the curve's sample under
 * the pointer, or in timing mode the nearest timing marker. It adds any ParamMove drag offset,
 * checks whether the pointer lies within a few pixels of the curve, and formats the value, its
 * difference from the base value, or both, as AnalyzeNavigationType asks. The result is applied
 * last: the cursor goes to pianoRollScrollViewer. During a parameter drag the text goes to
 * pianoRollPanel.NavigationNumeric; otherwise it goes to valueToolTip.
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
        #region イベントハンドラー

        /// <summary>
        /// Picks the cursor and tooltip text for one pointer position. point is compared against
        /// curve pixel positions, and point.Y + VerticalOffset is compared with DragBeginY. x is
        /// the horizontal content position, and index is the sample slot read from the Score
        /// arrays. height and bottom give the pixel span and baseline that curves use to map values
        /// to pixels; pitch mode replaces both. Every mode leaves str and isOpen unset when the
        /// pointer is not on the curve.
        /// </summary>
        private void SetCursorToolTip(Point point, double x, int index, double height, double bottom)
        {
            valueToolTip.HorizontalOffset = point.X;
            // Puts the tooltip 32 pixels below the pointer so it does not sit under the cursor.
            valueToolTip.VerticalOffset = point.Y + 32.0;
            // In Select and BulkSelect the cursor starts as null and only becomes SizeNS on a hit
            // inside the range selection. Other modes keep the viewer's current cursor unless pen
            // timing mode changes it.
            Cursor cursor = this.editMode2 == SongEditorControl.EditMode.Select || this.editMode2 == SongEditorControl.EditMode.BulkSelect ? (Cursor)null : this.pianoRollScrollViewer.Cursor;
            string str = (string)null;
            bool isOpen = false;
            // Each case exits with break once text is chosen, so only the tail after the switch
            // applies the results. Other AnalyzeMode values change nothing and leave the tooltip
            // closed.
            switch (this.AnalyzeMode)
            {
                case 1:
                    // Pitch mode ignores the height and bottom passed in. It derives both from
                    // NoteHeight so the pitch curve lines up with the note rows, centred on a row
                    // with a half-pixel shift.
                    height = this.NoteHeight * Definition.PitchRawBottom;
                    bottom = height - this.pianoRollScrollViewer.VerticalOffset + this.NoteHeight / 2.0 + 0.5;
                    // The sample is skipped when it is past the array, or when the New entry is
                    // -20000000000.0 and the Base entry is -10000000000.0 together. The curve has
                    // nothing to show there.
                    if (index < this.Score.NewLogF0.Length && (this.Score.NewLogF0[index] != -20000000000.0 || this.Score.BaseLogF0[index] != -10000000000.0))
                    {
                        // A New entry of -20000000000.0 makes the code fall back to the Base
                        // entry. A Base entry of -10000000000.0 then still blocks the hit test
                        // below.
                        double val1 = this.Score.NewLogF0[index] == -20000000000.0 ? this.Score.BaseLogF0[index] : this.Score.NewLogF0[index];
                        if (val1 != -10000000000.0)
                        {
                            if (this.pianoRollPanel.IsDragging && this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.ParamMove)
                                val1 += (this.pianoRollPanel.DragBeginY - (point.Y + this.pianoRollScrollViewer.VerticalOffset)) * Definition.LogF0Range / height;
                            // Maps the value to a pixel row by measuring upward from bottom.
                            // LogF0Min sits on bottom and LogF0Min + LogF0Range sits height pixels
                            // above it.
                            double num = bottom - (val1 - Definition.LogF0Min) * height / Definition.LogF0Range;
                            // A hit is a 16-pixel band centred on the curve, from num - 8 up to
                            // but not including num + 8.
                            if (point.Y < num + 8.0 && point.Y >= num - 8.0)
                            {
                                if (this.editMode2 == SongEditorControl.EditMode.Select || this.editMode2 == SongEditorControl.EditMode.BulkSelect)
                                {
                                    // Converts x into clock units by the factor 960 / MeterWidth.
                                    // It can then be checked against RangeSelectionClock and
                                    // RangeSelectionDuration, with the start included and the end
                                    // excluded.
                                    int num1 = (int)(x * 960.0 / this.MeterWidth);
                                    if (this.RangeSelectionMode != RangeSelectionModeKind.None && num1 >= this.RangeSelectionClock && num1 < this.RangeSelectionClock + this.RangeSelectionDuration)
                                        cursor = Cursors.SizeNS;
                                }
                                // With AnalyzeNavigationType 0 the cursor can still change, but no
                                // text is produced.
                                if (this.AnalyzeNavigationType != 0)
                                {
                                    isOpen = true;
                                    if (this.Score.BaseLogF0[index] == -10000000000.0)
                                    {
                                        // The curve value is a natural logarithm, so Math.Exp
                                        // turns it into hertz. For example, ln 440 ≈ 6.0868 prints
                                        // as 440.00Hz. This branch is taken when there is no base
                                        // to compare with.
                                        str = Math.Exp(val1).ToString("0.00Hz");
                                        break;
                                    }
                                    double num2 = val1 - this.Score.BaseLogF0[index];
                                    // Converts the log difference to the cents label by scaling by
                                    // 100 / Definition.LogF0Semitone.
                                    double num3 = (val1 - this.Score.BaseLogF0[index]) * 100.0 / Definition.LogF0Semitone;
                                    // Type 3 shows the difference alone, and adds a leading + when
                                    // it is not negative.
                                    if (this.AnalyzeNavigationType == 3)
                                    {
                                        str = string.Format(num2 < 0.0 ? "{0:F2}Cent" : "+{0:F2}Cent", (object)num3);
                                        break;
                                    }
                                    // Type 2 shows the difference in brackets before the value,
                                    // but only when the difference is nonzero. A zero difference,
                                    // and every other type, falls through to the plain value.
                                    if (this.AnalyzeNavigationType == 2 && num2 != 0.0)
                                    {
                                        double num4 = Math.Exp(val1);
                                        str = string.Format(num2 < 0.0 ? "({0:F0}Cent){1:F2}Hz" : "(+{0:F0}Cent){1:F2}Hz", (object)num3, (object)num4);
                                        break;
                                    }
                                    str = Math.Exp(val1).ToString("0.00Hz");
                                    break;
                                }
                                break;
                            }
                            break;
                        }
                        break;
                    }
                    break;
                case 2:
                    // Unlike the other curves, this one checks neither array entry against
                    // -10000000000.0; it tests only the array bound.
                    if (index < this.Score.NewC0.Length)
                    {
                        double val1 = this.Score.NewC0[index] == -20000000000.0 ? this.Score.BaseC0[index] : this.Score.NewC0[index];
                        if (this.pianoRollPanel.IsDragging && this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.ParamMove)
                            val1 += (this.pianoRollPanel.DragBeginY - (point.Y + this.pianoRollScrollViewer.VerticalOffset)) * Definition.C0Range / height;
                        double num = bottom - (val1 - Definition.C0Min) * height / Definition.C0Range;
                        if (point.Y < num + 8.0 && point.Y >= num - 8.0)
                        {
                            if (this.editMode2 == SongEditorControl.EditMode.Select || this.editMode2 == SongEditorControl.EditMode.BulkSelect)
                            {
                                int num1 = (int)(x * 960.0 / this.MeterWidth);
                                if (this.RangeSelectionMode != RangeSelectionModeKind.None && num1 >= this.RangeSelectionClock && num1 < this.RangeSelectionClock + this.RangeSelectionDuration)
                                    cursor = Cursors.SizeNS;
                            }
                            if (this.AnalyzeNavigationType != 0)
                            {
                                isOpen = true;
                                double num2 = val1 - this.Score.BaseC0[index];
                                // The value and its difference from BaseC0 are both scaled by 20 /
                                // Definition.Log10 and labelled dB. num2 keeps the unscaled
                                // difference, and only its sign and its zero test are used.
                                double num3 = val1 * 20.0 / Definition.Log10;
                                double num4 = num3 - this.Score.BaseC0[index] * 20.0 / Definition.Log10;
                                if (this.AnalyzeNavigationType == 3)
                                {
                                    str = string.Format(num2 < 0.0 ? "{0:F2}dB" : "+{0:F2}dB", (object)num4);
                                    break;
                                }
                                if (this.AnalyzeNavigationType == 2 && num2 != 0.0)
                                {
                                    str = string.Format(num2 < 0.0 ? "({0:F2}){1:F2}dB" : "(+{0:F2}){1:F2}dB", (object)num4, (object)num3);
                                    break;
                                }
                                // This line is reached for type 1, for any other nonzero type, and
                                // for type 2 with a zero difference.
                                str = num3.ToString("0.00dB");
                                break;
                            }
                            break;
                        }
                        break;
                    }
                    break;
                case 3:
                    if (index < this.Score.NewVibAmp.Length && (this.Score.NewVibAmp[index] != -20000000000.0 || this.Score.BaseVibAmp[index] != -10000000000.0))
                    {
                        double val1 = this.Score.NewVibAmp[index] == -20000000000.0 ? this.Score.BaseVibAmp[index] : this.Score.NewVibAmp[index];
                        if (val1 != -10000000000.0)
                        {
                            if (this.pianoRollPanel.IsDragging && this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.ParamMove)
                                val1 += (this.pianoRollPanel.DragBeginY - (point.Y + this.pianoRollScrollViewer.VerticalOffset)) * 200.0 / height;
                            double num = bottom - (val1 - 0.0) * height / 200.0;
                            if (point.Y < num + 8.0 && point.Y >= num - 8.0)
                            {
                                if (this.editMode2 == SongEditorControl.EditMode.Select || this.editMode2 == SongEditorControl.EditMode.BulkSelect)
                                {
                                    int num1 = (int)(x * 960.0 / this.MeterWidth);
                                    if (this.RangeSelectionMode != RangeSelectionModeKind.None && num1 >= this.RangeSelectionClock && num1 < this.RangeSelectionClock + this.RangeSelectionDuration)
                                        cursor = Cursors.SizeNS;
                                }
                                if (this.AnalyzeNavigationType != 0)
                                {
                                    isOpen = true;
                                    if (this.Score.BaseVibAmp[index] == -10000000000.0)
                                    {
                                        // Without a base value there is nothing to subtract, so
                                        // only the absolute amplitude is shown, whatever the
                                        // navigation type.
                                        str = val1.ToString("0.00Cent");
                                        break;
                                    }
                                    double num2 = val1 - this.Score.BaseVibAmp[index];
                                    if (this.AnalyzeNavigationType == 3)
                                    {
                                        str = string.Format(num2 < 0.0 ? "{0:F2}Cent" : "+{0:F2}Cent", (object)num2);
                                        break;
                                    }
                                    if (this.AnalyzeNavigationType == 2 && num2 != 0.0)
                                    {
                                        str = string.Format(num2 < 0.0 ? "({0:F2}){1:F2}Cent" : "(+{0:F2}){1:F2}Cent", num2, val1);
                                        break;
                                    }
                                    str = val1.ToString("0.00Cent");
                                    break;
                                }
                                break;
                            }
                            break;
                        }
                        break;
                    }
                    break;
                case 4:
                    if (index < this.Score.NewVibFrq.Length && (this.Score.NewVibFrq[index] != -20000000000.0 || this.Score.BaseVibFrq[index] != -10000000000.0))
                    {
                        double val1 = this.Score.NewVibFrq[index] == -20000000000.0 ? this.Score.BaseVibFrq[index] : this.Score.NewVibFrq[index];
                        if (val1 != -10000000000.0)
                        {
                            if (this.pianoRollPanel.IsDragging && this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.ParamMove)
                                val1 += (this.pianoRollPanel.DragBeginY - (point.Y + this.pianoRollScrollViewer.VerticalOffset)) * 8.0 / height;
                            double num = bottom - (val1 - 2.0) * height / 8.0;
                            if (point.Y < num + 8.0 && point.Y >= num - 8.0)
                            {
                                if (this.editMode2 == SongEditorControl.EditMode.Select || this.editMode2 == SongEditorControl.EditMode.BulkSelect)
                                {
                                    int num1 = (int)(x * 960.0 / this.MeterWidth);
                                    if (this.RangeSelectionMode != RangeSelectionModeKind.None && num1 >= this.RangeSelectionClock && num1 < this.RangeSelectionClock + this.RangeSelectionDuration)
                                        cursor = Cursors.SizeNS;
                                }
                                if (this.AnalyzeNavigationType != 0)
                                {
                                    isOpen = true;
                                    if (this.Score.BaseVibFrq[index] == -10000000000.0)
                                    {
                                        // As with amplitude, a missing base value gives the
                                        // absolute rate only.
                                        str = val1.ToString("0.00Hz");
                                        break;
                                    }
                                    double num2 = val1 - this.Score.BaseVibFrq[index];
                                    if (this.AnalyzeNavigationType == 3)
                                    {
                                        str = string.Format(num2 < 0.0 ? "{0:F2}Hz" : "+{0:F2}Hz", (object)num2);
                                        break;
                                    }
                                    if (this.AnalyzeNavigationType == 2 && num2 != 0.0)
                                    {
                                        str = string.Format(num2 < 0.0 ? "({0:F2}){1:F2}Hz" : "(+{0:F2}){1:F2}Hz", num2, val1);
                                        break;
                                    }
                                    str = val1.ToString("0.00Hz");
                                    break;
                                }
                                break;
                            }
                            break;
                        }
                        break;
                    }
                    break;
                case 5:
                    // Timing markers can only be grabbed in Pen and Line modes. In those modes the
                    // cursor is the pen unless a marker is hit.
                    if (this.editMode2 == SongEditorControl.EditMode.Pen || this.editMode2 == SongEditorControl.EditMode.Line)
                    {
                        cursor = Cursors.Pen;
                        // num1 walks TempoList, num2 is the start of the current tempo segment in
                        // seconds, and num3 is its start in clock units. num4 is the clock where
                        // the segment ends.
                        int num1 = 0;
                        double num2 = 0.0;
                        double num3 = 0.0;
                        double num4;
                        // With no tempo entries, the default tempo from settings covers the whole
                        // timeline.
                        double tempo = Score.TempoList.Count > 0 ? Score.TempoList[0].Tempo : Properties.Settings.Default.既定のテンポ;
                        int index1 = 0;
                        bool searching = true;
                        // Each outer pass handles one tempo segment. It then carries num2 and num3
                        // forward, so markers can be mapped from seconds to clock units one
                        // segment at a time.
                        while (searching)
                        {
                            double num5 = tempo;
                            // If no later entry has a different tempo, this value is used as the
                            // end of the last segment.
                            num4 = 982056960.0;
                            while (num1 < Score.TempoList.Count)
                            {
                                ScoreTempo tempo1 = Score.TempoList[num1++];
                                // Entries whose tempo equals the current one do not close the
                                // segment. Only a real change sets the boundary and the next
                                // segment's tempo.
                                if (num5 != tempo1.Tempo)
                                {
                                    num4 = tempo1.Clock;
                                    tempo = tempo1.Tempo;
                                    break;
                                }
                            }
                            // Segment length in seconds is clock span × 60 / tempo / 960. For
                            // example, 1920 clocks at tempo 120 give 1920 × 60 / 120 / 960 = 1
                            // second.
                            double val1 = (num4 - num3) * 60.0 / num5 / 960.0;
                            while (true)
                            {
                                // A marker's time uses the same New-or-Base fallback as the other
                                // curves. index1 carries over between segments, so each marker is
                                // examined once.
                                double num6 = this.Score.NewTiming[index1] == -20000000000.0 ? this.Score.BaseTiming[index1] : this.Score.NewTiming[index1];
                                // A marker at or past the segment's end belongs to a later tempo,
                                // so the outer loop moves on.
                                if (num6 >= num2 + val1)
                                    break;
                                // Inverts the segment formula to get the marker's clock, then
                                // scales it by MeterWidth / 960 into the same horizontal units as
                                // x.
                                double num7 = (num3 + num5 * 960.0 * (num6 - num2) / 60.0) * this.MeterWidth / 960.0;
                                // Markers are in time order, so once one lies 4 or more pixels
                                // right of the pointer, none further on can be hit.
                                if (num7 >= x + 4.0)
                                {
                                    searching = false;
                                    break;
                                }
                                // A marker is hit within 4 pixels either side of x. Every fifth
                                // marker (index1 of 4, 9, 14 and so on) can be grabbed at any
                                // height. The others can only be grabbed above a band of 32 pixels
                                // plus LyricFontSize at the bottom of the viewport.
                                if (((index1 + 1) % 5 == 0 || point.Y < this.pianoRollPanel.ViewportHeight - (16.0 + this.LyricFontSize + 16.0)) && x < num7 + 4.0 && x >= num7 - 4.0)
                                {
                                    cursor = Cursors.SizeWE;
                                    searching = false;
                                    if (this.AnalyzeNavigationType != 0)
                                    {
                                        isOpen = true;
                                        // The difference from BaseTiming is in seconds, and it
                                        // uses the same type 3, type 2 and plain formats as the
                                        // other curves.
                                        double num8 = num6 - this.Score.BaseTiming[index1];
                                        if (this.AnalyzeNavigationType == 3)
                                            str = string.Format(num8 < 0.0 ? "{0:F2}sec" : "+{0:F2}sec", (object)num8);
                                        else if (this.AnalyzeNavigationType == 2 && num8 != 0.0)
                                            str = string.Format(num8 < 0.0 ? "({0:F2}){1:F2}sec" : "(+{0:F2}){1:F2}sec", (object)num8, (object)num6);
                                        else
                                            str = num6.ToString("0.00'sec'");
                                    }
                                    // Leaves the marker loop; searching is already false, so the
                                    // outer loop ends after advancing its segment state.
                                    break;
                                }
                                ++index1;
                                // Running past the last marker ends the search with no hit.
                                if (index1 >= this.Score.BaseTiming.Length)
                                {
                                    searching = false;
                                    break;
                                }
                            }
                            num2 += val1;
                            num3 = num4;
                        }
                    }
                    break;
                case 6:
                    if (index < this.Score.NewAlpha.Length)
                    {
                        // Alpha is shown with CS7EngineAlpha added, so the hit position and the
                        // absolute text include the engine's offset.
                        double val1 = this.Score.NewAlpha[index] + this.Score.CS7EngineAlpha;
                        if (this.pianoRollPanel.IsDragging && this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.ParamMove)
                            val1 += (this.pianoRollPanel.DragBeginY - (point.Y + this.pianoRollScrollViewer.VerticalOffset)) * Definition.AlphaRange / height;
                        double num = bottom - (val1 - Definition.AlphaMin) * height / Definition.AlphaRange;
                        if (point.Y < num + 8.0 && point.Y >= num - 8.0)
                        {
                            if (this.editMode2 == SongEditorControl.EditMode.Select || this.editMode2 == SongEditorControl.EditMode.BulkSelect)
                            {
                                int num1 = (int)(x * 960.0 / this.MeterWidth);
                                if (this.RangeSelectionMode != RangeSelectionModeKind.None && num1 >= this.RangeSelectionClock && num1 < this.RangeSelectionClock + this.RangeSelectionDuration)
                                    cursor = Cursors.SizeNS;
                            }
                            if (this.AnalyzeNavigationType != 0)
                            {
                                isOpen = true;
                                // Taking the offset back out gives the part that belongs to the
                                // score, and the difference formats use that part.
                                double num1 = val1 - this.Score.CS7EngineAlpha;
                                if (this.AnalyzeNavigationType == 3)
                                {
                                    str = string.Format(num1 < 0.0 ? "{0:F2}" : "+{0:F2}", num1);
                                    break;
                                }
                                // num1 != val1 holds exactly when CS7EngineAlpha is nonzero. The
                                // bracketed pair is shown only when the offset and the score part
                                // are both nonzero.
                                if (this.AnalyzeNavigationType == 2 && num1 != 0.0 && num1 != val1)
                                {
                                    string str1 = string.Format(num1 < 0.0 ? "({0:F2})" : "(+{0:F2})", num1);
                                    string str2 = string.Format(val1 < 0.0 ? "{0:F2}" : "+{0:F2}", val1);
                                    str = str1 + str2;
                                    break;
                                }
                                // Alpha always carries an explicit sign, so values of zero and
                                // above print with +.
                                str = string.Format(val1 < 0.0 ? "{0:F2}" : "+{0:F2}", val1);
                                break;
                            }
                            break;
                        }
                        break;
                    }
                    break;
            }
            // The cursor is written even when no case matched, which clears or keeps it as set at
            // the start.
            this.pianoRollScrollViewer.Cursor = cursor;
            if (this.pianoRollPanel.IsDragging)
            {
                // During a Param or ParamMove drag the tooltip stays closed, and the text is drawn
                // by the piano-roll panel itself.
                if (this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.Param || this.pianoRollPanel.DragMode == PianoRollPanel.DragModeKind.ParamMove)
                {
                    this.valueToolTip.IsOpen = false;
                    // When the panel has no text and there is none to set, the redraw is skipped
                    // to avoid work on each pointer move.
                    if (this.pianoRollPanel.NavigationNumeric == null && str == null)
                        return;
                    this.pianoRollPanel.NavigationNumeric = str;
                    this.pianoRollPanel.InvalidateVisual();
                    return;
                }
            }
            // Content is only replaced when the tooltip will open, so a closing tooltip keeps its
            // previous text.
            if (isOpen)
                this.valueToolTip.Content = (object)str;
            this.valueToolTip.IsOpen = isOpen;
        }

        #endregion イベントハンドラー
    }
}
