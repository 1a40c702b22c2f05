using CytaVan.Editor.Adapters;
using CytaVan.Editor.UIs.Fragments;
using CytaVan.Editor.UIs.Fragments.Timeline;
using System.ComponentModel;
using System.Drawing.Text;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace CytaVan.Editor.UIs
{
    /// <summary>
    /// Timetable.xaml の相互作用ロジック
    /// </summary>
    public partial class Timetable : FocusScope
    {
        /// <summary>The playback position over the lanes (made once the lanes are loaded).</summary>
        private IndicationCursor indicationCursor;

        private SceneCircuit scene;

        /// <summary>
        /// Run by a lane on every frame while units are dragged: the lanes scroll while the pointer
        /// is near or past their left or right edge, faster the further out it is.
        /// </summary>
        public ICommand AutoScrollingCommand { get; private set; }

        /// <summary>
        /// Transport ▸ Scroll to cursor position: the lanes scroll to the playback cursor, which then stands at
        /// their left edge as auto scrolling puts it.
        /// </summary>
        public ICommand ScrollToCursorPositionCommand { get; private set; }

        /// <summary>
        /// InitializeComponent must run before the trackViewer, laneViewer, ruler and marker fields
        /// are used, because it assigns them.
        /// </summary>
        public Timetable()
        {
            InitializeComponent();
            AutoScrollingCommand = DelegateCommand.Create(() =>
            {
                const double edge = 24D;
                var x = Mouse.GetPosition(laneViewer).X;
                if (x < edge) laneViewer.ScrollToHorizontalOffset(laneViewer.HorizontalOffset - (edge - x) / 2);
                else if (x > laneViewer.ViewportWidth - edge) laneViewer.ScrollToHorizontalOffset(laneViewer.HorizontalOffset + (x - laneViewer.ViewportWidth + edge) / 2);
            });
            ScrollToCursorPositionCommand = DelegateCommand.Create(() => laneViewer.ScrollToHorizontalOffset(scene.SecondsToPixels(scene.PlaybackTime.TotalSeconds)), () => scene != null);
            Loaded += Timetable_Loaded;
            DataContextChanged += (sender, e) => Observe(e.NewValue as SceneCircuit);
            laneViewer.ScrollChanged += (sender, e) =>
            {
                trackViewer.ScrollToVerticalOffset(laneViewer.VerticalOffset);
                LocateIndicationCursor();
            };
            // The wheel over the track headers scrolls the lanes too, which the headers follow (alone they left their lanes).
            trackViewer.PreviewMouseWheel += (sender, e) => laneViewer.RaiseEvent(new MouseWheelEventArgs(e.MouseDevice, e.Timestamp, e.Delta) { RoutedEvent = MouseWheelEvent });
            // Where a lane's menu opened on the timeline: Input sentence (TextInputDialog2Circuit) starts its lines there.
            lanes.ContextMenuOpening += (sender, e) => UnitGroupCircuit.LastContextMenuPosition = Mouse.GetPosition(lanes);
        }

        private void Timetable_Loaded(object sender, RoutedEventArgs e)
        {
            if (indicationCursor != null) return;
            indicationCursor = new IndicationCursor(laneViewer, laneViewer) { IsHitTestVisible = false };
            AdornerLayer.GetAdornerLayer(laneViewer)?.Add(indicationCursor);
            LocateIndicationCursor();
        }

        private void Observe(SceneCircuit value)
        {
            if (scene != null) scene.PropertyChanged -= Scene_PropertyChanged;
            scene = value;
            if (scene != null) scene.PropertyChanged += Scene_PropertyChanged;
            LocateIndicationCursor();
        }

        private void Scene_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SceneCircuit.PlaybackTime) || e.PropertyName == nameof(SceneCircuit.ScaleFactor) || e.PropertyName == nameof(SceneCircuit.LengthPerSecond))
                LocateIndicationCursor();
        }

        /// <summary>
        /// Puts the cursor at the scene's playback time (hidden while it is out of view); while the
        /// scene plays with Transport ▸ Auto scrolling on, the lanes scroll to keep it in view.
        /// </summary>
        private void LocateIndicationCursor()
        {
            if (indicationCursor == null || scene == null) return;
            var location = scene.SecondsToPixels(scene.PlaybackTime.TotalSeconds);
            if (scene.IsFollowingIndicationCursor && (location < laneViewer.HorizontalOffset || location > laneViewer.HorizontalOffset + laneViewer.ViewportWidth))
                laneViewer.ScrollToHorizontalOffset(location);
            location -= laneViewer.HorizontalOffset;
            indicationCursor.LocationX = location;
            indicationCursor.Visibility = location < 0 || location > laneViewer.ViewportWidth ? Visibility.Hidden : Visibility.Visible;
        }
    }
}
