using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using CytaVan.Talk.Primitives;
using CytaVan.Talk.Primitives.TSTalker2Assistance;
using CytaVan.TalkAnalyzeControl.Memento;
using CytaVan.TalkAnalyzeControl.Models;

namespace CytaVan.TalkAnalyzeControl
{
    /// <summary>
    /// The phoneme graph of one talk line: hosts an AnalyzePanel in a ScrollViewer and turns mouse
    /// drags on it into edits. PhonemeData holds the editor's working values, which are offsets from
    /// BasePhonemeData; the panel is given their sums. Tone, volume and length edits are written
    /// back through PhonemeData and kept on this control's undo stack; accent and phrase edits go to
    /// the TaggedTextWrapper, whose notices the host answers (it rebuilds its phonemes and calls
    /// Commit).
    /// </summary>
    public partial class TalkAnalyzeControl : UserControl
    {
        /// <summary>
        /// Raised with PlayEventArgs after an edit when IsPartAudition is on.
        /// </summary>
        public static event EventHandler Play;

        /// <summary>
        /// Raised when an edit begins, so the host stops playback before values change.
        /// </summary>
        public static event EventHandler Stop;

        /// <summary>
        /// Raised with EditedEventArgs after a tone, volume or length edit, undo or redo has been
        /// written to PhonemeData.
        /// </summary>
        public static event EventHandler Edited;

        // The ranges the engine accepts (the host clamps the same way when it builds the cluster).
        private const double ToneMin = 3.9;
        private const double ToneMax = 7.0;
        private const double VolumeMax = 7.0;
        private const double LengthMin = 0.025;
        private const double LengthMax = 10.0;
        private const double Margin = 20.0;
        private const double HitRange = 4.0;

        #region Dependency properties

        public static readonly DependencyProperty PhonemeDataProperty =
            DependencyProperty.Register(nameof(PhonemeData), typeof(PhonemeData[]), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => (d as TalkAnalyzeControl)?.UpdatePhonemes()));
        public PhonemeData[] PhonemeData
        {
            get { return (PhonemeData[])GetValue(PhonemeDataProperty); }
            set { SetValue(PhonemeDataProperty, value); }
        }

        public static readonly DependencyProperty BasePhonemeDataProperty =
            DependencyProperty.Register(nameof(BasePhonemeData), typeof(PhonemeData[]), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(null, (d, e) => (d as TalkAnalyzeControl)?.UpdatePhonemes()));
        public PhonemeData[] BasePhonemeData
        {
            get { return (PhonemeData[])GetValue(BasePhonemeDataProperty); }
            set { SetValue(BasePhonemeDataProperty, value); }
        }

        public static readonly DependencyProperty EditModeProperty =
            DependencyProperty.Register(nameof(EditMode), typeof(EditMode), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(EditMode.Tone, (d, e) => (d as TalkAnalyzeControl)?.ChangeEditMode()));
        public EditMode EditMode
        {
            get { return (EditMode)GetValue(EditModeProperty); }
            set { SetValue(EditModeProperty, value); }
        }

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register(nameof(IsEditable), typeof(bool), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(true));
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        public static readonly DependencyProperty GuideModeProperty =
            DependencyProperty.Register(nameof(GuideMode), typeof(GuideMode), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(GuideMode.Phoneme));
        public GuideMode GuideMode
        {
            get { return (GuideMode)GetValue(GuideModeProperty); }
            set { SetValue(GuideModeProperty, value); }
        }

        public static readonly DependencyProperty VerticalZoomProperty =
            DependencyProperty.Register(nameof(VerticalZoom), typeof(double), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(1.0));
        public double VerticalZoom
        {
            get { return (double)GetValue(VerticalZoomProperty); }
            set { SetValue(VerticalZoomProperty, value); }
        }

        public static readonly DependencyProperty HorizontalZoomProperty =
            DependencyProperty.Register(nameof(HorizontalZoom), typeof(double), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(1.0));
        public double HorizontalZoom
        {
            get { return (double)GetValue(HorizontalZoomProperty); }
            set { SetValue(HorizontalZoomProperty, value); }
        }

        public static readonly DependencyProperty IsPartAuditionProperty =
            DependencyProperty.Register(nameof(IsPartAudition), typeof(bool), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(false));
        public bool IsPartAudition
        {
            get { return (bool)GetValue(IsPartAuditionProperty); }
            set { SetValue(IsPartAuditionProperty, value); }
        }

        public static readonly DependencyProperty IsLogLengthProperty =
            DependencyProperty.Register(nameof(IsLogLength), typeof(bool), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(true));
        public bool IsLogLength
        {
            get { return (bool)GetValue(IsLogLengthProperty); }
            set { SetValue(IsLogLengthProperty, value); }
        }

        public static readonly DependencyProperty IsOverlayDurationProperty =
            DependencyProperty.Register(nameof(IsOverlayDuration), typeof(bool), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(true));
        public bool IsOverlayDuration
        {
            get { return (bool)GetValue(IsOverlayDurationProperty); }
            set { SetValue(IsOverlayDurationProperty, value); }
        }

        public static readonly DependencyProperty IsLegacyProperty =
            DependencyProperty.Register(nameof(IsLegacy), typeof(bool), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(false, (d, e) => (d as TalkAnalyzeControl)?.ChangeEditMode()));
        public bool IsLegacy
        {
            get { return (bool)GetValue(IsLegacyProperty); }
            set { SetValue(IsLegacyProperty, value); }
        }

        /// <summary>
        /// The line's speaking rate; phoneme lengths are divided by it to give playback seconds.
        /// </summary>
        public static readonly DependencyProperty SpeedProperty =
            DependencyProperty.Register(nameof(Speed), typeof(double), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(1.0));
        public double Speed
        {
            get { return (double)GetValue(SpeedProperty); }
            set { SetValue(SpeedProperty, value); }
        }

        public static readonly DependencyProperty AnalyzeNavigationTypeProperty =
            DependencyProperty.Register(nameof(AnalyzeNavigationType), typeof(int), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata(1));
        public int AnalyzeNavigationType
        {
            get { return (int)GetValue(AnalyzeNavigationTypeProperty); }
            set { SetValue(AnalyzeNavigationTypeProperty, value); }
        }

        public static readonly DependencyProperty VoiceLanguageProperty =
            DependencyProperty.Register(nameof(VoiceLanguage), typeof(string), typeof(TalkAnalyzeControl), new FrameworkPropertyMetadata("ja-JP", (d, e) => (d as TalkAnalyzeControl)?.UpdatePhonemes()));
        public string VoiceLanguage
        {
            get { return (string)GetValue(VoiceLanguageProperty); }
            set { SetValue(VoiceLanguageProperty, value); }
        }

        #endregion

        /// <summary>
        /// The line's wordwise description (a root element around the word elements); it gives the
        /// kana, word labels and pause symbols of the phonemes. Read at Commit.
        /// </summary>
        public XElement TaggedText { get; set; }

        /// <summary>
        /// The line's accent phrases, drawn and edited in accent mode. Read at Commit.
        /// </summary>
        public TaggedTextWrapper TaggedTextWrapper { get; set; }

        /// <summary>
        /// Pause lengths in seconds by language code and pause symbol ("" for any other symbol): the
        /// unedited length of a pause, against which its length shows as changed.
        /// </summary>
        public Dictionary<string, Dictionary<string, double>> PauseDurationMap { get; set; }

        public double AlignmentInterval
        {
            get { return analyzePanel.AlignmentInterval; }
            set { analyzePanel.AlignmentInterval = value; }
        }

        private readonly PhonemeMemento memento;
        private readonly Stack<Tuple<PhonemeMementoData, PhonemeMementoData>> undoStack = new Stack<Tuple<PhonemeMementoData, PhonemeMementoData>>();
        private readonly Stack<Tuple<PhonemeMementoData, PhonemeMementoData>> redoStack = new Stack<Tuple<PhonemeMementoData, PhonemeMementoData>>();

        // The drag in progress: what it edits, the phonemes it covers and the values before it.
        private bool dragging;
        private int dragFirst;
        private int dragLast;
        private double[] dragLengths;
        private int editedFirst;
        private int editedLast;
        private PhonemeMementoData before;

        public TalkAnalyzeControl()
        {
            InitializeComponent();
            memento = new PhonemeMemento(null, this);
        }

        private void controlLoaded(object sender, RoutedEventArgs e)
        {
            analyzePanel.DpiScale = VisualTreeHelper.GetDpi(this).PixelsPerDip;
        }

        /// <summary>
        /// Hands the current tagged text, wrapper and phonemes to the panel and redraws it.
        /// </summary>
        public void Commit()
        {
            var wrapper = TaggedTextWrapper;
            analyzePanel.TaggedTextWrapper = wrapper;
            analyzePanel.BaseAccentState = wrapper == null ? null : wrapper.GetOriginalAccentStates();
            analyzePanel.NewAccentState = wrapper == null ? null : wrapper.ExportAccentStates();
            UpdatePhonemes();
            analyzePanel.AutoExtentWidth();
            analyzePanel.AutoExtentHeight();
            analyzePanel.InvalidateVisual();
        }

        public bool CanExecuteUndo()
        {
            return undoStack.Count > 0;
        }

        public bool CanExecuteRedo()
        {
            return redoStack.Count > 0;
        }

        public void Undo()
        {
            if (undoStack.Count == 0) return;
            var step = undoStack.Pop();
            memento.SetMemento(step.Item1);
            redoStack.Push(step);
            PublishPhonemeData();
        }

        public void Redo()
        {
            if (redoStack.Count == 0) return;
            var step = redoStack.Pop();
            memento.SetMemento(step.Item2);
            undoStack.Push(step);
            PublishPhonemeData();
        }

        /// <summary>
        /// Gives PhonemeData a new array (same elements) so the binding carries the changed values
        /// to the host, then tells the host.
        /// </summary>
        private void PublishPhonemeData()
        {
            SetCurrentValue(PhonemeDataProperty, PhonemeData.Clone());
            analyzePanel.AutoExtentWidth();
            Edited?.Invoke(this, new EditedEventArgs());
        }

        /// <summary>
        /// The panel draws lengths as bars only in the legacy layout; otherwise length mode keeps
        /// showing the tone or volume graph last shown (the panel's overlapEditMode), whose phoneme
        /// boundaries are then what the drags move.
        /// </summary>
        private void ChangeEditMode()
        {
            FinishDrag();
            analyzePanel.EditMode = EditMode;
            if (EditMode == EditMode.Speed && !IsLegacy)
            {
                analyzePanel.EditMode = analyzePanel.overlapEditMode == EditMode.Volume ? EditMode.Volume : EditMode.Tone;
            }
            analyzePanel.AutoExtentWidth();
            analyzePanel.AutoExtentHeight();
            analyzePanel.InvalidateVisual();
        }

        /// <summary>
        /// Gives the panel the base values, the edited values (base plus offset, clamped as the
        /// engine takes them) and the metadata read from the tagged text.
        /// </summary>
        private void UpdatePhonemes()
        {
            if (dragging) return;
            var bases = BasePhonemeData;
            var offsets = PhonemeData;
            if (bases == null || offsets == null)
            {
                analyzePanel.NewPhonemeData = null;
                analyzePanel.BasePhonemeData = bases;
                return;
            }
            var values = new PhonemeData[bases.Length];
            for (var i = 0; i < bases.Length; i++)
            {
                var offset = i < offsets.Length ? offsets[i] : null;
                values[i] = new PhonemeData
                {
                    Text = bases[i].Text,
                    Tone = Clamp(bases[i].Tone + (offset == null ? 0 : offset.Tone), ToneMin, ToneMax),
                    Speed = Clamp(bases[i].Speed + (offset == null ? 0 : offset.Speed), LengthMin, LengthMax),
                    Volume = Clamp(bases[i].Volume + (offset == null ? 0 : offset.Volume), 0, VolumeMax),
                };
            }
            analyzePanel.PhonemeMetaData = BuildMetaData(bases);
            analyzePanel.BasePhonemeData = bases;
            analyzePanel.NewPhonemeData = values;
            analyzePanel.InvalidateVisual();
        }

        /// <summary>
        /// Walks the word elements of TaggedText in step with the phonemes: "sil" is one phoneme, a
        /// run of "pau" elements is one pause phoneme labelled with their symbols, and every other
        /// element gives one phoneme per ','/'|'-separated symbol, its mora kana on the first
        /// phoneme of each mora and its text on the first phoneme of the word. Elements without
        /// phonemes (symbols read silently) are appended to the previous label as Word2.
        /// </summary>
        private PhonemeMetaData[] BuildMetaData(PhonemeData[] bases)
        {
            var meta = bases.Select(item => new PhonemeMetaData { Speed = item.Speed }).ToArray();
            if (TaggedText == null) return meta;
            Dictionary<string, double> pauses = null;
            if (PauseDurationMap != null && VoiceLanguage != null)
            {
                PauseDurationMap.TryGetValue(VoiceLanguage, out pauses);
            }
            var index = 0;
            PhonemeMetaData word = null;
            PhonemeMetaData pause = null;
            foreach (var element in TaggedText.Elements())
            {
                var phonemes = (string)element.Attribute("phoneme") ?? string.Empty;
                if (phonemes.Length == 0)
                {
                    if (word != null) word.Word2 += element.Value;
                    continue;
                }
                if (index >= meta.Length) break;
                if (phonemes == "sil")
                {
                    index++;
                    word = pause = null;
                    continue;
                }
                if (phonemes == "pau")
                {
                    if (pause == null)
                    {
                        pause = word = meta[index++];
                        pause.Word = string.Empty;
                        if (pauses != null) pause.Speed = 0;
                    }
                    pause.Word += element.Value;
                    double duration;
                    if (pauses != null && (pauses.TryGetValue(element.Value, out duration) || pauses.TryGetValue(string.Empty, out duration)))
                    {
                        pause.Speed += duration;
                    }
                    continue;
                }
                pause = null;
                var kana = SplitMoras((string)element.Attribute("pronunciation"));
                var moras = phonemes.Split('|');
                for (var m = 0; m < moras.Length; m++)
                {
                    var symbols = moras[m].Split(',');
                    for (var k = 0; k < symbols.Length && index < meta.Length; k++)
                    {
                        var item = meta[index++];
                        if (k == 0) item.Kana = m < kana.Count ? kana[m] : moras[m].Replace(",", string.Empty);
                        if (m == 0 && k == 0)
                        {
                            item.Word = element.Value;
                            word = item;
                        }
                    }
                }
            }
            return meta;
        }

        /// <summary>
        /// Splits a kana reading into moras: a small kana joins the one before it ("キョウ" gives
        /// キョ, ウ).
        /// </summary>
        private static List<string> SplitMoras(string pronunciation)
        {
            var moras = new List<string>();
            foreach (var c in pronunciation ?? string.Empty)
            {
                if (moras.Count > 0 && "ァィゥェォャュョヮぁぃぅぇぉゃゅょゎ".IndexOf(c) >= 0)
                {
                    moras[moras.Count - 1] += c;
                }
                else
                {
                    moras.Add(c.ToString());
                }
            }
            return moras;
        }

        private static double Clamp(double value, double min, double max)
        {
            return Math.Min(max, Math.Max(min, value));
        }

        #region Editing

        private void panelMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!IsEditable || dragging) return;
            var p = e.GetPosition(analyzePanel);
            if (EditMode == EditMode.Accent)
            {
                AccentMouseDown(p);
            }
            else if (PhonemeData != null && analyzePanel.NewPhonemeData != null && analyzePanel.PhonemeMetaData != null && (EditMode == EditMode.Tone || EditMode == EditMode.Volume || EditMode == EditMode.Speed))
            {
                ParameterMouseDown(p);
            }
            if (dragging)
            {
                analyzePanel.CaptureMouse();
                e.Handled = true;
            }
        }

        private void panelMouseMove(object sender, MouseEventArgs e)
        {
            var p = e.GetPosition(analyzePanel);
            if (dragging)
            {
                analyzePanel.CheckDragScroll(p.X, p.Y);
                if (dragLengths != null)
                {
                    DragLength(p);
                }
                else if (EditMode != EditMode.Accent)
                {
                    DragValue(p);
                }
            }
            // The accent view draws the hover arrow and the drag preview from the pointer itself.
            if (dragging || EditMode == EditMode.Accent)
            {
                analyzePanel.InvalidateVisual();
            }
        }

        private void panelMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!dragging) return;
            if (EditMode == EditMode.Accent)
            {
                AccentMouseUp(e.GetPosition(analyzePanel));
            }
            FinishDrag();
        }

        private void panelMouseLeave(object sender, MouseEventArgs e)
        {
            if (EditMode == EditMode.Accent)
            {
                analyzePanel.InvalidateVisual();
            }
        }

        private void panelLostMouseCapture(object sender, MouseEventArgs e)
        {
            FinishDrag();
        }

        private void panelSizeChanged(object sender, SizeChangedEventArgs e)
        {
            analyzePanel.AutoExtentHeight();
        }

        private void BeginDrag(Point p, EditMode param, int first, int last)
        {
            Stop?.Invoke(this, EventArgs.Empty);
            dragging = true;
            dragFirst = first;
            dragLast = last;
            editedFirst = int.MaxValue;
            editedLast = -1;
            dragLengths = null;
            analyzePanel.DraggingParam = param;
            analyzePanel.DragIndex = last;
            analyzePanel.DragStart(p.X + analyzePanel.HorizontalOffset, p.Y + analyzePanel.VerticalOffset, AnalyzePanel.DragModeKind.Param);
            if (param != EditMode.Accent)
            {
                before = new PhonemeMementoData(PhonemeData.Select(item => Value(item, param)).ToArray(), 0, PhonemeData.Length, param);
            }
        }

        /// <summary>
        /// Ends the drag; a tone, volume or length drag that changed something becomes one undo step
        /// and is published, and with part audition on the edited span is played.
        /// </summary>
        private void FinishDrag()
        {
            if (!dragging) return;
            dragging = false;
            analyzePanel.IsDragging = false;
            analyzePanel.DragIndex = -1;
            analyzePanel.DragPhonemesIndex = -1;
            analyzePanel.IsPhonemesTimingDrag = false;
            analyzePanel.ReleaseMouseCapture();
            if (before != null)
            {
                var after = new PhonemeMementoData(PhonemeData.Select(item => Value(item, before.EditMode)).ToArray(), 0, PhonemeData.Length, before.EditMode);
                if (!before.Data.SequenceEqual(after.Data))
                {
                    undoStack.Push(Tuple.Create(before, after));
                    redoStack.Clear();
                    PublishPhonemeData();
                    if (IsPartAudition && editedLast >= 0)
                    {
                        RaisePlay(editedFirst, editedLast);
                    }
                }
                before = null;
            }
            UpdatePhonemes();
        }

        private static double Value(PhonemeData item, EditMode param)
        {
            return param == EditMode.Tone ? item.Tone : param == EditMode.Volume ? item.Volume : item.Speed;
        }

        /// <summary>
        /// Plays from the start of phoneme first to the end of phoneme last, in seconds at Speed.
        /// </summary>
        private void RaisePlay(int first, int last)
        {
            var values = analyzePanel.NewPhonemeData;
            var begin = 0.0;
            var end = 0.0;
            for (var i = 0; i <= last && i < values.Length; i++)
            {
                if (i < first) begin += values[i].Speed;
                end += values[i].Speed;
            }
            var speed = Speed > 0 ? Speed : 1.0;
            Play?.Invoke(this, new PlayEventArgs(begin / speed, end / speed, true));
        }

        /// <summary>
        /// Starts a length drag on a phoneme boundary (or, in the label strip, on a word boundary,
        /// which stretches the whole word), or a value drag on the phoneme under the pointer. In
        /// length mode a press away from a boundary drags the end of the phoneme under it.
        /// </summary>
        private void ParameterMouseDown(Point p)
        {
            if (IsLegacy)
            {
                var index = LegacyIndexAt(p.X);
                if (index < 0) return;
                BeginDrag(p, EditMode, index, index);
                DragValue(p);
                return;
            }
            var isWord = p.Y < Margin;
            var edge = BoundaryAt(p.X, isWord);
            if (edge < 0 && EditMode == EditMode.Speed)
            {
                isWord = false;
                edge = IndexAt(p.X);
            }
            if (edge >= 0 && (IsOverlayDuration || EditMode == EditMode.Speed))
            {
                var first = edge;
                if (isWord)
                {
                    var meta = analyzePanel.PhonemeMetaData;
                    while (first > 1 && meta[first].Word == null) first--;
                }
                BeginDrag(p, EditMode.Speed, first, edge);
                dragLengths = analyzePanel.NewPhonemeData.Select(item => item.Speed).ToArray();
                analyzePanel.DragPhonemesIndex = isWord ? first : -1;
                analyzePanel.IsPhonemesTimingDrag = isWord;
                return;
            }
            var target = IndexAt(p.X);
            if (target < 0) return;
            BeginDrag(p, EditMode, target, target);
            DragValue(p);
        }

        /// <summary>
        /// Sets the phoneme under the pointer to the value at the pointer's height, on the scale the
        /// panel draws (tone 3.9-7.0, volume 0-7, legacy length log or linear).
        /// </summary>
        private void DragValue(Point p)
        {
            var index = IsLegacy ? LegacyIndexAt(p.X) : IndexAt(p.X);
            var bases = BasePhonemeData;
            if (index < 0 || index >= bases.Length || index >= PhonemeData.Length) return;
            var graphHeight = (analyzePanel.ExtentHeight == 0 ? analyzePanel.ViewportHeight : analyzePanel.ExtentHeight) - Margin - Margin;
            if (graphHeight <= 0) return;
            var height = Clamp(Margin + graphHeight - analyzePanel.VerticalOffset - p.Y, 0, graphHeight) / graphHeight;
            var param = analyzePanel.DraggingParam;
            var value = analyzePanel.NewPhonemeData[index];
            var offset = PhonemeData[index];
            switch (param)
            {
                case EditMode.Tone:
                    value.Tone = ToneMin + height * (ToneMax - ToneMin);
                    offset.Tone = value.Tone - bases[index].Tone;
                    break;
                case EditMode.Volume:
                    value.Volume = height * VolumeMax;
                    offset.Volume = value.Volume - bases[index].Volume;
                    break;
                case EditMode.Speed:
                    var length = IsLogLength ? Math.Pow(10, 2 * (height * (1 - Definition.SpeedMinLog) + Definition.SpeedMinLog) - 1) / 10 : height;
                    value.Speed = Clamp(length, LengthMin, LengthMax);
                    offset.Speed = value.Speed - bases[index].Speed;
                    break;
            }
            editedFirst = Math.Min(editedFirst, index);
            editedLast = Math.Max(editedLast, index);
        }

        /// <summary>
        /// Moves the dragged boundary: the phonemes dragFirst..dragLast are stretched together so
        /// that their span grows by the pointer's horizontal travel.
        /// </summary>
        private void DragLength(Point p)
        {
            var scale = 320.0 * HorizontalZoom;
            var span = 0.0;
            for (var i = dragFirst; i <= dragLast; i++) span += dragLengths[i];
            if (span <= 0) return;
            var factor = (span + (p.X + analyzePanel.HorizontalOffset - analyzePanel.DragBeginX) / scale) / span;
            var bases = BasePhonemeData;
            for (var i = dragFirst; i <= dragLast && i < bases.Length && i < PhonemeData.Length; i++)
            {
                var value = analyzePanel.NewPhonemeData[i];
                value.Speed = Clamp(dragLengths[i] * factor, LengthMin, LengthMax);
                PhonemeData[i].Speed = value.Speed - bases[i].Speed;
            }
            editedFirst = dragFirst;
            editedLast = dragLast;
        }

        /// <summary>
        /// The drawn phoneme (1 .. Length - 2) under screen x, each as wide as its length.
        /// </summary>
        private int IndexAt(double x)
        {
            var values = analyzePanel.NewPhonemeData;
            var left = Math.Floor(-analyzePanel.HorizontalOffset);
            for (var i = 1; i < values.Length - 1; i++)
            {
                left += values[i].Speed * 320.0 * HorizontalZoom;
                if (x < left) return i;
            }
            return -1;
        }

        /// <summary>
        /// The phoneme whose right edge is within HitRange of screen x; with isWord, only edges that
        /// end a word count.
        /// </summary>
        private int BoundaryAt(double x, bool isWord)
        {
            var values = analyzePanel.NewPhonemeData;
            var meta = analyzePanel.PhonemeMetaData;
            var right = Math.Floor(-analyzePanel.HorizontalOffset);
            for (var i = 1; i < values.Length - 1; i++)
            {
                right += values[i].Speed * 320.0 * HorizontalZoom;
                if (Math.Abs(x - right) <= HitRange && (!isWord || i + 1 >= meta.Length - 1 || meta[i + 1].Word != null))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The phoneme under screen x in the legacy layout: 20 px per phoneme, or in word mode 30 px
        /// per kana, the left and right halves of a consonant-vowel cell holding its two bars.
        /// </summary>
        private int LegacyIndexAt(double x)
        {
            var bases = analyzePanel.BasePhonemeData;
            var meta = analyzePanel.PhonemeMetaData;
            var left = Math.Floor(-analyzePanel.HorizontalOffset);
            var isPhoneme = VoiceLanguage != "ja-JP" || GuideMode == GuideMode.Phoneme;
            for (var i = 1; i < bases.Length - 1; i++)
            {
                if (isPhoneme)
                {
                    if (x < left + 20) return i;
                    left += 20;
                }
                else if (meta[i].Kana != null || bases[i].Text == "")
                {
                    if (x < left + 30)
                    {
                        var j = i + 1;
                        var isPair = j < bases.Length && meta[j].Kana == null && bases[j].Text != "";
                        return isPair && x >= left + 15 ? j : i;
                    }
                    left += 30;
                }
            }
            return -1;
        }

        /// <summary>
        /// In the label strip, a press on a mora boundary divides the phrase there, or combines the
        /// two phrases that meet there. In the body, a press on a mora of a phrase of two or more
        /// moras starts an accent drag, previewing the accent that toggling this mora gives.
        /// </summary>
        private void AccentMouseDown(Point p)
        {
            var wrapper = TaggedTextWrapper;
            if (wrapper == null || analyzePanel.TaggedTextWrapper != wrapper) return;
            var x = p.X + analyzePanel.HorizontalOffset;
            if (p.Y < Margin)
            {
                var boundary = (int)Math.Round(x / 40);
                if (boundary <= 0 || boundary >= wrapper.MoraCount || Math.Abs(x - boundary * 40) > HitRange * 2) return;
                Stop?.Invoke(this, EventArgs.Empty);
                if (PhraseStarts(wrapper).Contains(boundary))
                {
                    wrapper.CombinePhraseByMora(boundary);
                }
                else
                {
                    wrapper.DividePhrase(boundary);
                }
                Commit();
                return;
            }
            var index = (int)(x / 40);
            if (index < 0 || index >= wrapper.MoraCount || wrapper.Moras[index].MeansPause) return;
            var starts = PhraseStarts(wrapper);
            var phraseIndex = starts.FindLastIndex(item => item <= index);
            var start = starts[phraseIndex];
            var count = wrapper.Phrases[phraseIndex].MoraCount;
            if (count < 2) return;
            BeginDrag(p, EditMode.Accent, index, index);
            var states = wrapper.ExportAccentStates();
            var local = index - start;
            var accent = states[index] == AccentState.High ? (local == 0 ? count - 1 : local - 1) : local;
            for (var i = 0; i < count; i++)
            {
                states[start + i] = accent == 0 ? (i == 0 ? AccentState.High : AccentState.Low) : (0 < i && i <= accent ? AccentState.High : AccentState.Low);
            }
            analyzePanel.NewAccentState = states;
        }

        /// <summary>
        /// A click, or a drag toward the other row, toggles the accent of the pressed mora.
        /// </summary>
        private void AccentMouseUp(Point p)
        {
            var wrapper = TaggedTextWrapper;
            var index = analyzePanel.DragIndex;
            var state = wrapper.Moras[index].AccentState;
            var dy = p.Y - analyzePanel.DragBeginY;
            if (!analyzePanel.IsDragScrollY || state == AccentState.Low && dy > 0 || state == AccentState.High && dy < 0)
            {
                if (state == AccentState.High)
                {
                    wrapper.RemoveAccent(index);
                }
                else
                {
                    wrapper.SetAccent(index);
                }
            }
            analyzePanel.NewAccentState = wrapper.ExportAccentStates();
        }

        private static List<int> PhraseStarts(TaggedTextWrapper wrapper)
        {
            var starts = new List<int>();
            var index = 0;
            foreach (var phrase in wrapper.Phrases)
            {
                starts.Add(index);
                index += phrase.MoraCount;
            }
            return starts;
        }

        #endregion
    }

    /// <summary>
    /// Arguments of Play: the span to play in seconds, and whether it was started by an edit.
    /// </summary>
    public class PlayEventArgs : EventArgs
    {
        public double BeginSeconds { get; private set; }
        public double EndSeconds { get; private set; }
        public bool IsAutoPlay { get; private set; }

        public PlayEventArgs(double beginSeconds, double endSeconds, bool isAutoPlay)
        {
            BeginSeconds = beginSeconds;
            EndSeconds = endSeconds;
            IsAutoPlay = isAutoPlay;
        }
    }

    /// <summary>
    /// Arguments of Edited.
    /// </summary>
    public class EditedEventArgs : EventArgs
    {
    }
}
