/*
 * Draws a rotary knob as a 39-pixel base image overlaid with one of 81 bar frames chosen from
 * Percent, with IsActive picking the active or inactive frame set. The static constructor loads
 * the base image and 41 frames per set from application pack resources. It builds the remaining 40
 * frames by mirroring the first 40 horizontally, so every instance shares the same frozen frame
 * tables. Both properties are dependency properties that trigger re-rendering, and OnRender maps
 * Percent to a frame index each time it draws.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.ToolBarControl.Knob
{
    /// <summary>
    /// ノブ本体のクラスです
    /// </summary>
    class KnobBody : Canvas
    {
        /// <summary>
        /// ノブの画像です
        /// </summary>
        private static BitmapImage knobImage;

        /// <summary>
        /// ノブの「インアクティブな線の」画像です
        /// </summary>
        private static BitmapSource[] inactiveBarImage;

        /// <summary>
        /// ノブの「アクティブな線の」画像です
        /// </summary>
        private static BitmapSource[] activeBarImage;

        /// <summary>
        /// プロパティの登録です
        /// </summary>
        public static readonly DependencyProperty PercentProperty, IsActiveProperty;

        /// <summary>
        /// ノブの割合です
        /// </summary>
        public double Percent
        {
            get { return (double)this.GetValue(PercentProperty); }
            // Because PercentProperty is registered with AffectsRender, setting a new value makes
            // WPF run OnRender again to pick a new frame.
            set { this.SetValue(PercentProperty, value); }
        }

        /// <summary>
        /// ノブがアクティブかどうかです
        /// </summary>
        public bool IsActive
        {
            get { return (bool)this.GetValue(IsActiveProperty); }
            // Switching this swaps between the active and inactive frame tables on the next
            // render, keeping the same frame index.
            set { this.SetValue(IsActiveProperty, value); }
        }

        /// <summary>
        /// 編集が終わった時のイベントです
        /// </summary>
        public static event EventHandler Edited = ((d, e) => { });

        /// <summary>
        /// [静] コンストラクタ
        /// </summary>
        static KnobBody()
        {
            //ファイルを開く
            knobImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.ToolBarControl;component/Knob/Resources/knob_base.png"));

            //ファイル名設定
            inactiveBarFilename = new string[]{
                "knob_inactive00000.png",
                "knob_inactive00375.png",
                "knob_inactive00750.png",
                "knob_inactive01125.png",
                "knob_inactive01500.png",
                "knob_inactive01875.png",
                "knob_inactive02250.png",
                "knob_inactive02625.png",
                "knob_inactive03000.png",
                "knob_inactive03375.png",
                "knob_inactive03750.png",
                "knob_inactive04125.png",
                "knob_inactive04500.png",
                "knob_inactive04875.png",
                "knob_inactive05250.png",
                "knob_inactive05625.png",
                "knob_inactive06000.png",
                "knob_inactive06375.png",
                "knob_inactive06750.png",
                "knob_inactive07125.png",
                "knob_inactive07500.png",
                "knob_inactive07875.png",
                "knob_inactive08250.png",
                "knob_inactive08625.png",
                "knob_inactive09000.png",
                "knob_inactive09375.png",
                "knob_inactive09750.png",
                "knob_inactive10125.png",
                "knob_inactive10500.png",
                "knob_inactive10875.png",
                "knob_inactive11250.png",
                "knob_inactive11625.png",
                "knob_inactive12000.png",
                "knob_inactive12375.png",
                "knob_inactive12750.png",
                "knob_inactive13125.png",
                "knob_inactive13500.png",
                "knob_inactive13875.png",
                "knob_inactive14250.png",
                "knob_inactive14625.png",
                "knob_inactive15000.png"
            };
            // Must list the same number of frames in the same order as inactiveBarFilename,
            // because the loading loop indexes both arrays with the inactive array's length.
            activeBarFilename = new string[]{
                "knob_active00000.png",
                "knob_active00375.png",
                "knob_active00750.png",
                "knob_active01125.png",
                "knob_active01500.png",
                "knob_active01875.png",
                "knob_active02250.png",
                "knob_active02625.png",
                "knob_active03000.png",
                "knob_active03375.png",
                "knob_active03750.png",
                "knob_active04125.png",
                "knob_active04500.png",
                "knob_active04875.png",
                "knob_active05250.png",
                "knob_active05625.png",
                "knob_active06000.png",
                "knob_active06375.png",
                "knob_active06750.png",
                "knob_active07125.png",
                "knob_active07500.png",
                "knob_active07875.png",
                "knob_active08250.png",
                "knob_active08625.png",
                "knob_active09000.png",
                "knob_active09375.png",
                "knob_active09750.png",
                "knob_active10125.png",
                "knob_active10500.png",
                "knob_active10875.png",
                "knob_active11250.png",
                "knob_active11625.png",
                "knob_active12000.png",
                "knob_active12375.png",
                "knob_active12750.png",
                "knob_active13125.png",
                "knob_active13500.png",
                "knob_active13875.png",
                "knob_active14250.png",
                "knob_active14625.png",
                "knob_active15000.png"
            };

            //プロパティを登録
            PercentProperty = DependencyProperty.Register("Percent", typeof(double), typeof(KnobBody), new FrameworkPropertyMetadata((double)0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
            // Like Percent, this is registered with AffectsRender so a change redraws; the
            // defaults are 0 for Percent and false here, so a new knob shows the first inactive
            // frame.
            IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(KnobBody), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

            //ファイルを開く
            barImageCount = inactiveBarFilename.Length * 2 - 1;
            // With 41 files per set, barImageCount is 41*2-1 = 81: slots 0..40 hold the loaded
            // files and slots 41..80 hold mirrored copies, with slot 40 as the shared middle
            // frame.
            inactiveBarImage = new BitmapSource[barImageCount];
            activeBarImage = new BitmapSource[barImageCount];
            // Horizontal mirror, used only to build the second half of each frame table.
            ScaleTransform flip = new ScaleTransform(-1, 1, 0, 0);
            // i walks forward over the files while j walks back from 80, so frame i and its mirror
            // land in symmetric slots: i=0 pairs with j=80, and i=39 pairs with j=41.
            for (int i = 0, j = barImageCount - 1; i < inactiveBarFilename.Length; i++, j--)
            {
                BitmapImage inactive = new BitmapImage(new Uri("pack://application:,,,/CytaVan.ToolBarControl;component/Knob/Resources/" + inactiveBarFilename[i]));
                // Freezing makes each bitmap immutable, so one instance can be shared by all knobs
                // and used from any thread through the static tables.
                inactive.Freeze();
                inactiveBarImage[i] = inactive;
                BitmapImage active = new BitmapImage(new Uri("pack://application:,,,/CytaVan.ToolBarControl;component/Knob/Resources/" + activeBarFilename[i]));
                active.Freeze();
                activeBarImage[i] = active;
                // At i=40, j is also 40, the middle frame, which stays unmirrored; this check
                // keeps it from being overwritten by its own mirror.
                if (i < j)
                {
                    TransformedBitmap reverseInactive = new TransformedBitmap(inactive, flip);
                    reverseInactive.Freeze();
                    inactiveBarImage[j] = reverseInactive;
                    TransformedBitmap reverseActive = new TransformedBitmap(active, flip);
                    reverseActive.Freeze();
                    activeBarImage[j] = reverseActive;
                }
            }
            // The base image is frozen as well, after all frames are built, so it can be shared in
            // the same way as the frame bitmaps.
            knobImage.Freeze();
        }

        /// <summary>
        /// 描画処理です
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // The base and the bar are both drawn at a fixed 39x39 at the origin, whatever the
                // canvas size; the bar frame is drawn second so it sits on top.
                drawingContext.DrawImage(knobImage, new Rect(0, 0, 39, 39));
                // Maps Percent onto 0..80 as round(80.5*Percent): 0 gives 0, 0.5 gives
                // round(40.25)=40 (the middle frame), and 1 gives round(80.5)=80 because
                // Math.Round rounds halves to even. A Percent outside about 0..1 yields an index
                // out of range.
                int count = (int)Math.Round((barImageCount - 0.5) * Percent);
                drawingContext.DrawImage(IsActive ? activeBarImage[count] : inactiveBarImage[count], new Rect(0, 0, 39, 39));
            }
            catch (Exception error)
            {
                // Any failure, such as an out-of-range frame index, is only written to the trace,
                // leaving the already drawn base image without a bar.
                System.Diagnostics.Trace.WriteLine(error);
            }
        }

        /// <summary>
        /// ツールヒントです
        /// </summary>
        private ToolTip controlToolTip = new ToolTip();

        /// <summary>
        /// 値のツールヒントです
        /// </summary>
        private ToolTip valueToolTip = new ToolTip();

        /// <summary>
        /// Set to 81 by the static constructor; OnRender depends on it matching the length of both
        /// frame tables.
        /// </summary>
        private static int barImageCount;
        private static string[] inactiveBarFilename;
        private static string[] activeBarFilename;
        private const double VolumePlusPercent = 0.25;//+側の領域の割合
        private const double VolumeZeroPercent = 0.75;//0dBの出っ張りが始まる割合
        private const double VolumeNonLinearPercent = 0.5;//上折れ線が始まる割合
    }
}
