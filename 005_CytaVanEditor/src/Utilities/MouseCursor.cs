using System.Windows.Input;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// マウスカーソルのスタック機能を提供します。
    /// </summary>
    public static class MouseCursor
    {
        #region Static Field

        /// <summary>
        /// マウスカーソルのスタック数を保持します。
        /// </summary>
        private static uint count;

        #endregion


        #region Static Method

        /// <summary>
        /// Mouse.OverrideCursorを設定し、スタック機能を提供します。
        /// </summary>
        /// <param name="cursor">カーソル。</param>
        public static void Set(Cursor cursor)
        {
            if (cursor == null)
            {
                Unset();
            }
            else if (Mouse.OverrideCursor == null)
            {
                count = 1;
            }
            else if (Mouse.OverrideCursor == cursor)
            {
                count++;
            }
            else
            {
                // A different cursor replaces the current one and adds to the count, so matching
                // Unset calls clear it.
                count++;
            }

            // Runs after Unset too, so Set(null) clears the override at once even while nested
            // requests remain.
            Mouse.OverrideCursor = cursor;
        }

        /// <summary>
        /// スタック数に合わせて、Set時に設定したMouse.OverrideCursorを開放します。
        /// </summary>
        public static void Unset()
        {
            // Checking count keeps the unsigned counter from wrapping below zero when Unset
            // outnumbers Set.
            if (Mouse.OverrideCursor != null && count > 0)
            {
                if (--count == 0)
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }

        #endregion
    }
}
