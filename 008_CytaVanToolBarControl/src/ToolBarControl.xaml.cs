/*
 * A WPF user control that acts as an editor toolbar: a master volume knob, head, play and stop
 * buttons, time, tempo, beat and quantize displays, and two rows of toggle buttons for waveform
 * analysis results. Its state lives in dependency properties, and their change callbacks push
 * values into named XAML elements such as menu items and toggle buttons. Volume (in dB) and
 * VolumePercent (knob position, 0 to 1) are kept in step by ConvertPercent and ConvertValue, which
 * share the isConvertValue guard so that neither update echoes back. Knob gestures (drag, wheel,
 * Ctrl+click, double-click text entry) save OldVolume when they start and raise the static
 * VolumeEdited event when they finish only if Volume changed. The static EventHandler fields and
 * the event are shared by every instance, so a host subscribes once for all toolbars.
 */
using CytaVan.ToolBarControl.Properties;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Media;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace CytaVan.ToolBarControl
{
    /// <summary>
    /// ToolBarControl.xaml の相互作用ロジック
    /// </summary>
    public partial class ToolBarControl : UserControl
    {
        /// <summary>
        /// Construction order matters: the public key check runs first, then InitializeComponent
        /// creates the named elements (knobBody, baseContainer and so on) that every later line
        /// uses, and only after that are the tooltips and the starting knob position computed.
        /// </summary>
        public ToolBarControl()
        {
            
            // The default value of IsInDesignModeProperty's metadata is true only inside a
            // designer, so the assembly check below is skipped there and applied at run time.
            if (!(bool)DesignerProperties.IsInDesignModeProperty.GetMetadata(typeof(DependencyObject)).DefaultValue)
            {
                // The public key of this control's assembly is compared byte by byte with the
                // public key of the process's entry assembly.
                var pk1 = Assembly.GetExecutingAssembly().GetName().GetPublicKey();
                var pk2 = Assembly.GetEntryAssembly().GetName().GetPublicKey();
                // When the two keys differ, the constructor throws, so no ToolBarControl can be
                // created and any XAML that declares one fails to load.
                if (!pk1.SequenceEqual(pk2))
                {
                    throw new Exception("Authentication error.");
                }
            }

            
            InitializeComponent();
            // Bindings inside baseContainer resolve against this control, so the XAML can bind
            // directly to properties such as Volume, Tempo or Bars without the host setting a
            // DataContext.
            baseContainer.DataContext = this;

            //===============================================================
            
            ToolTipService.SetToolTip(knobBody, controlToolTip);
            // The hover tooltip stays open for 10000 ms, which is 10 seconds.
            ToolTipService.SetShowDuration(knobBody, 10000);
            // The value tooltip is anchored to the knob center and shifted 19 px right and 11 px
            // up. It is opened only during drag, Ctrl+click and wheel gestures.
            valueToolTip.PlacementTarget = knobBody;
            valueToolTip.HorizontalOffset = 19;
            valueToolTip.VerticalOffset = -11;
            valueToolTip.Placement = PlacementMode.Center;

            // Derives the starting knob position from the default Volume of 0 dB, which gives
            // VolumePercent 0.75. The VolumePercent callback this raises does nothing, because
            // isConvertValue is set during the call.
            ConvertPercent();
            // Builds the starting tooltip text, "+0 dB" for the default Volume.
            SetToolTip();

            //===============================================================
            // タイマーのセット
            wheelDispatcherTimer = new DispatcherTimer(DispatcherPriority.Input);
            // The timer runs at Input priority. Its Interval is set afresh on each wheel notch,
            // and its Tick closes a burst of wheel steps.
            wheelDispatcherTimer.Tick += wheelDispatcherTimer_Tick;

            //===============================================================

        }

        //{ Property全般 ======================================================

        //{ 
        /// <summary>マスターボリュームアノブの値(0～1) </summary>
        public double VolumePercent
        {
            // Setting this runs ConvertValue through the property callback, which recomputes
            // Volume from the knob position.
            get { return (double)GetValue(VolumePercentProperty); }
            set { SetValue(VolumePercentProperty, value); }
        }
        //{
        /// <summary>マスターボリュームアノブの値(-100dB ～ 10dB) </summary>
        public double Volume
        {
            // Setting this runs ConvertPercent and SetToolTip, so the knob position and both
            // tooltips follow an externally set dB value.
            get { return (double)GetValue(VolumeProperty); }
            set { SetValue(VolumeProperty, value); }
        }

        //{ 保存用マスターボリューム
        /// <summary>主にドメイン移譲用(Volumeが使えないためそれを代用)。 </summary>
        public double OldVolume
        {
            // Snapshot of Volume taken when a knob gesture starts. Every gesture end compares
            // Volume with it and raises VolumeEdited only when the two differ.
            get { return (double)GetValue(OldVolumeProperty); }
            set { SetValue(OldVolumeProperty, value); }
        }
        //{ Volumeの最小値
        /// <summary>Volumeの最小値 </summary>
        public double MinimumVolume
        {
            // Used as the "-∞" threshold in the tooltip, as the blank-text threshold and as the
            // lower clamp for typed values. ConvertValue does not read it, so a knob at 0 still
            // gives -100 dB whatever this is set to.
            get { return (double)GetValue(MinimumVolumeProperty); }
            set { SetValue(MinimumVolumeProperty, value); }
        }
        //{ Volumeの最大値
        /// <summary>Volumeの最大値 </summary>
        public double MaximumVolume
        {
            // Scales the linear part of both conversions, so it fixes Volume at the knob top (1.0)
            // and at the point where the knob curve turns logarithmic (0.5 gives -MaximumVolume).
            get { return (double)GetValue(MaximumVolumeProperty); }
            set { SetValue(MaximumVolumeProperty, value); }
        }

        //{ Volumeが操作できるか
        /// <summary>Volumeが操作できるか </summary>
        public bool IsVolumeActive
        {
            // Set to true when the pointer enters the knob while playback is off, and to false on
            // leave.
            get { return (bool)GetValue(IsVolumeActiveProperty); }
            set { SetValue(IsVolumeActiveProperty, value); }
        }

        //{ セーブボタン以外が使えるか
        /// <summary>セーブボタン以外が使えるか。主にOverLayやSongCanvasなどの
        /// セーブボタン以外がツールバーとして機能しないものにtrueを入れる。 </summary>
        public bool IsToolButtonEnabled
        {
            get { return (bool)GetValue(IsToolButtonEnabledProperty); }
            set { SetValue(IsToolButtonEnabledProperty, value); }
        }

        //{ IsArrowButtonCheckedプロパティ
        /// <summary>[未使用]</summary>
        public bool IsArrowButtonChecked
        {
            get { return (bool)GetValue(IsArrowButtonCheckedProperty); }
            set { SetValue(IsArrowButtonCheckedProperty, value); }
        }
        //{ IsBulkSelectionButtonCheckedプロパティ
        /// <summary>[未使用]</summary>
        public bool IsBulkSelectionButtonChecked
        {
            get { return (bool)GetValue(IsBulkSelectionButtonCheckedProperty); }
            set { SetValue(IsBulkSelectionButtonCheckedProperty, value); }
        }
        //{ IsPenButtonCheckedプロパティ
        /// <summary>ペンボタンがOnかどうか</summary>
        public bool IsPenButtonChecked
        {
            get { return (bool)GetValue(IsPenButtonCheckedProperty); }
            set { SetValue(IsPenButtonCheckedProperty, value); }
        }
        //{ IsLineButtonCheckedプロパティ
        /// <summary>ラインボタンがOnかどうか</summary>
        public bool IsLineButtonChecked
        {
            get { return (bool)GetValue(IsLineButtonCheckedProperty); }
            set { SetValue(IsLineButtonCheckedProperty, value); }
        }
        //{ IsEraserButtonCheckedプロパティ
        /// <summary>[未使用]</summary>
        public bool IsEraserButtonChecked
        {
            get { return (bool)GetValue(IsEraserButtonCheckedProperty); }
            set { SetValue(IsEraserButtonCheckedProperty, value); }
        }

        //{ IsHeadButtonEnabledプロパティ
        /// <summary>[未使用]</summary>
        public bool IsHeadButtonEnabled
        {
            get { return (bool)GetValue(IsHeadButtonEnabledProperty); }
            set { SetValue(IsHeadButtonEnabledProperty, value); }
        }
        //{ IsPlayButtonEnabledプロパティ
        /// <summary>[未使用]</summary>
        public bool IsPlayButtonEnabled
        {
            get { return (bool)GetValue(IsPlayButtonEnabledProperty); }
            set { SetValue(IsPlayButtonEnabledProperty, value); }
        }
        //{ IsPlayButtonCheckedプロパティ
        /// <summary>再生ボタンがOnかどうか</summary>
        public bool IsPlayButtonChecked
        {
            get { return (bool)GetValue(IsPlayButtonCheckedProperty); }
            set { SetValue(IsPlayButtonCheckedProperty, value); }
        }
        //{ IsStopButtonEnabledプロパティ
        /// <summary>[未使用]</summary>
        public bool IsStopButtonEnabled
        {
            get { return (bool)GetValue(IsStopButtonEnabledProperty); }
            set { SetValue(IsStopButtonEnabledProperty, value); }
        }
        //{ IsStopButtonCheckedプロパティ
        /// <summary>停止ボタンがOnかどうか</summary>
        public bool IsStopButtonChecked
        {
            get { return (bool)GetValue(IsStopButtonCheckedProperty); }
            set { SetValue(IsStopButtonCheckedProperty, value); }
        }
        //{ IsRepeatButtonEnabledプロパティ
        /// <summary>[未使用]</summary>
        public bool IsRepeatButtonEnabled
        {
            get { return (bool)GetValue(IsRepeatButtonEnabledProperty); }
            set { SetValue(IsRepeatButtonEnabledProperty, value); }
        }
        //{ IsRepeatButtonCheckedプロパティ
        /// <summary>繰り返しボタンがOnかどうか</summary>
        public bool IsRepeatButtonChecked
        {
            get { return (bool)GetValue(IsRepeatButtonCheckedProperty); }
            set { SetValue(IsRepeatButtonCheckedProperty, value); }
        }
        //{ IsStartMarkerButtonEnabledプロパティ
        /// <summary>[未使用]</summary>
        public bool IsStartMarkerButtonEnabled
        {
            get { return (bool)GetValue(IsStartMarkerButtonEnabledProperty); }
            set { SetValue(IsStartMarkerButtonEnabledProperty, value); }
        }
        //{ IsStartMarkerButtonCheckedプロパティ
        /// <summary>開始マーカーのOn/Off</summary>
        public bool IsStartMarkerButtonChecked
        {
            get { return (bool)GetValue(IsStartMarkerButtonCheckedProperty); }
            set { SetValue(IsStartMarkerButtonCheckedProperty, value); }
        }
        //{ IsEndMarkerButtonEnabledプロパティ
        /// <summary>[未使用]</summary>
        public bool IsEndMarkerButtonEnabled
        {
            get { return (bool)GetValue(IsEndMarkerButtonEnabledProperty); }
            set { SetValue(IsEndMarkerButtonEnabledProperty, value); }
        }
        //{ IsEndMarkerButtonCheckedプロパティ
        /// <summary>停止マーカーのOn/Off</summary>
        public bool IsEndMarkerButtonChecked
        {
            get { return (bool)GetValue(IsEndMarkerButtonCheckedProperty); }
            set { SetValue(IsEndMarkerButtonCheckedProperty, value); }
        }
        //{ IsAutoScrollButtonCheckedプロパティ
        /// <summary>自動スクロールボタンがOnかどうか</summary>
        public bool IsAutoScrollButtonChecked
        {
            get { return (bool)GetValue(IsAutoScrollButtonCheckedProperty); }
            set { SetValue(IsAutoScrollButtonCheckedProperty, value); }
        }

        //{ TimeBaseプロパティ
        /// <summary>時刻の表示をBars,Beats,Ticksにするか、Seconds(時:分:秒 ")にするか。
        /// 0 for BARS|BEAT|TICKS, 1 for MINUTES|SECONDS.
        /// </summary>
        public int TimeBase
        {
            // Only 0 and 1 have meaning. The callback checks the matching context menu item, and
            // any other value leaves both items unchecked.
            get { return (int)GetValue(TimeBaseProperty); }
            set { SetValue(TimeBaseProperty, value); }
        }
        //{ Secondsプロパティ
        /// <summary>テキストボックスで分/秒表示、時刻送り表示となっている時に
        /// 表示時刻をセットする。</summary>
        public TimeSpan Seconds
        {
            get { return (TimeSpan)GetValue(SecondsProperty); }
            set { SetValue(SecondsProperty, value); }
        }
        //{ Barsプロパティ
        /// <summary>
        /// テキストボックスで小節/拍/ティック表示、時刻送り表示となっている時に
        /// 表示時刻をセットする。
        /// </summary>
        public int[] Bars
        {
            // The default is a single zero-filled array of length 3 held by the property metadata,
            // so every control that has not set Bars returns that same array object.
            get { return (int[])GetValue(BarsProperty); }
            set { SetValue(BarsProperty, value); }
        }
        //{ Tempoプロパティ
        /// <summary>「テンポ表示」テキストブロック
        /// を有効にしておけば(TempoButtonのChecked="True")、
        /// ここで現在のテンポを指定でき、指定したテンポを表示できる </summary>
        public double Tempo
        {
            // The default is 120.0. No code here reads it; it only carries the value for the XAML.
            get { return (double)GetValue(TempoProperty); }
            set { SetValue(TempoProperty, value); }
        }
        //{ Beatプロパティ
        /// <summary>「拍子表示」テキストブロック
        /// を有効にしておけば(BeatButtonのChecked="True")、
        /// ここで現在の拍子を指定でき、指定した拍子を表示できる
        /// </summary>
        public int[] Beat
        {
            // The default is one {4, 4} array held by the metadata, shared the same way as the
            // Bars default.
            get { return (int[])GetValue(BeatProperty); }
            set { SetValue(BeatProperty, value); }
        }
        //{ Quantizeプロパティ
        /// <summary>Quantizeは「分割」の値
        /// 「分割」コンテキストメニューをつけて、
        /// そこの何分音符かをここに値として
        /// 取得できる</summary>
        public int Quantize
        {
            // Length in ticks at PPQ 960 ticks per quarter note. Its callback derives
            // QuantizeDenominator.
            get { return (int)GetValue(QuantizeProperty); }
            set { SetValue(QuantizeProperty, value); }
        }
        //{ QuantizeDenominatorプロパティ
        /// <summary>「分割」の数値が取れる
        /// 分割が4分音符なら4、8分音符なら8が取れる。
        /// コンテキストメニューが必要。</summary>
        public int QuantizeDenominator
        {
            // Written only by the Quantize callback. The default 16 matches the default Quantize
            // of 240 ticks, because the callback does not run for a default value.
            get { return (int)GetValue(QuantizeDenominatorProperty); }
            set { SetValue(QuantizeDenominatorProperty, value); }
        }

        //{ AnalyzeModeプロパティ
        /// <summary>NORmal / PIT / TiMinG / VAW / VIF / ALP
        /// どの解析結果を表示させたいか。</summary>
        public int AnalyzeMode
        {
            // Values 0 to 6 map to the nor, pit, vol, via, vif, tmg and alp buttons in that order.
            // The callback checks the matching button and ignores values outside that range.
            get { return (int)GetValue(AnalyzeModeProperty); }
            set { SetValue(AnalyzeModeProperty, value); }
        }
        //{ AnalyzeReferプロパティ
        /// <summary>PIT / VOL / VAW / VIF / TiMinG / ALP
        /// どの解析結果を参照可能か。
        /// ここで指定した解析結果はAnalyzeModeに表示できる。</summary>
        public AnalyzeFlags AnalyzeRefer
        {
            // Each flag drives one of the second-row toggle buttons, and those buttons write the
            // flags back when toggled.
            get { return (AnalyzeFlags)GetValue(AnalyzeReferProperty); }
            set { SetValue(AnalyzeReferProperty, value); }
        }
        //{ IsTalkOnlyプロパティ
        /// <summary>表示するときに、波形解析ボタンの類を表示しない場合はサイズが小さくなってしまうので、表示するために使う
        /// </summary>
        public bool IsTalkOnly
        {
            // Switches the centre column width in baseContainer_Refresh between 472 (true) and
            // 1100 (false).
            get { return (bool)GetValue(IsTalkOnlyProperty); }
            set { SetValue(IsTalkOnlyProperty, value); }
        }
        //{　HorizontalLocationプロパティ
        /// <summary>揃える場所(左端・中央・右端)</summary>
        public HorizontalAlignment HorizontalLocation
        {
            // Read by baseContainer_Refresh to compute the left column width. Left, Stretch and
            // any other value keep the 10 px minimum margin.
            get { return (HorizontalAlignment)GetValue(HorizontalLocationProperty); }
            set { SetValue(HorizontalLocationProperty, value); }
        }

        //{　VerticalLocationプロパティ
        /// <summary>未使用</summary>
        public VerticalAlignment VerticalLocation
        {
            // Its callback reruns baseContainer_Refresh, but the refresh does not read this value,
            // so changing it has no visible effect.
            get { return (VerticalAlignment)GetValue(VerticalLocationProperty); }
            set { SetValue(VerticalLocationProperty, value); }
        }
        //{ DPプロパティ全般=====================================================

        public static readonly DependencyProperty VolumePercentProperty =
            DependencyProperty.Register("VolumePercent", typeof(double),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                  (double)0, // VolumePercent プロパティの初期値
                  (d, e) => (d as ToolBarControl).ConvertValue()));

        /// <summary>
        /// Any change to Volume, from a drag, the wheel, typed text or a binding, recomputes
        /// VolumePercent and rebuilds the tooltip text.
        /// </summary>
        public static readonly DependencyProperty VolumeProperty =
            DependencyProperty.Register("Volume", typeof(double),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                  (double)0, // Volume プロパティの初期値
                  (d, e) =>
                  {
                      var c = d as ToolBarControl;
                      c.ConvertPercent();
                      c.SetToolTip();
                  }));

        /// <summary>
        /// No callback. The value is only a snapshot compared against Volume at the end of a
        /// gesture.
        /// </summary>
        public static readonly DependencyProperty OldVolumeProperty =
           DependencyProperty.Register("OldVolume", typeof(double),
           typeof(ToolBarControl),
             new FrameworkPropertyMetadata(
                 (double)0 // OldVolume プロパティの初期値
                 ));


        /// <summary>
        /// A new minimum reruns ConvertPercent, but that method does not read the minimum, so the
        /// knob position stays the same. Only the threshold used in later tooltip and clamp checks
        /// changes.
        /// </summary>
        public static readonly DependencyProperty MinimumVolumeProperty =
            DependencyProperty.Register("MinimumVolume", typeof(double),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   -100.0, // MinimumVolume プロパティの初期値
                   (d, e) => (d as ToolBarControl).ConvertPercent()));

        /// <summary>
        /// A new maximum reruns ConvertPercent, which does read it, so the knob moves to reflect
        /// the same dB value on the new scale. The tooltip is not rebuilt until Volume itself
        /// changes.
        /// </summary>
        public static readonly DependencyProperty MaximumVolumeProperty =
            DependencyProperty.Register("MaximumVolume", typeof(double),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   10.0, // MaximumVolume プロパティの初期値
                   (d, e) => (d as ToolBarControl).ConvertPercent()));

        public static readonly DependencyProperty IsVolumeActiveProperty =
            DependencyProperty.Register("IsVolumeActive", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // IsVolumeActive プロパティの初期値
               ));


        //===============================================================

        public static readonly DependencyProperty IsToolButtonEnabledProperty =
            DependencyProperty.Register("IsToolButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsArrowButtonCheckedProperty =
            DependencyProperty.Register("IsArrowButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsBulkSelectionButtonCheckedProperty =
            DependencyProperty.Register("IsBulkSelectionButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsPenButtonCheckedProperty =
            DependencyProperty.Register("IsPenButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsLineButtonCheckedProperty =
            DependencyProperty.Register("IsLineButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsEraserButtonCheckedProperty =
            DependencyProperty.Register("IsEraserButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsHeadButtonEnabledProperty =
            DependencyProperty.Register("IsHeadButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsPlayButtonEnabledProperty =
            DependencyProperty.Register("IsPlayButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsPlayButtonCheckedProperty =
            DependencyProperty.Register("IsPlayButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsStopButtonEnabledProperty =
            DependencyProperty.Register("IsStopButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsStopButtonCheckedProperty =
            DependencyProperty.Register("IsStopButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsRepeatButtonEnabledProperty =
            DependencyProperty.Register("IsRepeatButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsRepeatButtonCheckedProperty =
            DependencyProperty.Register("IsRepeatButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsStartMarkerButtonEnabledProperty =
            DependencyProperty.Register("IsStartMarkerButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsStartMarkerButtonCheckedProperty =
            DependencyProperty.Register("IsStartMarkerButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        public static readonly DependencyProperty IsEndMarkerButtonEnabledProperty =
            DependencyProperty.Register("IsEndMarkerButtonEnabled", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));

        public static readonly DependencyProperty IsEndMarkerButtonCheckedProperty =
            DependencyProperty.Register("IsEndMarkerButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   false // プロパティの初期値
               ));

        /// <summary>
        /// Unlike the other Checked properties, auto scroll starts switched on.
        /// </summary>
        public static readonly DependencyProperty IsAutoScrollButtonCheckedProperty =
            DependencyProperty.Register("IsAutoScrollButtonChecked", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   true // プロパティの初期値
               ));


        //===============================================================
        //{ 時間表示＋拍子メトロノーム系
        public static readonly DependencyProperty TimeBaseProperty =
            DependencyProperty.Register("TimeBase", typeof(int),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   0, // プロパティの初期値
                   (d, e) =>
                   {
                       // The callback only mirrors TimeBase into the two context menu items. The
                       // Seconds or Bars values are not touched.
                       var c = d as ToolBarControl;
                       int value = (int)e.NewValue;
                       // Value 0 checks the bars/beats/ticks item and 1 checks the minutes/seconds
                       // item. Any other value unchecks both.
                       c.timeContextmenuItem1.IsChecked = (value == 0);
                       c.timeContextmenuItem2.IsChecked = (value == 1);
                   }));

        /// <summary>
        /// TimeSpan.Zero until the host sets the current position.
        /// </summary>
        public static readonly DependencyProperty SecondsProperty =
            DependencyProperty.Register("Seconds", typeof(TimeSpan),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                    TimeSpan.Zero// プロパティの初期値
                    ));

        public static readonly DependencyProperty BarsProperty =
            DependencyProperty.Register("Bars", typeof(int[]),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   new int[3] // プロパティの初期値
                    ));

        public static readonly DependencyProperty TempoProperty =
            DependencyProperty.Register("Tempo", typeof(double),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   120.0// プロパティの初期値
                    ));

        public static readonly DependencyProperty BeatProperty =
            DependencyProperty.Register("Beat", typeof(int[]),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                    new int[2] { 4, 4}// プロパティの初期値
                    ));

        /// <summary>
        /// The default PPQ / 4 = 240 ticks is a sixteenth note.
        /// </summary>
        public static readonly DependencyProperty QuantizeProperty =
            DependencyProperty.Register("Quantize", typeof(int),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   PPQ / 4, // プロパティの初期値
                   (d, e) =>
                   {
                       var c = d as ToolBarControl;
                       int value = (int)e.NewValue;

                       // With PPQ = 960: 3840 ticks (a whole note) gives denominator 1.
                       if(value == PPQ * 4)
                       {
                           c.QuantizeDenominator = 1;
                       }
                       else if(value == PPQ * 2
                          || value == (PPQ * 4) / 3)
                       {
                           c.QuantizeDenominator = 2;
                       }
                       else if(value == PPQ
                          || value == (PPQ * 2) / 3)
                       {
                           c.QuantizeDenominator = 4;
                       }
                       else if(value == PPQ / 2
                          || value == PPQ / 3)
                       {
                           c.QuantizeDenominator = 8;
                       }
                       else if(value == PPQ / 4
                          || value == PPQ / 6)
                       {
                           c.QuantizeDenominator = 16;
                       }
                       else if(value == PPQ / 8)
                       {
                           c.QuantizeDenominator = 32;
                       }
                   }));

        public static readonly DependencyProperty QuantizeDenominatorProperty =
            DependencyProperty.Register("QuantizeDenominator", typeof(int),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                   16
                    ));

        //===============================================================
        // 波形解析系
        public static readonly DependencyProperty AnalyzeModeProperty =
            DependencyProperty.Register("AnalyzeMode", typeof(int),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                    0, // プロパティの初期値
                    (d, e) =>
                    {
                        // Checking a first-row button raises its Checked handler, which writes
                        // AnalyzeMode again with the same value. Because the value does not
                        // change, this callback is not re-entered.
                        var c = d as ToolBarControl;
                        switch ((int)e.NewValue)
                        {
                            // Values outside 0 to 6 change no button, so the displayed button and
                            // AnalyzeMode can disagree after such a value is set.
                            default:
                                break;
                            case 0:
                                c.norButton.IsChecked = true;
                                break;
                            case 1:
                                c.pitButton.IsChecked = true;
                                break;
                            case 2:
                                c.volButton.IsChecked = true;
                                break;
                            case 3:
                                c.viaButton.IsChecked = true;
                                break;
                            case 4:
                                c.vifButton.IsChecked = true;
                                break;
                            case 5:
                                c.tmgButton.IsChecked = true;
                                break;
                            case 6:
                                c.alpButton.IsChecked = true;
                                break;
                        }
                    }));

        public static readonly DependencyProperty AnalyzeReferProperty =
            DependencyProperty.Register("AnalyzeRefer", typeof(AnalyzeFlags),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                     AnalyzeFlags.None, // プロパティの初期値
                    (d, e) =>
                    {
                        // Rebuilds all six second-row toggles from the new flags. Each IsChecked
                        // change raises that button's Checked or Unchecked handler, which adds or
                        // removes the same flag and so causes no further change.
                        var c = d as ToolBarControl;
                        var value = (AnalyzeFlags)e.NewValue;

                        // Unchecking a toggle that belongs to the current AnalyzeMode is undone by
                        // its Unchecked handler. For example, with AnalyzeMode 1, setting
                        // AnalyzeRefer to None unchecks pit2Button, the handler rechecks it, and
                        // LogF0 is added back.
                        c.pit2Button.IsChecked = ((value & AnalyzeFlags.LogF0) != 0);
                        c.vol2Button.IsChecked = ((value & AnalyzeFlags.C0) != 0);
                        c.via2Button.IsChecked = ((value & AnalyzeFlags.VibAmp) != 0);
                        c.vif2Button.IsChecked = ((value & AnalyzeFlags.VibFrq) != 0);
                        c.tmg2Button.IsChecked = ((value & AnalyzeFlags.Timing) != 0);
                        c.alp2Button.IsChecked = ((value & AnalyzeFlags.Alpha) != 0);
                    }));

        /// <summary>
        /// Toggling this reruns the layout so the centre column switches between 472 and 1100 px at
        /// once.
        /// </summary>
        public static readonly DependencyProperty IsTalkOnlyProperty =
            DependencyProperty.Register("IsTalkOnly", typeof(bool),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                     false, // プロパティの初期値
                    (d, e) => (d as ToolBarControl).baseContainer_Refresh()));

        //===============================================================
        public static readonly DependencyProperty HorizontalLocationProperty =
            DependencyProperty.Register("HorizontalLocation", typeof(HorizontalAlignment),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                     HorizontalAlignment.Center, // プロパティの初期値
                    (d, e) => (d as ToolBarControl).baseContainer_Refresh()));

        public static readonly DependencyProperty VerticalLocationProperty =
            DependencyProperty.Register("VerticalLocation", typeof(VerticalAlignment),
            typeof(ToolBarControl),
              new FrameworkPropertyMetadata(
                     VerticalAlignment.Top, // プロパティの初期値
                    (d, e) => (d as ToolBarControl).baseContainer_Refresh()));
        

        //===============================================================

        private ToolTip controlToolTip = new ToolTip();
        /// <summary>
        /// controlToolTip is the hover tooltip attached to the knob. valueToolTip is opened by hand
        /// during gestures and shows only the current value text.
        /// </summary>
        private ToolTip valueToolTip = new ToolTip();

        /// <summary>
        /// Non-null only while the inline volume edit box is open. Both knob click handling and
        /// textBoxEnd rely on this.
        /// </summary>
        private TextBox textBox = null;
        /// <summary>
        /// True only between a left button down that starts a drag and the matching button up.
        /// Mouse move updates the value only while this is set.
        /// </summary>
        bool isDragging = false;
        /// <summary>
        /// Drag origin in knobBody coordinates and the VolumePercent at that origin. Each mouse
        /// move computes the new value from these, not from the previous move.
        /// </summary>
        double dragBeginX, dragBeginY, dragBeginPercent;
        /// <summary>
        /// Records whether the fine (Shift) divisor is in use, so a change of the Shift key during
        /// a drag can be detected.
        /// </summary>
        bool isShiftDrag = false;
        /// <summary>
        /// Re-entry guard shared by ConvertValue and ConvertPercent. While one conversion runs, the
        /// property callback it triggers returns at once.
        /// </summary>
        bool isConvertValue = false;
        private DispatcherTimer wheelDispatcherTimer;

        /// <summary>
        /// Ticks per quarter note. All Quantize values in the callback above are derived from it.
        /// </summary>
        const int PPQ = 960;

        /// <summary>
        /// Knob scale: VolumeZeroPercent 0.75 is 0 dB, and the 0.25 above it reaches MaximumVolume
        /// at 1.0. Below VolumeNonLinearPercent (0.5) the curve becomes logarithmic.
        /// </summary>
        private const double VolumePlusPercent = 0.25;
        private const double VolumeZeroPercent = 0.75;
        private const double VolumeNonLinearPercent = 0.5;

        /// <summary>
        /// Public static fields start as empty delegates so they can be invoked without a null
        /// check. Being static, each fires for every toolbar instance in the process.
        /// </summary>
        public static EventHandler HeadButtonDown = delegate { return; };
        public static EventHandler PlayButtonDown = delegate { return; };
        public static EventHandler StopButtonDown = delegate { return; };
        /// <summary>
        /// TempoClick, BeatClick and TimeClick are invoked with a null sender, so handlers cannot
        /// tell which toolbar raised them.
        /// </summary>
        public static EventHandler TempoClick = delegate { return; };
        public static EventHandler BeatClick = delegate { return; };
        public static EventHandler TimeClick = delegate { return; };
        /// <summary>
        /// VolumeEdited is raised with the control as sender and null event args.
        /// </summary>
        public static event EventHandler VolumeEdited = delegate { return; };

        /// <summary>
        /// Play button state saved on mouse down, so the mouse up handler can restore it when the
        /// press is cancelled.
        /// </summary>
        private bool? playButton_IsChecked = null;

        /// <summary>
        /// baseContainer's ActualWidth is known by Loaded, so the layout is computed here and then
        /// kept current through SizeChanged. The main window's DPI change event is followed from
        /// this point on.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            baseContainer_Refresh();
            baseContainer.SizeChanged += baseContainer_SizeChanged;

            DpiChanged(VisualTreeHelper.GetDpi(this).PixelsPerDip);
            Application.Current.MainWindow.DpiChanged += MainWindow_DpiChanged;
        }

        private void MainWindow_DpiChanged(object sender, DpiChangedEventArgs e)
        {
            DpiChanged(e.NewDpi.PixelsPerDip);
        }

        private double prevPixelsPerDip;
        /// <summary>
        /// prevPixelsPerDip starts at 0, so the first call always applies a mode. Later calls with
        /// an unchanged scale do nothing.
        /// </summary>
        private void DpiChanged(double pixelsPerDip)
        {
            if (pixelsPerDip != prevPixelsPerDip)
            {
                prevPixelsPerDip = pixelsPerDip;
                // At exactly 1.0 pixels per dip, bitmaps are scaled with nearest neighbour. At any
                // other scale the mode is reset to Unspecified and WPF picks its own.
                RenderOptions.SetBitmapScalingMode(
                    baseContainer,
                    pixelsPerDip == 1.0 ? BitmapScalingMode.NearestNeighbor : BitmapScalingMode.Unspecified);
            }
        }

        private void baseContainer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            baseContainer_Refresh();
        }

        /// <summary>
        /// Centers or aligns a fixed-width centre column inside baseContainer by sizing the left
        /// column, and keeps at least 10 px on the left.
        /// </summary>
        private void baseContainer_Refresh()
        {
            double width = IsTalkOnly ? 472 : 1100;
            double left_width = 10;
            if (HorizontalLocation == HorizontalAlignment.Right)
            {
                // Right alignment: for example, ActualWidth 1300 with width 1100 gives 1300 - 1100
                // - 10 = 190.
                left_width = baseContainer.ActualWidth - width - 10;
            }
            else if (HorizontalLocation == HorizontalAlignment.Center)
            {
                // Center alignment: for example, ActualWidth 1300 gives floor(200 / 2) = 100.
                // ActualWidth 800 gives -150, which the next line clamps.
                left_width = Math.Floor((baseContainer.ActualWidth - width) / 2.0);
            }

            // Any width narrower than the column plus margin falls back to 10 px, so the bar
            // overflows to the right instead of moving off the left edge.
            left_width = left_width < 10 ? 10 : left_width;
            this.baseColumnLeft.Width = new GridLength(left_width);
            this.baseColumnCenter.Width = new GridLength(width);
        }

        //ツールバークリックイベント
        private void headButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // IsPressed is still true on release only when the pointer stayed over the button, so
            // dragging off the button cancels the click.
            if (headButton.IsPressed) { HeadButtonDown(this, EventArgs.Empty); }
        }

        #region PlayStop ----------------------------------------------------
        /// <summary>
        /// Remembers whether playback was already on and clears the stop button at once, so the
        /// press shows as play.
        /// </summary>
        private void playButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            playButton_IsChecked = playButton.IsChecked;
            stopButton.IsChecked = false;
        }

        private void playButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // A fresh play press released over the button raises PlayButtonDown. A press while
            // already playing, or one released off the button, does not.
            if (playButton_IsChecked != true
                && playButton.IsPressed)
            {
                PlayButtonDown(this, EventArgs.Empty);
            }
            else
            {
                // Restores stop to the opposite of the saved play state. Cancelling a press from
                // stopped (false) sets stop back to true, pressing while playing (true) leaves
                // stop false, and a null saved state gives null.
                stopButton.IsChecked = !playButton_IsChecked;
            }
        }

        /// <summary>
        /// Clears the play button at once and saves its prior state so a cancelled press can
        /// restore it.
        /// </summary>
        private void stopButton_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            playButton_IsChecked = playButton.IsChecked;
            playButton.IsChecked = false;
        }

        private void stopButton_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Released over the button raises StopButtonDown. Otherwise the play state from before
            // the press comes back.
            if (stopButton.IsPressed)
            {
                StopButtonDown(this, EventArgs.Empty);
            }
            else
            {
                playButton.IsChecked = playButton_IsChecked;
            }
        }
        #endregion ------------------------------------------

        #region 時刻 --------------------------------------
        private void timeText_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While playing, a click only beeps. Otherwise TimeClick is raised.
            if (playButton.IsChecked == true)
            {
                SystemSounds.Beep.Play();
            }
            else
            {
                TimeClick(null, EventArgs.Empty);
            }
        }

        private void timeContextmenuItem1_Click(object sender, RoutedEventArgs e)
        {
            // The menu items are set here, and the TimeBase callback sets the same states again,
            // so a direct TimeBase change from the host shows the same way.
            this.timeContextmenuItem1.IsChecked = true;
            this.timeContextmenuItem2.IsChecked = false;
            this.TimeBase = 0;
        }

        private void timeContextmenuItem2_Click(object sender, RoutedEventArgs e)
        {
            this.timeContextmenuItem1.IsChecked = false;
            this.timeContextmenuItem2.IsChecked = true;
            this.TimeBase = 1;
        }

        private void quantizeText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Any mouse button opens the TextBlock's own ContextMenu, placed on the clicked
            // TextBlock.
            var textBlock = sender as TextBlock;
            var textBlockContextMenu = textBlock.ContextMenu;

            textBlockContextMenu.PlacementTarget = textBlock;
            textBlockContextMenu.IsOpen = true;
        }

        /// <summary>
        /// メニュー内のMenuItemのうち、指定したものだけをチェック状態にする。
        /// MenuItem以外が現れたらそこで終了する。
        /// </summary>
        private void CheckGroupContextMenu(FrameworkElement menu, MenuItem check)
        {
            // Walks the menu's logical children in order and checks only the given item. The walk
            // stops at the first child that is not a MenuItem (for example a Separator), so items
            // after it keep their state.
            foreach (var item in LogicalTreeHelper.GetChildren(menu))
            {
                var mcia = item as MenuItem;
                if (mcia is null)
                {
                    return;
                }
                else
                {
                    mcia.IsChecked = mcia == check;
                }
            }
        }

        private void tempoText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // As with the time display, tempo editing is refused with a beep during playback.
            if (playButton.IsChecked == true)
            {
                SystemSounds.Beep.Play();
            }
            else
            {
                TempoClick(null, EventArgs.Empty);
            }
        }

        private void beatText_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Beat editing is refused the same way during playback.
            if (playButton.IsChecked == true)
            {
                SystemSounds.Beep.Play();
            }
            else
            {
                BeatClick(null, EventArgs.Empty);
            }
        }
        #endregion ------------------------------------------------

        #region 波形解析
        /// <summary>
        /// Selecting the normal view sets mode 0 and leaves the reference flags unchanged.
        /// </summary>
        private void norButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 0;
        }

        /// <summary>
        /// The mode is set before the reference toggles change, so their Unchecked handlers see
        /// mode 5 and really remove their flags instead of rechecking themselves.
        /// </summary>
        private void tmgButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 5;
            // When timing was not already referenced, the other five references are cleared so
            // timing becomes the only one. If Timing is already in AnalyzeRefer, for example
            // LogF0|Timing, the others stay. The clearing is skipped if any of those five buttons
            // is still null.
            if (!AnalyzeRefer.HasFlag(AnalyzeFlags.Timing)
                && (pit2Button != null && vol2Button != null && via2Button != null && vif2Button != null && alp2Button != null))
            {
                pit2Button.IsChecked = false;
                vol2Button.IsChecked = false;
                via2Button.IsChecked = false;
                vif2Button.IsChecked = false;
                alp2Button.IsChecked = false;
            }

            // Checking tmg2Button runs its Checked handler, which adds the Timing flag.
            // AnalyzeMode is already 5 there, so the mode stays.
            if (tmg2Button != null && tmg2Button.IsChecked == false)
            {
                tmg2Button.IsChecked = true;
            }
        }

        /// <summary>
        /// Pitch view, mode 1. Example: from mode 5 with refer Timing, AnalyzeMode becomes 1, then
        /// tmg2 is unchecked and its handler removes Timing, because 1 is not 5. pit2 is then
        /// checked, and refer ends as LogF0.
        /// </summary>
        private void pitButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 1;
            // Keeps the other references only when LogF0 was already referenced.
            if (!AnalyzeRefer.HasFlag(AnalyzeFlags.LogF0)
                && (tmg2Button != null && vol2Button != null && via2Button != null && vif2Button != null && alp2Button != null))
            {
                tmg2Button.IsChecked = false;
                vol2Button.IsChecked = false;
                via2Button.IsChecked = false;
                vif2Button.IsChecked = false;
                alp2Button.IsChecked = false;
            }

            if (pit2Button != null && pit2Button.IsChecked == false)
            {
                pit2Button.IsChecked = true;
            }
        }

        /// <summary>
        /// Volume-curve view, mode 2, referencing the C0 flag. It follows the same order and
        /// clearing rule as the timing view.
        /// </summary>
        private void volButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 2;
            if (!AnalyzeRefer.HasFlag(AnalyzeFlags.C0)
                && (tmg2Button != null && pit2Button != null && via2Button != null && vif2Button != null && alp2Button != null))
            {
                tmg2Button.IsChecked = false;
                pit2Button.IsChecked = false;
                via2Button.IsChecked = false;
                vif2Button.IsChecked = false;
                alp2Button.IsChecked = false;
            }

            if (vol2Button != null && vol2Button.IsChecked == false)
            {
                vol2Button.IsChecked = true;
            }
        }

        /// <summary>
        /// Vibrato-amplitude view, mode 3, referencing VibAmp. It follows the same order and
        /// clearing rule.
        /// </summary>
        private void viaButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 3;
            if (!AnalyzeRefer.HasFlag(AnalyzeFlags.VibAmp)
                && (tmg2Button != null && pit2Button != null && vol2Button != null && vif2Button != null && alp2Button != null))
            {
                tmg2Button.IsChecked = false;
                pit2Button.IsChecked = false;
                vol2Button.IsChecked = false;
                vif2Button.IsChecked = false;
                alp2Button.IsChecked = false;
            }

            if (via2Button != null && via2Button.IsChecked == false)
            {
                via2Button.IsChecked = true;
            }
        }

        /// <summary>
        /// Vibrato-frequency view, mode 4, referencing VibFrq. It follows the same order and
        /// clearing rule.
        /// </summary>
        private void vifButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 4;
            if (!AnalyzeRefer.HasFlag(AnalyzeFlags.VibFrq)
                && (tmg2Button != null && pit2Button != null && vol2Button != null && via2Button != null && alp2Button != null))
            {
                tmg2Button.IsChecked = false;
                pit2Button.IsChecked = false;
                vol2Button.IsChecked = false;
                via2Button.IsChecked = false;
                alp2Button.IsChecked = false;
            }

            if (vif2Button != null && vif2Button.IsChecked == false)
            {
                vif2Button.IsChecked = true;
            }
        }

        /// <summary>
        /// Alpha view, mode 6, referencing the Alpha flag. It follows the same order and clearing
        /// rule.
        /// </summary>
        private void alpButton_Checked(object sender, RoutedEventArgs e)
        {
            AnalyzeMode = 6;
            if (!AnalyzeRefer.HasFlag(AnalyzeFlags.Alpha)
                && (tmg2Button != null && pit2Button != null && vol2Button != null && via2Button != null && vif2Button != null))
            {
                tmg2Button.IsChecked = false;
                pit2Button.IsChecked = false;
                vol2Button.IsChecked = false;
                via2Button.IsChecked = false;
                vif2Button.IsChecked = false;
            }


            if (alp2Button != null && alp2Button.IsChecked == false)
            {
                alp2Button.IsChecked = true;
            }
        }

        //{ checked
        private void tmg2Button_Checked(object sender, RoutedEventArgs e)
        {
            // From the normal view, referencing timing also switches the display to timing.
            // Setting AnalyzeMode checks tmgButton through the callback before Timing is added on
            // the next line. When tmgButton_Checked handles that, it finds Timing missing and
            // unchecks the other five references, so they are dropped.
            if (AnalyzeMode == 0) { AnalyzeMode = 5; }
            AnalyzeRefer |= AnalyzeFlags.Timing;
        }

        /// <summary>
        /// A reference can be removed only while it is not the displayed result. Unchecking it in
        /// mode 5 is reverted at once.
        /// </summary>
        private void tmg2Button_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AnalyzeMode != 5)
            {
                AnalyzeRefer &= ~AnalyzeFlags.Timing;
            }
            else
            {
                tmg2Button.IsChecked = true;
            }
        }

        private void pit2Button_Checked(object sender, RoutedEventArgs e)
        {
            // Same pattern as timing: from the normal view, checking pitch reference switches to
            // mode 1 and adds LogF0.
            if (AnalyzeMode == 0) { AnalyzeMode = 1; }
            AnalyzeRefer |= AnalyzeFlags.LogF0;
        }

        /// <summary>
        /// The LogF0 reference cannot be dropped while mode 1 is displayed.
        /// </summary>
        private void pit2Button_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AnalyzeMode != 1)
            {
                AnalyzeRefer &= ~AnalyzeFlags.LogF0;
            }
            else
            {
                pit2Button.IsChecked = true;
            }
        }

        private void vol2Button_Checked(object sender, RoutedEventArgs e)
        {
            // From the normal view, checking the volume reference switches to mode 2 and adds C0.
            if (AnalyzeMode == 0) { AnalyzeMode = 2; }
            AnalyzeRefer |= AnalyzeFlags.C0;
        }

        /// <summary>
        /// The C0 reference cannot be dropped while mode 2 is displayed.
        /// </summary>
        private void vol2Button_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AnalyzeMode != 2)
            {
                AnalyzeRefer &= ~AnalyzeFlags.C0;
            }
            else
            {
                vol2Button.IsChecked = true;
            }
        }

        private void via2Button_Checked(object sender, RoutedEventArgs e)
        {
            // From the normal view, checking the amplitude reference switches to mode 3 and adds
            // VibAmp.
            if (AnalyzeMode == 0) { AnalyzeMode = 3; }
            AnalyzeRefer |= AnalyzeFlags.VibAmp;
        }

        /// <summary>
        /// The VibAmp reference cannot be dropped while mode 3 is displayed.
        /// </summary>
        private void via2Button_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AnalyzeMode != 3)
            {
                AnalyzeRefer &= ~AnalyzeFlags.VibAmp;
            }
            else
            {
                via2Button.IsChecked = true;
            }

        }

        private void vif2Button_Checked(object sender, RoutedEventArgs e)
        {
            // From the normal view, checking the frequency reference switches to mode 4 and adds
            // VibFrq.
            if (AnalyzeMode == 0) { AnalyzeMode = 4; }
            AnalyzeRefer |= AnalyzeFlags.VibFrq;
        }

        /// <summary>
        /// The VibFrq reference cannot be dropped while mode 4 is displayed.
        /// </summary>
        private void vif2Button_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AnalyzeMode != 4)
            {
                AnalyzeRefer &= ~AnalyzeFlags.VibFrq;
            }
            else
            {
                vif2Button.IsChecked = true;
            }
        }

        private void alp2Button_Checked(object sender, RoutedEventArgs e)
        {
            // From the normal view, checking the alpha reference switches to mode 6 and adds
            // Alpha.
            if (AnalyzeMode == 0) { AnalyzeMode = 6; }
            AnalyzeRefer |= AnalyzeFlags.Alpha;
        }

        /// <summary>
        /// The Alpha reference cannot be dropped while mode 6 is displayed.
        /// </summary>
        private void alp2Button_Unchecked(object sender, RoutedEventArgs e)
        {
            if (AnalyzeMode != 6)
            {
                AnalyzeRefer &= ~AnalyzeFlags.Alpha;
            }
            else
            {
                alp2Button.IsChecked = true;
            }
        }
        //}
        #endregion

        private void ConvertValue()
        {
            // Setting Volume below triggers ConvertPercent through its callback, and the flag
            // stops that from writing VolumePercent back.
            if (!isConvertValue)
            {
                isConvertValue = true;

                //paramVal (0-1) => p_funcParam (-100-10)

                if (this.VolumePercent == VolumeZeroPercent) { this.Volume = 0; }
                else if (this.VolumePercent >= VolumeNonLinearPercent)
                {
                    // Linear segment from 0.5 to 1.0. With MaximumVolume 10: 1.0 gives 10 × 0.25 /
                    // 0.25 = +10 dB, and 0.5 gives 10 × (-0.25) / 0.25 = -10 dB.
                    this.Volume = MaximumVolume * (VolumePercent - VolumeZeroPercent) / VolumePlusPercent;
                }
                else
                {
                    // Log segment below 0.5. For example, 0.25 gives 1 - 0.5 = 0.5, 10^0.5 × 10 ≈
                    // 31.62, so -31.62 dB. The value 0 gives 10^1 × 10 = 100, so -100 dB, and 0.5
                    // gives 10^0 × 10 = 10, so -10 dB, which meets the linear segment.
                    double fPvalue = 1.0 - (VolumePercent / VolumeNonLinearPercent);
                    fPvalue = Math.Pow(10.0, fPvalue) * 10.0;
                    this.Volume = -fPvalue;
                }

                isConvertValue = false;
            }
        }

        private void ConvertPercent()
        {
            // Inverse of ConvertValue. The same flag stops the VolumePercent callback from
            // recomputing Volume and rounding it.
            if (!isConvertValue)
            {
                isConvertValue = true;

                //p_funcParam (-100-10) => paramVal (0-1)

                if (this.Volume == 0) { this.VolumePercent = VolumeZeroPercent; }
                else if (Volume > -MaximumVolume)
                {
                    this.VolumePercent = VolumeZeroPercent + Volume / MaximumVolume * VolumePlusPercent;
                }
                else
                {
                    // Log segment: percent = 1 - log10(-Volume) / 2. For example, -10 dB gives 1 -
                    // 0.5 = 0.5, -31.62 dB gives about 0.25, and -100 dB gives 0.
                    double fPvalue = -this.Volume;
                    fPvalue = Math.Log(fPvalue, 10.0);
                    fPvalue = 1.0 - (fPvalue * 0.5);
                    this.VolumePercent = fPvalue;
                }

                isConvertValue = false;
            }
        }

        private void SetToolTip()
        {
            // Builds one value text and uses it in both tooltips.
            string text;
            // Anything at or below MinimumVolume shows "-∞". With the default -100, the knob
            // bottom (exactly -100 dB) already reads "-∞".
            if (this.Volume <= MinimumVolume)
            {
                text = "-∞";
            }
            else if (this.Volume == 0)
            {
                text = "+0 dB";
            }
            else if (this.Volume < 0)
            {
                // Negative values show two decimals, for example "-31.62 dB". The characters " dB"
                // are not numeric format specifiers, so they are copied as written.
                text = this.Volume.ToString("0.00 dB");
            }
            else
            {
                // Positive values get an explicit sign, for example 2.5 shows as "+2.50 dB".
                text = this.Volume.ToString("+0.00 dB");
            }
            this.valueToolTip.Content = text;

            // The hover tooltip wraps the value between two resource strings, with a line break
            // before the tail.
            this.controlToolTip.Content = Properties.Resources.MasterVolumeToolTipHead + text + Environment.NewLine + Properties.Resources.MasterVolumeToolTipTail;
        }

        private void knobBody_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (isDragging)
                {
                    // Horizontal and vertical motion are added together, so moving right or up
                    // raises the value, and moving diagonally counts twice.
                    Point nowPos = e.GetPosition(knobBody);

                    double deltaInMidi = nowPos.X - dragBeginX;//x軸ができる変化
                    double delta = dragBeginY - nowPos.Y;//y軸ができる変化
                    deltaInMidi += delta;//合わせて
                    // Normal drag needs 200 px for the full 0 to 1 range; holding Shift needs 2000
                    // px. For example, from 0.75 a move of 20 px right and 30 px up gives 50 / 200
                    // = 0.25, so 1.0.
                    double div = isShiftDrag ? 2000.0 : 200.0;

                    // When Shift is pressed or released during a drag, the origin and starting
                    // percent are reset to the current point. Later moves are then measured from
                    // here with the new divisor.
                    if ((Keyboard.Modifiers & ModifierKeys.Shift) != 0 && !isShiftDrag)
                    {
                        dragBeginX = nowPos.X;
                        dragBeginY = nowPos.Y;
                        dragBeginPercent = VolumePercent;

                        isShiftDrag = true;
                    }
                    else if ((Keyboard.Modifiers & ModifierKeys.Shift) == 0 && isShiftDrag)
                    {
                        dragBeginX = nowPos.X;
                        dragBeginY = nowPos.Y;
                        dragBeginPercent = VolumePercent;

                        isShiftDrag = false;
                    }

                    // The result is clamped to 0 to 1 before being set, and setting it updates
                    // Volume through ConvertValue.
                    VolumePercent = Math.Min(1, Math.Max(0, dragBeginPercent + (deltaInMidi / div)));//0～1.0に丸める
                }
            }
            catch (Exception err)
            {
                // Any exception during a move is only written to trace output, so the drag keeps
                // going.
                Trace.WriteLine(err);
            }
        }

        private void knobBody_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While the edit box is open, a click anywhere on the knob except the box commits the
            // typed value and closes the box. A click on the box is left to the TextBox.
            if (textBox != null)
            {
                if (e.Source != textBox)
                {
                    textBoxEnd(true);
                }
            }
            else if (playButton.IsChecked == false)
            {
                // The first click of a double-click has already taken the single-click path, so
                // OldVolume is set. textBoxEnd compares against that snapshot.
                if (e.ClickCount == 2)
                {
                    textBox = new TextBox();
                    // Placed at (-3, 9) through the Canvas attached properties, over the knob.
                    textBox.SetValue(Canvas.LeftProperty, -3.0);
                    textBox.SetValue(Canvas.TopProperty, 9.0);
                    textBox.Width = 45;
                    textBox.Height = 21;
                    textBox.FontSize = 10;
                    textBox.FontWeight = FontWeights.Bold;
                    textBox.TextAlignment = TextAlignment.Center;
                    // At or below the minimum the box starts empty instead of showing the number.
                    textBox.Text = this.Volume <= MinimumVolume ? null : this.Volume.ToString("F2");
                    textBox.SelectAll();
                    textBox.PreviewKeyDown += textBox_KeyDown;
                    textBox.LostKeyboardFocus += textBox_LostKeyboardFocus;
                    knobBody.Children.Add(textBox);
                    // The layout pass runs before focusing, so the newly added box is in the
                    // visual tree when it receives keyboard focus.
                    textBox.UpdateLayout();
                    Keyboard.Focus(textBox);

                    // Marked handled so the double-click does not go on to start other knob
                    // handling.
                    e.Handled = true;
                }
                else
                {
                    // The snapshot is taken before Ctrl resets or dragging, so the button up
                    // handler can tell whether the value changed.
                    OldVolume = Volume;//Save Volume

                    if ((Keyboard.Modifiers & ModifierKeys.Control) != 0)
                    {
                        // Ctrl+click resets to 0 dB (knob 0.75) without starting a drag. The
                        // release still reports the change through VolumeEdited.
                        Volume = 0.0;
                        e.Handled = true;
                    }
                    else
                    {
                        Point pos = e.GetPosition(knobBody);
                        dragBeginX = pos.X;
                        dragBeginY = pos.Y;
                        dragBeginPercent = VolumePercent;
                        isDragging = true;
                    }

                    // Capturing the mouse keeps move and up events coming to the knob while the
                    // pointer is outside it.
                    Mouse.Capture(knobBody);
                    valueToolTip.IsOpen = true;
                }
            }
        }

        private void knobBody_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Ends the gesture: stops dragging, releases capture and hides the value tooltip. Like
            // the down handler, it does nothing unless play is false.
            if (playButton.IsChecked == false)
            {
                isDragging = false;
                Mouse.Capture(null);
                valueToolTip.IsOpen = false;

                // Only an actual change is reported, so a click without movement raises no
                // VolumeEdited.
                if (this.Volume != this.OldVolume)
                {
                    VolumeEdited(this, null);
                }
            }
        }

        private void knobBody_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (playButton.IsChecked == false)
            {
                // Volume before this notch is kept so the first notch of a burst can store it as
                // OldVolume.
                var volumeBefore = Volume;
                // Each notch moves the knob by 0.01 whatever the size of Delta. For example, 0.75
                // becomes 0.76, which is 10 × 0.01 / 0.25 = +0.40 dB.
                if (e.Delta > 0)
                {
                    VolumePercent = Math.Min(1.0, VolumePercent += 0.01);//Max1.0(+10dB)
                }
                else
                {
                    VolumePercent = Math.Max(0.0, VolumePercent -= 0.01);//Min0.0(-100dB)
                }
                controlToolTip.IsOpen = false;
                valueToolTip.IsOpen = true;

                // Only the first notch of a burst saves OldVolume. Later notches within 500 ms
                // stop and restart the timer, so the snapshot stays at the value before the burst.
                if (!wheelDispatcherTimer.IsEnabled)
                {
                    OldVolume = volumeBefore;
                }
                else
                {
                    wheelDispatcherTimer.Stop();
                }
                wheelDispatcherTimer.Tag = true;
                wheelDispatcherTimer.Interval = TimeSpan.FromMilliseconds(500);
                // VolumeEdited is therefore raised at most once, 500 ms after the last notch, from
                // the tick handler.
                wheelDispatcherTimer.Start();

                // Marked handled so the wheel does not also scroll an enclosing container.
                e.Handled = true;
            }
        }

        private void wheelDispatcherTimer_Tick(object sender, EventArgs args)
        {
            // The timer is one-shot: it stops on its first tick and the value tooltip closes.
            wheelDispatcherTimer.Stop();
            valueToolTip.IsOpen = false;

            // Tag is set to true by every wheel notch before starting, so the tick reports only a
            // net change across the whole burst.
            if ((bool)wheelDispatcherTimer.Tag && this.Volume != this.OldVolume)
            {
                VolumeEdited(this, null);
            }
        }

        private void knobBody_MouseEnter(object sender, MouseEventArgs e)
        {
            // The resize cursor and active state appear only when playback is off, matching the
            // rule used by the gesture handlers.
            if (playButton.IsChecked == false)
            {
                IsVolumeActive = true;
                knobBody.Cursor = Cursors.SizeNS;
            }
        }

        private void knobBody_MouseLeave(object sender, MouseEventArgs e)
        {
            // Leaving clears the active state and cursor whatever the play state.
            IsVolumeActive = false;
            knobBody.Cursor = null;
        }

        /// <summary>
        /// Closes the inline edit box. When enter is true the text is applied first, and when it is
        /// false the text is discarded.
        /// </summary>
        private void textBoxEnd(bool enter)
        {
            try
            {
                if (enter)
                {
                    // Parsed with the current culture's number format. Empty or non-numeric text
                    // throws, and the catch below leaves Volume unchanged while the box still
                    // closes.
                    double value = double.Parse(textBox.Text);
                    // Typed values are clamped to the limits. For example, "25" becomes 10, and
                    // "-200" becomes -100 with the default limits.
                    Volume = Math.Min(this.MaximumVolume, Math.Max(this.MinimumVolume, value));

                    if (this.Volume != this.OldVolume)
                    {
                        // OldVolume here is the snapshot taken by the first click of the
                        // double-click that opened the box.
                        VolumeEdited(this, null);
                    }
                }
            }
            catch (Exception err)
            {
                Trace.WriteLine(err);
            }
            // The box is removed and the field cleared whether or not parsing succeeded.
            this.knobBody.Children.Remove(textBox);
            this.textBox = null;
            // Focus is moved to the first focusable element inside this control, so keyboard focus
            // does not remain on the removed box.
            this.MoveFocus(new TraversalRequest(FocusNavigationDirection.First));
        }

        private void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter commits and Escape discards. Other keys go to the TextBox as normal.
            if (e.Key == Key.Return || e.Key == Key.Enter)
            {
                textBoxEnd(true);
            }
            else if (e.Key == Key.Escape)
            {
                textBoxEnd(false);
            }
        }

        private void textBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Clicking or tabbing away also commits. The null check skips commits after textBoxEnd
            // has already cleared the field.
            if (textBox != null)
            {
                textBoxEnd(true);
            }
        }
    }
}
