/*
 * Command handlers for the song editor control, which switch drawing modes, open lyric, fill,
 * measure and note dialogs, toggle analysis reference flags, size the ruler rows and drive the
 * phonetic input window. InsertMeasure and DeleteMeasure do the real editing inside
 * MementoAllScore: they shift the clocks of tempo, beat and score elements, trim or remove notes
 * and resize parameter arrays. Then they clear the selection and redraw the piano roll and info
 * panels. Edits apply to every score in ScoreDictionary when IsTargetAllMeasure is set, and
 * otherwise only to the current Score, whose tempo and beat lists are shared across the loop.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Media;
using System.ComponentModel;
using CytaVan.SongEditorControl.Models;
using System;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using CytaVan.Audio;
using CytaVan.ToolBarControl;

namespace CytaVan.SongEditorControl
{
	/// <summary>
	/// SongEditorControl.xaml の相互作用ロジック
	/// </summary>
	public partial class SongEditorControl : UserControl, INotifyPropertyChanged
	{
		/// <summary>
		/// When the pen button is already checked, SetPenMode is called directly; otherwise the
		/// mode changes only through setting IsPenButtonChecked. The line and eraser handlers
		/// follow the same pattern.
		/// </summary>
		public void ExecutedPenModeCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsPenButtonChecked) {
				SetPenMode();
			}
			IsPenButtonChecked = true;
		}

		private void ExecutedLineModeCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsLineButtonChecked) {
				SetLineMode();
			}
			IsLineButtonChecked = true;
		}

		public void ExecutedEraserModeCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (IsEraserButtonChecked) {
				SetEraserMode();
			}
			IsEraserButtonChecked = true;
		}

		public void ExecutedAuditionCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (auditionButton != null) {
				auditionButton.IsChecked = true;
			}
		}

		/// <summary>
		/// Enablement mirrors the audition button's own IsEnabled state.
		/// </summary>
		private void AuditionCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = auditionButton.IsEnabled;
		}

		/// <summary>
		/// Raises NoteTested and cancels audition before the modal dialog opens. A Japanese score
		/// gets LyricDialogJa and any other language gets LyricDialog; the roll is redrawn however
		/// the dialog closes.
		/// </summary>
		public void ExecutedLyricCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (Score != null) {
				NoteTested.Invoke(this, EventArgs.Empty);
				AuditionCancel(true);
				if (Score.Language == Language.Japanese) {
					LyricDialogJa dialog = new LyricDialogJa(Application.Current.MainWindow, Score, this);
					dialog.ShowDialog();

				} else {
					LyricDialog dialog = new LyricDialog(Application.Current.MainWindow, Score, this);
					dialog.ShowDialog();
				}
				pianoRollPanel.InvalidateVisual();
			}
		}

		private void LyricCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Needs edit mode (AnalyzeMode 0), no playback, and a score with at least one note.
			e.CanExecute = !IsPlay && AnalyzeMode == 0 && Score != null && Score.FirstNote != null;
		}

		public void ExecutedFillSpacesCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (Score != null) {
				FillSpacesDialog dialog = new FillSpacesDialog(Application.Current.MainWindow, Score, FillDuration);
				var ret = dialog.ShowDialog();
				// ShowDialog returns a nullable bool, so both false and null skip the redraw.
				if (ret == true) {
					pianoRollPanel.InvalidateVisual();
				}
			}
		}

		private void FillSpacesCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Enabled only when Score.TestFillSpaces reports something to fill.
			e.CanExecute = !IsPlay && AnalyzeMode == 0 && Score != null && Score.TestFillSpaces();
		}

		public void ExecutedExtendMeasureCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (Score != null && pianoRollPanel != null) {
				// Widens the roll by a fixed 10 through ExtendExtentWidth, leaving the score data
				// unchanged.
				pianoRollPanel.ExtendExtentWidth(false, 10);
			}
		}

		private void SongCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = Score != null;
		}

		public void ExecutedInsertMeasureCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (Score != null && pianoRollPanel != null) {
				// The dialog receives this control, the score and the song cursor position.
				InsertMeasureDialog dialog = new InsertMeasureDialog(Application.Current.MainWindow, Score, SongCursor, this);
				dialog.ShowDialog();
			}
		}

		public void ExecutedDeleteMeasureCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (Score != null && pianoRollPanel != null) {
				DeleteMeasureDialog dialog = new DeleteMeasureDialog(Application.Current.MainWindow, Score, SongCursor, this);
				dialog.ShowDialog();
			}
		}

		/// <summary>
		/// Returns false while playing or when the inserted measures would push the last measure
		/// past Definition.MeasureMax; otherwise returns true. Which scores change depends on
		/// IsTargetAllMeasure.
		/// </summary>
		internal bool InsertMeasure(int measure, int length, bool isAllTraks)
		{
			if (!IsPlay) {
				// Finds the measure that holds the last clock (MaxLength - 1), which is the
				// current end of the song.
				Score.GetLocation(Score.MaxLength - 1, out var tempMeasure, out var tempBeat, out var tempUnit, out var tempClock, out int totalLength);
				// For example, with a last measure of 40 and a length of 5, the insert is allowed
				// only if 40 <= MeasureMax - 5.
				if (tempMeasure <= Definition.MeasureMax - length) {
					// Inserting past the end only widens the view, with the end counted as at
					// least measure 32. Example: last measure 10, insert at 40 with length 4 gives
					// extend = 40 + 4 - 32 = 12.
					if (measure > tempMeasure) {
						int tempMeasureExtend = (tempMeasure < 32) ? 32 : tempMeasure;
						int extend = measure + length - tempMeasureExtend;
						pianoRollPanel.ExtendExtentWidth(false, extend);
					} else {
						// The previous override cursor is kept so it can be restored. Pending
						// parameter tasks are awaited and audition is cancelled before any data is
						// touched.
						Cursor target = Mouse.OverrideCursor;
						Mouse.OverrideCursor = Cursors.Wait;
						this.ParameterTaskWait();
						AuditionCancel(false);
						NoteTested.Invoke(this, EventArgs.Empty);
						this.MementoAllScore(() =>
						{
							int totalClock = Score.GetClock(measure, 0, 0);
							ScoreBeat tempBeatElem = Score.GetBeatElement(totalClock);
							// Uses 3840 clocks per whole note, so one measure is 3840 / BeatType *
							// Beats, with the integer division done first. Example: 4/4 gives 3840
							// and 6/8 gives 480 * 6 = 2880, each multiplied by the number of
							// measures.
							int wholeNoteLength = (3840 / tempBeatElem.BeatType * tempBeatElem.Beats) * length;
							// Time at the insertion point, divided by 5 and floored, gives the
							// start index passed to LengthenParameter5.
							int start = (int)Math.Floor(Score.GetTime(totalClock) / 5.0);
							ScoreTempo tempTempoElem = Score.GetTempoElement(totalClock);
							// Converts clocks to milliseconds at 960 clocks per beat, then to
							// steps of 5. Example: 3840 clocks at tempo 120 is 3840 * 60000 / 120
							// / 960 = 2000 ms, which gives 400 steps.
							int delta = (int)Math.Floor((double)wholeNoteLength * 60 * 1000 / tempTempoElem.Tempo / 960.0 / 5.0);
							foreach (var item in ScoreDictionary) {
								Score score = item.Value;
								if (IsTargetAllMeasure || score == Score) {
									// The tempo and beat lists come from the current Score and
									// change only on its pass, so they are shifted exactly once.
									foreach (ScoreTempo elem in Score.TempoList) {
										if (score == Score && elem.Clock > totalClock) {
											elem.Clock += wholeNoteLength;
										}
									}
									foreach (ScoreBeat elem in Score.BeatList) {
										if (score == Score && elem.Clock > totalClock) {
											elem.Clock += wholeNoteLength;
										}
									}
									// Notes starting exactly at the insertion clock move with the
									// gap (>=). Other elements at that clock stay (>), so markers
									// at the measure start remain before the new space.
									foreach (ScoreElement elem in score.ElementList) {
										if (elem.Type == ScoreElementType.Note) {
											if (elem.Clock >= totalClock) {
												elem.Clock += wholeNoteLength;
											}
										} else {
											if (elem.Clock > totalClock) {
												elem.Clock += wholeNoteLength;
											}
										}
									}
									score.UpdateTotalLength();
									// Stored parameter arrays are lengthened only when one of the
									// five parameter kinds has been written.
									if (score.IsWroteNewLogF0 || score.IsWroteNewC0 || score.IsWroteNewVibAmp || score.IsWroteNewVibFrq || score.IsWroteNewAlpha) {
										score.LengthenParameter5(start, delta);
									}
									// Clearing AnalyzedFlag invalidates the analysis. Only the
									// current score is re-read right away, and only while an
									// analysis mode is active.
									score.AnalyzedFlag = 0;
									if (score == Score && AnalyzeMode != 0) {
										if (score.GetParameter()) {
											score.GetLogF0WithVibParameter();
										}
									}
								}
							}
							// Inserting into all tracks grows MaxLength itself; a single-track
							// insert only widens the roll by the inserted duration.
							if (IsTargetAllMeasure) {
								Score.MaxLength += wholeNoteLength;
							} else {
								if (pianoRollPanel != null) {
									pianoRollPanel.ExtendExtentWidthByDuration(wholeNoteLength);
								}
							}
							return true;
						});
						// The cursor is restored and totals, extents, panels and indicator are
						// refreshed only on the in-range path; both paths then clear the note and
						// range selection.
						Mouse.OverrideCursor = target;
						UpdateTotalSeconds();
						pianoRollPanel.InitExtentWidth();
						pianoRollPanel.InvalidateVisual();
						pianoInfoPanel.InvalidateVisual();
						UpdateIndicator();
					}
					Score.UnselectAllNote();
					RangeSelectionMode = RangeSelectionModeKind.None;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Removes the measures [measure, measure + length) and shifts later material back. Returns
		/// false only while playing; this method makes no bounds check.
		/// </summary>
		internal bool DeleteMeasure(int measure, int length, bool isAllTraks)
		{
			if (!IsPlay) {
				Cursor target = Mouse.OverrideCursor;
				Mouse.OverrideCursor = Cursors.Wait;
				this.ParameterTaskWait();
				AuditionCancel(false);
				NoteTested.Invoke(this, EventArgs.Empty);
				this.MementoAllScore(() =>
				{
					int startClock = Score.GetClock(measure, 0, 0);
					int endClock = Score.GetClock(measure + length, 0, 0);
					int shiftDelta = endClock - startClock;
					double startTime = Score.GetTime(startClock);
					int start;
					int end;
					// start is the step index of the cut and end is its length in steps of 5, not
					// an end position.
					start = (int)Math.Floor(startTime / 5.0);
					end = (int)Math.Floor((Score.GetTime(endClock) - startTime) / 5.0);
					// One clock before the cut, clamped at 0, gives the tempo, beat, key and
					// dynamics in effect just before the removed range.
					int beforeStartClock = (startClock <= 0) ? 0 : startClock - 1;
					ScoreTempo beforeTempoElem = Score.GetTempoElement(beforeStartClock);
					ScoreTempo endTempoElem = Score.GetTempoElement(endClock);
					// A tempo change sitting exactly at endClock will itself shift to startClock,
					// so no carried copy is needed in that case.
					bool endTempoAtEnd = endTempoElem != null && endTempoElem.Clock == endClock;
					ScoreBeat beforeBeatElem = Score.GetBeatElement(beforeStartClock);
					ScoreBeat endBeatElem = Score.GetBeatElement(endClock);
					bool endBeatAtEnd = endBeatElem != null && endBeatElem.Clock == endClock;
					// Each removal invalidates the enumerator, so iteration restarts from the
					// head. The entry at clock 0 is never removed, so a starting tempo always
					// remains.
					for (IEnumerator<ScoreTempo> enumTempo = Score.TempoList.GetEnumerator(); enumTempo.MoveNext();) {
						if (enumTempo.Current.Clock > 0 && (enumTempo.Current.Clock >= startClock && enumTempo.Current.Clock < endClock)) {
							Score.TempoList.Remove(enumTempo.Current);
							enumTempo = Score.TempoList.GetEnumerator();
						}
					}
					foreach (ScoreTempo elem in Score.TempoList) {
						if (elem.Clock >= endClock) {
							elem.Clock -= shiftDelta;
						}
					}
					// If the tempo in effect at endClock differs from the one before the cut, a
					// copy is placed at startClock so the material that moves up keeps its tempo.
					// Example: 120 before the cut with a change to 90 inside it puts 90 at
					// startClock; the list is re-sorted because Add appends.
					if (beforeTempoElem != null && endTempoElem != null && !endTempoAtEnd && beforeTempoElem.Tempo != endTempoElem.Tempo) {
						ScoreTempo keepTempo = new ScoreTempo(endTempoElem.Tempo) {
							Clock = startClock,
						};
						Score.TempoList.Add(keepTempo);
						Score.TempoList.Sort();
					}
					for (IEnumerator<ScoreBeat> enumBeat = Score.BeatList.GetEnumerator(); enumBeat.MoveNext();) {
						if (enumBeat.Current.Clock > 0 && (enumBeat.Current.Clock >= startClock && enumBeat.Current.Clock < endClock)) {
							Score.BeatList.Remove(enumBeat.Current);
							enumBeat = Score.BeatList.GetEnumerator();
						}
					}
					foreach (ScoreBeat elem in Score.BeatList) {
						if (elem.Clock >= endClock) {
							elem.Clock -= shiftDelta;
						}
					}
					// Beats carry over the same way, comparing both numerator and BeatType.
					if (beforeBeatElem != null && endBeatElem != null && !endBeatAtEnd) {
						if (beforeBeatElem.Beats != endBeatElem.Beats || beforeBeatElem.BeatType != endBeatElem.BeatType) {
							ScoreBeat keepBeat = new ScoreBeat(endBeatElem.Beats, endBeatElem.BeatType) {
								Clock = startClock,
							};
							Score.BeatList.Add(keepBeat);
							Score.BeatList.Sort();
						}
					}
					// Measure data is recomputed from clocks after the beat list changes and
					// before the per-score element pass.
					Score.SetBeatMeasureFromClock();
					foreach (var item in ScoreDictionary) {
						Score score = item.Value;
						if (IsTargetAllMeasure || score == Score) {
							ScoreKey beforeKey = score.GetKey(beforeStartClock);
							ScoreKey endKey = score.GetKey(endClock);
							ScoreDynamics beforeDynamics = score.GetDynamics(beforeStartClock);
							ScoreDynamics endDynamics = score.GetDynamics(endClock);
							bool endKeyAtEnd = endKey != null && endKey.Clock == endClock;
							bool endDynamicsAtEnd = endDynamics != null && endDynamics.Clock == endClock;
							// Restarting the enumerator revisits notes already trimmed. A note
							// that spans the whole cut would otherwise be shortened again, because
							// its new end still lies after startClock.
							HashSet<ScoreNote> trimmedNotes = new HashSet<ScoreNote>();
							for (IEnumerator<ScoreElement> enumElem = score.ElementList.GetEnumerator(); enumElem.MoveNext();) {
								ScoreElement elem = enumElem.Current;
								if (elem.Type == ScoreElementType.Note) {
									ScoreNote note = (ScoreNote)elem;
									int endNoteClock = elem.Clock + (int)note.Duration;
									// Notes entirely inside the cut are removed. A note starting
									// inside and ending after the cut keeps only its tail, starts
									// at endClock, and is later shifted back to startClock.
									if (note.Clock >= startClock) {
										if (endNoteClock <= endClock) {
											//removeNote
											score.ElementList.Remove(elem);
											enumElem = score.ElementList.GetEnumerator();
										} else {
											if (note.Clock < endClock) {
												note.Duration = (uint)(endNoteClock - endClock);
												note.Clock = endClock;
											}
										}
									} else {
										// Example with a cut of 3840 to 7680: a note at 3000
										// lasting 6000 (end 9000) becomes 840 + 1320 = 2160. A
										// note at 1000 lasting 4000 becomes 2840.
										if (endNoteClock > startClock && trimmedNotes.Add(note)) {
											note.Duration = (uint)(startClock - note.Clock);
											if (endNoteClock > endClock) {
												note.Duration += (uint)(endNoteClock - endClock);
											}
										}
									}
								} else {
									// Non-note elements inside the cut are dropped, except those
									// at clock 0.
									if (elem.Clock > 0 && (elem.Clock >= startClock && elem.Clock < endClock)) {
										score.ElementList.Remove(elem);
										enumElem = score.ElementList.GetEnumerator();
									}
								}
							}
							foreach (ScoreElement elem in score.ElementList) {
								if (elem.Clock >= endClock) {
									elem.Clock -= shiftDelta;
								}
							}
							// A differing key at endClock is carried to startClock with its
							// measure number reduced by the deleted length. Dynamics follow the
							// same rule; both are placed by the single Sort below.
							if (beforeKey != null && endKey != null && !endKeyAtEnd) {
								if (beforeKey.Fifths != endKey.Fifths || beforeKey.Mode != endKey.Mode) {
									ScoreKey keepKey = new ScoreKey(endKey.Fifths, endKey.Mode) {
										Clock = startClock,
										Measure = endKey.Measure - length,
									};
									score.ElementList.Add(keepKey);
								}
							}
							if (beforeDynamics != null && endDynamics != null && !endDynamicsAtEnd && beforeDynamics.Dynamics != endDynamics.Dynamics) {
								ScoreDynamics keepDynamics = new ScoreDynamics(endDynamics.Dynamics) {
									Clock = startClock,
								};
								score.ElementList.Add(keepDynamics);
							}
							score.ElementList.Sort();
							score.UpdateTotalLength();
							// Parameter arrays lose end steps from index start, but only when a
							// parameter kind has been written.
							if (score.IsWroteNewLogF0 || score.IsWroteNewC0 || score.IsWroteNewVibAmp || score.IsWroteNewVibFrq || score.IsWroteNewAlpha) {
								score.ShortenParameter5(start, end);
							}
							score.AnalyzedFlag = 0;
							if (score == Score && AnalyzeMode != 0) {
								if (score.GetParameter()) {
									score.GetLogF0WithVibParameter();
								}
							}
						}
					}
					return true;
				});
				Score.UnselectAllNote();
				RangeSelectionMode = RangeSelectionModeKind.None;
				UpdateTotalSeconds();
				pianoRollPanel.InitExtentWidth();
				pianoRollPanel.InvalidateVisual();
				pianoInfoPanel.InvalidateVisual();
				UpdateIndicator();
				Mouse.OverrideCursor = target;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only raises NoteTested and redraws.
		/// </summary>
		public void ExecutedVibratoOffCommand(object sender, ExecutedRoutedEventArgs e)
		{
			NoteTested.Invoke(this, EventArgs.Empty);
			pianoRollPanel.InvalidateVisual();
		}

		private void VibratoOffCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			e.CanExecute = !IsPlay && Score != null;
		}

		public void ExecutedReferTmgCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Turning a reference on also selects the matching analysis mode if none is active
			// (Timing 5, C0 2, LogF0 1, VibAmp 3, VibFrq 4, Alpha 6). Turning it off is ignored
			// while that mode is the active one.
			if ((AnalyzeRefer & AnalyzeFlags.Timing) == 0) {
				if (AnalyzeMode == 0) {
					AnalyzeMode = 5;
				}
				AnalyzeRefer |= AnalyzeFlags.Timing;
			} else {
				if (AnalyzeMode != 5) {
					AnalyzeRefer &= ~AnalyzeFlags.Timing;
				}
			}
		}

		public void ExecutedReferVolCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Same toggle rule for C0 with mode 2.
			if ((AnalyzeRefer & AnalyzeFlags.C0) == 0) {
				if (AnalyzeMode == 0) {
					AnalyzeMode = 2;
				}
				AnalyzeRefer |= AnalyzeFlags.C0;
			} else {
				if (AnalyzeMode != 2) {
					AnalyzeRefer &= ~AnalyzeFlags.C0;
				}
			}
		}

		public void ExecutedReferPitCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Same toggle rule for LogF0 with mode 1.
			if ((AnalyzeRefer & AnalyzeFlags.LogF0) == 0) {
				if (AnalyzeMode == 0) {
					AnalyzeMode = 1;
				}
				AnalyzeRefer |= AnalyzeFlags.LogF0;
			} else {
				if (AnalyzeMode != 1) {
					AnalyzeRefer &= ~AnalyzeFlags.LogF0;
				}
			}
		}

		public void ExecutedReferViaCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Same toggle rule for VibAmp with mode 3.
			if ((AnalyzeRefer & AnalyzeFlags.VibAmp) == 0) {
				if (AnalyzeMode == 0) {
					AnalyzeMode = 3;
				}
				AnalyzeRefer |= AnalyzeFlags.VibAmp;
			} else {
				if (AnalyzeMode != 3) {
					AnalyzeRefer &= ~AnalyzeFlags.VibAmp;
				}
			}
		}

		public void ExecutedReferVifCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Same toggle rule for VibFrq with mode 4.
			if ((AnalyzeRefer & AnalyzeFlags.VibFrq) == 0) {
				if (AnalyzeMode == 0) {
					AnalyzeMode = 4;
				}
				AnalyzeRefer |= AnalyzeFlags.VibFrq;
			} else {
				if (AnalyzeMode != 4) {
					AnalyzeRefer &= ~AnalyzeFlags.VibFrq;
				}
			}
		}

		public void ExecutedReferAlpCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Same toggle rule for Alpha with mode 6.
			if ((AnalyzeRefer & AnalyzeFlags.Alpha) == 0) {
				if (AnalyzeMode == 0) {
					AnalyzeMode = 6;
				}
				AnalyzeRefer |= AnalyzeFlags.Alpha;
			} else {
				if (AnalyzeMode != 6) {
					AnalyzeRefer &= ~AnalyzeFlags.Alpha;
				}
			}
		}

		public void ExecutedRulerChangeCommand(object sender, ExecutedRoutedEventArgs e)
		{
			SetRulerHeight();
		}

		/// <summary>
		/// The ruler row is 24 high plus 20 for each visible tempo, beat, key or dynamics ruler, so
		/// 104 with all four shown. Corner tooltips 1 to 4 are filled in that order, so each slot's
		/// text follows which rows sit above it.
		/// </summary>
		private void SetRulerHeight()
		{
			double height = 24;
			if (IsTempoRulerChecked) {
				height += 20;
			}
			if (IsBeatRulerChecked) {
				height += 20;
			}
			if (IsKeyRulerChecked) {
				height += 20;
			}
			if (IsDynamicsRulerChecked) {
				height += 20;
			}
			pianoRulerRowHeight.Height = new GridLength(height);
			if (IsTempoRulerChecked) {
				PianoCornerToolTip1.ToolTip = Properties.Resources.TempoRowToolTip;
				if (IsBeatRulerChecked) {
					PianoCornerToolTip2.ToolTip = Properties.Resources.BeatRowToolTip;
					if (IsKeyRulerChecked) {
						PianoCornerToolTip3.ToolTip = Properties.Resources.KeyRowToolTip;
						PianoCornerToolTip4.ToolTip = Properties.Resources.DynamicsRowToolTip;
					} else {
						if (IsDynamicsRulerChecked) {
							PianoCornerToolTip3.ToolTip = Properties.Resources.DynamicsRowToolTip;
						}
					}
				} else {
					if (IsKeyRulerChecked) {
						PianoCornerToolTip2.ToolTip = Properties.Resources.KeyRowToolTip;
						PianoCornerToolTip3.ToolTip = Properties.Resources.DynamicsRowToolTip;
					} else {
						PianoCornerToolTip2.ToolTip = Properties.Resources.DynamicsRowToolTip;
					}
				}
			} else {
				if (IsBeatRulerChecked) {
					PianoCornerToolTip1.ToolTip = Properties.Resources.BeatRowToolTip;
					if (IsKeyRulerChecked) {
						PianoCornerToolTip2.ToolTip = Properties.Resources.KeyRowToolTip;
						PianoCornerToolTip3.ToolTip = Properties.Resources.DynamicsRowToolTip;
					} else {
						if (IsDynamicsRulerChecked) {
							PianoCornerToolTip2.ToolTip = Properties.Resources.DynamicsRowToolTip;
						}
					}
				} else {
					if (IsKeyRulerChecked) {
						PianoCornerToolTip1.ToolTip = Properties.Resources.KeyRowToolTip;
						PianoCornerToolTip2.ToolTip = Properties.Resources.DynamicsRowToolTip;
					} else {
						if (IsDynamicsRulerChecked) {
							PianoCornerToolTip1.ToolTip = Properties.Resources.DynamicsRowToolTip;
						}
					}
				}
			}
		}

		public void ExecutedNotePropertyCommand(object sender, ExecutedRoutedEventArgs e)
		{
			ScoreNote selectedNote = Score.GetSelectedNote();
			if (selectedNote != null) {
				// The dialog is placed at the roll origin in device-independent units minus the
				// scroll offsets. Note geometry comes from Quantize, MeterWidth and NoteHeight.
				Point origin = pianoRollPanel.PointToScreen(pointZero);
				NoteDialog dialog = new NoteDialog(Application.Current.MainWindow,
					(origin.X / DpiScale) - pianoRollScrollViewer.HorizontalOffset,
					(origin.Y / DpiScale) - pianoRollScrollViewer.VerticalOffset,
					Score, Quantize, MeterWidth, NoteHeight);
				// A true result plays a beep; any other result recomputes the total seconds. Both
				// panels are redrawn afterward.
				var ret = dialog.ShowDialog();
				if (ret == true) {
					SystemSounds.Beep.Play();
				} else {
					UpdateTotalSeconds();
				}
				pianoRollPanel.InvalidateVisual();
				pianoInfoPanel.InvalidateVisual();
			}
		}

		private void NotePropertyCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
		{
			// Available only in edit mode with a selected note and no playback.
			e.CanExecute = !IsPlay && (AnalyzeMode == 0 ? (Score.GetSelectedNote() != null) : false);
		}

		public void ExecutedCurrentLyricCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Narrows the selection to the note GetSelectedNote returns and opens lyric editing on
			// it.
			if (AnalyzeMode == 0) {
				ScoreNote selectedNote = Score.GetSelectedNote();
				if (selectedNote != null) {
					Score.UnselectAllNote();
					selectedNote.IsSelected = true;
					SetLyricTextBox(selectedNote);
					pianoRollPanel.InvalidateVisual();
				}
			}
		}

		public void ExecutedNextLyricCommand(object sender, ExecutedRoutedEventArgs e)
		{
			// Works only with exactly one selected note. The selection is cleared before
			// SetLyricTextBox receives the next lyric note; the previous-lyric handler below does
			// the same.
			if (AnalyzeMode == 0 && Score.CountSelectedNote() == 1) {
				ScoreNote nextNote = GetNextLyricNote();
				if (nextNote != null) {
					Score.UnselectAllNote();
					SetLyricTextBox(nextNote);
					pianoRollPanel.InvalidateVisual();
				}
			}
		}

		public void ExecutedPrevLyricCommand(object sender, ExecutedRoutedEventArgs e)
		{
			if (AnalyzeMode == 0 && Score.CountSelectedNote() == 1) {
				ScoreNote prevNote = GetPrevLyricNote();
				if (prevNote != null) {
					Score.UnselectAllNote();
					SetLyricTextBox(prevNote);
					pianoRollPanel.InvalidateVisual();
				}
			}
		}

		/// <summary>
		/// Intentionally does nothing when executed.
		/// </summary>
		public void ExecutedNoScrollCommand(object sender, ExecutedRoutedEventArgs e)
		{
		}

		private void ShowPhoneticWindow()
		{
			// Opens only when a lyric box exists and no phonetic window is open. The first opening
			// uses the roll origin; later ones reuse the position saved on close.
			if (lyricTextBox != null && phoneticWindow == null) {
				// With this flag set, closing the window also ends lyric editing through
				// lyricTextBoxEnd.
				isPhoneticWindowCloseToEnd = true;
				if (!isPhoneticWindowShowed) {
					Point origin = pianoRollPanel.PointToScreen(pointZero);
					phoneticWindowLeft = origin.X / DpiScale;
					phoneticWindowTop = origin.Y / DpiScale;
					isPhoneticWindowShowed = true;
				}
				// Only Japanese and English scores get a window; for any other language
				// phoneticWindow stays null.
				switch (Score.Language) {
					case Language.Japanese:
						phoneticWindow = new PhoneticWindowJa(Application.Current.MainWindow, phoneticWindowLeft, phoneticWindowTop, PhoneticWindow_Click, PhoneticWindow_Close);
						phoneticWindow.Show();
						break;
					case Language.English:
						phoneticWindow = new PhoneticWindowEn(Application.Current.MainWindow, phoneticWindowLeft, phoneticWindowTop, PhoneticWindow_Click, PhoneticWindow_Close);
						phoneticWindow.Show();
						break;
				}
			}
		}

		/// <summary>
		/// Saves the window position for the next opening and clears the reference so
		/// ShowPhoneticWindow can open a new one.
		/// </summary>
		private void PhoneticWindow_Close()
		{
			if (phoneticWindow != null) {
				phoneticWindowLeft = phoneticWindow.Left;
				phoneticWindowTop = phoneticWindow.Top;
				phoneticWindow = null;
				if (isPhoneticWindowCloseToEnd) {
					lyricTextBoxEnd(true);
				}
			}
		}

		/// <summary>
		/// Inserts the clicked text at the caret and adds a comma on either side whose neighbouring
		/// character is not a space, comma or '|'. Example: "ab" with the caret at 2 and text "ka"
		/// yields "ab,ka". Separators are skipped when the whole text is selected, since it will be
		/// replaced.
		/// </summary>
		private void PhoneticWindow_Click(string text)
		{
			Keyboard.Focus(lyricTextBox);
			if (text != null && text.Length > 0) {
				if (lyricTextBox.Text != null && lyricTextBox.Text.Length > 0) {
					if (lyricTextBox.SelectedText == null || lyricTextBox.SelectedText.Length < lyricTextBox.Text.Length) {
						if (lyricTextBox.CaretIndex > 0) {
							switch (lyricTextBox.Text[lyricTextBox.CaretIndex - 1]) {
								case ' ':
								case ',':
								case '|':
									break;
								default:
									text = "," + text;
									break;
							}
						}
						if (lyricTextBox.CaretIndex < lyricTextBox.Text.Length) {
							switch (lyricTextBox.Text[lyricTextBox.CaretIndex]) {
								case ' ':
								case ',':
								case '|':
									break;
								default:
									text = text + ",";
									break;
							}
						}
					}
				}
				// The caret is moved to the end of the inserted text, counted from the caret
				// position before the replacement.
				var selectionStart = lyricTextBox.CaretIndex;
				lyricTextBox.SelectedText = text;
				lyricTextBox.CaretIndex = selectionStart + text.Length;
			}
		}

	}
}
