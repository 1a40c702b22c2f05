/*
 * Hosts one shared, statically created TalkAnalyzeControl in whichever adapter instance is
 * currently visible, so several places in the editor can show the same phoneme graph. When an
 * adapter becomes visible, it takes the control away from every other adapter and makes it its own
 * child. It then refreshes the control's tagged text and settings from the data context and
 * runtime settings, and binds the control's properties to its own. Its Phonemes and BasePhonemes
 * properties are converted into and out of the control's PhonemeData arrays, with a guard field
 * stopping the two directions from feeding each other. The control's static Edited, Play and Stop
 * events are forwarded to the bound commands, and Edited also records an undo step.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using CytaVan.TalkAnalyzeControl;
using CytaVan.TalkAnalyzeControl.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interactivity;
using CytaVan.Editor.Adapters;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs
{
	public sealed class TalkAnalyzeControlAdapter : Decorator
	{
		#region Dependency Property（WPF の DependencyProperty）

		/// <summary>
		/// Shares the control's own property through AddOwner and adds a change callback, so a new
		/// array pushed by the control is converted back into Phonemes.
		/// </summary>
		private static readonly DependencyProperty PhonemeDataProperty = TalkAnalyzeControl.TalkAnalyzeControl.PhonemeDataProperty.AddOwner(typeof(TalkAnalyzeControlAdapter), new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));
		private CytaVan.TalkAnalyzeControl.Models.PhonemeData[] PhonemeData { get { return GetValue(PhonemeDataProperty) as CytaVan.TalkAnalyzeControl.Models.PhonemeData[]; } set { SetValue(PhonemeDataProperty, value); } }

		/// <summary>
		/// Fed only from BasePhonemes; a change arriving here matches no branch in
		/// OnDependencyPropertyChanged, so nothing flows back to BasePhonemes.
		/// </summary>
		private static readonly DependencyProperty BasePhonemeDataProperty = TalkAnalyzeControl.TalkAnalyzeControl.BasePhonemeDataProperty.AddOwner(typeof(TalkAnalyzeControlAdapter), new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));
		private CytaVan.TalkAnalyzeControl.Models.PhonemeData[] BasePhonemeData { get { return GetValue(BasePhonemeDataProperty) as CytaVan.TalkAnalyzeControl.Models.PhonemeData[]; } set { SetValue(BasePhonemeDataProperty, value); } }

		/// <summary>
		/// The display properties below reuse the control's properties through AddOwner without new
		/// metadata, and are tied to it by two-way bindings once the adapter becomes visible.
		/// </summary>
		public static readonly DependencyProperty EditModeProperty = TalkAnalyzeControl.TalkAnalyzeControl.EditModeProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public EditMode EditMode { get { return (EditMode)GetValue(EditModeProperty); } set { SetValue(EditModeProperty, value); } }

		public static readonly DependencyProperty IsEditableProperty = TalkAnalyzeControl.TalkAnalyzeControl.IsEditableProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public bool IsEditable { get { return (bool)GetValue(IsEditableProperty); } set { SetValue(IsEditableProperty, value); } }

		public static readonly DependencyProperty GuideModeProperty = TalkAnalyzeControl.TalkAnalyzeControl.GuideModeProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public GuideMode GuideMode { get { return (GuideMode)GetValue(GuideModeProperty); } set { SetValue(GuideModeProperty, value); } }

		public static readonly DependencyProperty VerticalZoomProperty = TalkAnalyzeControl.TalkAnalyzeControl.VerticalZoomProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public double VerticalZoom { get { return (double)GetValue(VerticalZoomProperty); } set { SetValue(VerticalZoomProperty, value); } }

		public static readonly DependencyProperty HorizontalZoomProperty = TalkAnalyzeControl.TalkAnalyzeControl.HorizontalZoomProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public double HorizontalZoom { get { return (double)GetValue(HorizontalZoomProperty); } set { SetValue(HorizontalZoomProperty, value); } }

		public static readonly DependencyProperty IsPartAuditionProperty = TalkAnalyzeControl.TalkAnalyzeControl.IsPartAuditionProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public bool IsPartAudition { get { return (bool)GetValue(IsPartAuditionProperty); } set { SetValue(IsPartAuditionProperty, value); } }

		public static readonly DependencyProperty IsLogLengthProperty = TalkAnalyzeControl.TalkAnalyzeControl.IsLogLengthProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public bool IsLogLength { get { return (bool)GetValue(IsLogLengthProperty); } set { SetValue(IsLogLengthProperty, value); } }

		public static readonly DependencyProperty IsOverlayDurationProperty = TalkAnalyzeControl.TalkAnalyzeControl.IsOverlayDurationProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public bool IsOverlayDuration { get { return (bool)GetValue(IsOverlayDurationProperty); } set { SetValue(IsOverlayDurationProperty, value); } }

		public static readonly DependencyProperty IsLegacyProperty = TalkAnalyzeControl.TalkAnalyzeControl.IsLegacyProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public bool IsLegacy { get { return (bool)GetValue(IsLegacyProperty); } set { SetValue(IsLegacyProperty, value); } }

		public static readonly DependencyProperty SpeedProperty = TalkAnalyzeControl.TalkAnalyzeControl.SpeedProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public double Speed { get { return (double)GetValue(SpeedProperty); } set { SetValue(SpeedProperty, value); } }

		public static readonly DependencyProperty AnalyzeNavigationTypeProperty = TalkAnalyzeControl.TalkAnalyzeControl.AnalyzeNavigationTypeProperty.AddOwner(typeof(TalkAnalyzeControlAdapter));
		public int AnalyzeNavigationType { get { return (int)GetValue(AnalyzeNavigationTypeProperty); } set { SetValue(AnalyzeNavigationTypeProperty, value); } }

		/// <summary>
		/// Binds two-way by default, so a binding on Phonemes returns the edited list to its source
		/// without stating a mode; each change is converted into a new PhonemeData array.
		/// </summary>
		public static readonly DependencyProperty PhonemesProperty = DependencyProperty.Register("Phonemes",typeof(IEnumerable<Phoneme>),typeof(TalkAnalyzeControlAdapter),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDependencyPropertyChanged));
		public IEnumerable<Phoneme> Phonemes { get { return GetValue(PhonemesProperty) as IEnumerable<Phoneme>; } set { SetValue(PhonemesProperty, value); } }

		public static readonly DependencyProperty BasePhonemesProperty = DependencyProperty.Register("BasePhonemes", typeof(IEnumerable<Phoneme>), typeof(TalkAnalyzeControlAdapter),
			new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));
		public IEnumerable<Phoneme> BasePhonemes { get { return GetValue(BasePhonemesProperty) as IEnumerable<Phoneme>; } set { SetValue(BasePhonemesProperty, value); } }

		/// <summary>
		/// The three commands may stay null; each handler checks for null before executing.
		/// </summary>
		public static readonly DependencyProperty ModifiedByOperationCommandProperty = DependencyProperty.Register("ModifiedByOperationCommand", typeof(ICommand), typeof(TalkAnalyzeControlAdapter), new PropertyMetadata(null));
		public ICommand ModifiedByOperationCommand { get { return (ICommand)GetValue(ModifiedByOperationCommandProperty); } set { SetValue(ModifiedByOperationCommandProperty, value); } }

		public static readonly DependencyProperty PlayPhonemesCommandProperty = DependencyProperty.Register("PlayPhonemesCommand", typeof(ICommand), typeof(TalkAnalyzeControlAdapter), new PropertyMetadata(null));
		public ICommand PlayPhonemesCommand { get { return (ICommand)GetValue(PlayPhonemesCommandProperty); } set { SetValue(PlayPhonemesCommandProperty, value); } }

		public static readonly DependencyProperty StopPlaybackCommandProperty = DependencyProperty.Register("StopPlaybackCommand", typeof(ICommand), typeof(TalkAnalyzeControlAdapter), new PropertyMetadata(null));
		public ICommand StopPlaybackCommand { get { return (ICommand)GetValue(StopPlaybackCommandProperty); } set { SetValue(StopPlaybackCommandProperty, value); } }

		/// <summary>
		/// Defaults to the culture tag ja-JP until it is bound or set.
		/// </summary>
		public static readonly DependencyProperty VoiceLanguageProperty = DependencyProperty.Register("VoiceLanguage", typeof(string), typeof(TalkAnalyzeControlAdapter), new FrameworkPropertyMetadata("ja-JP"));
		public string VoiceLanguage { get { return GetValue(VoiceLanguageProperty) as string; } set { SetValue(VoiceLanguageProperty, value); } }

		#endregion

		/// <summary>
		/// Every live adapter: added by the constructor, removed on unload and added again when
		/// loaded back; used to take the shared control away from the others.
		/// </summary>
		private static readonly List<TalkAnalyzeControlAdapter> instances;

		public bool IsResettingPhonemes { get; private set; }
		/// <summary>
		/// A single control serves all adapters and is created in the static constructor; a WPF
		/// element can have only one visual parent, so only one adapter may hold it as Child at a
		/// time.
		/// </summary>
		public static TalkAnalyzeControl.TalkAnalyzeControl Core { get; private set; }

		#region Constructor（コンストラクタ）

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public TalkAnalyzeControlAdapter()
		{
			Loaded += TalkAnalyzeControlAdapter_Loaded;
			Unloaded += TalkAnalyzeControlAdapter_Unloaded;
			IsVisibleChanged += TalkAnalyzeControlAdapter_IsVisibleChanged;
			instances.Add(this);
		}

		static TalkAnalyzeControlAdapter()
		{
			instances = new List<TalkAnalyzeControlAdapter>();

			// Adapters start collapsed, so one only takes the control once something makes it
			// visible and IsVisibleChanged fires.
			UIElement.VisibilityProperty.OverrideMetadata(typeof(TalkAnalyzeControlAdapter), new FrameworkPropertyMetadata(Visibility.Collapsed));

			// Zoom is seeded from runtime settings once; later changes come through the
			// VerticalZoom and HorizontalZoom bindings.
			Core = new TalkAnalyzeControl.TalkAnalyzeControl();
			Core.VerticalZoom = ObjectHolder.RuntimeSettings.TalkEditor.TalkAnalyzeScaleRatio;
			Core.HorizontalZoom = ObjectHolder.RuntimeSettings.TalkEditor.TalkAnalyzeScaleRatio_Horizontal;
		}

		private void TalkAnalyzeControlAdapter_Loaded(object sender, RoutedEventArgs e)
		{
			// Already registered on the first load; after an unload, rejoin and rehook.
			if (instances.Contains(this)) return;
			instances.Add(this);
			IsVisibleChanged += TalkAnalyzeControlAdapter_IsVisibleChanged;
			Unloaded += TalkAnalyzeControlAdapter_Unloaded;
			// A reloaded adapter that is already visible gets no IsVisibleChanged event, so the
			// handler is run directly; the handler ignores its arguments, hence the empty event
			// args.
			if (IsVisible) TalkAnalyzeControlAdapter_IsVisibleChanged(this, new DependencyPropertyChangedEventArgs());
		}

		private void TalkAnalyzeControlAdapter_Unloaded(object sender, RoutedEventArgs e)
		{
			// Releases the control and the event handlers before leaving the list, so an unloaded
			// adapter keeps neither.
			Disable();
			instances.Remove(this);
			IsVisibleChanged -= TalkAnalyzeControlAdapter_IsVisibleChanged;
			Unloaded -= TalkAnalyzeControlAdapter_Unloaded;
		}

		private void TalkAnalyzeControlAdapter_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Becoming hidden does nothing here; the control is only released when another adapter
			// becomes visible or this one unloads.
			if (!IsVisible) return;

			// Disabling the others first frees the shared control from its current parent before
			// this adapter takes it. It also drops their event handlers, so only this adapter
			// forwards edits.
			foreach (TalkAnalyzeControlAdapter instance in instances) {
				if (instance != this)
					instance.Disable();
			}

			Child = Core;

			// Tagged text comes from a TextVocalCircuit data context, or from the selected unit of
			// a TalkEditorCircuit; with no selected unit the text is left as it was.
			TextVocalCircuit adapter = Core.DataContext as TextVocalCircuit;
			if (adapter != null) {
				Core.TaggedText = adapter.GetPhonemeDescription();
			}
			else {
				TalkEditorCircuit editorAdapter = Core.DataContext as TalkEditorCircuit;
				if (editorAdapter != null && editorAdapter.SelectedUnit != null) {
					Core.TaggedText = (editorAdapter.SelectedUnit as TextVocalCircuit).GetPhonemeDescription();
				}
			}


			// Pause durations are rekeyed through LanguageCodeMap; if two keys map to the same
			// code, ToDictionary throws.
			Core.PauseDurationMap = ObjectHolder.RuntimeSettings.TalkEditor.PauseDurationMap.ToDictionary(item => ObjectHolder.LanguageCodeMap[item.Key], item => item.Value);
			// Passed in seconds, so an interval of 500 ms becomes 0.5.
			Core.AlignmentInterval = ObjectHolder.RuntimeSettings.Track.AutoAlignmentInterval.TotalSeconds;
			

			// 双方向バインド
			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.PhonemeDataProperty, new Binding {
				Path = new PropertyPath("PhonemeData"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			// 片方向バインドなので、代わりのプロパティを用意しています。
			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.BasePhonemeDataProperty, new Binding()
			{
				Path = new PropertyPath("BasePhonemeData"),
				Source = this
			});

			// Each SetBinding replaces the control's binding to the previously visible adapter, so
			// the control now reads and writes this adapter's properties; two-way mode carries
			// changes made in the control back here.
			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.EditModeProperty, new Binding()
			{
				Path = new PropertyPath("EditMode"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.IsEditableProperty, new Binding()
			{
				Path = new PropertyPath("IsEditable"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.GuideModeProperty, new Binding()
			{
				Path = new PropertyPath("GuideMode"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.VerticalZoomProperty, new Binding()
			{
				Path = new PropertyPath("VerticalZoom"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.HorizontalZoomProperty, new Binding()
			{
				Path = new PropertyPath("HorizontalZoom"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.IsPartAuditionProperty, new Binding()
			{
				Path = new PropertyPath("IsPartAudition"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.SpeedProperty, new Binding()
			{
				Path = new PropertyPath("Speed"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.IsLogLengthProperty, new Binding()
			{
				Path = new PropertyPath("IsLogLength"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.IsOverlayDurationProperty, new Binding()
			{
				Path = new PropertyPath("IsOverlayDuration"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.IsLegacyProperty, new Binding()
			{
				Path = new PropertyPath("IsLegacy"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.AnalyzeNavigationTypeProperty, new Binding() {
				Path = new PropertyPath("AnalyzeNavigationType"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			Core.SetBinding(TalkAnalyzeControl.TalkAnalyzeControl.VoiceLanguageProperty, new Binding() {
				Path = new PropertyPath("VoiceLanguage"),
				Source = this,
				Mode = BindingMode.TwoWay,
			});

			// Removing before adding keeps one subscription per handler however often the adapter
			// becomes visible; the events are static, so handlers left on a hidden adapter would
			// still fire.
			TalkAnalyzeControl.TalkAnalyzeControl.Edited -= TalkAnalyzeControl_Edited;
			TalkAnalyzeControl.TalkAnalyzeControl.Play -= TalkAnalyzeControl_Play;
			TalkAnalyzeControl.TalkAnalyzeControl.Stop -= TalkAnalyzeControl_Stop;
			TalkAnalyzeControl.TalkAnalyzeControl.Edited += new EventHandler(TalkAnalyzeControl_Edited);
			TalkAnalyzeControl.TalkAnalyzeControl.Play += new EventHandler(TalkAnalyzeControl_Play);
			TalkAnalyzeControl.TalkAnalyzeControl.Stop += new EventHandler(TalkAnalyzeControl_Stop);

			// Called last, after the text, settings and every binding are in place.
			Core.Commit();

		}

		private void TalkAnalyzeControl_Edited(object sender, EventArgs e)
		{
			// The edit is one undo step on the line the graph shows (the unit, or the talk editor's selected line).
			using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
			{
				ObjectHolder.UndoBuffer.Record(new TalkAnalyzeActionHolder(Core.DataContext as TextVocalCircuit ?? (Core.DataContext as TalkEditorCircuit)?.SelectedUnit as TextVocalCircuit));
			}

			// The command is queued at DataBind priority, so it runs after this handler and the
			// control's own code return; it receives null if the arguments are not
			// EditedEventArgs.
			if (ModifiedByOperationCommand != null)
			{
				Dispatcher.BeginInvoke(DispatcherPriority.DataBind, (Action)(() =>
				{
					ModifiedByOperationCommand.Execute(e as EditedEventArgs);
				}));
			}
		}

		private void TalkAnalyzeControl_Play(object sender, EventArgs e)
		{
			if (PlayPhonemesCommand != null)
			{
				// Queued at DataBind priority like the edit command, so playback starts after the
				// control's event returns.
				Dispatcher.BeginInvoke(DispatcherPriority.DataBind, (Action)(() =>
				{
					// The command takes (begin seconds, end seconds, auto-play flag).
					var args = e as PlayEventArgs;
					PlayPhonemesCommand.Execute(Tuple.Create(args.BeginSeconds, args.EndSeconds, args.IsAutoPlay));
				}));
			}
		}
		private void TalkAnalyzeControl_Stop(object sender, EventArgs e)
		{
			// Unlike play and edit, stop runs at once and passes the event arguments through
			// unchanged.
			if (StopPlaybackCommand != null)
			{
				StopPlaybackCommand.Execute(e);
			}
		}
		#endregion

		/// <summary>
		/// Converts between the adapter's Phoneme lists and the control's PhonemeData arrays,
		/// copying text, volume, speed and tone into new objects each time.
		/// </summary>
		private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var adapter = o as TalkAnalyzeControlAdapter;
			// sourceProperty marks a conversion in progress. Setting PhonemeData from Phonemes
			// re-enters this callback for PhonemeDataProperty, which returns here instead of
			// writing Phonemes back and looping.
			if (adapter.sourceProperty == null) {
				adapter.sourceProperty = e.Property;
			}
			else {
				return;
			}

			if (e.Property == PhonemesProperty) {
				// Null becomes an empty array, so the control never receives null; a list of three
				// phonemes becomes a new three-element array.
				adapter.PhonemeData = e.NewValue == null ? new CytaVan.TalkAnalyzeControl.Models.PhonemeData[0] : (e.NewValue as IEnumerable<Phoneme>).Select(item => new CytaVan.TalkAnalyzeControl.Models.PhonemeData { Text = item.Data, Volume = item.Volume, Speed = item.Speed, Tone = item.Tone }).ToArray();
			}
			else if (e.Property == PhonemeDataProperty) {
				// Null becomes an empty sequence; the result is a new array, so a two-way binding
				// on Phonemes receives the edited data.
				adapter.Phonemes = e.NewValue == null ? Enumerable.Empty<Phoneme>() : (e.NewValue as TalkAnalyzeControl.Models.PhonemeData[]).Select(item => new Phoneme { Data = item.Text, Volume = item.Volume, Speed = item.Speed, Tone = item.Tone }).ToArray();
			}
			else if (e.Property == BasePhonemesProperty) {
				adapter.BasePhonemeData = e.NewValue == null ? new CytaVan.TalkAnalyzeControl.Models.PhonemeData[0] : (e.NewValue as IEnumerable<Phoneme>).Select(item => new CytaVan.TalkAnalyzeControl.Models.PhonemeData { Text = item.Data, Volume = item.Volume, Speed = item.Speed, Tone = item.Tone }).ToArray();
			}

			// Cleared after the conversion so the next change from either side is handled.
			adapter.sourceProperty = null;
		}

		private void Disable()
		{
			// Setting Child to null releases the shared control so another adapter can take it.
			Child = null;
			TalkAnalyzeControl.TalkAnalyzeControl.Edited -= TalkAnalyzeControl_Edited;
			TalkAnalyzeControl.TalkAnalyzeControl.Play -= TalkAnalyzeControl_Play;
			TalkAnalyzeControl.TalkAnalyzeControl.Stop -= TalkAnalyzeControl_Stop;
		}

		/// <summary>
		/// Null except while OnDependencyPropertyChanged is converting; holds the property whose
		/// change started the conversion.
		/// </summary>
		private DependencyProperty sourceProperty;
	}
}
