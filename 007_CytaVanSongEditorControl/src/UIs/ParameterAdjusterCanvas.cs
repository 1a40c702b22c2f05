/*
 * Draws the fixed background of a vertical parameter slider: dark 6-unit bands at top and bottom,
 * a stretched middle image and a scale of tick marks. The images and brush are shared by all
 * instances and frozen once in the static constructor. OnRender lays everything out from
 * ActualHeight on each render, using the middle image's width for every band.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.SongEditorControl.UIs
{
    class ParameterAdjusterCanvas : Canvas
    {
        private static BitmapImage bgImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/talkedit_parameter_slider_bg.png", UriKind.Absolute));
        private static BitmapImage bgDivisionImage0 = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/talkedit_parameter_slider_bg_div0.png", UriKind.Absolute));
        private static BitmapImage bgDivisionImage1 = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/talkedit_parameter_slider_bg_div1.png", UriKind.Absolute));
        private static Brush bgBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(35, 35, 35));

        static ParameterAdjusterCanvas()
        {
            // Freezing makes the shared images and brush read-only, so WPF can use them from every
            // instance without change tracking and from any thread.
            bgImage.Freeze();
            bgDivisionImage0.Freeze();
            bgDivisionImage1.Freeze();
            bgBrush.Freeze();
        }
   
        protected override void OnRender(DrawingContext drawingContext)
        {
            // Any exception while drawing is written to the trace output instead of leaving
            // OnRender.
            try
            {
                // 上下にグレー帯を表示
                drawingContext.DrawRectangle(bgBrush, null,
                    new System.Windows.Rect(0, 0, bgImage.Width, 6));
                // A height of 6 or less draws only the top band. The middle image and marks need
                // at least 12, so the inner height ActualHeight - 12 is never negative.
                if (ActualHeight > 6)
                {
                    drawingContext.DrawRectangle(bgBrush, null,
                        new System.Windows.Rect(0, ActualHeight - 6, bgImage.Width, 6));

                    if (ActualHeight >= 12)
                    {
                        // 中央部を表示
                        drawingContext.DrawImage(bgImage, new System.Windows.Rect(0, 6, bgImage.Width, ActualHeight - 12));

                        // 目盛を表示
                        drawingContext.DrawImage(bgDivisionImage0, new System.Windows.Rect(7, 6, bgDivisionImage0.Width, 1));
                        // Long marks at x 7 show the top, bottom and center of the inner area.
                        // Short marks at x 9 show each tenth except the fifth, which the center
                        // mark covers.
                        drawingContext.DrawImage(bgDivisionImage0, new System.Windows.Rect(7, ActualHeight - 6 - 0.5, bgDivisionImage0.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage0, new System.Windows.Rect(7, (ActualHeight / 2) - 0.5, bgDivisionImage0.Width, 1));

                        // Example: ActualHeight 112 gives an inner height of 100, so the first
                        // short mark's rectangle starts at 100 / 10 - 0.5 + 6 = 15.5. The 1-unit
                        // line is centered on 16, and the -0.5 does this centering for each mark.
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 2 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 3 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 4 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 6 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 7 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 8 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                        drawingContext.DrawImage(bgDivisionImage1, new System.Windows.Rect(9, ((ActualHeight - 12) * 9 / 10) - 0.5 + 6, bgDivisionImage1.Width, 1));
                    }
                }

            }
            catch (System.Exception ex)
            {
                System.Diagnostics.Trace.WriteLine(ex);
            }
        }

    }
}
