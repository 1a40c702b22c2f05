/*
 * Draws one portrait bitmap inside a Border, scaled to cover the control and shifted so that a
 * focus point sits as near the centre as the image edges allow. Assigning Setting calls Update,
 * which stores the image and setting, sets the tooltip and queues a redraw. OnRender then derives
 * the scale and offsets from ActualWidth, ActualHeight and the stored fields. Pixel-exact drawing
 * is used only when neither the image nor the device transform scales it.
 */
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs.Fragments
{
    public sealed class 独立キャラ窓用CharacterPortrait : Border
    {
        /// <summary>
        /// Every change is routed through OnDependencyPropertyChanged to Update; the default of
        /// null is ignored there.
        /// </summary>
        public static readonly DependencyProperty SettingProperty = DependencyProperty.Register(nameof(Setting), typeof(PortraitImageSetting), typeof(独立キャラ窓用CharacterPortrait), new FrameworkPropertyMetadata(null, OnDependencyPropertyChanged));

        /// <summary>
        /// 依存関係プロパティ。
        /// </summary>
        public PortraitImageSetting Setting
        {
            get { return (PortraitImageSetting)GetValue(SettingProperty); }
            set { SetValue(SettingProperty, value); }
        }

        /// <summary>
        /// Clipping is on by default so that parts of the image placed at negative offsets, or
        /// beyond the control's size when it is scaled to cover, are cut off.
        /// </summary>
        static 独立キャラ窓用CharacterPortrait()
        {
            // 依存関係プロパティの初期値を変更
            ClipToBoundsProperty.OverrideMetadata(typeof(独立キャラ窓用CharacterPortrait), new FrameworkPropertyMetadata(true));
        }

        /// <summary>
        /// Update assigns this and currentImage together, so OnRender may read Reducible and Focus
        /// whenever currentImage is non-null.
        /// </summary>
        private PortraitImageSetting currentSetting = null;
        private BitmapSource currentImage = null;

        /// <summary>プロジェクション行列。</summary>
        private readonly Matrix projectionMatrix = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

        /// <summary>
        /// クラスの新しいインスタンスを初期化します。
        /// </summary>
        public 独立キャラ窓用CharacterPortrait()
        {
        }

        #region プロパティ変更通知ハンドラ

        /// <summary>
        /// 依存関係プロパティの値が変更された際に呼び出されます。
        /// </summary>
        /// <param name="o">値が変更されたこのメソッドのインスタンスを持つオブジェクト。</param>
        /// <param name="e">依存関係プロパティの現在の値と前の値が含まれているデータ。</param>
        private static void OnDependencyPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            var c = o as 独立キャラ窓用CharacterPortrait;
            if (e.Property == SettingProperty)
            {
                c.Update(e.NewValue as PortraitImageSetting);
            }
        }

        #endregion

        #region オーバーライド

        /// <summary>
        /// 表示コンテンツを描画します。
        /// </summary>
        /// <param name="dc">
        /// 表示コンテンツを描画する描画コンテキスト。
        /// </param>
        protected override void OnRender(DrawingContext dc)
        {
            if (this.currentImage != null)
            {
                double iw, ih, sx, sy;
                // Example: with a 200x100 control and a 100x100 image, mx is 2 and my is 1.
                double mx = this.ActualWidth / this.currentImage.PixelWidth;
                double my = this.ActualHeight / this.currentImage.PixelHeight;
                // When Reducible is false, each factor is raised to at least 1, so the image is
                // never drawn below its pixel size, even if it then overflows the control.
                if (!this.currentSetting.Reducible)
                {
                    //縮小禁止設定の時は、Border枠の大きさ以下にScalingしない。
                    if (mx < 1) mx = 1;
                    if (my < 1) my = 1;
                }
                // The larger factor is applied to both axes, which keeps the aspect ratio and
                // covers the control; in the example the image is drawn at 200x200.
                if (mx > my)
                {
                    iw = this.currentImage.PixelWidth * mx;
                    ih = this.currentImage.PixelHeight * mx;
                }
                else
                {
                    iw = this.currentImage.PixelWidth * my;
                    ih = this.currentImage.PixelHeight * my;
                }
                sx = 0;
                // A focus value of 0 keeps the left edge; otherwise an absolute value is a pixel
                // column clamped into the image width, and a relative value is a fraction of that
                // width.
                if (this.currentSetting.Focus.X.Value != 0)
                {
                    double v = this.currentSetting.Focus.X.IsAbsolute
                        ? this.Saturate(this.currentSetting.Focus.X.Value, 0, this.currentImage.PixelWidth)
                        : this.currentImage.PixelWidth * this.currentSetting.Focus.X.Value;
                    double t = this.ActualWidth / 2 - v * Math.Max(mx, my);
                    // t would put the focus point at the centre; if the right edge would then end
                    // inside the control, the image is aligned right instead, and Min with 0 keeps
                    // its left edge from moving in.
                    sx = Math.Min(t + iw < this.ActualWidth ? this.ActualWidth - iw : t, 0);
                }
                sy = 0;
                if (this.currentSetting.Focus.Y.Value != 0)
                {
                    double v = this.currentSetting.Focus.Y.IsAbsolute
                        ? this.Saturate(this.currentSetting.Focus.Y.Value, 0, this.currentImage.PixelHeight)
                        : this.currentImage.PixelHeight * this.currentSetting.Focus.Y.Value;
                    double t = this.ActualHeight / 2 - v * Math.Max(mx, my);
                    // In the example, a relative Y focus of 0.5 gives v 50 and t -50, so sy is
                    // -50; a focus of 0.9 gives t -130, whose bottom at 70 falls short of 100, so
                    // sy becomes -100.
                    sy = Math.Min(t + ih < this.ActualHeight ? this.ActualHeight - ih : t, 0);
                }
                // The device transform is taken from the main window when this control is
                // constructed; with it at identity and the image unscaled, nearest-neighbour
                // scaling, aliased edges and floored offsets keep image pixels on device pixels.
                if (this.projectionMatrix.IsIdentity && ih == this.currentImage.PixelHeight && iw == this.currentImage.PixelWidth)
                {
                    RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.NearestNeighbor);
                    RenderOptions.SetEdgeMode(this, EdgeMode.Aliased);
                    this.UseLayoutRounding = true;
                    dc.DrawImage(this.currentImage, new Rect(Math.Floor(sx), Math.Floor(sy), iw, ih));
                }
                else
                {
                    RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);//アンチエイリアスをかける
                    RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);//同上
                    this.UseLayoutRounding = false;
                    dc.DrawImage(this.currentImage, new Rect(sx, sy, iw, ih));
                }
            }
            // The Border's own rendering runs after the image, so it lands on top of it.
            base.OnRender(dc);
        }
        #endregion

        /// <summary>
        /// 値を更新し、レイアウトを再計算し、再描画を要求します。
        /// </summary>
        /// <param name="setting">新しい画像設定。</param>
        private void Update(PortraitImageSetting setting)
        {
            try
            {
                // A null setting or PortraitImageSetting.Null leaves the previous image, setting
                // and tooltip in place.
                if (setting != null && setting != PortraitImageSetting.Null)
                {
                    this.currentImage = setting.ImageSource;
                    this.currentSetting = setting;
                    this.ToolTip = setting.Comment;
                    // Loaded priority runs after queued layout and render work, so ActualWidth and
                    // ActualHeight are current when OnRender reads them.
                    this.Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                        new Action(() =>
                        {
                            this.InvalidateVisual();//そこそこ時間かかるのでレイアウト後再描画する
                        }));
                }
            }
            catch (Exception ex)
            {
                // The exception is logged instead of escaping the property-change callback.
                Logger.WriteErrorLog(ex);
            }
        }

        /// <summary>
        /// 指定した数値の最小値と最大値とで限度を決めます
        /// </summary>
        /// <param name="value">値を限度に補正される数字</param>
        /// <param name="lowerLimit">数値の最小値</param>
        /// <param name="upperLimit">数値の最大値</param>
        /// <returns>補正された数値</returns>
        private double Saturate(double value, double lowerLimit, double upperLimit)
        {
            // Example: 150 with limits 0 and 100 gives 100, and -5 gives 0.
            return Math.Min(upperLimit, Math.Max(lowerLimit, value));
        }
    }
}
