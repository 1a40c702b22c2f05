/*
 * Moves timed units along the timeline and between groups, and keeps the character portrait and
 * track icons in step with settings and selection. The three public relocation methods all pass
 * into RelocateUnitsCore. It finds the units the moved block would collide with and pushes them
 * back as a chain. It then records an undo/redo pair, applies the same change, extends the scene
 * duration and refreshes group lists and the talk editor. ModifyPortraitImageSetting stores a
 * portrait in both the view state and the ambient runtime settings, and calls
 * ChangePortraitToTypicalImage when automatic switching is on. It then resets every group's icon
 * and refreshes the vocal list.
 */
using CytaVan.Editor.Adapters;
using CytaVan.Editor.Data;
using CytaVan.Editor.Utilities;
using CytaVan.Editor.MissionAssistant;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace CytaVan.Editor.Adapters
{
	public sealed partial class SceneCircuit : ViewModelBase
	{
		/// <summary>
		/// Shared body of the relocation methods. Any exception, including one from reading a
		/// missing start or end time through Value, is logged and swallowed here, so callers never
		/// see a failure.
		/// </summary>
		void RelocateUnitsCore(IEnumerable<TimedUnitCircuit> targets, Guid? groupId, TimeSpan destinationTime, bool forcedRearrangement, bool forcesDestinationTime, bool affectsOtherGroups)
		{
			try
			{
				if (targets.IsNullOrEmpty())
				{
					return;
				}
				// Drops before the timeline start are clamped to zero.
				if (destinationTime < TimeSpan.Zero)
				{
					destinationTime = TimeSpan.Zero;
				}
				// front and last are picked by start time, so targetsDuration runs from the
				// earliest start to the end of the unit that starts latest, which need not be the
				// latest end.
				var front = targets.MinimumElement(item => item.StartTime);
				var last = targets.MaximumElement(item => item.StartTime);
				// Reading Value makes a block whose earliest unit has no start time throw here,
				// before any state changes, and the catch ends the move.
				_ = front.StartTime.Value;
				var originGroup = front.Group;
				// A null groupId, or an id matching no group, keeps the block in the group of its
				// earliest unit.
				var destinationGroup = (groupId == null ? originGroup : UnitGroups.SingleOrDefault(item => item.Id == groupId)) ?? originGroup;
				var targetsDuration = last.EndTime.Value - front.StartTime.Value;
				// Gap kept between neighbours when units are pushed back, chosen by the
				// destination group's category.
				var extensionTime = AutoAlignmentIntervalOf(destinationGroup.Category);
				// Candidates to push are the other units with a start time, either in the
				// destination group or, when affectsOtherGroups, those accepted by
				// トラック横断整列による移動対象か. List validity is used only when both the group and the unit
				// are text vocal. They are sorted by start so the chains below can walk forward.
				var affectedUnits = forcedRearrangement
					? Units.OfType<TimedUnitCircuit>().Where(item => !item.In(targets) && (affectsOtherGroups ? トラック横断整列による移動対象か(item, false) : item.GroupId == destinationGroup.Id) && item.StartTime != null && (destinationGroup.Category == UnitCategory.TextVocal && item.Category == UnitCategory.TextVocal ? (item as TextVocalCircuit).IsValidOnList : item.IsValid)).OrderBy(item => item.StartTime).ToArray()
					: Enumerable.Empty<TimedUnitCircuit>();
				if (affectedUnits.Any())
				{
					if (forcesDestinationTime)
					{
						// First unit the dropped block would hit: either it starts strictly
						// between destinationTime and destinationTime + targetsDuration, or it
						// spans the drop point.
						var frontAffectedUnit = affectedUnits.FirstOrDefault(item =>
						{
							// item の発声開始がドロップ位置から対象の長さの範囲に含まれている場合
							if (destinationTime < item.StartTime && item.StartTime < destinationTime + targetsDuration)
								return true;
							// ドロップ位置が item の発声開始と発声終了の間に含まれている場合
							if (item.StartTime <= destinationTime && destinationTime <= item.EndTime)
								return true;
							return false;
						});
						// ドロップ位置が item に干渉しない場合は間隔を含めて抽出してみる
						if (frontAffectedUnit == null)
						{
							// The second pass widens each unit by extensionTime on both sides, so
							// a unit closer than the gap still counts.
							frontAffectedUnit = affectedUnits.FirstOrDefault(item =>
							{
								// 間隔を含めた item の発声開始がドロップ位置から対象の長さの範囲に含まれている場合
								if (destinationTime < item.StartTime - extensionTime && item.StartTime - extensionTime < destinationTime + targetsDuration)
									return true;
								// ドロップ位置が間隔を含めた item の発声開始と発声終了の間に含まれている場合
								if (item.StartTime - extensionTime <= destinationTime && destinationTime <= item.EndTime + extensionTime)
									return true;
								return false;
							});
						}
						if (frontAffectedUnit != null)
						{
							var border = destinationTime + targetsDuration + extensionTime;
							// From the first hit, each unit starting before border joins the chain
							// and moves border on by its duration plus the gap. The list is
							// sorted, so the first miss ends the chain. Example: destinationTime
							// 10 s, targetsDuration 4 s and gap 1 s give border 15. A unit at 12 s
							// lasting 3 s joins, making border 19. One at 18 s also joins, but one
							// at 25 s would not.
							affectedUnits = affectedUnits.Skip(affectedUnits.IndexOf(frontAffectedUnit)).Aggregate(new List<TimedUnitCircuit>(), (result, item) =>
							{
								if (item.StartTime < border)
								{
									result.Add(item);
									border = border + item.Duration.Value + extensionTime;
								}
								return result;
							});
						}
						else
						{
							// Nothing lies near the drop point, so nothing is pushed.
							affectedUnits = Enumerable.Empty<TimedUnitCircuit>();
						}
					}
					else
					{
						// Units starting inside the dropped span and units spanning the drop point
						// are collected separately. Each set falls back to a gap-widened test only
						// when its strict test finds none.
						var affectedOverlapUnits = affectedUnits.Where(item => destinationTime < item.StartTime && item.StartTime < destinationTime + targetsDuration).ToArray();
						var affectedBehindUnits = affectedUnits.Where(item => item.StartTime <= destinationTime && item.EndTime >= destinationTime).ToArray();
						if (affectedOverlapUnits.IsNullOrEmpty())
						{
							affectedOverlapUnits = affectedUnits.Where(item => destinationTime < item.StartTime && item.StartTime - extensionTime < destinationTime + targetsDuration).ToArray();
						}
						if (affectedBehindUnits.IsNullOrEmpty())
						{
							affectedBehindUnits = affectedUnits.Where(item => item.StartTime <= destinationTime && destinationTime <= item.EndTime + extensionTime).ToArray();
						}
						if (affectedBehindUnits.IsNullOrEmpty())
						{
							if (affectedOverlapUnits.IsNullOrEmpty())
							{
								affectedUnits = Enumerable.Empty<TimedUnitCircuit>();
							}
							else
							{
								// Only units ahead of the drop were hit, so the chain begins at
								// the first of them and the block keeps destinationTime.
								var frontUnit = affectedOverlapUnits.First();
								var border = destinationTime + targetsDuration + extensionTime;
								affectedUnits = affectedUnits.Skip(affectedUnits.IndexOf(frontUnit)).Aggregate(new List<TimedUnitCircuit>(), (result, item) =>
								{
									if (item.StartTime < border)
									{
										result.Add(item);
										border = border + item.Duration.Value + extensionTime;
									}
									return result;
								});
							}
						}
						else
						{
							// A unit lies under the drop point, so the block snaps to one gap
							// after the latest end among those units. The chain starts after the
							// last of them in list order, so units behind the drop are never
							// pushed.
							var rearUnit = affectedBehindUnits.MaximumElement(item => item.EndTime).EndTime.Value;
							destinationTime = rearUnit + extensionTime;
							var border = destinationTime + targetsDuration + extensionTime;
							affectedUnits = affectedUnits.Skip(affectedUnits.IndexOf(affectedBehindUnits.Last()) + 1).Aggregate(new List<TimedUnitCircuit>(), (result, item) =>
							{
								if (item.StartTime < border)
								{
									result.Add(item);
									border = border + item.Duration.Value + extensionTime;
								}
								return result;
							});
						}
					}
				}
				// Every chained unit gets this shift, chosen so the first one lands one gap after
				// the block's new end. Example: destinationTime 10 s, targetsDuration 4 s, gap 1 s
				// and a first chained unit at 12 s give 4 + (10 − 12) + 1 = 3 s, moving it to 15
				// s.
				var affectionImpact = !affectedUnits.Any() ? TimeSpan.Zero : (targetsDuration + (destinationTime - affectedUnits.First().StartTime.Value) + extensionTime);
				// Every target gets this offset, measured from the earliest one, so the block
				// keeps its internal spacing.
				var quantity = destinationTime - front.StartTime.Value;
				// An unchanged time in the same group is a no-op: no undo entry is recorded and
				// neighbours stay put.
				if (quantity == TimeSpan.Zero && originGroup == destinationGroup)
				{
					return;
				}
				// The first delegate redoes the move and the second undoes it, each receiving the
				// origin and destination groups passed last. Both use the fixed amounts computed
				// above, so undo reverses redo exactly.
				ObjectHolder.UndoBuffer.Record<UnitGroupCircuit, UnitGroupCircuit>((oldGroup, newGroup) =>
				{
					if (affectedUnits.Any())
					{
						affectedUnits.ForEach(item => item.StartTime = item.StartTime + affectionImpact);
					}
					foreach (var target in targets)
					{
						var startTime = target.StartTime;
						var duration1 = quantity;
						target.StartTime = startTime + duration1;
						target.GroupId = newGroup.Id;
					}
					SelectedGroup = newGroup;
					// A list update and cast notifications are needed only when the block changed
					// groups.
					if (oldGroup != newGroup)
					{
						newGroup.UpdateUnitList();
						oldGroup.NotifyCastChanged();
						newGroup.NotifyCastChanged();
					}
					TalkEditor.RefreshList();
				}, (oldGroup, newGroup) =>
				{
					if (affectedUnits.Any())
					{
						affectedUnits.ForEach(item => item.StartTime = item.StartTime - affectionImpact);
					}
					foreach (var target in targets)
					{
						var startTime = target.StartTime;
						var duration1 = quantity;
						target.StartTime = startTime - duration1;
						// Undo returns every target to oldGroup, the group of the earliest target.
						target.GroupId = oldGroup.Id;
					}
					SelectedGroup = oldGroup;
					if (oldGroup != newGroup)
					{
						oldGroup.UpdateUnitList();
						oldGroup.NotifyCastChanged();
						newGroup.NotifyCastChanged();
					}
					TalkEditor.RefreshList();
				}, originGroup, destinationGroup);
				// Applies the move now, with the same steps as the redo delegate.
				if (affectedUnits.Any())
				{
					affectedUnits.ForEach(item => item.StartTime = item.StartTime + affectionImpact);
				}
				foreach (var target in targets)
				{
					var startTime = target.StartTime;
					var duration1 = quantity;
					target.StartTime = startTime + duration1;
					target.GroupId = destinationGroup.Id;
				}
				// The scene is extended to the end of the last pushed unit or, when none was
				// pushed, to the end of the target that starts latest.
				var duration = affectedUnits.Any() ? affectedUnits.Last().EndTime : last.EndTime;
				ExtendDuration(duration.Value);
				if (originGroup != destinationGroup)
				{
					destinationGroup.UpdateUnitList();
					originGroup.NotifyCastChanged();
					destinationGroup.NotifyCastChanged();
				}
				TalkEditor.RefreshList();
			}
			catch (Exception exception)
			{
				Logger.WriteErrorLog(exception);
			}
		}
		/// <summary>
		/// ユニットを指定したグループへ移動させます。<br />
		/// グループ・タイム・ラインの内部では呼び出し可能ですが、外部に設けられたトラック・ヘッド（単独の立ち絵トラック）では呼び出せません。
		/// </summary>
		/// <param name="targets">移動させるアイテム</param>
		/// <param name="groupId">移動させる先のグループの ID</param>
		/// <param name="destinationTime">アイテムを到着させたい時刻</param>
		/// <param name="forcedRearrangement">アイテムの再配置を行うかどうか</param>
		/// <param name="forcesDestinationTime">ターゲットの最前列の要素を前端とするかどうか。 <c>false</c> の場合はターゲットの最前列の要素を基準に後端を押さえる</param>
		public void RelocateUnits(IEnumerable<TimedUnitCircuit> targets, Guid? groupId, TimeSpan destinationTime, bool forcedRearrangement, bool forcesDestinationTime = false)
		{
			// Only units of the destination group are pushed.
			RelocateUnitsCore(targets, groupId, destinationTime, forcedRearrangement, forcesDestinationTime, false);
		}
		/// <summary>
		/// ユニットを指定したグループへ移動（立ち絵トラックを含めた他のトラックも再配置に巻き込む）させます。<br />
		/// グループ・タイム・ラインの内部では呼び出し可能ですが、外部に設けられたトラック・ヘッド（単独の立ち絵トラック）では呼び出せません。
		/// </summary>
		/// <param name="targets">移動させるアイテム</param>
		/// <param name="groupId">移動させる先のグループの ID</param>
		/// <param name="destinationTime">アイテムを到着させたい時刻</param>
		/// <param name="forcedRearrangement">アイテムの再配置を行うかどうか</param>
		/// <param name="forcesDestinationTime">ターゲットの最前列の要素を前端とするかどうか。 <c>false</c> の場合はターゲットの最前列の要素を基準に後端を押さえる</param>
		public void RelocateUnitsToBeAffectingOtherGroups(IEnumerable<TimedUnitCircuit> targets, Guid? groupId, TimeSpan destinationTime, bool forcedRearrangement, bool forcesDestinationTime = false)
		{
			// Whether other tracks are pushed follows the runtime setting
			// EditingAffectsOtherTracksToo.
			RelocateUnitsCore(targets, groupId, destinationTime, forcedRearrangement, forcesDestinationTime, ObjectHolder.RuntimeSettings.TalkEditor.EditingAffectsOtherTracksToo);
		}
		/// <summary>
		/// ユニットを指定したガイドへ移動させます。<br />
		/// グループ・タイム・ラインの内部では呼び出し可能ですが、外部に設けられたトラック・ヘッド（単独の立ち絵トラック）では呼び出せません。
		/// </summary>
		/// <param name="targets">移動させるアイテム</param>
		/// <param name="destinationGuide">移動させる先のグループと時刻を示すアイテム</param>
		/// <param name="forcedRearrangement">アイテムの再配置を行うかどうか</param>
		/// <param name="forcesDestinationTime">ターゲットの最前列の要素を前端とするかどうか。 <c>false</c> の場合はターゲットの最前列の要素を基準に後端を押さえる</param>
		public void RelocateUnits(IEnumerable<TimedUnitCircuit> targets, TimedUnitCircuit destinationGuide, bool forcedRearrangement, bool forcesDestinationTime = false)
		{
			if (targets.IsNullOrEmpty() || destinationGuide == null)
			{
				return;
			}
			// The guide's group and start time become the destination. A guide without a start
			// time throws here, outside the core's exception handling.
			RelocateUnits(targets, destinationGuide.GroupId, destinationGuide.StartTime.Value, forcedRearrangement, forcesDestinationTime);
		}
		/// <summary>
		/// キャラクターの立ち絵を変更します。UI 要素の状態、記憶（保存・自動保存）、自動切替設定の更新が行われます。
		/// </summary>
		/// <param name="setting">キャラクターの立ち絵の情報</param>
		/// <param name="portraitImageMap">キャラクターの立ち絵参照集合</param>
		/// <param name="changesPortraitBySelection">立ち絵をトラック・ヘッドの選択によて自動切替するかどうか</param>
		public void ModifyPortraitImageSetting(PortraitImageSetting setting, TypicalPortraitImageMap portraitImageMap, bool? changesPortraitBySelection)
		{
			// Only a different setting updates the field and raises notifications; the settings
			// below are written on every call.
			if (portraitImageSetting != setting)
			{
				portraitImageSetting = setting;
				// Told whatever ShowsCharacterVisual says: the portrait-only view shows it too, and
				// the side pane still follows UpsideRightWidth, which checks that setting.
				NotifyPropertyChanged(nameof(PortraitImageSetting), nameof(UpsideRightWidth));
			}
			// The path is stored so the default case of ChangePortraitToTypicalImage can find this
			// portrait again.
			ObjectHolder.RuntimeSettings.Ambient.PortraitImage = setting.PreservableImagePath;
			// A null map or null flag leaves the stored value unchanged.
			if (portraitImageMap != null)
			{
				ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap.Snap(portraitImageMap);
			}
			if (changesPortraitBySelection != null)
			{
				ObjectHolder.RuntimeSettings.Ambient.ChangesPortraitBySelection = changesPortraitBySelection.Value;
			}
			// With automatic switching on, the portrait just stored may then be replaced by the
			// one mapped to the selected track or clip.
			if (ObjectHolder.RuntimeSettings.Ambient.ChangesPortraitBySelection && SelectedGroup != null)
			{
				if (SelectedGroup.Category == UnitCategory.TextVocal)
				{
					// With no clip selected, the portrait follows the first clip on the selected
					// track, or none if the track has no clips, and the cast can be a text vocal
					// clip's.
					ChangePortraitToTypicalImage(UnitCategory.TextVocal, TalkEditor.SelectedUnit == null ? (Units.FirstOrDefault(item => SelectedGroupId == item.GroupId) as TextVocalCircuit)?.CastId : (TalkEditor.SelectedUnit as TextVocalCircuit).CastId);
				}
				else
				{
					ChangePortraitToTypicalImage(SelectedGroup.Category, SelectedGroup.CastId);
				}
			}
			// Every group's icon is reset, and only a text vocal group without a cast of its own
			// is given a cast id.
			foreach (var item in UnitGroups)
			{
				if (item.Category == UnitCategory.TextVocal)
				{
					if (item.CastId == null)
					{
						// A text vocal track with no cast of its own takes its icon from the
						// selected clip's cast, or none when no text vocal clip is selected.
						item.ResetGroupIconSetting((TalkEditor.SelectedUnit as TextVocalCircuit)?.CastId);
					}
					else
					{
						item.ResetGroupIconSetting(null);
					}
				}
				else
				{
					item.ResetGroupIconSetting(null);
				}
			}
			UpdateVocalList();
			if (SelectedGroup?.Category == UnitCategory.TextVocal)
			{
				// The shown text vocal clips are notified of a cast change: all of them, or only
				// those in the selected group.
				Units.OfType<TextVocalCircuit>().Where(item => TalkEditor.ShowsOtherGroupItems || item.IsInSelectedGroup).ForEach(item => item.NotifyCastChanged());
			}
		}
		/// <summary>
		/// ユニットの種類とキャストに応じて、キャラクターの立ち絵を既定の画像に切り替えます。
		/// </summary>
		/// <param name="category">ユニットの種類</param>
		/// <param name="castId">キャストの ID</param>
		public void ChangePortraitToTypicalImage(UnitCategory category, string castId)
		{
			// Does nothing unless the character visual is shown and automatic switching is on.
			if (!ShowsCharacterVisual || !ObjectHolder.RuntimeSettings.Ambient.ChangesPortraitBySelection)
			{
				return;
			}
			switch (category)
			{
				case UnitCategory.TextVocal:
					{
						if (castId != null)
						{
							// The map is indexed by category and cast id.
							PortraitImageSetting = ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap[category, castId];
						}
						else
						{
							// A null cast falls back to the selected clip's cast. With no
							// selection the current portrait is kept.
							if (TalkEditor.SelectedUnit != null)
							{
								PortraitImageSetting = ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap[category, (TalkEditor.SelectedUnit as TextVocalCircuit).CastId];
							}
						}
						break;
					}
				case UnitCategory.SingerSong:
					// Singer song looks up the map even when castId is null.
					PortraitImageSetting = ObjectHolder.RuntimeSettings.Ambient.PortraitImageMap[category, castId];
					break;
				default:
					{
						// Other categories restore the portrait whose path
						// ModifyPortraitImageSetting stored. The current one is kept if that path
						// is blank or no server entry matches it.
						if (!string.IsNullOrWhiteSpace(ObjectHolder.RuntimeSettings.Ambient.PortraitImage))
						{
							var setting = ObjectHolder.PortraitImageServer.FirstOrDefault(item => item.PreservableImagePath == ObjectHolder.RuntimeSettings.Ambient.PortraitImage);
							if (setting != null)
							{
								PortraitImageSetting = setting;
							}
						}
						break;
					}
			}
		}
	}
}
