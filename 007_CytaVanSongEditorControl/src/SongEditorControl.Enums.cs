/*
 * Declares nested enumerations for the song editor control, two private and one public, with no
 * logic of its own.
 */
using CytaVan.Audio;
using CytaVan.SevenSegmentControl;
using CytaVan.ToolBarControl;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

namespace CytaVan.SongEditorControl
{
    public partial class SongEditorControl : UserControl, INotifyPropertyChanged, IComponentConnector, IStyleConnector
    {
        /// <summary>
        /// Private to the control; None is 0, so an unset field of this type reads as None.
        /// </summary>
        private enum DragDirection
        {
            None,
            Horizontal,
            Vertical
        }

        /// <summary>
        /// Select is 0, so an unset field of this type reads as Select.
        /// </summary>
        private enum EditMode
        {
            Select,
            BulkSelect,
            Pen,
            Eraser,
            Line
        }

        /// <summary>
        /// Public, unlike the other two, so code outside the control can use it.
        /// </summary>
        public enum RangeSelectionModeKind
        {
            None,
            Single,
            Bulk
        }
    }
}
