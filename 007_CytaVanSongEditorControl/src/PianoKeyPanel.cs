/*
 * Draws a vertical piano keyboard as a scrollable strip of fixed-height rows, one row per
 * semitone, with pitch falling from top to bottom. A hosting ScrollViewer works with it through
 * the IScrollInfo members. MeasureOverride stores the available size as the viewport, and the
 * constructor and the NoteHeight change handler set the extent height. SetVerticalOffset stores
 * the scroll position and asks for a redraw. OnRender reads these three values and the dependency
 * properties and paints in layers: background, key separators, cursor highlight, then black keys
 * and labels. Horizontal scrolling and the line, page and wheel commands do nothing.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Imaging;
using System.Windows.Media.Media3D;

namespace CytaVan.SongEditorControl
{
    class PianoKeyPanel : VirtualizingPanel, IScrollInfo
    {
        #region 静的なメンバ

        #region 静的なフィールド
        /// <summary>
        /// Note names for one octave in top-to-bottom row order. Every table here is indexed by
        /// (row + 4) % 12, so row 0 maps to entry 4, G, and entry 11, C, is the lowest row of each
        /// octave group.
        /// </summary>
        private static string[] keyName = 
        {
            "B", "Bb", "A", "G#", "G", "F#", "F", "E", "Eb", "D", "C#", "C"
        };

        /// <summary>
        /// Only entries equal to 1 (the five sharps and flats) get the black key image in OnRender;
        /// entries of 0 and 2 draw nothing in that pass.
        /// </summary>
        private static int[] keyColorTable = 
        {
            2, 1, 0, 1, 0, 1, 0, 2, 1, 0, 1, 0
        };

        /// <summary>
        /// Selects the horizontal separator for each row. A value of 1, for B and E, gives a
        /// full-width line at the row's top edge. Values 2 to 6 mark black-key rows that have a
        /// white-key boundary inside them. A value of 0 means no line.
        /// </summary>
        private static int[] keyLineTable =
        {
            1, 2, 0, 3, 0, 4, 0, 1, 5, 0, 6, 0
        };

        private static Pen keyLinePen0 =
            new Pen(new SolidColorBrush(Color.FromRgb(75, 77, 79)), 1);

        private static Pen keyLinePen1 =
            new Pen(new SolidColorBrush(Color.FromRgb(29, 29, 29)), 1);

        private static Pen keyLinePen2 =
            new Pen(new SolidColorBrush(Color.FromRgb(95, 95, 97)), 1);

        private static Pen keyLinePen3 =
            new Pen(new SolidColorBrush(Color.FromRgb(230, 230, 232)), 1);

        private static Brush textBrush =
            new SolidColorBrush(Color.FromRgb(51, 51, 51));

        private static Brush textBgBrush =
            new SolidColorBrush(Color.FromRgb(236, 236, 236));

        /// <summary>
        /// Its pixel width sets the x at which white-key separators and the cursor highlight begin.
        /// </summary>
        private static BitmapImage keyBrackImage =
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/key_black.png", UriKind.Absolute));

        private static BitmapImage keyWhiteImage =
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/key_white.png", UriKind.Absolute));

        private static BitmapImage keySpaceImage =
            new BitmapImage(new Uri("pack://application:,,,/CytaVan.SongEditorControl;component/Resources/key_space.png", UriKind.Absolute));

        private static Typeface typeface = new Typeface("Meiryo");
        #endregion

        #region 静的な依存関係プロパティ
        /// <summary>
        /// Row index of the highlighted pitch, counted from the top of the extent like the row
        /// index in OnRender; AffectsRender makes every change redraw.
        /// </summary>
        public static readonly DependencyProperty PitchCursorProperty =
            DependencyProperty.Register("PitchCursor", typeof(Int32), typeof(PianoKeyPanel),
            new FrameworkPropertyMetadata(0,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// Pixel height of one row; OnPropertyChanged also resets the extent height from it.
        /// </summary>
        public static readonly DependencyProperty NoteHeightProperty =
            DependencyProperty.Register("NoteHeight", typeof(Double), typeof(PianoKeyPanel),
            new FrameworkPropertyMetadata(14D,
                FrameworkPropertyMetadataOptions.AffectsRender
                | FrameworkPropertyMetadataOptions.SubPropertiesDoNotAffectRender));

        /// <summary>
        /// When true, every printed octave number is one lower: row 7, a C, reads C7 instead of C8.
        /// </summary>
        public static readonly DependencyProperty IsOctaveReviseProperty =
            DependencyProperty.Register("IsOctaveRevise", typeof(Boolean), typeof(PianoKeyPanel),
            new FrameworkPropertyMetadata(false));
        #endregion

        #region 静的なコンストラクタ
        /// <summary>
        /// Freezing makes the shared pens, brushes and images immutable, so WPF can use them in
        /// every instance without change tracking.
        /// </summary>
        static PianoKeyPanel()
        {
            keyLinePen0.Freeze();
            keyLinePen1.Freeze();
            keyLinePen2.Freeze();
            keyLinePen3.Freeze();
            textBrush.Freeze();
            textBgBrush.Freeze();

            keyBrackImage.Freeze();
            keyWhiteImage.Freeze();
            keySpaceImage.Freeze();
        }
        #endregion

        #endregion

        #region インスタンスメンバ

        #region インスタンスの依存関係プロパティ
        public int PitchCursor
        {
            get { return (int)GetValue(PitchCursorProperty); }
            set { SetValue(PitchCursorProperty, value); }
        }

        public Double NoteHeight
        {
            get { return (Double)GetValue(NoteHeightProperty); }
            set { SetValue(NoteHeightProperty, value); }
        }

        public Boolean IsOctaveRevise
        {
            get { return (Boolean)GetValue(IsOctaveReviseProperty); }
            set { SetValue(IsOctaveReviseProperty, value); }
        }

        #endregion

        #region インスタンスのコンストラクタ
        public PianoKeyPanel()
        {
            // 8 octaves of 13 rows each. At the default NoteHeight of 14 this is 1456. The value
            // comes from NoteHeight when the panel is constructed, and is recomputed whenever
            // NoteHeight changes.
            extent.Height = NoteHeight * (13 * 8);
        }
        #endregion

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Keeps the extent in step with the row height and tells the scroll owner so the
            // scroll bar range follows; a NoteHeight of 20 gives 2080.
            if (e.Property == NoteHeightProperty)
            {
                extent.Height = NoteHeight * (13 * 8);
                if (this.scrollOwner != null)
                {
                    this.scrollOwner.InvalidateScrollInfo();
                }
            }
        }

        #region インスタンスのメソッド

        protected override void OnRender(DrawingContext drawingContext)
        {
            // Any exception thrown while drawing is swallowed, leaving whatever was drawn before
            // it.
            try
            {
                // Nothing is drawn until a measure pass has set a non-empty viewport.
                if (viewport.Width > 0 && viewport.Height > 0)
                {
                    // Gives the first row that is at least partly visible and the y of its top.
                    // With offset.Y 30 and NoteHeight 14, index is 2 and the y is -30 % 14 = -2,
                    // so row 2 starts 2 pixels above the top.
                    int index = (int)Math.Floor(this.offset.Y / this.NoteHeight);
                    double offset = -this.offset.Y % this.NoteHeight;

                    drawingContext.DrawRectangle(Brushes.White, null, new Rect(0D, 0D, viewport.Width, viewport.Height));

                    // The two lines form the right border; the .5 positions center each 1-pixel
                    // line on a pixel column, so it is not spread across two columns.
                    drawingContext.DrawLine(keyLinePen2, new Point(viewport.Width - 1.5, 0), new Point(viewport.Width - 1.5, viewport.Height));
                    drawingContext.DrawLine(keyLinePen1, new Point(viewport.Width - 0.5, 0), new Point(viewport.Width - 0.5, viewport.Height));

                    int i = index;
                    // Each pass walks the rows from the partial first row until a row would start
                    // below the bottom of the viewport.
                    for (double j = offset; j < viewport.Height; j += NoteHeight, i++)
                    {
                        int k = keyLineTable[(i + 4) % 12];
                        double left;
                        double lpos;

                        // B and E rows start a run of white keys, so their line spans the full
                        // width at the top of the row.
                        if (k == 1)
                        {
                            left = 0;
                            lpos = j;
                        }
                        else
                        {
                            // The other lines start right of the black key image, where a white
                            // key edge falls. White keys divide their group evenly: 7 rows from B
                            // to F share 4 white keys, each 7/4 rows tall, and 5 rows from E to C
                            // share 3, each 5/3 rows tall.
                            left = keyBrackImage.Width;

                            if (k == 2)
                            {
                                // Bb row, one row below B: the first edge is 7/4 rows below B, so
                                // at NoteHeight 14 it lies 24.5 - 14 = 10.5 pixels into this row.
                                lpos = j + NoteHeight * 7D / 4D - NoteHeight;
                            }
                            else if (k == 3)
                            {
                                lpos = j + NoteHeight * 7D / 2D - NoteHeight * 3;
                            }
                            else if (k == 4)
                            {
                                // F# row, five rows below B: the third edge is 3 * 7/4 = 5.25 rows
                                // down, so 0.25 rows into this row, 3.5 pixels at height 14.
                                lpos = j + NoteHeight * 7D / 4D * 3 - NoteHeight * 5;
                            }
                            else if (k == 5)
                            {
                                // Eb row, one row below E: the first 5/3-row edge lies 2/3 of a
                                // row in, about 9.33 pixels at height 14.
                                lpos = j + NoteHeight * 5D / 3D - NoteHeight;
                            }
                            else if (k == 6)
                            {
                                lpos = j + NoteHeight * 5D / 3D * 2 - NoteHeight * 3;
                            }
                            else
                            {
                                // Rows with table value 0 have no separator inside them.
                                continue;
                            }
                        }

                        drawingContext.DrawLine(keyLinePen0, new Point(left, lpos - 0.5), new Point(viewport.Width - 2, lpos - 0.5));
                        drawingContext.DrawLine(keyLinePen3, new Point(left, lpos + 0.5), new Point(viewport.Width - 1, lpos + 0.5));
                        drawingContext.DrawImage(keyWhiteImage, new Rect(89, lpos - 2, keyWhiteImage.Width, keyWhiteImage.Height));
                    }

                    // The cursor y is measured from the extent top, so it can be negative or past
                    // the viewport. It is drawn over the separators and before the labels, so its
                    // row's text stays on top.
                    double cursor = this.PitchCursor * this.NoteHeight - this.offset.Y;
                    drawingContext.DrawRectangle(textBgBrush, null, new Rect(keyBrackImage.Width, cursor, viewport.Width - keyBrackImage.Width - 2, NoteHeight));

                    i = index;
                    for (double j = offset; j < viewport.Height; j += NoteHeight, i++)
                    {
                        if (keyColorTable[(i + 4) % 12] == 1)
                        {
                            // Black key images are stretched to the height of one row.
                            drawingContext.DrawImage(keyBrackImage, new Rect(0, j, keyBrackImage.Width, NoteHeight));
                        }

                        // Labels go on every C row and on the cursor row, whatever its pitch.
                        if ((i + 4) % 12 == 11 || i == this.PitchCursor)
                        {
                            // The octave drops by one every 12 rows, counted from G at row 0: row
                            // 7 is C8, row 8, a B, is B7, and row 19 is C7.
                            int octave = 8 - (i + 4) / 12;

                            if (IsOctaveRevise)
                            {
                                octave--;
                            }

                            var text = new FormattedText(keyName[(i + 4) % 12] + octave.ToString(),
                                System.Globalization.CultureInfo.CurrentUICulture,
                                FlowDirection.LeftToRight,
                                typeface,
                                10,
                                textBrush);

                            // The text is centered vertically in its row at x 66, shifted half a
                            // pixel down.
                            drawingContext.DrawText(text, new Point(66, j + (NoteHeight - text.Height) / 2 + 0.5));
                        }
                    }
                }
            }
            catch (Exception)
            {
            } 
        }

        /// <summary>
        /// Takes the whole available size as the viewport and notifies the scroll owner only when
        /// that size changed, so the ScrollViewer recomputes its scroll bars.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            if (availableSize != viewport)
            {
                viewport = availableSize;

                if (this.scrollOwner != null)
                {
                    this.scrollOwner.InvalidateScrollInfo();
                }
            }

            return availableSize;
        }
        #endregion

        #endregion

        #region IScrollInfoインターフェース

            #region メソッド
        /// <summary>
        /// The line, page and wheel commands are empty, so the vertical position changes only
        /// through SetVerticalOffset.
        /// </summary>
        public void LineUp()
        {
        }

        public void LineDown()
        {
        }

        public void LineLeft()
        {
        }

        public void LineRight()
        {
        }

        public void PageUp()
        {
        }

        public void PageDown()
        {
        }

        public void PageLeft()
        {
        }

        public void PageRight()
        {
        }

        public void MouseWheelUp()
        {
        }

        public void MouseWheelDown()
        {
        }

        public void MouseWheelLeft()
        {
        }

        public void MouseWheelRight()
        {
        }

        public void SetHorizontalOffset(double offset)
        {
        }

        /// <summary>
        /// Stores the value as given and redraws; an equal value skips the redraw. The owner is not
        /// notified and the value is not limited to the extent.
        /// </summary>
        public void SetVerticalOffset(double offset)
        {
            if (this.offset.Y != offset)
            {
                this.offset.Y = offset;
                InvalidateVisual();
            }
        }

        /// <summary>
        /// Returns an empty rectangle and does not scroll.
        /// </summary>
        public Rect MakeVisible(Visual visual, Rect rectangle)
        {
            return new Rect();
        }
            #endregion

            #region プロパティ
        private bool canHorizontallyScroll = true;
        public bool CanHorizontallyScroll
        {
            get
            {
                return this.canHorizontallyScroll;
            }
            set
            {
                this.canHorizontallyScroll = value;
            }
        }

        private bool canVerticallyScroll = true;
        public bool CanVerticallyScroll
        {
            get
            {
                return this.canVerticallyScroll;
            }
            set
            {
                this.canVerticallyScroll = value;
            }
        }

        /// <summary>
        /// Assigned by the hosting ScrollViewer and may stay null, so each notification checks it
        /// first.
        /// </summary>
        private ScrollViewer scrollOwner;
        public ScrollViewer ScrollOwner
        {
            get
            {
                return this.scrollOwner;
            }
            set
            {
                this.scrollOwner = value;
            }
        }

        /// <summary>
        /// Only Y is ever changed, so HorizontalOffset stays 0.
        /// </summary>
        private Point offset = new Point(0, 0);
        public double HorizontalOffset
        {
            get
            {
                return this.offset.X;
            }
        }

        public double VerticalOffset
        {
            get
            {
                return this.offset.Y;
            }
        }

        /// <summary>
        /// Only Height is assigned, so ExtentWidth stays 0.
        /// </summary>
        private Size extent = new Size(0, 0);
        public double ExtentWidth
        {
            get
            {
                return this.extent.Width;
            }
        }

        public double ExtentHeight
        {
            get
            {
                return this.extent.Height;
            }
        }

        /// <summary>
        /// Last size passed to MeasureOverride; OnRender uses it as the drawing area.
        /// </summary>
        private Size viewport = new Size(0, 0);
        public double ViewportWidth
        {
            get
            {
                return this.viewport.Width;
            }
        }

        public double ViewportHeight
        {
            get
            {
                return this.viewport.Height;
            }
        }
            #endregion

        #endregion
    }
}
