using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using CytaVan.Editor.Converters;
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.UIs;
using CytaVan.Editor.Utilities;
using CytaVan.SongEditorControl;
using CytaVan.Talk.RemoteService;
using Microsoft.CSharp.RuntimeBinder;

namespace CytaVan.Editor.UIs
{
	// Token: 0x02000016 RID: 22
	public sealed class SongEditorControlCommunicator : FrameworkElement
	{
		static SongEditorControlCommunicator()
		{
			// Collapsed by default so this bridge takes no layout space and draws nothing; it
			// exists only to hold bindings and forward settings to the editor control.
			UIElement.VisibilityProperty.OverrideMetadata(typeof(SongEditorControlCommunicator), new FrameworkPropertyMetadata(Visibility.Collapsed));
		}

		// Token: 0x0600005B RID: 91 RVA: 0x00002A00 File Offset: 0x00000C00
		public SongEditorControlCommunicator()
		{
			// The bindings need SongEditorControlAdapter.Core and this element's data context to
			// be ready, so the setup waits for Loaded instead of running in the constructor.
			this.Loaded += this.SongEditorControlCommunicator_Loaded;
		}

		// Token: 0x0600005C RID: 92 RVA: 0x00002BAC File Offset: 0x00000DAC
		private void SongEditorControlCommunicator_Loaded(object sender, RoutedEventArgs e)
		{
			// Every binding has the editor control as its target and, but for the toolbar's below,
			// this element as its Source.
			// Most source properties below are plain CLR properties over the settings objects, and
			// this class raises no change notification for them. The control reads their values
			// when the binding is attached, and its own edits flow back through the setters. A
			// setting changed elsewhere later is not pushed to the control through these bindings.
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.SecondsProperty, new Binding("Time") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.StartSecondsProperty, new Binding("StartTime") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.EndSecondsProperty, new Binding("EndTime") { Source = this, Mode = BindingMode.TwoWay });
			// No Mode is given, so the direction follows the target property's own default. The
			// Inverter flips the flag: ShowsParametersInPercentage true becomes IsValueMode false,
			// and the other way round.
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsValueModeProperty, new Binding("ShowsParametersInPercentage") { Source = this, Converter = new Inverter() });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsOverlayCheckedProperty, new Binding("IsOverlayChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsKeyHighlightCheckedProperty, new Binding("IsKeyHighlightChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.PianoRollBGProperty, new Binding("PianoRollBG") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.PianoRollAnalyzeBGProperty, new Binding("PianoRollAnalyzeBG") { Source = this, Mode = BindingMode.TwoWay });
			// RightPaneWidth is a GridLength, so the control target must carry a GridLength as
			// well for the two-way binding to convert without error.
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.RightPaneWidthProperty, new Binding("RightPaneWidth") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsAutoScrollEnableProperty, new Binding("IsAutoScrollEnable") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsBeatGridCheckedProperty, new Binding("IsBeatGridChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsQuantizeGridCheckedProperty, new Binding("IsQuantizeGridChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsLyricsSeparateProperty, new Binding("IsLyricsSeparate") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.LyricFontNameProperty, new Binding("LyricFontName") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.LyricFontSizeProperty, new Binding("LyricFontSize") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.DefaultLyricProperty, new Binding("DefaultLyric") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.AnalyzeNavigationTypeProperty, new Binding("AnalyzeNavigationType") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsAnalyzeGridCheckedProperty, new Binding("IsAnalyzeGridChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsTempoRulerCheckedProperty, new Binding("IsTempoRulerChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsBeatRulerCheckedProperty, new Binding("IsBeatRulerChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsKeyRulerCheckedProperty, new Binding("IsKeyRulerChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsDynamicsRulerCheckedProperty, new Binding("IsDynamicsRulerChecked") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsGuideCursorProperty, new Binding("IsGuideCursor") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsOctaveReviseProperty, new Binding("IsOctaveRevise") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsNoteSolidProperty, new Binding("IsNoteSolid") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsAutoPlaybackProperty, new Binding("IsAutoPlayback") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.AuditionLeftMarginProperty, new Binding("AuditionLeftMargin") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.AuditionRightMarginProperty, new Binding("AuditionRightMargin") { Source = this, Mode = BindingMode.TwoWay });
			// MeterWidth and NoteHeight are bound to the current scene's scales, not the runtime
			// settings, so zoom follows the scene that was current when these getters and setters
			// run.
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.MeterWidthProperty, new Binding("MeterWidth") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.NoteHeightProperty, new Binding("NoteHeight") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsRulerNearestAlignProperty, new Binding("IsRulerNearestAlign") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsClickNoteCreateProperty, new Binding("IsClickNoteCreate") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsEnglishLyricsSeparateProperty, new Binding("IsEnglishLyricsSeparate") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsDoremiFollowKeyProperty, new Binding("IsDoremiFollowKey") { Source = this, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsTargetAllMeasureProperty, new Binding("IsTargetAllMeasure") { Source = this, Mode = BindingMode.TwoWay });
			// The undo depth lives under the Ambient settings group, not SongEditor. Any change
			// here affects the whole application's operation record limit.
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.UndoLevelsProperty, new Binding("UndoLevels") { Source = this, Mode = BindingMode.TwoWay });
			// The toolbar's tools, edit mode, overlays and quantize are the song editor's own (the Song menu
			// sets the toolbar); each change is kept in the current scene for saving.
			var toolBar = ObjectHolder.ToolBar;
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsArrowButtonCheckedProperty, new Binding("IsArrowButtonChecked") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsPenButtonCheckedProperty, new Binding("IsPenButtonChecked") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsLineButtonCheckedProperty, new Binding("IsLineButtonChecked") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsEraserButtonCheckedProperty, new Binding("IsEraserButtonChecked") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.IsBulkSelectionButtonCheckedProperty, new Binding("IsBulkSelectionButtonChecked") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.AnalyzeModeProperty, new Binding("AnalyzeMode") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.QuantizeProperty, new Binding("Quantize") { Source = toolBar, Mode = BindingMode.TwoWay });
			SongEditorControlAdapter.Core.SetBinding(CytaVan.SongEditorControl.SongEditorControl.AnalyzeReferProperty, new Binding("AnalyzeRefer") { Source = toolBar, Mode = BindingMode.TwoWay });
			foreach (var property in new[] {
				CytaVan.SongEditorControl.SongEditorControl.IsArrowButtonCheckedProperty, CytaVan.SongEditorControl.SongEditorControl.IsPenButtonCheckedProperty,
				CytaVan.SongEditorControl.SongEditorControl.IsLineButtonCheckedProperty, CytaVan.SongEditorControl.SongEditorControl.IsEraserButtonCheckedProperty,
				CytaVan.SongEditorControl.SongEditorControl.IsBulkSelectionButtonCheckedProperty, CytaVan.SongEditorControl.SongEditorControl.AnalyzeModeProperty,
				CytaVan.SongEditorControl.SongEditorControl.QuantizeProperty, CytaVan.SongEditorControl.SongEditorControl.AnalyzeReferProperty,
				CytaVan.SongEditorControl.SongEditorControl.PrevAnalyzeReferProperty })
			{
				DependencyPropertyDescriptor.FromProperty(property, SongEditorControlAdapter.Core.GetType())
					.AddValueChanged(SongEditorControlAdapter.Core, (source, args) => (this.DataContext as Adapters.SongEditorCircuit)?.PreserveState());
			}
			// TotalSecondsChanged is a static event on the control type. The handler captures this
			// instance, so it runs for any control that raises the event, not only the bound one.
			CytaVan.SongEditorControl.SongEditorControl.TotalSecondsChanged += delegate(object source, EventArgs args)
			{
				// The command is optional and defaults to null, so the check keeps a length change
				// from failing when no command is bound. The command is invoked with a null
				// parameter and without a CanExecute check.
				if (this.DurationChangedCommand != null)
				{
					this.DurationChangedCommand.Execute(null);
				}
			};
			// Loaded can fire again each time the element is re-added to the visual tree. Removing
			// the handler here keeps the bindings from being set twice and the static event
			// handler from being added more than once.
			this.Loaded -= this.SongEditorControlCommunicator_Loaded;
		}

		// Token: 0x17000012 RID: 18
		// (get) Token: 0x0600005D RID: 93 RVA: 0x00002C74 File Offset: 0x00000E74
		// (set) Token: 0x0600005E RID: 94 RVA: 0x00002C96 File Offset: 0x00000E96
		public TimeSpan Time
		{
			get
			{
				// Time, StartTime and EndTime are real dependency properties, unlike the
				// settings-backed ones, so changes from either side raise notifications both ways.
				return (TimeSpan)base.GetValue(SongEditorControlCommunicator.TimeProperty);
			}
			set
			{
				base.SetValue(SongEditorControlCommunicator.TimeProperty, value);
			}
		}

		// Token: 0x17000013 RID: 19
		// (get) Token: 0x0600005F RID: 95 RVA: 0x00002CA9 File Offset: 0x00000EA9
		// (set) Token: 0x06000060 RID: 96 RVA: 0x00002CCB File Offset: 0x00000ECB
		public TimeSpan StartTime
		{
			get
			{
				return (TimeSpan)base.GetValue(SongEditorControlCommunicator.StartTimeProperty);
			}
			set
			{
				base.SetValue(SongEditorControlCommunicator.StartTimeProperty, value);
			}
		}

		// Token: 0x17000014 RID: 20
		// (get) Token: 0x06000061 RID: 97 RVA: 0x00002CDE File Offset: 0x00000EDE
		// (set) Token: 0x06000062 RID: 98 RVA: 0x00002D00 File Offset: 0x00000F00
		public TimeSpan EndTime
		{
			get
			{
				return (TimeSpan)base.GetValue(SongEditorControlCommunicator.EndTimeProperty);
			}
			set
			{
				base.SetValue(SongEditorControlCommunicator.EndTimeProperty, value);
			}
		}

		// Token: 0x17000015 RID: 21
		// (get) Token: 0x06000063 RID: 99 RVA: 0x00002D13 File Offset: 0x00000F13
		// (set) Token: 0x06000064 RID: 100 RVA: 0x00002D35 File Offset: 0x00000F35
		public bool ShowsParametersInPercentage
		{
			get
			{
				return (bool)base.GetValue(SongEditorControlCommunicator.ShowsParametersInPercentageProperty);
			}
			set
			{
				base.SetValue(SongEditorControlCommunicator.ShowsParametersInPercentageProperty, value);
			}
		}

		public ICommand DurationChangedCommand
		{
			get
			{
				// The as cast yields null for a missing value, which the duration handler relies
				// on.
				return base.GetValue(DurationChangedCommandProperty) as ICommand;
			}
			set
			{
				base.SetValue(DurationChangedCommandProperty, value);
			}
		}

		// Token: 0x17000017 RID: 23
		// (get) Token: 0x06000068 RID: 104 RVA: 0x00002D89 File Offset: 0x00000F89
		// (set) Token: 0x06000069 RID: 105 RVA: 0x00002DB3 File Offset: 0x00000FB3
		public bool IsOverlayChecked
		{
			get
			{
				// The getter reads the setting live on every call, so the value the control sees
				// at bind time is whatever the runtime settings hold at Loaded.
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsOtherTrack;
			}
			set
			{
				// Writing only on a real change keeps whatever handling the settings object runs
				// on assignment from firing when the control echoes back the value it just read.
				// Every settings-backed setter below follows the same rule.
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsOtherTrack != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsOtherTrack = value;
				}
			}
		}

		// Token: 0x17000018 RID: 24
		// (get) Token: 0x0600006A RID: 106 RVA: 0x00002DD3 File Offset: 0x00000FD3
		// (set) Token: 0x0600006B RID: 107 RVA: 0x00002DFD File Offset: 0x00000FFD
		public bool IsKeyHighlightChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.KeyHighlights;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.KeyHighlights != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.KeyHighlights = value;
				}
			}
		}

		// Token: 0x17000019 RID: 25
		// (get) Token: 0x0600006C RID: 108 RVA: 0x00002E20 File Offset: 0x00001020
		// (set) Token: 0x0600006D RID: 109 RVA: 0x00002E58 File Offset: 0x00001058
		public int PianoRollBG
		{
			get
			{
				// The enum is exposed as int to match the control's property type.
				return (int)ObjectHolder.RuntimeSettings.SongEditor.ColorPattern;
			}
			set
			{
				// Only values defined in PianoRollColorPattern are accepted. For example, if it
				// defines 0, 1 and 2, a value of 5 is dropped without error and the stored pattern
				// stays as it was. Cast<int> over Enum.GetValues requires the enum's underlying
				// type to be int; any other underlying type throws InvalidCastException here.
				if (Enum.GetValues(typeof(PianoRollColorPattern)).Cast<int>().Any(item => item == value) && (int)ObjectHolder.RuntimeSettings.SongEditor.ColorPattern != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ColorPattern = (PianoRollColorPattern)value;
				}
			}
		}

		// Token: 0x1700001A RID: 26
		// (get) Token: 0x0600006E RID: 110 RVA: 0x00002EF0 File Offset: 0x000010F0
		// (set) Token: 0x0600006F RID: 111 RVA: 0x00002F28 File Offset: 0x00001128
		public int PianoRollAnalyzeBG
		{
			get
			{
				return (int)ObjectHolder.RuntimeSettings.SongEditor.DetailColorPattern;
			}
			set
			{
				// Checked against the same PianoRollColorPattern enum as PianoRollBG, because the
				// detail background uses that enum too.
				if (Enum.GetValues(typeof(PianoRollColorPattern)).Cast<int>().Any(item => item == value) && (int)ObjectHolder.RuntimeSettings.SongEditor.DetailColorPattern != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.DetailColorPattern = (PianoRollColorPattern)value;
				}
			}
		}

		// Token: 0x1700001B RID: 27
		// (get) Token: 0x06000070 RID: 112 RVA: 0x00002FC0 File Offset: 0x000011C0
		// (set) Token: 0x06000071 RID: 113 RVA: 0x00002FF7 File Offset: 0x000011F7
		public GridLength RightPaneWidth
		{
			get
			{
				// Index 1 of the scene's horizontal partitioning widths is the right pane, so that
				// array must hold at least two entries. Otherwise both the getter and the setter
				// throw.
				return App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorHorizontalPartitioningWidths[1];
			}
			set
			{
				// The width is kept in two places: the current scene and the runtime settings.
				// Each is compared and written separately so both end up equal to the new value.
				// The getter reads only the scene copy.
				if (App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorHorizontalPartitioningWidths[1] != value)
				{
					App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorHorizontalPartitioningWidths[1] = value;
				}
				if (ObjectHolder.RuntimeSettings.SongEditor.RightPaneWidth != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.RightPaneWidth = value;
				}
			}
		}

		// Token: 0x1700001C RID: 28
		// (get) Token: 0x06000072 RID: 114 RVA: 0x00003035 File Offset: 0x00001235
		// (set) Token: 0x06000073 RID: 115 RVA: 0x0000305F File Offset: 0x0000125F
		public bool IsAutoScrollEnable
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.AutoScrolling;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.AutoScrolling != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.AutoScrolling = value;
				}
			}
		}

		// Token: 0x1700001D RID: 29
		// (get) Token: 0x06000074 RID: 116 RVA: 0x0000307F File Offset: 0x0000127F
		// (set) Token: 0x06000075 RID: 117 RVA: 0x000030A9 File Offset: 0x000012A9
		public bool IsBeatGridChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsBeatIndication;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsBeatIndication != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsBeatIndication = value;
				}
			}
		}

		// Token: 0x1700001E RID: 30
		// (get) Token: 0x06000076 RID: 118 RVA: 0x000030C9 File Offset: 0x000012C9
		// (set) Token: 0x06000077 RID: 119 RVA: 0x000030F3 File Offset: 0x000012F3
		public bool IsQuantizeGridChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsQuantizeIndication;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsQuantizeIndication != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsQuantizeIndication = value;
				}
			}
		}

		// Token: 0x1700001F RID: 31
		// (get) Token: 0x06000078 RID: 120 RVA: 0x00003113 File Offset: 0x00001313
		// (set) Token: 0x06000079 RID: 121 RVA: 0x0000313D File Offset: 0x0000133D
		public bool IsLyricsSeparate
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.AcceptsSeparationLyric;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.AcceptsSeparationLyric != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.AcceptsSeparationLyric = value;
				}
			}
		}

		// Token: 0x17000020 RID: 32
		// (get) Token: 0x0600007A RID: 122 RVA: 0x0000315D File Offset: 0x0000135D
		// (set) Token: 0x0600007B RID: 123 RVA: 0x00003188 File Offset: 0x00001388
		public string LyricFontName
		{
			get
			{
				// Only the family's Source string crosses the binding. The stored value stays a
				// FontFamily, rebuilt from the name by Utility.FontFamilyOf.
				return ObjectHolder.RuntimeSettings.SongEditor.LyricFont.Source;
			}
			set
			{
				// Uses string inequality, which compares ordinally, so a name that differs only in
				// letter case still counts as a change and rebuilds the font.
				if (ObjectHolder.RuntimeSettings.SongEditor.LyricFont.Source != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.LyricFont = Utility.FontFamilyOf(value);
				}
			}
		}

		// Token: 0x17000021 RID: 33
		// (get) Token: 0x0600007C RID: 124 RVA: 0x000031B5 File Offset: 0x000013B5
		// (set) Token: 0x0600007D RID: 125 RVA: 0x000031E8 File Offset: 0x000013E8
		public double LyricFontSize
		{
			get
			{
				// The stored size is an int, so the control always gets back a whole number.
				return (double)ObjectHolder.RuntimeSettings.SongEditor.LyricFontSize;
			}
			set
			{
				// The double is cast to int, which truncates toward zero. A value of 12.7 becomes
				// 12, and since 12.7 cast to int equals a stored 12, no write happens. Fractional
				// sizes never reach the settings.
				if (ObjectHolder.RuntimeSettings.SongEditor.LyricFontSize != (int)value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.LyricFontSize = (int)value;
				}
			}
		}

		// Token: 0x17000022 RID: 34
		// (get) Token: 0x0600007E RID: 126 RVA: 0x00003212 File Offset: 0x00001412
		// (set) Token: 0x0600007F RID: 127 RVA: 0x0000323C File Offset: 0x0000143C
		public string DefaultLyric
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.DefaultLyric;
			}
			set
			{
				// An ordinal string comparison; a null from the control is treated as a different
				// value and stored as null.
				if (ObjectHolder.RuntimeSettings.SongEditor.DefaultLyric != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.DefaultLyric = value;
				}
			}
		}

		// Token: 0x17000023 RID: 35
		// (get) Token: 0x06000080 RID: 128 RVA: 0x00003278 File Offset: 0x00001478
		// (set) Token: 0x06000081 RID: 129 RVA: 0x000032B0 File Offset: 0x000014B0
		public int AnalyzeNavigationType
		{
			get
			{
				return (int)ObjectHolder.RuntimeSettings.SongEditor.AnalysisNavigationMode;
			}
			set
			{
				// Only defined SongAnalysisNavigationMode values are stored; undefined ints are
				// ignored silently. The same int-underlying-type requirement applies as for the
				// colour patterns.
				if (Enum.GetValues(typeof(SongAnalysisNavigationMode)).Cast<int>().Any(item => item == value) && (int)ObjectHolder.RuntimeSettings.SongEditor.AnalysisNavigationMode != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.AnalysisNavigationMode = (SongAnalysisNavigationMode)value;
				}
			}
		}

		// Token: 0x17000024 RID: 36
		// (get) Token: 0x06000082 RID: 130 RVA: 0x00003348 File Offset: 0x00001548
		// (set) Token: 0x06000083 RID: 131 RVA: 0x00003372 File Offset: 0x00001572
		public bool IsAnalyzeGridChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsAnalysisIndication;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsAnalysisIndication != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsAnalysisIndication = value;
				}
			}
		}

		// Token: 0x17000025 RID: 37
		// (get) Token: 0x06000084 RID: 132 RVA: 0x00003392 File Offset: 0x00001592
		// (set) Token: 0x06000085 RID: 133 RVA: 0x000033BC File Offset: 0x000015BC
		public bool IsTempoRulerChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsTempoOnRuler;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsTempoOnRuler != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsTempoOnRuler = value;
				}
			}
		}

		// Token: 0x17000026 RID: 38
		// (get) Token: 0x06000086 RID: 134 RVA: 0x000033DC File Offset: 0x000015DC
		// (set) Token: 0x06000087 RID: 135 RVA: 0x00003406 File Offset: 0x00001606
		public bool IsBeatRulerChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsBeatOnRuler;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsBeatOnRuler != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsBeatOnRuler = value;
				}
			}
		}

		// Token: 0x17000027 RID: 39
		// (get) Token: 0x06000088 RID: 136 RVA: 0x00003426 File Offset: 0x00001626
		// (set) Token: 0x06000089 RID: 137 RVA: 0x00003450 File Offset: 0x00001650
		public bool IsKeyRulerChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsKeyOnRuler;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsKeyOnRuler != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsKeyOnRuler = value;
				}
			}
		}

		// Token: 0x17000028 RID: 40
		// (get) Token: 0x0600008A RID: 138 RVA: 0x00003470 File Offset: 0x00001670
		// (set) Token: 0x0600008B RID: 139 RVA: 0x0000349A File Offset: 0x0000169A
		public bool IsDynamicsRulerChecked
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsDynamicsOnRuler;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsDynamicsOnRuler != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsDynamicsOnRuler = value;
				}
			}
		}

		// Token: 0x17000029 RID: 41
		// (get) Token: 0x0600008C RID: 140 RVA: 0x000034BA File Offset: 0x000016BA
		// (set) Token: 0x0600008D RID: 141 RVA: 0x000034E4 File Offset: 0x000016E4
		public bool IsGuideCursor
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.ShowsGuideCursor;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.ShowsGuideCursor != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.ShowsGuideCursor = value;
				}
			}
		}

		// Token: 0x1700002A RID: 42
		// (get) Token: 0x0600008E RID: 142 RVA: 0x00003504 File Offset: 0x00001704
		// (set) Token: 0x0600008F RID: 143 RVA: 0x0000352E File Offset: 0x0000172E
		public bool IsOctaveRevise
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.LowOctaveNotation;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.LowOctaveNotation != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.LowOctaveNotation = value;
				}
			}
		}

		// Token: 0x1700002B RID: 43
		// (get) Token: 0x06000090 RID: 144 RVA: 0x0000354E File Offset: 0x0000174E
		// (set) Token: 0x06000091 RID: 145 RVA: 0x00003578 File Offset: 0x00001778
		public bool IsNoteSolid
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.GivesPriorityToExistingNotes;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.GivesPriorityToExistingNotes != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.GivesPriorityToExistingNotes = value;
				}
			}
		}

		// Token: 0x1700002C RID: 44
		// (get) Token: 0x06000092 RID: 146 RVA: 0x00003598 File Offset: 0x00001798
		// (set) Token: 0x06000093 RID: 147 RVA: 0x000035C2 File Offset: 0x000017C2
		public bool IsAutoPlayback
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.AutoPlaybackAfterEdit;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.AutoPlaybackAfterEdit != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.AutoPlaybackAfterEdit = value;
				}
			}
		}

		// Token: 0x1700002D RID: 45
		// (get) Token: 0x06000094 RID: 148 RVA: 0x000035E2 File Offset: 0x000017E2
		// (set) Token: 0x06000095 RID: 149 RVA: 0x0000360C File Offset: 0x0000180C
		public int AuditionLeftMargin
		{
			get
			{
				// The playback margins are stored as they arrive. No range check is applied, so
				// negative values are kept as given.
				return ObjectHolder.RuntimeSettings.SongEditor.LeftSpaceForPlayback;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.LeftSpaceForPlayback != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.LeftSpaceForPlayback = value;
				}
			}
		}

		// Token: 0x1700002E RID: 46
		// (get) Token: 0x06000096 RID: 150 RVA: 0x0000362C File Offset: 0x0000182C
		// (set) Token: 0x06000097 RID: 151 RVA: 0x00003656 File Offset: 0x00001856
		public int AuditionRightMargin
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.RightSpaceForPlayback;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.RightSpaceForPlayback != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.RightSpaceForPlayback = value;
				}
			}
		}

		// Token: 0x1700002F RID: 47
		// (get) Token: 0x06000098 RID: 152 RVA: 0x00003676 File Offset: 0x00001876
		// (set) Token: 0x06000099 RID: 153 RVA: 0x000036A0 File Offset: 0x000018A0
		public double MeterWidth
		{
			get
			{
				return App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorHorizontalScale;
			}
			set
			{
				// The exact double comparison means any tiny difference still counts as a change
				// and writes the scene scale.
				if (App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorHorizontalScale != value)
				{
					App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorHorizontalScale = value;
				}
			}
		}

		// Token: 0x17000030 RID: 48
		// (get) Token: 0x0600009A RID: 154 RVA: 0x000036D6 File Offset: 0x000018D6
		// (set) Token: 0x0600009B RID: 155 RVA: 0x00003700 File Offset: 0x00001900
		public double NoteHeight
		{
			get
			{
				return App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorVerticalScale;
			}
			set
			{
				if (App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorVerticalScale != value)
				{
					App.Current.MainWindowCircuit.CurrentScene.Data.SongEditorVerticalScale = value;
				}
			}
		}

		// Token: 0x17000031 RID: 49
		// (get) Token: 0x0600009C RID: 156 RVA: 0x00003736 File Offset: 0x00001936
		// (set) Token: 0x0600009D RID: 157 RVA: 0x00003760 File Offset: 0x00001960
		public bool IsRulerNearestAlign
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.AlignsCursorToNearestBorder;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.AlignsCursorToNearestBorder != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.AlignsCursorToNearestBorder = value;
				}
			}
		}

		// Token: 0x17000032 RID: 50
		// (get) Token: 0x0600009E RID: 158 RVA: 0x00003780 File Offset: 0x00001980
		// (set) Token: 0x0600009F RID: 159 RVA: 0x000037AA File Offset: 0x000019AA
		public bool IsClickNoteCreate
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.GeneratesNoteByClick;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.GeneratesNoteByClick != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.GeneratesNoteByClick = value;
				}
			}
		}

		// Token: 0x17000033 RID: 51
		// (get) Token: 0x060000A0 RID: 160 RVA: 0x000037CA File Offset: 0x000019CA
		// (set) Token: 0x060000A1 RID: 161 RVA: 0x000037F4 File Offset: 0x000019F4
		public bool IsEnglishLyricsSeparate
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.DividesEnglishLyrics;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.DividesEnglishLyrics != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.DividesEnglishLyrics = value;
				}
			}
		}

		// Token: 0x17000034 RID: 52
		// (get) Token: 0x060000A2 RID: 162 RVA: 0x00003814 File Offset: 0x00001A14
		// (set) Token: 0x060000A3 RID: 163 RVA: 0x0000383E File Offset: 0x00001A3E
		public bool IsDoremiFollowKey
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.DefaultLyricFollowsKeySignature;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.DefaultLyricFollowsKeySignature != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.DefaultLyricFollowsKeySignature = value;
				}
			}
		}

		// Token: 0x17000035 RID: 53
		// (get) Token: 0x060000A4 RID: 164 RVA: 0x0000385E File Offset: 0x00001A5E
		// (set) Token: 0x060000A5 RID: 165 RVA: 0x00003888 File Offset: 0x00001A88
		public bool IsTargetAllMeasure
		{
			get
			{
				return ObjectHolder.RuntimeSettings.SongEditor.InsertsMeasuresToAllTracks;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.SongEditor.InsertsMeasuresToAllTracks != value)
				{
					ObjectHolder.RuntimeSettings.SongEditor.InsertsMeasuresToAllTracks = value;
				}
			}
		}

		// Token: 0x17000036 RID: 54
		// (get) Token: 0x060000A6 RID: 166 RVA: 0x000038A8 File Offset: 0x00001AA8
		// (set) Token: 0x060000A7 RID: 167 RVA: 0x000038D2 File Offset: 0x00001AD2
		public int UndoLevels
		{
			get
			{
				// The int reaches the settings unchecked, so a zero or negative limit is stored as
				// given.
				return ObjectHolder.RuntimeSettings.Ambient.OperationRecordLimit;
			}
			set
			{
				if (ObjectHolder.RuntimeSettings.Ambient.OperationRecordLimit != value)
				{
					ObjectHolder.RuntimeSettings.Ambient.OperationRecordLimit = value;
				}
			}
		}

		// Token: 0x0400002B RID: 43
		public static readonly DependencyProperty TimeProperty = DependencyProperty.Register("Time", typeof(TimeSpan), typeof(SongEditorControlCommunicator), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		// Token: 0x0400002F RID: 47
		public static readonly DependencyProperty StartTimeProperty = DependencyProperty.Register("StartTime", typeof(TimeSpan), typeof(SongEditorControlCommunicator), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		// Token: 0x04000033 RID: 51
		public static readonly DependencyProperty EndTimeProperty = DependencyProperty.Register("EndTime", typeof(TimeSpan), typeof(SongEditorControlCommunicator), new FrameworkPropertyMetadata(TimeSpan.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

		/// <summary>
		/// Unlike the time properties, this one does not bind two-way by default and starts false.
		/// With the Inverter, IsValueMode starts true until something sets this property.
		/// </summary>
		public static readonly DependencyProperty ShowsParametersInPercentageProperty = DependencyProperty.Register("ShowsParametersInPercentage", typeof(bool), typeof(SongEditorControlCommunicator), new FrameworkPropertyMetadata(false));

		/// <summary>
		/// Defaults to null, so the duration-change handler does nothing until a command is
		/// assigned or bound.
		/// </summary>
		public static readonly DependencyProperty DurationChangedCommandProperty = DependencyProperty.Register("DurationChangedCommand", typeof(ICommand), typeof(SongEditorControlCommunicator), new PropertyMetadata(null));
    }
}
