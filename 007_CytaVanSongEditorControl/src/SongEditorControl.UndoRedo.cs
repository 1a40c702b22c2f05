/*
 * Undo and redo for the song editor, plus the handlers that record the edits to replay.
 * ElementChangedEventHandler and TempoChangedEventHandler turn score and tempo change events into
 * one batch of memento commands each and pass it to commandManager.Invoke. ScoreUndo and ScoreRedo
 * take back one such batch, run each command's Undo or Redo, and copy the restored memento data
 * into the live Score objects according to the command's generic type. They then re-sort and
 * re-measure every score marked with TotalLength = -1 and start parameter recomputation for the
 * current Score. Both replay methods and the element handler call ParameterTaskWait first, so
 * background parameter work finishes before scores are changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

using System.Windows;

using CytaVan.SongEditorControl.Models;
using CytaVan.SongEditorControl.Memento;
using CytaVan.ToolBarControl;

namespace CytaVan.SongEditorControl
{
	partial class SongEditorControl
	{
		/// <summary>
		/// Returns the score targeted by a per-score command in the batch. The batch is walked
		/// backwards, so this is the one nearest the start of the batch. It returns null when there
		/// is nothing to undo or when the batch holds only tempo, beat or file commands.
		/// </summary>
		private Score ScoreUndo()
		{
			ParameterTaskWait();

            //前のコマンドのオブジェクト
            Score rtnScore = null;

			// A null result means the undo stack is empty, and then nothing below runs.
			List<ICommand> cmds = commandManager.Undo();
			if (cmds != null)
			{
				// Set when undoing a timing parameter changes the length of NewTiming. Later it
				// sends the update to UpdateParameter4 with that flag instead of UpdateParameter5.
				bool rtnTiming = false;

				//全コマンドのUndoメソッドを走らせる
				for (int i = cmds.Count - 1; i >= 0; i--)
				{
					ICommand cmd = cmds[i];

					// The branches below read the command's memento after this call and copy its
					// data into the live score objects.
					cmd.Undo();

					if (cmd is MementoCommand<ParameterMementoData, Guid>)
					{
						MementoCommand<ParameterMementoData, Guid> cs = cmd as MementoCommand<ParameterMementoData, Guid>;
						Memento<ParameterMementoData, Guid> memento = cs.memento;
						rtnScore = GetSong(memento.Target);

						// The memento's AnalyzeMode selects the array that receives the data: 1
						// LogF0, 2 C0, 3 VibAmp, 4 VibFrq, 5 Timing, 6 Alpha. Any other value
						// writes nothing.
						switch (memento.MementoData.AnalyzeMode)
						{
							case 1:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewLogF0);
								// The written flag is recomputed from the restored array, so it
								// follows the data and does not keep its earlier value. Clearing
								// LogF0WithVib marks that combined result for recomputation.
								rtnScore.IsWroteNewLogF0 = Score.CheckParameterWrote(rtnScore.NewLogF0, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
								break;

							case 2:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewC0);
								rtnScore.IsWroteNewC0 = Score.CheckParameterWrote(rtnScore.NewC0, -2e+10); ;
								break;

							case 3:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewVibAmp);
								rtnScore.IsWroteNewVibAmp = Score.CheckParameterWrote(rtnScore.NewVibAmp, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
								break;

							case 4:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewVibFrq);
								rtnScore.IsWroteNewVibFrq = Score.CheckParameterWrote(rtnScore.NewVibFrq, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
								break;

							case 5:
								// This must be compared before SetMementoParameter replaces
								// NewTiming. For example, restoring 120 values over a 100-value
								// array sets rtnTiming to true.
								rtnTiming = memento.MementoData.Data.Length != rtnScore.NewTiming.Length;
								SetMementoParameter(memento.MementoData, ref rtnScore.NewTiming);
								rtnScore.IsWroteNewTiming = Score.CheckParameterWrote(rtnScore.NewTiming, -2e+10); ;
								// A timing change invalidates every analysed parameter except
								// Timing itself.
								rtnScore.AnalyzedFlag &= ~(AnalyzeFlags.LogF0 | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.C0 | AnalyzeFlags.Alpha | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq);
								break;

							case 6:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewAlpha);
								// Alpha is checked against 0, while the other parameters use a
								// different value.
								rtnScore.IsWroteNewAlpha = Score.CheckParameterWrote(rtnScore.NewAlpha, 0);
								break;
						}
					}
					else if (cmd is MementoCommand<double, Guid>)
					{
						MementoCommand<double, Guid> cs = cmd as MementoCommand<double, Guid>;
						Memento<double, Guid> memento = cs.memento;
						rtnScore = GetSong(memento.Target);
						// The restored memento also becomes the score's current AlphaMemento, so
						// the next alpha edit records against the restored value. Resetting
						// TotalLength and AnalyzedFlag forces a full remeasure and reanalysis.
						rtnScore.Alpha = memento.MementoData;
						rtnScore.AlphaMemento = memento;
						rtnScore.TotalLength = -1;
						rtnScore.AnalyzedFlag = AnalyzeFlags.None;
						alphaParameterSlider_Update(rtnScore);
					}
					else if (cmd is MementoCommand<ScoreTempo[], Score>)
					{
						// A tempo change affects every track, so all scores are marked for
						// remeasuring and reanalysis, not just one.
						Score.TempoListMemento = (cmd as MementoCommand<ScoreTempo[], Score>).memento;

						foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
						{
							pair.Value.TotalLength = -1;
							pair.Value.AnalyzedFlag = AnalyzeFlags.None;
						}
					}
					else if (cmd is MementoCommand<ScoreBeat[], Score>)
					{
						Score.BeatListMemento = (cmd as MementoCommand<ScoreBeat[], Score>).memento;

						foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
						{
							pair.Value.TotalLength = -1;
							pair.Value.AnalyzedFlag = AnalyzeFlags.None;
						}
					}
					else if (cmd is MementoCommand<ElementListMementData, Guid>)
					{
						// For an added batch, ElementChangedEventHandler stores IsAdd false as the
						// before state and true as the after state, so undo removes the elements
						// and redo re-adds them. Deletions are stored the other way round.
						Memento<ElementListMementData, Guid> memento = (cmd as MementoCommand<ElementListMementData, Guid>).memento;
						rtnScore = GetSong(memento.Target);
						foreach (ScoreElement de in memento.MementoData.Elements)
						{
							if (memento.MementoData.IsAdd)
							{
								// Clones are inserted, so the memento's own instances never enter
								// the live list and can be replayed again.
								ScoreElement ne = de.Clone() as ScoreElement;
								rtnScore.ElementList.Add(ne);
							}
							else
							{
								ScoreElement se = rtnScore.FindElement(de);
								rtnScore.ElementList.Remove(se);
							}

							Score.UnselectAllNote();
						}

						rtnScore.TotalLength = -1;
						rtnScore.AnalyzedFlag = AnalyzeFlags.None;
					}
					else if (cmd is MementoCommand<ScoreElement, Guid>)
					{
						// After Undo the live element still matches the command's after state, so
						// it is found through nextData and then overwritten in place with the
						// memento.
						Memento<ScoreElement, Guid> memento = (cmd as MementoCommand<ScoreElement, Guid>).memento;
						rtnScore = GetSong(memento.Target);
						ScoreElement current = rtnScore.FindElement((cmd as MementoCommand<ScoreElement, Guid>).nextData);

						memento.MementoData.CopyTo(current);

						current.IsSelected = false;
						current.memento = memento;
						rtnScore.TotalLength = -1;
						rtnScore.AnalyzedFlag = AnalyzeFlags.None;
					}
					else if (cmd is MementoCommand<MementFile, Guid>)
					{
						// The file was written by WriteAllScoreXml in TempoChangedEventHandler.
						// Its root's Units child is read back into the scores.
						XElement element = XDocument.Load((cmd as MementoCommand<MementFile, Guid>).memento.MementoData.FileName).Root;

						if (element != null)
						{
							XElement units = element.Element("Units");

							if (units != null)
								ReadScoresXml(units);
						}

						// The tempo and beat baselines are rebuilt from the lists as they are
						// after the reload.
						Score.TempoListMemento = new TempoListMemento(Score.CloneTempoElements(), null);
						Score.BeatListMemento = new BeatListMemento(Score.CloneBeatElements(), null);
					}
				}


				// TotalLength < 0 is the dirty mark set above. Re-added elements were appended at
				// the end of the list, so the list is sorted before the length is measured.
				foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
				{
					if (pair.Value.TotalLength < 0)
					{
						pair.Value.ElementList.Sort();
						pair.Value.UpdateTotalLength();
					}
				}

                // Nothing is recomputed when the current Score already has all seven analysis bits
                // set. Otherwise work is done only when analysis is on or a parameter was
                // hand-written. Score is the control's current score, which can differ from
                // rtnScore.
                if (Score != null && Score.AnalyzedFlag != (AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq| AnalyzeFlags.C0 | AnalyzeFlags.Alpha | AnalyzeFlags.LogF0 | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.Timing))
				{
					if(AnalyzeMode != 0 || Score.IsWroteNewTiming || Score.IsWroteNewLogF0 || Score.IsWroteNewC0 || Score.IsWroteNewVibAmp || Score.IsWroteNewVibFrq)
                    {
                        // If only LogF0WithVib is missing, only that is refreshed. A full reset
                        // with unchanged timing length uses UpdateParameter5. Every other case
                        // uses UpdateParameter4, which is told whether the timing length changed.
                        if (Score.AnalyzedFlag == (AnalyzeFlags.Timing | AnalyzeFlags.LogF0 | AnalyzeFlags.C0 | AnalyzeFlags.Alpha | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq))
                            UpdateLogF0WithVibParameter(Score);
                        else if(Score.AnalyzedFlag == AnalyzeFlags.None && !rtnTiming)
                            UpdateParameter5(Score);
                        else
                            UpdateParameter4(Score, rtnTiming);
                    }
				}
			}

			return rtnScore;
		}

		/// <summary>
		/// This mirrors ScoreUndo, with three differences: commands run in recorded order,
		/// ScoreElement commands find the live element by prevData, and re-added elements are
		/// deselected instead of clearing all selection. It returns the score of the last per-score
		/// command in the batch.
		/// </summary>
		private Score ScoreRedo()
		{
			ParameterTaskWait();

			//前のコマンドのオブジェクト
			Score rtnScore = null;

			List<ICommand> cmds = commandManager.Redo();
			if (cmds != null)
			{
				bool rtnTiming = false;

				//全コマンドのRedoメソッドを走らせる
				foreach (ICommand cmd in cmds)
				{
					cmd.Redo();

					if (cmd is MementoCommand<ParameterMementoData, Guid>)
					{
						MementoCommand<ParameterMementoData, Guid> cs = cmd as MementoCommand<ParameterMementoData, Guid>;
						Memento<ParameterMementoData, Guid> memento = cs.memento;
						rtnScore = GetSong(memento.Target);

						switch (memento.MementoData.AnalyzeMode)
						{
							case 1:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewLogF0);
								rtnScore.IsWroteNewLogF0 = Score.CheckParameterWrote(rtnScore.NewLogF0, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
								break;

							case 2:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewC0);
								rtnScore.IsWroteNewC0 = Score.CheckParameterWrote(rtnScore.NewC0, -2e+10); ;
								break;

							case 3:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewVibAmp);
								rtnScore.IsWroteNewVibAmp = Score.CheckParameterWrote(rtnScore.NewVibAmp, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
								break;

							case 4:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewVibFrq);
								rtnScore.IsWroteNewVibFrq = Score.CheckParameterWrote(rtnScore.NewVibFrq, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~AnalyzeFlags.LogF0WithVib;
								break;

							case 5:
								// This is compared before NewTiming is replaced. It drives the
								// same UpdateParameter4 choice as in ScoreUndo.
								rtnTiming = memento.MementoData.Data.Length != rtnScore.NewTiming.Length;
								SetMementoParameter(memento.MementoData, ref rtnScore.NewTiming);
								rtnScore.IsWroteNewTiming = Score.CheckParameterWrote(rtnScore.NewTiming, -2e+10); ;
								rtnScore.AnalyzedFlag &= ~(AnalyzeFlags.LogF0 | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.C0 | AnalyzeFlags.Alpha | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq);
								break;

							case 6:
								SetMementoParameter(memento.MementoData, ref rtnScore.NewAlpha);
								rtnScore.IsWroteNewAlpha = Score.CheckParameterWrote(rtnScore.NewAlpha, 0);
								break;
						}
					}
					else if (cmd is MementoCommand<double, Guid>)
					{
						MementoCommand<double, Guid> cs = cmd as MementoCommand<double, Guid>;
						Memento<double, Guid> memento = cs.memento;
						rtnScore = GetSong(memento.Target);
						rtnScore.Alpha = memento.MementoData;
						rtnScore.AlphaMemento = memento;
						rtnScore.TotalLength = -1;
						rtnScore.AnalyzedFlag = AnalyzeFlags.None;
						alphaParameterSlider_Update(rtnScore);
					}
					else if (cmd is MementoCommand<ScoreTempo[], Score>)
					{
						Score.TempoListMemento = (cmd as MementoCommand<ScoreTempo[], Score>).memento;

						foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
						{
							pair.Value.TotalLength = -1;
							pair.Value.AnalyzedFlag = AnalyzeFlags.None;
						}
					}
					else if (cmd is MementoCommand<ScoreBeat[], Score>)
					{
						Score.BeatListMemento = (cmd as MementoCommand<ScoreBeat[], Score>).memento;

						foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
						{
							pair.Value.TotalLength = -1;
							pair.Value.AnalyzedFlag = AnalyzeFlags.None;
						}
					}
					else if (cmd is MementoCommand<ElementListMementData, Guid>)
					{
						Memento<ElementListMementData, Guid> memento = (cmd as MementoCommand<ElementListMementData, Guid>).memento;
						rtnScore = GetSong(memento.Target);
						foreach (ScoreElement de in memento.MementoData.Elements)
						{
							if (memento.MementoData.IsAdd)
							{
								ScoreElement ne = de.Clone() as ScoreElement;
								// Redone additions are inserted unselected.
								ne.IsSelected = false;

								rtnScore.ElementList.Add(ne);
							}
							else
							{
								ScoreElement se = rtnScore.FindElement(de);
								rtnScore.ElementList.Remove(se);
							}
						}

						rtnScore.TotalLength = -1;
						rtnScore.AnalyzedFlag = AnalyzeFlags.None;
					}
					else if (cmd is MementoCommand<ScoreElement, Guid>)
					{
						Memento<ScoreElement, Guid> memento = (cmd as MementoCommand<ScoreElement, Guid>).memento;
						rtnScore = GetSong(memento.Target);
						// Before Redo is applied, the live element still holds the before-edit
						// state, so it is looked up through prevData.
						ScoreElement current = rtnScore.FindElement((cmd as MementoCommand<ScoreElement, Guid>).prevData);

						memento.MementoData.CopyTo(current);

						current.IsSelected = false;
						current.memento = memento;
						rtnScore.TotalLength = -1;
						rtnScore.AnalyzedFlag = AnalyzeFlags.None;
					}
					else if (cmd is MementoCommand<MementFile, Guid>)
					{
						XElement element = XDocument.Load((cmd as MementoCommand<MementFile, Guid>).memento.MementoData.FileName).Root;

						if (element != null)
						{
							XElement units = element.Element("Units");

							if (units != null)
                                ReadScoresXml(units);
						}

						Score.TempoListMemento = new TempoListMemento(Score.CloneTempoElements(), null);
						Score.BeatListMemento = new BeatListMemento(Score.CloneBeatElements(), null);
					}
				}





				// Same dirty-mark pass as in ScoreUndo. Added elements are appended, so the list
				// must be sorted before UpdateTotalLength.
				foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
				{
					if (pair.Value.TotalLength < 0)
					{
						pair.Value.ElementList.Sort();
						pair.Value.UpdateTotalLength();
					}
				}

                if (Score != null && Score.AnalyzedFlag != (AnalyzeFlags.C0 | AnalyzeFlags.Alpha | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq | AnalyzeFlags.LogF0 | AnalyzeFlags.LogF0WithVib | AnalyzeFlags.Timing))
				{
                    if (AnalyzeMode != 0 || Score.IsWroteNewTiming || Score.IsWroteNewLogF0 || Score.IsWroteNewC0 || Score.IsWroteNewVibAmp || Score.IsWroteNewVibFrq)
                    {
                        if (Score.AnalyzedFlag == (AnalyzeFlags.Timing | AnalyzeFlags.LogF0 | AnalyzeFlags.C0 | AnalyzeFlags.Alpha | AnalyzeFlags.VibAmp | AnalyzeFlags.VibFrq))
                            UpdateLogF0WithVibParameter(Score);
                        else if (Score.AnalyzedFlag == AnalyzeFlags.None && !rtnTiming)
                            UpdateParameter5(Score);
                        else
                            UpdateParameter4(Score, rtnTiming);
                    }
				}
			}

			return rtnScore;
		}

		/// <summary>
		/// Records one element change event from a Score as a single command batch, so one undo
		/// reverts it all. The batch holds a command per changed element, one for all added
		/// elements, one for all deleted elements, and possibly one for the timing parameter.
		/// Edited is raised even when nothing was recorded.
		/// </summary>
		private void ElementChangedEventHandler(object sender, EventArgs e)
		{
			ParameterTaskWait();

			Score rtnScore = sender as Score;
			ElementChangedEventArgs args = e as ElementChangedEventArgs;
			if (args != null)
			{
				List<ICommand> commands = new List<ICommand>();

				if (args.ChangedElements != null && args.ChangedElements.Count > 0)
				{
					foreach (CytaVan.SongEditorControl.Models.ScoreElement s in args.ChangedElements)
					{
						// Each command pairs the element's stored before state with a clone of its
						// current state. The element's memento then moves forward, so its next
						// edit starts from here.
						ElementMemento scoreAfter = new ElementMemento((CytaVan.SongEditorControl.Models.ScoreElement)s.Clone(), rtnScore.TrackId);
						MementoCommand<CytaVan.SongEditorControl.Models.ScoreElement, Guid> command = new MementoCommand<CytaVan.SongEditorControl.Models.ScoreElement, Guid>(s.memento, scoreAfter);
						commands.Add(command);
						s.memento = scoreAfter;
					}
				}

				if (args.AddedElements != null && args.AddedElements.Count > 0)
				{
					List<ScoreElement> scores = new List<ScoreElement>();
					foreach (CytaVan.SongEditorControl.Models.ScoreElement s in args.AddedElements)
						scores.Add((CytaVan.SongEditorControl.Models.ScoreElement)s.Clone());

					ElementListMemento mementoFrom = new ElementListMemento(new ElementListMementData(scores, true), rtnScore.TrackId);
					// Both mementos share the same cloned list and differ only in IsAdd. False is
					// the before state, so undo removes the added elements.
					MementoCommand<ElementListMementData, Guid> command = new MementoCommand<ElementListMementData, Guid>(new ElementListMemento(new ElementListMementData(scores, false), rtnScore.TrackId), mementoFrom);
					commands.Add(command);
				}

				if (args.DeletedElements != null && args.DeletedElements.Count > 0)
				{
					List<CytaVan.SongEditorControl.Models.ScoreElement> scores = new List<ScoreElement>();
					foreach (CytaVan.SongEditorControl.Models.ScoreElement s in args.DeletedElements)
						scores.Add((CytaVan.SongEditorControl.Models.ScoreElement)s.Clone());

					ElementListMemento mementoFrom = new ElementListMemento(new ElementListMementData(scores, false), rtnScore.TrackId);
					// For deletions the flags are reversed: undo restores the before state with
					// IsAdd true, which re-adds the clones.
					MementoCommand<ElementListMementData, Guid> command = new MementoCommand<ElementListMementData, Guid>(new ElementListMemento(new ElementListMementData(scores, true), rtnScore.TrackId), mementoFrom);
					commands.Add(command);
				}

				if (commands.Count > 0)
				{
					// Audition cancelling, NoteTested and the analysis reset happen only when at
					// least one command was built.
					AuditionCancel(true);
                    NoteTested(this, EventArgs.Empty);
                    
					rtnScore.AnalyzedFlag = AnalyzeFlags.None;

					if (rtnScore.NewTiming != null)
					{
						// A forced update recomputes everything through UpdateParameter5, but only
						// when analysis is on. No timing command is recorded on this path.
						if (args.IsForceUpdateParameter)
						{
							if (AnalyzeMode != 0)
							{
								UpdateParameter5(rtnScore);
							}
						}
						else if (rtnScore.IsWroteNewLogF0 || rtnScore.IsWroteNewC0 || rtnScore.IsWroteNewVibAmp || rtnScore.IsWroteNewVibFrq || rtnScore.IsWroteNewTiming)
						{
							if (rtnScore.IsWroteNewTiming)
							{
								// The old timing is kept so the changed range can be found after
								// GetTimingParameter replaces NewTiming. The wait cursor is shown
								// during that call and then restored.
								prevParameter = (double[])rtnScore.NewTiming.Clone();

								var prevCursor = System.Windows.Input.Mouse.OverrideCursor;
								System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
								rtnScore.GetTimingParameter();
								rtnScore.AnalyzedFlag = AnalyzeFlags.Timing;
								System.Windows.Input.Mouse.OverrideCursor = prevCursor;

								// find converted element
								int f = 0;
								// f counts equal leading entries. When the lengths match, equal
								// trailing entries shrink both end indices, stopping at f. For
								// example, old [1,2,3,4] and new [1,9,9,4] give f=1 and l=fnew=2.
								// When the lengths differ, both arrays are recorded in full.
								int l = prevParameter.Length - 1;
								int fnew = rtnScore.NewTiming.Length - 1;

								if (l == fnew)
								{
									for (int i = f; i < prevParameter.Length && i < rtnScore.NewTiming.Length && prevParameter[i] == rtnScore.NewTiming[i]; ++i)
										++f;
									for (int i = fnew; i > f && prevParameter[i] == rtnScore.NewTiming[i]; --i)
									{
										--l;
										--fnew;
									}
								}

								// Identical arrays give f equal to the length, so no command is
								// recorded.
								if (f < prevParameter.Length - 1)
								{
									// Mode 5 tags both ranges as timing data, so case 5 in
									// ScoreUndo and ScoreRedo writes them back into NewTiming.
									ParameterMemento mementoPrev = new ParameterMemento(GetParameterMementoData(prevParameter, f, l, 5), rtnScore.TrackId);
									ParameterMemento memento = new ParameterMemento(GetParameterMementoData(rtnScore.NewTiming, f, fnew, 5), rtnScore.TrackId);
									MementoCommand<ParameterMementoData, Guid> mementoCommand = new MementoCommand<ParameterMementoData, Guid>(mementoPrev, memento);
									commands.Add(mementoCommand);
								}
							}
							else if (rtnScore.IsWroteNewLogF0 || rtnScore.IsWroteNewC0 || rtnScore.IsWroteNewVibAmp || rtnScore.IsWroteNewVibFrq)
								UpdateParameter4(rtnScore, true);
						}
					}

					// The timing command comes last in the batch, so ScoreUndo restores it before
					// reverting the element changes.
					commandManager.Invoke(commands);
				}
			}

			Edited(this, new MementoEventArgs(rtnScore.TrackId));
		}

		/// <summary>
		/// Records a tempo edit. Score.TempoListMemento holds the before state on entry and is
		/// moved to the new state at the end. If any score has hand-written parameters and the
		/// reduced tempo lists differ, those parameters are converted to the new tempo and
		/// whole-project XML snapshots from before and after are recorded. Otherwise a plain
		/// tempo-list command is recorded.
		/// </summary>
		private void TempoChangedEventHandler(object sender, EventArgs e)
		{
			List<ICommand> commands = new List<ICommand>();
			TempoListMemento nextMemento = new TempoListMemento(Score.CloneTempoElements(), null);

			// Set when any score has any IsWroteNew flag, Alpha included, not only timing.
			bool isWroteNewTiming = false;
			foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
			{
				if (pair.Value.IsWroteNewTiming || pair.Value.IsWroteNewLogF0 || pair.Value.IsWroteNewC0 || pair.Value.IsWroteNewVibAmp || pair.Value.IsWroteNewVibFrq || pair.Value.IsWroteNewAlpha)
				{
					isWroteNewTiming = true;
					break;
				}
			}

			// TempoList is switched to the before state so that the snapshot and the first
			// GetMinimumTempoList see the old tempo. It is then put back, so the write must happen
			// before the restore.
			List<ScoreTempo> ListBefore = Score.TempoList;
			Score.TempoList = Score.CloneTempoElements(Score.TempoListMemento.MementoData);

			string mementoPathBefore = isWroteNewTiming ? WriteAllScoreXml() : null;
			string mementoPathAfter = null;

			List<ScoreTempo> minTempoBefore = GetMinimumTempoList();
			Score.TempoList = ListBefore;
			List<ScoreTempo> minTempoNext = GetMinimumTempoList();

			bool checkTempoChange = CheckTempoChange(minTempoBefore, minTempoNext);

			if (isWroteNewTiming & checkTempoChange)
			{
				var prevCursor = System.Windows.Input.Mouse.OverrideCursor;
				System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                NoteTested(this, EventArgs.Empty);

                foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
				{
					// Scores with hand-written data are converted from the old tempo list. Other
					// scores are reset, and only the current score is reanalysed, when analysis is
					// on and GetParameter returns true.
					if (pair.Value.IsWroteNewTiming || pair.Value.IsWroteNewLogF0 || pair.Value.IsWroteNewC0 || pair.Value.IsWroteNewVibAmp || pair.Value.IsWroteNewVibFrq || pair.Value.IsWroteNewAlpha)
						pair.Value.TempoConvertParameter(Score.TempoListMemento.MementoData);
					else
					{
						pair.Value.AnalyzedFlag = AnalyzeFlags.None;
						if (pair.Value == Score && AnalyzeMode != 0 && pair.Value.GetParameter())
						{
							pair.Value.GetLogF0WithVibParameter();
						}
					}
				}

				// The file command is recorded only when the after snapshot could also be written.
				// Its target is Guid.Empty because it covers all scores.
				if (mementoPathBefore != null)
				{
					mementoPathAfter = WriteAllScoreXml();
					if (mementoPathAfter != null)
					{
						ScoreMemento mementoBefore = new ScoreMemento(new MementFile(mementoPathBefore), Guid.Empty);
						ScoreMemento mementoAfter = new ScoreMemento(new MementFile(mementoPathAfter), Guid.Empty);
						MementoCommand<MementFile, Guid> mementoCommand = new MementoCommand<MementFile, Guid>(mementoBefore, mementoAfter);
						commands.Add(mementoCommand);
						commandManager.Invoke(commands);
					}
				}

				System.Windows.Input.Mouse.OverrideCursor = prevCursor;
			}
			else
			{
				// Here the before state is the stored memento and the after state is the clone
				// taken on entry.
				MementoCommand<ScoreTempo[], Score> command = new MementoCommand<ScoreTempo[], Score>(Score.TempoListMemento, nextMemento);
				commands.Add(command);
				commandManager.Invoke(commands);

				// An effective tempo change resets every score. Only the current score is
				// reanalysed, through GetParameter5.
				if (checkTempoChange)
				{
					foreach (KeyValuePair<Guid, Score> pair in ScoreDictionary)
					{
						pair.Value.AnalyzedFlag = AnalyzeFlags.None;
						if (pair.Value == Score && AnalyzeMode != 0)
						{
							GetParameter5(Score);
						}
					}
				}
			}

			// A before snapshot with no after file has no command referring to it, so it is
			// deleted. Delete errors are ignored.
			if (mementoPathBefore != null && mementoPathAfter == null)
			{
				try
				{
					File.Delete(mementoPathBefore);
				}
				catch (Exception) { }
			}

			// The new tempo becomes the baseline for the next tempo edit.
			Score.TempoListMemento = nextMemento;

			// Guid.Empty reports a change to all tracks when the tempo changed. Otherwise only the
			// current track is reported.
			Edited(this, new MementoEventArgs(checkTempoChange ? Guid.Empty : Score.TrackId));
		}
	}
}
