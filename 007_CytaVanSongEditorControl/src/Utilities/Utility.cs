/*
 * Small WPF helpers: moving a window back inside the working area of its screen, filling arrays,
 * and finding a top-level context-menu item by name.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace CytaVan.SongEditorControl.Utilities
{
    static class Utility
    {
        /// <summary>
        /// Windowが画面外に出てしまわないように正しい位置に補正する
        /// </summary>
        /// <param name="window"></param>
        public static void SetWindowTopLeft(Window window)
        {
            // Window position and size are in device-independent units, so they are scaled by
            // PixelsPerDip into pixels to match System.Windows.Forms.Screen, and the results are
            // divided back when assigned. GetWorkingArea gives the working area of the screen
            // holding the largest part of the rectangle.
            if (VisualTreeHelper.GetDpi(window) is DpiScale dpi)
            {
                var scale = dpi.PixelsPerDip;
                var rect = new System.Drawing.Rectangle(
                    (int)(window.Left * scale),
                    (int)(window.Top * scale),
                    (int)(window.ActualWidth * scale),
                    (int)(window.ActualHeight * scale));
                var area = System.Windows.Forms.Screen.GetWorkingArea(rect);
                // Each axis is corrected on its own. A window hanging off the left edge moves to
                // the area's left, and one hanging off the right moves so its right edge meets the
                // area's right. Example: with an area of 0-1920, a 400-pixel window at 1800 gets
                // Left = 1520 / scale.
                if (rect.Left + rect.Width < area.Right && rect.Left < area.Left)
                {
                    window.Left = area.Left / scale;
                }
                else if (rect.Left > area.Left && rect.Left > area.Right - rect.Width)
                {
                    window.Left = (area.Right - rect.Width) / scale;
                }
                if (rect.Top + rect.Height < area.Bottom && rect.Top < area.Top)
                {
                    window.Top = area.Top / scale;
                }
                else if (rect.Top > area.Top && rect.Top > area.Bottom - rect.Height)
                {
                    window.Top = (area.Bottom - rect.Height) / scale;
                }
            }
        }

        public static void ArrayFill<T>(this T[] array, T value)
        {
            for (var i = 0; i < array.Length; i++)
            {
                array[i] = value;
            }
        }

        /// <summary>
        /// Fills length slots from index. The guard only checks that index is below Length and
        /// length is positive, so index + length must not exceed the array's length.
        /// </summary>
        public static void ArrayFill<T>(this T[] array, int index, int length, T value)
        {
            if (index < array.Length && length > 0)
            {
                for (var i = 0; i < length; i++)
                {
                    array[index + i] = value;
                }
            }
        }

        /// <summary>
        /// Searches only the top-level items. Entries that are not MenuItem, such as separators,
        /// are passed over, and null is returned when no name matches.
        /// </summary>
        public static MenuItem FindMenuItemByName(ContextMenu contextMenu, string name)
        {
            for (var i = 0; i < contextMenu.Items.Count; i++)
            {
                if (contextMenu.Items[i] is MenuItem menu && menu.Name == name)
                {
                    return menu;
                }
            }
            return null;
        }
    }
}
