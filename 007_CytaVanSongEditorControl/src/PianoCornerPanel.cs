/*
 * Paints the fixed header block in the top-left corner of the piano roll as a vertical stack of
 * 92-pixel-wide images. A 24-pixel measure band is always drawn first. It is followed by a
 * 20-pixel band for each enabled ruler, in the order tempo, beat, key and dynamics. Each ruler
 * flag is a bool dependency property registered with AffectsRender, so toggling one re-runs
 * OnRender and the enabled bands move up to close any gaps.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace CytaVan.SongEditorControl
{
    class PianoCornerPanel : Canvas
    {
        /// <summary>
        /// Defaults to true, so every ruler band is shown until a binding or caller turns it off;
        /// the same holds for the other three flags.
        /// </summary>
        public static readonly DependencyProperty IsTempoRulerCheckedProperty =
            DependencyProperty.Register("IsTempoRulerChecked", typeof(bool), typeof(PianoCornerPanel),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsTempoRulerChecked
        {
            get { return (bool)GetValue(IsTempoRulerCheckedProperty); }
            set { SetValue(IsTempoRulerCheckedProperty, value); }
        }
        public static readonly DependencyProperty IsBeatRulerCheckedProperty =
            DependencyProperty.Register("IsBeatRulerChecked", typeof(bool), typeof(PianoCornerPanel),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsBeatRulerChecked
        {
            get { return (bool)GetValue(IsBeatRulerCheckedProperty); }
            set { SetValue(IsBeatRulerCheckedProperty, value); }
        }
        public static readonly DependencyProperty IsKeyRulerCheckedProperty =
            DependencyProperty.Register("IsKeyRulerChecked", typeof(bool), typeof(PianoCornerPanel),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsKeyRulerChecked
        {
            get { return (bool)GetValue(IsKeyRulerCheckedProperty); }
            set { SetValue(IsKeyRulerCheckedProperty, value); }
        }
        public static readonly DependencyProperty IsDynamicsRulerCheckedProperty =
            DependencyProperty.Register("IsDynamicsRulerChecked", typeof(bool), typeof(PianoCornerPanel),
                new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));
        public bool IsDynamicsRulerChecked
        {
            get { return (bool)GetValue(IsDynamicsRulerCheckedProperty); }
            set { SetValue(IsDynamicsRulerCheckedProperty, value); }
        }

        /// <summary>
        /// Shared by every instance and loaded from resources of the CytaVan.SongEditorControl
        /// assembly.
        /// </summary>
        private static BitmapImage measureImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/info_base_measure.png", UriKind.Absolute));
        private static BitmapImage tempoImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/info_base_tempo.png", UriKind.Absolute));
        private static BitmapImage beatImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/info_base_beat.png", UriKind.Absolute));
        private static BitmapImage keyImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/info_base_key.png", UriKind.Absolute));
        private static BitmapImage dynamicsImage = new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/info_base_dynamics.png", UriKind.Absolute));

        /// <summary>
        /// Freezing makes the shared bitmaps read-only, which lets one instance be used by every
        /// panel and from any thread.
        /// </summary>
        static PianoCornerPanel()
        {
            measureImage.Freeze();
            tempoImage.Freeze();
            beatImage.Freeze();
            keyImage.Freeze();
            dynamicsImage.Freeze();
        }

        /// <summary>
        /// Each band's top is the running startTop, so a hidden ruler takes no space. E.g. with
        /// tempo off and the others on, beat is drawn at 24, key at 44 and dynamics at 64.
        /// </summary>
        protected override void OnRender(DrawingContext drawingContext)
        {
            try
            {
                //小節
                drawingContext.DrawImage(measureImage, new Rect
                    (
                        0,
                        0,
                        24 * 3 + 20,
                        24
                    )
                );
                // The measure band is always drawn, so the optional rulers begin below its
                // 24-pixel height.
                double startTop = 24;
                //テンポ
                if (IsTempoRulerChecked)
                {
                    drawingContext.DrawImage(tempoImage, new Rect
                        (
                            0,
                            startTop,
                            24 * 3 + 20,
                            20
                        )
                    );
                    // Each shown ruler pushes the next one down by its 20-pixel height.
                    startTop += 20;
                }
                if (IsBeatRulerChecked)
                {
                    drawingContext.DrawImage(beatImage, new Rect
                        (
                            0,
                            startTop,
                            24 * 3 + 20,
                            20
                        )
                    );
                    startTop += 20;
                }
                if (IsKeyRulerChecked)
                {
                    drawingContext.DrawImage(keyImage, new Rect
                        (
                            0,
                            startTop,
                            24 * 3 + 20,
                            20

                        )
                    );
                    startTop += 20;
                }
                // Dynamics is the last band, so startTop is not advanced after it.
                if (IsDynamicsRulerChecked)
                {
                    drawingContext.DrawImage(dynamicsImage, new Rect
                        (
                            0,
                            startTop,
                            24 * 3 + 20,
                            20
                        )
                    );
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
