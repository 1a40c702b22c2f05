/*
 * Uses Win32 calls on a WPF window's native handle to give it a dialog look: a modal-frame
 * extended style, no caption icon, and a system menu without its restore, size, maximize and
 * minimize entries. The window must already have a handle, as it does after SourceInitialized,
 * because every call uses the handle from WindowInteropHelper.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace CytaVan.Editor.UIs.Fragments
{
    internal static class ダイアログスタイル調整用
    {
        /// <summary>
        /// Values passed to the User32 calls below. The SC_ values are system menu command
        /// identifiers, matched by DeleteMenu because MF_BYCOMMAND is passed.
        /// </summary>
        private const int GWL_EXSTYLE = -20;
        private const int WS_EX_DLGMODALFRAME = 0x00000001;
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_FRAMECHANGED = 0x0020;
        private const uint WM_SETICON = 0x0080;
        private const uint ICON_SMALL = 0;
        private const uint ICON_BIG = 1;
        private const UInt32 SC_RESTORE = 61728;
        private const UInt32 SC_SIZE = 61440;
        private const UInt32 SC_MAXIMIZE = 61488;
        private const UInt32 SC_MINIMIZE = 61472;
        private const UInt32 SC_SEPARATOR = 61455;
        private const UInt32 SC_CLOSE = 61536;
        private const UInt32 MF_BYCOMMAND = 0x00000000;

        [DllImport("User32.dll")]
        private static extern Int32 GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("User32.dll")]
        private static extern Int32 SetWindowLong(IntPtr hWnd, int nIndex,
            Int32 dwNewLong);

        [DllImport("User32.dll")]
        private static extern bool SetWindowPos(IntPtr hWnd,
            IntPtr hWndInsertAfter, Int32 X, Int32 Y, Int32 cx, Int32 cy, uint uFlags);

        [DllImport("User32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, uint Msg,
            IntPtr wParam, IntPtr lParam);

        [DllImport("User32.dll")]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("User32.dll")]
        private static extern bool DeleteMenu(IntPtr hMenu, uint uPosition, uint uFlags);

        /// <summary>
        /// ウィンドウを、アイコンとリサイズ枠の無いダイアログ用のスタイルに調整する。
        /// </summary>
        public static void AdjustWindowStyle(Window target)
        {
            // The handle is zero until the native window is created, so this must run at or after
            // SourceInitialized.
            IntPtr hwnd = new WindowInteropHelper(target).Handle;

            // リサイズ枠の無いウィンドウにする時は、WS_EX_DLGMODALFRAME を追加
            Int32 exStyle = GetWindowLong(hwnd, GWL_EXSTYLE);
            // The flag is ORed into the current extended style so the other bits are kept.
            SetWindowLong(hwnd, GWL_EXSTYLE, exStyle | WS_EX_DLGMODALFRAME);

            // アイコンを無くしたいときは、表示アイコンに NULL を指定
            SendMessage(hwnd, WM_SETICON, (IntPtr)ICON_SMALL, IntPtr.Zero);
            // Both the small and big icons are cleared so neither size is shown.
            SendMessage(hwnd, WM_SETICON, (IntPtr)ICON_BIG, IntPtr.Zero);

            // ウィンドウのスタイルが変更されたことを通知
            SetWindowPos(hwnd, IntPtr.Zero, 0, 0, 0, 0,
                SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED);

            // システムメニューから不要な項目を削除
            var systemMenu = GetSystemMenu(hwnd, false);
            // MF_BYCOMMAND makes each SC_ value count as a command identifier rather than a menu
            // position, so the order of these deletions does not matter.
            DeleteMenu(systemMenu, SC_RESTORE, MF_BYCOMMAND);
            DeleteMenu(systemMenu, SC_SIZE, MF_BYCOMMAND);
            DeleteMenu(systemMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            DeleteMenu(systemMenu, SC_MINIMIZE, MF_BYCOMMAND);
        }
    }
}
