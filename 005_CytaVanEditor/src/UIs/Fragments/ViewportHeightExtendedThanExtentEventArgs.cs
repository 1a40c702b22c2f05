/*
 * Carries the extent, viewport and scrollable heights of a scrolling view as routed event data.
 * The setters are private, so the values are fixed once the args are built.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace CytaVan.Editor.UIs.Fragments
{
#pragma warning disable 1591
    public sealed class ViewportHeightExtendedThanExtentEventArgs : RoutedEventArgs
    {
        public double ExtentHeight { get; private set; }
        public double ViewportHeight { get; private set; }
        public double ScrollableHeight { get; private set; }

        /// <summary>
        /// The base constructor ties these args to
        /// 局地戦用DataGrid.ViewportHeightExtendedThanExtentEvent, with source as the element the event
        /// is reported from.
        /// </summary>
        public ViewportHeightExtendedThanExtentEventArgs(object source, double extentHeight, double viewportHeight, double scrollableHeight)
            : base(局地戦用DataGrid.ViewportHeightExtendedThanExtentEvent, source)
        {
            this.ExtentHeight = extentHeight;
            this.ViewportHeight = viewportHeight;
            this.ScrollableHeight = scrollableHeight;
        }
    }

#pragma warning restore 1591
}
