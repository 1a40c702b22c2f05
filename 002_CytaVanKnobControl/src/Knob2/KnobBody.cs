/*
 * Draws a rotary knob as a fixed base image with a bar image laid over it, where the bar frame is
 * picked from the Percent value and the frame set from IsActive. A static constructor loads the
 * frames once for all instances. The second half of each sweep is made by flipping the first half
 * horizontally instead of loading more files. Changing either property redraws the knob through
 * OnRender.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.KnobControl.Knob2
{
    /// <summary>
    /// つまみ本体
    /// </summary>
    internal class KnobBody : Canvas
    {
        #region field

        /// <summary>
        /// Shared by every instance and drawn first, so the bar frame lands on top of it.
        /// </summary>
        static BitmapImage knobBaseImage;

        /// <summary>
        /// Holds 81 frames: entries 0 to 40 come from the files, and entries 41 to 80 are mirrored
        /// copies in reverse order.
        /// </summary>
        static BitmapSource[] inactiveBarImage;

        static BitmapSource[] activeBarImage;

        /// <summary>
        /// Length of both frame arrays. OnRender also uses it to scale Percent into an index.
        /// </summary>
        static int barImageCount;

        /// <summary>
        /// 41 names in ascending order. The last name becomes the single middle frame of the sweep,
        /// and it is the only one with no mirrored copy.
        /// </summary>
        static string[] inactiveBarFilename = new string[]
        {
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
            "knob_inactive15000.png",
        };

        /// <summary>
        /// Must have as many entries as inactiveBarFilename. The loop reads both arrays with the
        /// same index but is bounded only by the inactive array's length.
        /// </summary>
        static string[] activeBarFilename = new string[]
        {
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
            "knob_active15000.png",
        };

        #region DependencyProperty

        /// <summary>
        /// AffectsRender makes any new Percent value schedule another OnRender call, so the knob
        /// follows the value with no explicit invalidation.
        /// </summary>
        public static readonly DependencyProperty PercentProperty = DependencyProperty.Register(
            "Percent", typeof(double), typeof(KnobBody), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// Also AffectsRender, so switching state redraws the bar with the other frame set.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(KnobBody), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        #endregion

        #endregion

        #region property

        /// <summary>
        /// つまみの回転比率
        /// </summary>
        public double Percent
        {
            get { return (double)GetValue(PercentProperty); }
            set { SetValue(PercentProperty, value); }
        }

        /// <summary>
        /// つまみが有効状態か
        /// </summary>
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        #endregion

        #region constructor

        /// <summary>
        /// Runs once, before the first KnobBody is used, so every instance shares these decoded and
        /// frozen images.
        /// </summary>
        static KnobBody()
        {
            knobBaseImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.KnobControl;component/Knob2/Resources/knob_base.png", UriKind.Absolute));

            // 41 files give 41 * 2 - 1 = 81 frames, because the middle frame is shared by both
            // halves of the sweep.
            barImageCount = inactiveBarFilename.Length * 2 - 1;
            inactiveBarImage = new BitmapSource[barImageCount];
            activeBarImage = new BitmapSource[barImageCount];
            // Scale -1 on X flips each frame left to right, which turns one half of the sweep into
            // the other.
            var mirrorTransform = new ScaleTransform(-1, 1, 0, 0);

            // i fills from the start and j from the end, so i=0 also fills j=80 and i=39 also
            // fills j=41. The two meet at i=j=40.
            for (int i = 0, j = barImageCount - 1; i < inactiveBarFilename.Length; ++i, --j)
            {
                var inactiveUri = "pack://application:,,,/CytaVan.KnobControl;component/Knob2/Resources/" + inactiveBarFilename[i];
                var inactiveImage = new BitmapImage(new Uri(inactiveUri, UriKind.Absolute));
                inactiveImage.Freeze();
                inactiveBarImage[i] = inactiveImage;

                var activeUri = "pack://application:,,,/CytaVan.KnobControl;component/Knob2/Resources/" + activeBarFilename[i];
                var activeImage = new BitmapImage(new Uri(activeUri, UriKind.Absolute));
                activeImage.Freeze();
                activeBarImage[i] = activeImage;

                // At i=40 the indices meet, so the middle frame keeps its unflipped original.
                if (i < j)
                {
                    var inactiveMirrorImage = new TransformedBitmap(inactiveImage, mirrorTransform);
                    inactiveMirrorImage.Freeze();
                    inactiveBarImage[j] = inactiveMirrorImage;

                    var activeMirrorImage = new TransformedBitmap(activeImage, mirrorTransform);
                    activeMirrorImage.Freeze();
                    activeBarImage[j] = activeMirrorImage;
                }
            }

            // Freezing makes the shared base image read-only, so all instances can draw it.
            knobBaseImage.Freeze();
        }

        #endregion

        #region overrides

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                // Always drawn in a fixed 39 by 39 area at the origin, whatever size the Canvas
                // has.
                drawingContext.DrawImage(knobBaseImage, new Rect(0, 0, 39, 39));

                // Maps Percent 0..1 onto 0..80. Percent 0.5 gives round(80.5 * 0.5) = round(40.25)
                // = 40, the middle frame. Percent 1 gives round(80.5) = 80, because Math.Round
                // rounds halves to even. Percent above about 1.0031, or below about -0.0062, gives
                // an index outside the array.
                int imageIndex = (int)Math.Round(((double)barImageCount - 0.5) * Percent);
                // Both sets are indexed the same way, so IsActive only decides which colour of bar
                // is shown.
                drawingContext.DrawImage(IsActive ? activeBarImage[imageIndex] : inactiveBarImage[imageIndex], new Rect(0, 0, 39, 39));
            }
            catch (Exception ex)
            {
                // An out-of-range index lands here and is written to the trace output. The base
                // image drawn earlier stays visible without a bar.
                Trace.WriteLine(ex);
            }
        }

        #endregion
    }
}
