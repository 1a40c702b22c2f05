/*
 * Draws a portrait image scaled to cover the whole control, shifted so the setting's focus point
 * sits near the centre without leaving empty strips at the edges. Assigning Setting runs Update,
 * which stores the setting, fetches the bitmap from ObjectHolder.PortraitImageServer and queues a
 * redraw. OnRender then reads both fields and computes the drawing rectangle from ActualWidth and
 * ActualHeight.
 */
using CytaVan.Editor.MissionAssistant;
using CytaVan.Editor.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// <see cref="PortraitImageSetting"/>に従って、立ち絵をフォーカス位置に合わせて切り出したサムネイルを表示する。
    /// </summary>
    public sealed class CharacterThumbnail : Border
    {
        /// <summary>
        /// The change callback hands the new value straight to Update, so each change, including
        /// one from a binding, reloads the image.
        /// </summary>
        public static readonly DependencyProperty SettingProperty = DependencyProperty.Register(
            nameof(Setting), typeof(PortraitImageSetting), typeof(CharacterThumbnail),
            new FrameworkPropertyMetadata(null, (PropertyChangedCallback)((DependencyObject o, DependencyPropertyChangedEventArgs e) =>
                    (o as CharacterThumbnail).Update(e.NewValue as PortraitImageSetting)
            )));

        public PortraitImageSetting Setting
        {
            get
            {
                return GetValue(SettingProperty) as PortraitImageSetting;
            }
            set
            {
                SetValue(SettingProperty, value);
            }
        }

        /// <summary>
        /// Both fields are written only in Update and read in OnRender, so a non-null currentImage
        /// means currentSetting is also set.
        /// </summary>
        private PortraitImageSetting currentSetting;
        private BitmapSource currentImage;

        static CharacterThumbnail()
        {
            // 立ち絵が表示領域からはみ出さないように、ClipToBoundsをtrueに初期化する。
            ClipToBoundsProperty.OverrideMetadata(typeof(CharacterThumbnail), new FrameworkPropertyMetadata(true));
        }

        public CharacterThumbnail()
        {
            UseLayoutRounding = false;
            RenderOptions.SetBitmapScalingMode(this, BitmapScalingMode.HighQuality);
            RenderOptions.SetEdgeMode(this, EdgeMode.Unspecified);
        }

        protected override void OnRender(DrawingContext dc)
        {
            if (currentImage != null)
            {
                double realWidth, realHeight;
                // Scale by the larger ratio so the image covers the control and overflows on one
                // axis, which ClipToBounds hides. Example: a 100x200 control and a 400x400 image
                // give ratios 0.25 and 0.5, so the image is drawn at 200x200 and 100 pixels spill
                // sideways.
                var widthRatio = ActualWidth / currentImage.PixelWidth;
                var heightRatio = ActualHeight / currentImage.PixelHeight;
                if (widthRatio > heightRatio)
                {
                    realWidth = currentImage.PixelWidth * widthRatio;
                    realHeight = currentImage.PixelHeight * widthRatio;
                }
                else
                {
                    realWidth = currentImage.PixelWidth * heightRatio;
                    realHeight = currentImage.PixelHeight * heightRatio;
                }

                // A focus value of 0 on an axis skips the adjustment and leaves the image on the
                // left or top edge.
                double horizontalMargin = 0, verticalMargin = 0;

                if (currentSetting.Focus.X.Value != 0)
                {
                    // 立ち絵の横位置をフォーカス位置が中央に来るように調整する
                    var horizontalFocus = (currentSetting.Focus.X.IsAbsolute ? Saturate(currentSetting.Focus.X.Value, 0, currentImage.PixelWidth)
                                                           : currentImage.PixelWidth * currentSetting.Focus.X.Value) - currentSetting.PreviewRange.X;
                    // An absolute focus is a pixel position clamped to the image width, and a
                    // relative one is a fraction of it; either is measured from PreviewRange.X.
                    // The offset puts the scaled focus at the centre and is then kept between
                    // ActualWidth minus realWidth and 0. Continuing the example with relative
                    // focus 0.5 and PreviewRange.X 0, the focus is 200 and the offset is 50 -
                    // 200*0.5 = -50. A focus of 1.0 gives -150, which is raised to 100 - 200 =
                    // -100 so the right edges line up.
                    var baseMargin = this.ActualWidth / 2 - horizontalFocus * Math.Max(widthRatio, heightRatio);
                    horizontalMargin = Math.Min(baseMargin + realWidth < ActualWidth ? ActualWidth - realWidth
                                                            : baseMargin, 0);
                }

                if (currentSetting.Focus.Y.Value != 0)
                {
                    var verticalFocus = (currentSetting.Focus.Y.IsAbsolute ? Saturate(currentSetting.Focus.Y.Value, 0, currentImage.PixelHeight)
                                                         : currentImage.PixelHeight * currentSetting.Focus.Y.Value) - currentSetting.PreviewRange.Y;
                    // Same centring and clamping as the horizontal case, using heights.
                    var baseMargin = this.ActualHeight / 2 - verticalFocus * Math.Max(widthRatio, heightRatio);
                    verticalMargin = Math.Min(baseMargin + realHeight < ActualHeight ? ActualHeight - realHeight
                                                            : baseMargin, 0);
                }

                dc.DrawImage(currentImage, new Rect(horizontalMargin, verticalMargin, realWidth, realHeight));
            }
            base.OnRender(dc);
        }

        private void Update(PortraitImageSetting setting)
        {
            try
            {
                // A null or PortraitImageSetting.Null value is ignored, so the previous image
                // stays on screen.
                if ((setting != null) && (setting != PortraitImageSetting.Null))
                {
                    currentSetting = setting;
                    currentImage = ObjectHolder.PortraitImageServer.ThumbnailImages.ImageFromSetting(setting);

                    // The redraw is queued at Loaded priority instead of running inside the
                    // property-change callback.
                    Dispatcher.BeginInvoke(DispatcherPriority.Loaded,
                        (Action)(() =>
                        {
                            InvalidateVisual();
                        })
                    );
                }
            }
            catch (Exception e)
            {
                // Exceptions from the lookup are logged and not rethrown.
                Logger.WriteErrorLog(e);
            }
        }

        /// <summary>
        /// Clamps value into [lowerLimit, upperLimit]; for example, Saturate(500, 0, 400) is 400.
        /// </summary>
        private double Saturate(double value, double lowerLimit, double upperLimit)
        {
            return Math.Min(upperLimit, Math.Max(lowerLimit, value));
        }
    }
}
