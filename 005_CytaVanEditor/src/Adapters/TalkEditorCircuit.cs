using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.Utilities;
using CytaVan.TalkAnalyzeControl.Models;

namespace CytaVan.Editor.Adapters
{
	/// <summary>
	/// The talk editor: the list of the lines of the selected talk track (or of every talk track),
	/// the selected and focused line, and cut, copy, paste, insert, remove and target-all of lines.
	/// </summary>
	public sealed class TalkEditorCircuit : ViewModelBase
	{
		/// <summary>Lines copied or cut, kept across scenes like a clipboard.</summary>
		private static TextVocalCircuit[] copiedUnits = new TextVocalCircuit[0];

		private UnitCircuit selectedUnit;
		private UnitCircuit focusedUnit;
		private bool navigatesOnPlayback = true;
		private bool showsOtherGroupItems;
		private GuideMode phonemeGuideMode = GuideMode.Phoneme;

		public SceneCircuit Parent { get; private set; }

		/// <summary>The lines the list shows.</summary>
		public ICollectionView UnitList { get; private set; }

		public UnitCircuit SelectedUnit
		{
			get { return selectedUnit; }
			set
			{
				if (selectedUnit == value) return;
				selectedUnit = value;
				NotifyPropertyChanged(nameof(SelectedUnit));
				// The phoneme graph edits the accents of the chosen line from now on.
				if (value is TextVocalCircuit unit)
				{
					ObjectHolder.TalkAnalyze.TaggedText = unit.GetPhonemeDescription();
					ObjectHolder.TalkAnalyze.TaggedTextWrapper = unit.Data.TSAnalyzedDataEditor;
					ObjectHolder.TalkAnalyze.Commit();
				}
			}
		}

		/// <summary>The line the playback cursor is in.</summary>
		public UnitCircuit FocusedUnit
		{
			get { return focusedUnit; }
			set
			{
				if (focusedUnit == value) return;
				focusedUnit = value;
				NotifyFocusChanged();
			}
		}

		/// <summary>Whether the list follows the playback cursor.</summary>
		public bool NavigatesOnPlayback
		{
			get { return navigatesOnPlayback; }
			set
			{
				if (navigatesOnPlayback == value) return;
				navigatesOnPlayback = value;
				NotifyPropertyChanged(nameof(NavigatesOnPlayback));
			}
		}

		/// <summary>Whether the list shows the lines of the other talk tracks too.</summary>
		public bool ShowsOtherGroupItems
		{
			get { return showsOtherGroupItems; }
			set
			{
				if (showsOtherGroupItems == value) return;
				showsOtherGroupItems = value;
				NotifyPropertyChanged(nameof(ShowsOtherGroupItems));
				RefreshList();
			}
		}

		/// <summary>TalkEditor_Menu_InsertPhraseClip (<see cref="InsertPhraseClips()"/>).</summary>
		public ICommand InsertPhraseClipCommand { get; private set; }

		/// <summary>TalkEditor_Menu_RegisterPhraseClip (<see cref="RegisterPhraseClip"/>).</summary>
		public ICommand RegisterPhraseClipCommand { get; private set; }

		/// <summary>TalkEditor_Menu_ExportWaveform: the selected line as a WAV file (with LAB and text as the settings ask).</summary>
		public ICommand ExportWaveformCommand { get; private set; }

		/// <summary>TalkEditor_Menu_Move: the selected line and the lines after it move by what RelativeTimeInputDialog says (SceneCircuit.RelocateFollowingUnits).</summary>
		public ICommand MoveCommand { get; private set; }

		public double AttributeEditorRatio { get; private set; }

		public double PhonemeGraphRatio { get; private set; }

		public PhonemeGraphPlacementPattern PhonemeGraphPlacementPattern { get; private set; }

		/// <summary>What the phoneme graph shows as its guide (set from the View menu; the graph binds to it).</summary>
		public GuideMode PhonemeGuideMode
		{
			get { return phonemeGuideMode; }
			set
			{
				if (phonemeGuideMode == value) return;
				phonemeGuideMode = value;
				NotifyPropertyChanged(nameof(PhonemeGuideMode));
			}
		}

		internal TalkEditorCircuit(SceneCircuit parent)
		{
			Parent = parent;
			UnitList = new ListCollectionView(parent.Units)
			{
				Filter = item => item is TextVocalCircuit unit && (ShowsOtherGroupItems ? unit.Category == UnitCategory.TextVocal : unit.IsInSelectedGroup),
				// By start time, then creation; the lines without a time (the blank ones to type
				// into) come last, where the list's Enter and continual input go next.
				CustomSort = Comparer<object>.Create((x, y) =>
				{
					TextVocalCircuit lhs = (TextVocalCircuit)x, rhs = (TextVocalCircuit)y;
					var result = lhs.PseudoStartTime.HasValue == rhs.PseudoStartTime.HasValue ? Nullable.Compare(lhs.PseudoStartTime, rhs.PseudoStartTime) : lhs.PseudoStartTime.HasValue ? -1 : 1;
					return result != 0 ? result : lhs.CreationIndex.CompareTo(rhs.CreationIndex);
				})
			};
			InsertPhraseClipCommand = DelegateCommand.Create(InsertPhraseClips);
			RegisterPhraseClipCommand = DelegateCommand.Create(RegisterPhraseClip, () => SelectedUnit is TextVocalCircuit line && line.IsValid);
			ExportWaveformCommand = DelegateCommand.Create(() => (SelectedUnit as IAudioRenderer).BounceAsName(), () => SelectedUnit is IAudioRenderer);
			MoveCommand = DelegateCommand.Create(() => Parent.RelocateFollowingUnits(SelectedUnit as TimedUnitCircuit), () => (SelectedUnit as TimedUnitCircuit)?.StartTime != null);
			parent.PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(SceneCircuit.SelectedGroup)) RefreshList();
			};
		}

		public void RefreshList()
		{
			// The view refuses a refresh while the list edits a row (Enter on the last row adds a
			// line then); a line added meanwhile reaches it through the collection all the same.
			if (!((IEditableCollectionView)UnitList).IsEditingItem) UnitList.Refresh();
			NotifyPropertyChanged(nameof(UnitList));
		}

		public void NotifyFocusChanged()
		{
			NotifyPropertyChanged(nameof(FocusedUnit));
		}

		/// <summary>Sets how the talk editor's panes share the height.</summary>
		public void Resetペイン縦方向描画配分(double attributeEditorRatio, double phonemeGraphRatio, PhonemeGraphPlacementPattern placementPattern)
		{
			AttributeEditorRatio = attributeEditorRatio;
			PhonemeGraphRatio = phonemeGraphRatio;
			PhonemeGraphPlacementPattern = placementPattern;
			NotifyPropertyChanged(nameof(AttributeEditorRatio), nameof(PhonemeGraphRatio), nameof(PhonemeGraphPlacementPattern));
		}

		/// <summary>The lines the edit commands act on: the targeted ones of the list, else the selected one.</summary>
		private TextVocalCircuit[] Targets
		{
			get
			{
				var targets = VisibleUnits.Where(item => item.IsTargeted).ToArray();
				if (!targets.Any() && SelectedUnit is TextVocalCircuit selected) targets = new[] { selected };
				return targets;
			}
		}

		private IEnumerable<TextVocalCircuit> VisibleUnits => UnitList.Cast<TextVocalCircuit>();

		// 追加・削除

		/// <summary>Adds the lines to the scene; <paramref name="progress"/> is called after each.</summary>
		public void AddUnits(IEnumerable<TextVocalCircuit> units, Action progress = null)
		{
			foreach (var unit in units)
			{
				if (!Parent.Units.Contains(unit)) Parent.Units.Add(unit);
				progress?.Invoke();
			}
			units.Select(item => item.Group).Where(item => item != null).Distinct().ForEach(item => item.UpdateUnitList());
			RefreshList();
		}

		public void RemoveUnits(IEnumerable<TextVocalCircuit> units)
		{
			var groups = units.Select(item => item.Group).Where(item => item != null).Distinct().ToArray();
			units.ToArray().ForEach(item => Parent.Units.Remove(item));
			groups.ForEach(item => { item.UpdateUnitList(); Parent.TextVocal要素が無かったら補充(item.Id); });
			RefreshList();
		}

		/// <summary>Removes the targeted lines (the selected one when none is) as one undo step.</summary>
		public void RemoveUnits()
		{
			var targets = Targets.Where(item => item.IsValidOnList).ToArray();
			if (!targets.Any()) return;
			ObjectHolder.UndoBuffer.Record(values => RemoveUnits(values), values => AddUnits(values), targets);
			RemoveUnits(targets);
		}

		public void TargetAllUnits()
		{
			VisibleUnits.ForEach(item => item.IsTargeted = true);
		}

		// クリップボード

		public void CopyUnits()
		{
			var targets = Targets.Where(item => item.IsValidOnList).OrderBy(item => item.StartTime).ToArray();
			if (!targets.Any()) return;
			copiedUnits = targets.Select(item => item.Duplicate()).ToArray();
			System.Windows.Clipboard.SetText(string.Join(Environment.NewLine, targets.Select(item => item.Text)));
		}

		public void CutUnits()
		{
			CopyUnits();
			RemoveUnits();
		}

		/// <summary>Pastes copies of the copied lines after the selected line (at the end of the track without one), moving the lines after them back.</summary>
		public void PasteUnits()
		{
			if (!copiedUnits.Any()) return;
			InsertAfterSelection(copiedUnits.Select(item => item.Duplicate()).ToArray());
		}

		/// <summary>Places new lines after the selected line (at the end of the track without one), as one undo step, moving the lines after them back.</summary>
		private void InsertAfterSelection(TextVocalCircuit[] pasted)
		{
			var group = (SelectedUnit?.Group ?? Parent.SelectedGroup);
			if (group == null || group.Category != UnitCategory.TextVocal) return;
			var location = (SelectedUnit as TimedUnitCircuit)?.EndTime + Parent.AutoAlignmentIntervalOf(UnitCategory.TextVocal) ?? group.ExpectedNextLocation;
			var origin = pasted.First().StartTime ?? TimeSpan.Zero;
			foreach (var unit in pasted)
			{
				unit.GroupId = group.Id;
				unit.StartTime = location + ((unit.StartTime ?? origin) - origin);
			}
			using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
			{
				ObjectHolder.UndoBuffer.Record(values => AddUnits(values), values => RemoveUnits(values), pasted);
				AddUnits(pasted);
				Parent.RelocateUnits(pasted, group.Id, location, forcedRearrangement: true, forcesDestinationTime: true);
			}
		}

		/// <summary>Inserts an empty line above the selected line.</summary>
		public void InsertUnits()
		{
			var unit = Parent.AddTextVocal(SelectedUnit as TextVocalCircuit, false, null, null);
			if (unit != null) SelectedUnit = unit;
		}

		// セリフクリップ

		/// <summary>
		/// Talk ▸ Phrase clips and TalkEditor_Menu_InsertPhraseClip: the clips picked in the
		/// catalogue become lines after the selected line, end to end at the alignment interval,
		/// each linked to its clip.
		/// </summary>
		public void InsertPhraseClips()
		{
			var catalogue = App.Current.MainWindowCircuit.Sequence.PhraseClipCatalogue;
			catalogue.Mode = PhraseClipCatalogueMode.Picking;
			if (new PhraseClipCatalogueDialog { Owner = App.Current.MainWindow, DataContext = catalogue }.ShowDialog() != true || catalogue.MarkedClips == null) return;
			var location = TimeSpan.Zero;
			var units = new List<TextVocalCircuit>();
			foreach (var clip in catalogue.MarkedClips.Where(item => item.IsValid))
			{
				var data = new TextVocal(clip.Unit.ToXElement()) { StartTime = location };
				((IPhraseClipLinkage)data).ClipId = clip.Id;
				var unit = new TextVocalCircuit(Parent, data, false);
				units.Add(unit);
				location = (unit.EndTime ?? location) + Parent.AutoAlignmentIntervalOf(UnitCategory.TextVocal);
			}
			if (units.Any()) InsertAfterSelection(units.ToArray());
		}

		/// <summary>
		/// TalkEditor_Menu_RegisterPhraseClip: registers the selected line as a phrase clip. When
		/// clips of its cast and text exist, セリフクリップ登録確認Dialog asks first: Yes registers
		/// another, No picks the clip the line updates (the catalogue in its Alteration mode),
		/// Cancel does nothing.
		/// </summary>
		private void RegisterPhraseClip()
		{
			var line = SelectedUnit as TextVocalCircuit;
			if (line == null || !line.IsValid) return;
			var catalogue = App.Current.MainWindowCircuit.Sequence.PhraseClipCatalogue;
			if (catalogue.CountOfClips(line.CastId, line.Text) > 0)
			{
				var confirmation = new セリフクリップ登録確認Dialog { Owner = App.Current.MainWindow };
				confirmation.ShowDialog();
				if (confirmation.Result == MessageBoxResult.Cancel) return;
				if (confirmation.Result == MessageBoxResult.No)
				{
					catalogue.Mode = PhraseClipCatalogueMode.Alteration;
					catalogue.UpdateTarget = line.Data;
					new PhraseClipCatalogueDialog { Owner = App.Current.MainWindow, DataContext = catalogue }.ShowDialog();
					return;
				}
			}
			catalogue.Register(null, line.Data);
		}
	}
}
