/*
 * Keeps the editor's Phoneme sequences and a TalkAnalyzeControl's PhonemeData arrays in step,
 * copying Data/Text, Volume, Speed and Tone in either direction. OnAttached binds the control's
 * two data properties to this behavior's private mirrors, and one shared change callback converts
 * each change into the opposite form, using a guard field so the write it causes does not convert
 * back again. On load the handler registers this control with ObjectHolder, subscribes the static
 * Edited and Play events, and posts a reset of both arrays. Edits are turned into undo records and
 * a command, and play requests into a command.
 */
using CytaVan.Editor.Data;
using CytaVan.Editor.MissionAssistant;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Interactivity;
using TalkAnalyze = CytaVan.TalkAnalyzeControl.TalkAnalyzeControl;

namespace CytaVan.Editor.UIs.Boosters
{
    public sealed class TalkAnalyzeControlAdaptation : Behavior<CytaVan.TalkAnalyzeControl.TalkAnalyzeControl>
    {
        /// <summary>
        /// Holds the property whose change is being converted, or null when idle; the callback uses
        /// it to drop the nested change caused by its own write.
        /// </summary>
        DependencyProperty sourceProperty;

        #region 依存関係プロパティの定義

        /// <summary>
        /// 音素データ
        /// </summary>
        public static readonly DependencyProperty PhonemesProperty = DependencyProperty.Register(
            "Phonemes", typeof(IEnumerable<Phoneme>), typeof(TalkAnalyzeControlAdaptation), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDependencyPropertyChanged));

        /// <summary>
        /// 音素データ
        /// </summary>
        public IEnumerable<Phoneme> Phonemes
        {
            get => GetValue(PhonemesProperty) as IEnumerable<Phoneme>;
            set => SetValue(PhonemesProperty, value);
        }

        /// <summary>
        /// Shares the control's PhonemeData identifier through AddOwner, so the binding set in
        /// OnAttached and the shared callback both act on the same property.
        /// </summary>
        private static readonly DependencyProperty PhonemeDataProperty = TalkAnalyze.PhonemeDataProperty.AddOwner(typeof(TalkAnalyzeControlAdaptation), new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));

        private CytaVan.TalkAnalyzeControl.Models.PhonemeData[] PhonemeData
        {
            get => GetValue(PhonemeDataProperty) as CytaVan.TalkAnalyzeControl.Models.PhonemeData[];
            set => SetValue(PhonemeDataProperty, value);
        }

        /// <summary>
        /// 音素データ
        /// </summary>
        public static readonly DependencyProperty BasePhonemesProperty = DependencyProperty.Register(
            "BasePhonemes", typeof(IEnumerable<Phoneme>), typeof(TalkAnalyzeControlAdaptation), new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));

        /// <summary>
        /// 音素データ
        /// </summary>
        public IEnumerable<Phoneme> BasePhonemes
        {
            get => GetValue(BasePhonemesProperty) as IEnumerable<Phoneme>;
            set => SetValue(BasePhonemesProperty, value);
        }

        /// <summary>
        /// Only flows one way: the callback has no branch for this property, so edits to
        /// BasePhonemeData never reach BasePhonemes.
        /// </summary>
        private static readonly DependencyProperty BasePhonemeDataProperty = TalkAnalyze.BasePhonemeDataProperty.AddOwner(typeof(TalkAnalyzeControlAdaptation), new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));

        private CytaVan.TalkAnalyzeControl.Models.PhonemeData[] BasePhonemeData
        {
            get => GetValue(BasePhonemeDataProperty) as CytaVan.TalkAnalyzeControl.Models.PhonemeData[];
            set => SetValue(BasePhonemeDataProperty, value);
        }
        
        public static readonly DependencyProperty ModifiedByOperationCommandProperty = DependencyProperty.Register("ModifiedByOperationCommand", typeof(ICommand), typeof(TalkAnalyzeControlAdaptation), new PropertyMetadata());

        public ICommand ModifiedByOperationCommand
        {
            get => GetValue(ModifiedByOperationCommandProperty) as ICommand;
            set => SetValue(ModifiedByOperationCommandProperty, value);
        }
        
        public static readonly DependencyProperty PlayPhonemesCommandProperty = DependencyProperty.Register("PlayPhonemesCommand", typeof(ICommand), typeof(TalkAnalyzeControlAdaptation), new PropertyMetadata());

        public ICommand PlayPhonemesCommand
        {
            get => GetValue(PlayPhonemesCommandProperty) as ICommand;
            set => SetValue(PlayPhonemesCommandProperty, value);
        }
        #endregion

        protected override void OnAttached()
        {
            base.OnAttached();

            AssociatedObject.Loaded += AssociatedObject_Loaded;
            AssociatedObject.Unloaded += AssociatedObject_Unloaded;
            // TwoWay lets edits made inside the control flow back into PhonemeData and, through
            // the callback, into Phonemes.
            AssociatedObject.SetBinding(TalkAnalyze.PhonemeDataProperty, new Binding("PhonemeData") { Source = this, Mode = BindingMode.TwoWay });
            AssociatedObject.SetBinding(TalkAnalyze.BasePhonemeDataProperty, new Binding("BasePhonemeData") { Source = this });
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
        }

        /// <summary>
        /// True only while the posted reset in AssociatedObject_Loaded swaps the arrays out and
        /// back in.
        /// </summary>
        public bool IsResettingPhonemes { get; private set; }

        void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // The last loaded control replaces any earlier one in ObjectHolder.
            ObjectHolder.TalkAnalyze = AssociatedObject;

            TalkAnalyze.Edited += TalkAnalyzeControl_Edited;
            TalkAnalyze.Play += TalkAnalyzeControl_Play;

            // Posted to the dispatcher so it runs after the load finishes.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                IsResettingPhonemes = true;

                var pd = PhonemeData;
                var pdBase = BasePhonemeData;

                // A dependency property raises no change for an equal value, so each array is set
                // to null and back; restoring pd rebuilds Phonemes through the callback.
                PhonemeData = null;
                BasePhonemeData = null;

                PhonemeData = pd;
                BasePhonemeData = pdBase;

                IsResettingPhonemes = false;
            }));

            AssociatedObject.VerticalZoom = ObjectHolder.RuntimeSettings.TalkEditor.TalkAnalyzeScaleRatio;

            // Unsubscribed after each load and re-added on unload, so the reset and the zoom
            // setting run once per load.
            AssociatedObject.Loaded -= AssociatedObject_Loaded;
        }
        void AssociatedObject_Unloaded(object sender, RoutedEventArgs e)
        {
            TalkAnalyze.Edited -= TalkAnalyzeControl_Edited;
            TalkAnalyze.Play -= TalkAnalyzeControl_Play;

            AssociatedObject.Loaded += AssociatedObject_Loaded;
        }



        void TalkAnalyzeControl_Edited(object sender, EventArgs e)
        {
            // The recording section groups the record for the current TextVocalCircuit data
            // context into the undo buffer.
            using (ObjectHolder.UndoBuffer.DeclareRecordingSection())
            {
                ObjectHolder.UndoBuffer.Record(new TalkAnalyzeActionHolder(AssociatedObject.DataContext as Adapters.TextVocalCircuit));
            }

            // Posted at DataBind priority so the command runs after the pending binding updates;
            // the behavior itself is the parameter.
            if (ModifiedByOperationCommand != null)
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, new Action(() =>
                {
                    ModifiedByOperationCommand.Execute(this);
                }));
        }


        void TalkAnalyzeControl_Play(object sender, EventArgs e)
        {
            if (PlayPhonemesCommand != null)
                Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.DataBind, new Action(() =>
                {
                    // The command receives a tuple of begin seconds, end seconds and the auto-play
                    // flag.
                    var ev = e as CytaVan.TalkAnalyzeControl.PlayEventArgs;
                    PlayPhonemesCommand.Execute(Tuple.Create(ev.BeginSeconds, ev.EndSeconds, ev.IsAutoPlay));
                }));
        }

        /// <summary>
        /// Example: setting Phonemes to three items sets the guard to PhonemesProperty and builds a
        /// three-element PhonemeData array; that write re-enters here, sees the guard set and
        /// returns, so Phonemes is not rebuilt.
        /// </summary>
        static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var adaptive = o as TalkAnalyzeControlAdaptation;

            if (adaptive.sourceProperty == null)
                adaptive.sourceProperty = e.Property;
            else
                return;

            if (e.Property == PhonemesProperty)
            {
                // A null list becomes an empty array, so the control never receives null from this
                // path.
                adaptive.PhonemeData = e.NewValue == null ? new CytaVan.TalkAnalyzeControl.Models.PhonemeData[0] : (e.NewValue as IEnumerable<Phoneme>).Select(item => new CytaVan.TalkAnalyzeControl.Models.PhonemeData
                {
                    Text = item.Data,
                    Volume = item.Volume,
                    Speed = item.Speed,
                    Tone = item.Tone
                }).ToArray();
            }
            else if (e.Property == PhonemeDataProperty)
            {
                // The result is a deferred query, not an array, so each enumeration of Phonemes
                // builds new Phoneme objects from the current array.
                adaptive.Phonemes = e.NewValue == null ? Enumerable.Empty<Phoneme>() : (e.NewValue as CytaVan.TalkAnalyzeControl.Models.PhonemeData[]).Select(item => new Phoneme
                {
                    Data = item.Text,
                    Volume = item.Volume,
                    Speed = item.Speed,
                    Tone = item.Tone
                });
            }
            else if (e.Property == BasePhonemesProperty)
            {
                adaptive.BasePhonemeData = e.NewValue == null ? new CytaVan.TalkAnalyzeControl.Models.PhonemeData[0] : (e.NewValue as IEnumerable<Phoneme>).Select(item => new CytaVan.TalkAnalyzeControl.Models.PhonemeData
                {
                    Text = item.Data,
                    Volume = item.Volume,
                    Speed = item.Speed,
                    Tone = item.Tone
                }).ToArray();
            }

            // Clearing the guard lets the next outside change be converted.
            adaptive.sourceProperty = null;
        }
    }
}
