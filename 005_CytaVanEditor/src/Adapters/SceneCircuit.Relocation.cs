/*
 * Moves timed units on the scene's timeline, either after pause lengths change or by an amount the
 * user enters in a relative-time dialog. The dialog's view model is kept in a field, reset to the
 * relevant start time on each reuse, and its chosen method (delta, absolute time or playback
 * cursor) is turned into a shift or a destination. RelocateFollowingUnits shifts a base unit and
 * the units after it, keeps them from starting before zero and extends the scene duration to cover
 * them. RelocateUnits resolves an absolute destination and passes it to
 * RelocateUnitsToBeAffectingOtherGroups.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;

namespace CytaVan.Editor.Adapters
{
	public sealed partial class SceneCircuit : ViewModelBase
	{
		/// <summary>
		/// Reapplies changed pause lengths to every text line that contains at least one pause
		/// phoneme (lines not analysed yet have none). The argument holds the pause durations from
		/// before the change, per language. When interruption is allowed, the clips after each
		/// changed line are shifted by that line's change in length.
		/// </summary>
		public void ResetPausesInText(Dictionary<Language, Dictionary<string, double>> 変更前のPauseDurationMapコピー)
		{
			// The query is lazy, so it is evaluated each time it is iterated below.
			IEnumerable<TextVocalCircuit> units = from item in Units.OfType<TextVocalCircuit>()
				where item.BasePhonemes != null && item.BasePhonemes.Any((Phoneme phoneme) => phoneme.MeansPause)
				select item;
			if (ObjectHolder.RuntimeSettings.TalkEditor.AllowsInterrupt)
			{
				using (ObjectHolder.UndoBuffer.InactiveZone)
				{
					foreach (TextVocalCircuit unit in units)
					{
						// The length is captured before the pauses are reapplied so the change can
						// be measured: a line going from 4.0s to 4.5s moves the clips after it by
						// 0.5s.
						TimeSpan? duration = unit.Duration;
						unit.ポーズ長設定後の既存テキストへの反映(変更前のPauseDurationMapコピー);
						if (ObjectHolder.RuntimeSettings.TalkEditor.EditingAffectsOtherTracksToo)
						{
							// Candidates come from every track that passes the cross-track check
							// and start at or after the changed line. They are grouped by GroupId
							// so that each group moves as a block, with its earliest member as the
							// anchor.
							IGrouping<Guid?, TimedUnitCircuit>[] array = (from item in Units.OfType<TimedUnitCircuit>()
								where item != unit && トラック横断整列による移動対象か(item, false) && item.IsValid && item.StartTime >= unit.StartTime
								orderby item.StartTime
								group item by item.GroupId).ToArray();
							if (array.Any())
							{
								foreach (IGrouping<Guid?, TimedUnitCircuit> affectedGroup in array)
								{
									Guid? groupID = affectedGroup.Key;
									TimeSpan? destinationTime = affectedGroup.First().StartTime + (unit.Duration - duration);
									RelocateUnits(affectedGroup, groupID, destinationTime.Value, forcedRearrangement: false);
								}
							}
						}
						else
						{
							// Without cross-track editing, only text lines in the changed line's
							// own group that start at or after it are moved, and a null group id
							// is passed.
							TextVocalCircuit[] array3 = (from item in Units.OfType<TextVocalCircuit>()
								where item != unit && item.IsValid && item.GroupId == unit.GroupId && item.StartTime >= unit.StartTime
								orderby item.StartTime
								select item).ToArray();
							if (array3.Any())
							{
								Guid? groupID = null;
								TimeSpan? destinationTime = array3.First().StartTime + (unit.Duration - duration);
								RelocateUnits(array3, groupID, destinationTime.Value, forcedRearrangement: false);
							}
						}
					}
					// Returning here skips the plain reapply below. That path runs when
					// interruption is off and re-times lines without moving anything else.
					return;
				}
			}
			units.ForEach(delegate(TextVocalCircuit item)
			{
				item.ポーズ長設定後の既存テキストへの反映(変更前のPauseDurationMapコピー);
			});
		}

		public void StopTextVocalPlayback()
		{
			Units.OfType<TextVocalCircuit>().ForEach(delegate(TextVocalCircuit item)
			{
				item.Stop();
			});
		}

		public void NotifyCurrentlyPlayingTextVocalChanged()
		{
			NotifyPropertyChanged("CurrentlyPlayingTextVocal");
		}

		public void NotifyNewFeatureAddtion()
		{
			NotifyPropertyChanged("CanChangeTimeBase");
		}

		public void RelocateFollowingUnits(TimedUnitCircuit baseUnit)
		{
			if (baseUnit == null)
			{
				return;
			}
			// A base unit without a start time is treated as starting at zero.
			TimeSpan startTime = (baseUnit.StartTime ?? TimeSpan.Zero);
			// The dialog model is created once with the scene duration and then Reset to the new
			// start time on later calls.
			if (relativeTimeInputDialogCircuit == null)
			{
				relativeTimeInputDialogCircuit = new RelativeTimeInputDialogCircuit(Duration, startTime);
			}
			else
			{
				relativeTimeInputDialogCircuit.Reset(startTime);
			}
			RelativeTimeInputDialog relativeTimeInputDialog = new RelativeTimeInputDialog
			{
				Owner = App.Current.MainWindow,
				DataContext = relativeTimeInputDialogCircuit,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			// A cancelled or closed dialog gives no true result, so nothing moves.
			if (!relativeTimeInputDialog.ShowDialog().GetValueOrDefault())
			{
				return;
			}
			TimeSpan quantity = TimeSpan.Zero;
			// With a base at 10s: Delta 3s gives a shift of 3s, Time 15s gives 5s, and a cursor at
			// 8s gives -2s.
			switch (relativeTimeInputDialogCircuit.Method)
			{
			case RelativeTimeInputMethod.Delta:
				quantity = relativeTimeInputDialogCircuit.Time;
				break;
			case RelativeTimeInputMethod.Time:
				quantity = relativeTimeInputDialogCircuit.Time - startTime;
				break;
			case RelativeTimeInputMethod.Cursor:
				quantity = PlaybackTime - startTime;
				break;
			}
			RelocateFollowingUnits(baseUnit, quantity, relativeTimeInputDialogCircuit.AllowsInterruption, affectsBaseToo: true);
		}

		public void RelocateFollowingUnits(TimedUnitCircuit baseUnit, TimeSpan quantity, bool allowsInterruption, bool affectsBaseToo = true)
		{
			// A zero shift returns before anything is recorded or unfrozen.
			if (quantity == TimeSpan.Zero)
			{
				return;
			}
			try
			{
				// A text vocal base affects every text vocal of the same category in any group.
				// Any other base affects the non-text units of its own group.
				TimedUnitCircuit[] array = (baseUnit.Category != UnitCategory.TextVocal) ? Units.OfType<TimedUnitCircuit>().Where((TimedUnitCircuit item) => item.GroupId == baseUnit.GroupId && item.Category != UnitCategory.TextVocal).ToArray() : Units.OfType<TextVocalCircuit>().Where((TextVocalCircuit item) => item.Category == baseUnit.Category).ToArray();
				// affectsBaseToo picks >= over >, which decides whether the base unit itself
				// moves.
				TimedUnitCircuit[] targetUnits = array.Where((TimedUnitCircuit item) => affectsBaseToo ? (item.StartTime >= baseUnit.StartTime) : (item.StartTime > baseUnit.StartTime)).ToArray();
				if (targetUnits.IsNullOrEmpty())
				{
					return;
				}
				if (!allowsInterruption)
				{
					// Without interruption, the shift is reduced so the base cannot start before
					// the previous unit ends. For example, if the previous unit ends at 9s, the
					// base is at 10s and the shift is -3s, the preview is 7s, so the shift grows
					// by 2s to -1s.
					TimedUnitCircuit timedUnitCircuit = array.Where((TimedUnitCircuit item) => item.StartTime < baseUnit.StartTime).OrderBy((TimedUnitCircuit item) => item.StartTime).LastOrDefault();
					if (timedUnitCircuit != null)
					{
						TimeSpan? previewDestinationTime = baseUnit.StartTime + quantity;
						if (previewDestinationTime < timedUnitCircuit.EndTime)
						{
							quantity += (timedUnitCircuit.EndTime - previewDestinationTime).Value;
						}
					}
				}
				// This clamp keeps the base from going below zero. A base at 2s with a -5s shift
				// gets -2s, and a base already at zero stops here.
				if (baseUnit.StartTime + quantity < TimeSpan.Zero)
				{
					quantity = baseUnit.StartTime.Value.Negate();
					if (quantity == TimeSpan.Zero)
					{
						return;
					}
				}
				// Ordered by start time so that Last gives the latest-starting unit. Its end is
				// read after the shift below.
				TimedUnitCircuit[] affectedUnits = (from item in array
					where item.StartTime >= baseUnit.StartTime
					orderby item.StartTime
					select item).ToArray();
				// Both delegates clear the selection and select only the base unit, so undo and
				// redo end with the same selection.
				ObjectHolder.UndoBuffer.Record(delegate
				{
					Collection<TimedUnitCircuit> selectedUnits = new Collection<TimedUnitCircuit>(Units.OfType<TimedUnitCircuit>().Where(item => item.IsSelected).ToList());
					foreach (TimedUnitCircuit item in selectedUnits)
					{
						item.IsSelected = false;
					}
					baseUnit.IsSelected = true;
				}, delegate
				{
					Collection<TimedUnitCircuit> selectedUnits = new Collection<TimedUnitCircuit>(Units.OfType<TimedUnitCircuit>().Where(item => item.IsSelected).ToList());
					foreach (TimedUnitCircuit item in selectedUnits)
					{
						item.IsSelected = false;
					}
					baseUnit.IsSelected = true;
				}, SelectedGroup);
				// A frozen track's sound no longer matches once its units move.
				UnitGroupCircuit.UnfreezeAllOf(group => targetUnits.Any(item => item.GroupId == group.Id), false);
				targetUnits.ForEach(delegate(TimedUnitCircuit item)
				{
					// Each target moves by the quantity and keeps its length.
					item.StartTime += quantity;
				});
				// Falls back to the last target when no affected unit exists.
				TimeSpan? lastEndTime = (affectedUnits.Any() ? affectedUnits.Last().EndTime : targetUnits.Last().EndTime);
				ExtendDuration(lastEndTime.Value);
				TalkEditor.RefreshList();
				// Clearing and then setting the flag makes the selection change from false to true
				// even if the base was already selected.
				baseUnit.IsSelected = false;
				baseUnit.IsSelected = true;
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
			}
		}

		public void RelocateUnits(IEnumerable<TimedUnitCircuit> targets, bool forcedRearrangement, bool forcesDestinationTime = false)
		{
			if (targets.IsNullOrEmpty())
			{
				return;
			}
			// A target without a start time seeds the dialog with zero.
			TimeSpan startTime = targets.First().StartTime ?? TimeSpan.Zero;
			if (relativeTimeInputDialogCircuit == null)
			{
				relativeTimeInputDialogCircuit = new RelativeTimeInputDialogCircuit(Duration, startTime);
			}
			else
			{
				relativeTimeInputDialogCircuit.Reset(startTime);
			}
			RelativeTimeInputDialog relativeTimeInputDialog = new RelativeTimeInputDialog
			{
				Owner = App.Current.MainWindow,
				DataContext = relativeTimeInputDialogCircuit,
				WindowStartupLocation = WindowStartupLocation.CenterOwner
			};
			if (!relativeTimeInputDialog.ShowDialog().GetValueOrDefault())
			{
				return;
			}
			TimeSpan affectedTimeBase = TimeSpan.Zero;
			switch (relativeTimeInputDialogCircuit.Method)
			{
			case RelativeTimeInputMethod.Delta:
				// Unlike RelocateFollowingUnits, every method here yields an absolute time. For
				// example, a first target at 10s with a 3s delta gives 13s.
				affectedTimeBase = targets.First().StartTime.Value + relativeTimeInputDialogCircuit.Time;
				break;
			case RelativeTimeInputMethod.Time:
				affectedTimeBase = relativeTimeInputDialogCircuit.Time;
				break;
			case RelativeTimeInputMethod.Cursor:
				affectedTimeBase = PlaybackTime;
				break;
			}
			UnitGroupCircuit.UnfreezeAllOf(group => targets.Any(item => item.GroupId == group.Id), false);
			// The first target's group id is passed as the group for the whole move.
			RelocateUnitsToBeAffectingOtherGroups(targets, targets.First().GroupId, affectedTimeBase, forcedRearrangement, forcesDestinationTime);
		}
	}
}
