/*
 * Backs the board window with two dependency properties, one for the cursor shown over the image
 * and one for the checkbox state. The constructor binds both controls to them, so outside code can
 * set the cursor and read whether the box was ticked. The OK button closes the window directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// 広告掲示板の画面。
    /// </summary>
    public partial class AdvertisementBoard2 : Window
    {
        /// <summary>
        /// Defaults to the arrow cursor. Setting it changes the cursor over the image through the
        /// binding made in the constructor.
        /// </summary>
        public static readonly DependencyProperty CursorOnImageProperty
        = DependencyProperty.Register(nameof(CursorOnImage), typeof(Cursor), typeof(AdvertisementBoard2), new FrameworkPropertyMetadata(Cursors.Arrow));

        public static readonly DependencyProperty GotItEnoughProperty
        = DependencyProperty.Register(nameof(GotItEnough), typeof(bool), typeof(AdvertisementBoard2), new FrameworkPropertyMetadata(false));

        public Cursor CursorOnImage
        {
            get { return GetValue(CursorOnImageProperty) as Cursor; }
            set { SetValue(CursorOnImageProperty, value); }
        }

        public bool GotItEnough
        {
            get { return (bool)GetValue(GotItEnoughProperty); }
            set { SetValue(GotItEnoughProperty, value); }
        }

        public AdvertisementBoard2()
        {
            InitializeComponent();
            this.image.SetBinding(FrameworkElement.CursorProperty, new Binding("CursorOnImage") { Source = this });
            // IsChecked binds two-way by default, so ticking the box writes GotItEnough, and
            // setting GotItEnough updates the box.
            this.checkBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding("GotItEnough") { Source = this });
        }

        /// <summary>
        /// Runs before the button's Close command, which reads GotItEnough; the board is shown
        /// modeless, so it is closed here.
        /// </summary>
        private void okButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
