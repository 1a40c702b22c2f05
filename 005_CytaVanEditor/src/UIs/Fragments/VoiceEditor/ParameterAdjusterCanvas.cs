/*
 * Draws the background of a vertical parameter slider: solid 6-pixel caps at top and bottom, a
 * stretched bitmap between them, and tick marks at both ends, the middle and each tenth. The
 * bitmaps and brush are shared statics, frozen once. On first load the canvas switches to
 * pixel-snapped rendering when there is no display scaling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.Editor.UIs.Fragments.VoiceEditor
{
    using Trace = System.Diagnostics.Trace;

    internal class ParameterAdjusterCanvas : Canvas
    {
        private static readonly BitmapImage
            bgImage = new BitmapImage(new Uri(@"pack://application:,,,/CytaVan Creative Studio;component/Resources/talkedit_parameter_slider_bg.png", UriKind.Absolute)),
            bgDivisionImage0 = new BitmapImage(new Uri(@"pack://application:,,,/CytaVan Creative Studio;component/Resources/talkedit_parameter_slider_bg_div0.png", UriKind.Absolute)),
            bgDivisionImage1 = new BitmapImage(new Uri(@"pack://application:,,,/CytaVan Creative Studio;component/Resources/talkedit_parameter_slider_bg_div1.png", UriKind.Absolute));

        private static readonly Brush bgBrush = new SolidColorBrush(Color.FromRgb(35, 35, 35));

        /// <summary>
        /// Freezing makes the shared resources immutable, so every instance can draw with them
        /// without change tracking.
        /// </summary>
        static ParameterAdjusterCanvas()
        {
            bgImage.Freeze();
            bgDivisionImage0.Freeze();
            bgDivisionImage1.Freeze();
            bgBrush.Freeze();
        }

        public ParameterAdjusterCanvas()
        {
            Loaded += new RoutedEventHandler(ParameterAdjusterCanvas_Loaded);
        }

        private void ParameterAdjusterCanvas_Loaded(object sender, RoutedEventArgs e)
        {
            var element = sender as FrameworkElement;

            // TransformToDevice maps device-independent units to pixels, and 1 on both axes means
            // no DPI scaling; the main window must already have a presentation source at this
            // point.
            var m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;

            if (m.M11 == 1 && m.M22 == 1) // On scaling level 100%
            {
                // Nearest-neighbour scaling, aliased edges and layout rounding keep the 1-pixel
                // ticks on whole pixels instead of blurring them.
                RenderOptions.SetBitmapScalingMode(element, BitmapScalingMode.NearestNeighbor);
                RenderOptions.SetEdgeMode(element, EdgeMode.Aliased);
                element.UseLayoutRounding = true;
            }

            // Delegates compare equal by target and method, so this removes the handler and it
            // runs only on the first load.
            Loaded -= new RoutedEventHandler(ParameterAdjusterCanvas_Loaded);
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                drawingContext.DrawRectangle(bgBrush, null, new Rect(0, 0, bgImage.Width, 6));

                // Up to a height of 6 only the top cap is drawn, and between 6 and 12 the two caps
                // overlap with no bitmap.
                if (ActualHeight > 6)
                {
                    drawingContext.DrawRectangle(bgBrush, null, new Rect(0, ActualHeight - 6, bgImage.Width, 6));

                    if (ActualHeight >= 12)
                    {
                        drawingContext.DrawImage(bgImage, new Rect(0, 6, bgImage.Width, ActualHeight - 12));

                        drawingContext.DrawImage(bgDivisionImage0, new Rect(7, 6, bgDivisionImage0.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage0, new Rect(7, ActualHeight - 6 - 0.5, bgDivisionImage0.Width, 1));

                        drawingContext.DrawImage(bgDivisionImage0, new Rect(7, ActualHeight / 2 - 0.5, bgDivisionImage0.Width, 1));

                        // Minor ticks sit at each tenth of the band between the caps, raised half
                        // a pixel to centre the line, and the fifth tenth is skipped for the
                        // middle tick; with ActualHeight 112 the band is 100 high and the first
                        // tick is at 100/10 - 0.5 + 6 = 15.5.
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 2 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 3 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 4 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 6 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 7 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 8 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new Rect(9, (ActualHeight - 12) * 9 / 10 - 0.5 + 6, bgDivisionImage1.Width, 1));
                    }
                }
            }
            catch (Exception ex)
            {
                // A render exception goes to trace output instead of being thrown, and whatever
                // was drawn before it stays.
                Trace.WriteLine(ex);
            }
        }
    }
}
