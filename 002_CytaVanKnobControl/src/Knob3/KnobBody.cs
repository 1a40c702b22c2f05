/*
 * Draws a knob as two 45 by 45 images stacked on the canvas: a fixed base, then a bar frame chosen
 * from Percent, with IsActive picking between two frame sets. The static constructor loads every
 * bitmap once from pack resources and freezes it, so all instances share the same images. Each bar
 * array holds 81 frames: the 41 listed files fill indexes 0 to 40, and mirrored copies of files 0
 * to 39 fill indexes 80 down to 41. Changing either dependency property triggers a re-render, and
 * the render maps Percent to a frame index.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.KnobControl.Knob3
{
    class KnobBody : Canvas
    {
        public static readonly DependencyProperty PercentProperty;
        public static readonly DependencyProperty IsActiveProperty;

        public double Percent
        {
            get { return (double)GetValue(PercentProperty); }
            set { SetValue(PercentProperty, value); }
        }
        
        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        private static BitmapImage knobBaseImage;
        private static BitmapSource[] inactiveBarImage;
        private static BitmapSource[] activeBarImage;
        /// <summary>
        /// Length of both bar arrays, set once in the static constructor and used by OnRender to
        /// scale Percent into an index.
        /// </summary>
        private static int barImageCount;

        private static string[] inactiveBarFilename;
        private static string[] activeBarFilename;

        static KnobBody()
        {
            knobBaseImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.KnobControl;component/Knob3/Resources/knob_base.png", UriKind.Absolute));

            // The loop below indexes activeBarFilename with the length of this array, so the two
            // lists must have the same number of entries, 41 here.
            inactiveBarFilename = new string[] {
                "knob_inactive00000.png", "knob_inactive00375.png", "knob_inactive00750.png", "knob_inactive01125.png", "knob_inactive01500.png", "knob_inactive01875.png", "knob_inactive02250.png", "knob_inactive02625.png", "knob_inactive03000.png", "knob_inactive03375.png",
                "knob_inactive03750.png", "knob_inactive04125.png", "knob_inactive04500.png", "knob_inactive04875.png", "knob_inactive05250.png", "knob_inactive05625.png", "knob_inactive06000.png", "knob_inactive06375.png", "knob_inactive06750.png", "knob_inactive07125.png",
                "knob_inactive07500.png", "knob_inactive07875.png", "knob_inactive08250.png", "knob_inactive08625.png", "knob_inactive09000.png", "knob_inactive09375.png", "knob_inactive09750.png", "knob_inactive10125.png", "knob_inactive10500.png", "knob_inactive10875.png",
                "knob_inactive11250.png", "knob_inactive11625.png", "knob_inactive12000.png", "knob_inactive12375.png", "knob_inactive12750.png", "knob_inactive13125.png", "knob_inactive13500.png", "knob_inactive13875.png", "knob_inactive14250.png", "knob_inactive14625.png",
                "knob_inactive15000.png"
            };
            activeBarFilename = new string[] {
                "knob_active00000.png", "knob_active00375.png", "knob_active00750.png", "knob_active01125.png", "knob_active01500.png", "knob_active01875.png", "knob_active02250.png", "knob_active02625.png", "knob_active03000.png", "knob_active03375.png",
                "knob_active03750.png", "knob_active04125.png", "knob_active04500.png", "knob_active04875.png", "knob_active05250.png", "knob_active05625.png", "knob_active06000.png", "knob_active06375.png", "knob_active06750.png", "knob_active07125.png",
                "knob_active07500.png", "knob_active07875.png", "knob_active08250.png", "knob_active08625.png", "knob_active09000.png", "knob_active09375.png", "knob_active09750.png", "knob_active10125.png", "knob_active10500.png", "knob_active10875.png",
                "knob_active11250.png", "knob_active11625.png", "knob_active12000.png", "knob_active12375.png", "knob_active12750.png", "knob_active13125.png", "knob_active13500.png", "knob_active13875.png", "knob_active14250.png", "knob_active14625.png",
                "knob_active15000.png"
            };

            // AffectsRender makes WPF invalidate the visual when the value changes, so OnRender
            // runs again and redraws with the new frame.
            PercentProperty = DependencyProperty.Register(
                "Percent", typeof(double), typeof(KnobBody), new FrameworkPropertyMetadata(0.0,
                    FrameworkPropertyMetadataOptions.AffectsRender
                    | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

            IsActiveProperty = DependencyProperty.Register(
                "IsActive", typeof(bool), typeof(KnobBody), new FrameworkPropertyMetadata(
                    false, FrameworkPropertyMetadataOptions.AffectsRender
                    | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

            // With 41 files this is 41 * 2 - 1 = 81 slots, because the last listed file is the
            // centre frame and is not mirrored.
            barImageCount = inactiveBarFilename.Length * 2 - 1;
            inactiveBarImage = new BitmapSource[barImageCount];
            activeBarImage = new BitmapSource[barImageCount];
            // A horizontal scale of -1 about x = 0 mirrors each frame left to right for the
            // opposite half of the arc.
            var flipScaleTransform = new ScaleTransform(-1, 1, 0, 0);
            // i walks forward through the files while j walks back from the last slot. For
            // example, i = 0 fills slot 0 and its mirror fills slot 80, and i = 39 fills slots 39
            // and 41.
            for (int i = 0, j = barImageCount - 1; i < inactiveBarFilename.Length; ++i, --j)
            {
                string inactiveUriString = "pack://application:,,,/CytaVan.KnobControl;component/Knob3/Resources/" + inactiveBarFilename[i];
                var ibi = new BitmapImage(new Uri(inactiveUriString, UriKind.Absolute));
                ibi.Freeze();
                inactiveBarImage[i] = ibi;
                string activeUriString = "pack://application:,,,/CytaVan.KnobControl;component/Knob3/Resources/" + activeBarFilename[i];
                var abi = new BitmapImage(new Uri(activeUriString, UriKind.Absolute));
                abi.Freeze();
                activeBarImage[i] = abi;

                // At i = 40 the two indexes meet at j = 40, so the centre frame is stored once and
                // not mirrored onto itself.
                if (i < j)
                {
                    var inactiveFlipped = new TransformedBitmap(ibi, flipScaleTransform);
                    inactiveFlipped.Freeze();
                    inactiveBarImage[j] = inactiveFlipped;
                    var activeFlipped = new TransformedBitmap(abi, flipScaleTransform);
                    activeFlipped.Freeze();
                    activeBarImage[j] = activeFlipped;
                }
            }

            // Freezing makes the shared bitmaps read-only, which lets every instance and thread
            // use them.
            knobBaseImage.Freeze();
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                drawingContext.DrawImage(knobBaseImage, new Rect(0, 0, 45, 45));
                
                // Percent 0 gives index 0, and 0.5 gives round(40.25) = 40, the centre frame.
                // Percent 1 gives 80.5, and Math.Round rounds halves to even, giving 80, the last
                // slot. A Percent below 0 or above 1 yields an index outside the arrays.
                int index = (int)Math.Round((barImageCount - 0.5) * Percent);
                var barImage = IsActive
                    ? activeBarImage[index] : inactiveBarImage[index];
                drawingContext.DrawImage(barImage, new Rect(0, 0, 45, 45));
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex);
            }
        }
    }
}
