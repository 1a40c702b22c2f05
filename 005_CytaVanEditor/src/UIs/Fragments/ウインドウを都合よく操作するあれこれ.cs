/*
 * Uses Win32 calls to give a WPF window a dialog-style frame with no icon, and to strip Restore,
 * Size, Maximize and Minimize from its system menu. It first adds an extended style and clears
 * both icons. It then forces a frame recalculation so the new style takes effect, and finally
 * deletes the menu commands. Everything works on the native window handle, so the window must
 * already have one.
 */
using System;
using System.Windows.Interop;
using System.Windows;

namespace CytaVan.Editor.UIs.Fragments
{
    /// <summary>
    /// システムメニューやらタイトルバーのアイコン非表示やらを勝手に対処する
    /// </summary>
    public static class ウインドウを都合よく操作するあれこれ
    {
        // GetWindowLong()に渡す、設定値の取得を表す定数
        private const int GWL_EXSTYLE = -20;

        // Windowに追加するスタイル：ダイアログボックスの枠を持たせる値 
        private const int WS_EX_DLGMODALFRAME = 0x00000001;

        // SetWindowPos()に渡す、状態変更時の設定値
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_NOZORDER = 0x0004;
        private const int SWP_FRAMECHANGED = 0x0020;

        // SendMessage()に渡す、アイコン設定を表すメッセージとパラメータ
        private const uint WM_SETICON = 0x0080;
        /// <summary>
        /// wParam values for WM_SETICON that pick the small (title bar) icon or the big (Alt+Tab)
        /// icon.
        /// </summary>
        private const uint ICON_SMALL = 0;
        private const uint ICON_BIG = 1;

        // システムメニューに対する定数
        private const UInt32 SC_RESTORE = 0xF120;
        private const UInt32 SC_SIZE = 0xF000;
        private const UInt32 SC_MAXIMIZE = 0xF030;
        private const UInt32 SC_MINIMIZE = 0xF020;
        private const UInt32 SC_SEPARATOR = 0xF00F;
        private const UInt32 SC_CLOSE = 0xF060;
        private const UInt32 MF_BYCOMMAND = 0x00000000;


        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern int GetWindowLong(
            IntPtr hWnd, // アイコンを非表示にするWindowのハンドル
            int nIndex   // 設定を取得したい値
            );

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern int SetWindowLong(
            IntPtr hWnd,    // アイコンを非表示にするWindowのハンドル
            int nIndex,     // 変更したい値
            int dwNewLong   // 変更の値
            );

        /// <summary>
        /// Called here only with SWP_NOSIZE, SWP_NOMOVE, SWP_NOZORDER and SWP_FRAMECHANGED. The
        /// coordinates, sizes and insert-after handle are therefore ignored, and only the
        /// non-client frame is recalculated.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool SetWindowPos(
            IntPtr hWnd,        // アイコンを非表示にするWindowのハンドル
            IntPtr hWndInsert,  // Zオーダーの上下が変わる場合に、このWindowの後ろに設定するWindowのハンドル
            int x,              // Window左上の位置座標（クライアント領域ではない）
            int y,              // Window左上の位置座標（クライアント領域ではない）
            int cx,             // Window横幅
            int cy,             // Window縦幅
            uint uFlags         // 状態変更時の設定
            );

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern IntPtr SendMessage(
            IntPtr hWnd,        // Windowのハンドル
            uint msg,           // メッセージ種類
            IntPtr wParam,      // wParamパラメータ
            IntPtr lParam       // lParamパラメータ
            );


        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern IntPtr GetSystemMenu(
            IntPtr hWnd, // Windowのハンドル
            bool bRevert // 元に戻すならTrue
            );

        [System.Runtime.InteropServices.DllImport("User32.dll")]
        private static extern bool DeleteMenu(
            IntPtr hMenu,     // システムメニューのハンドル
            uint uPosition,   // 削除するメニューの項目ID
            uint uFlags
            );


        /// <summary>
        /// Precondition: the window's HWND must exist. WindowInteropHelper.Handle is IntPtr.Zero
        /// before that, which is why the dialogs call this from OnSourceInitialized.
        /// </summary>
        public static void ReduceSysMenu(Window target)
        {
            IntPtr windowHandle = new WindowInteropHelper(target).Handle;

            // アイコンをSyestem Menuからもタイトルバーからも非表示にする
            SetWindowLong(
                windowHandle,
                GWL_EXSTYLE,  // WindowのExtended Styleを指定
                GetWindowLong(windowHandle, GWL_EXSTYLE) | WS_EX_DLGMODALFRAME
            );

            // Windowのアイコンをクリア
            SendMessage(windowHandle, WM_SETICON, (IntPtr)ICON_SMALL, IntPtr.Zero);
            // Sending WM_SETICON with a zero lParam removes the icon. Both sizes are cleared so
            // that neither the caption nor the task switcher falls back to the window's icon.
            SendMessage(windowHandle, WM_SETICON, (IntPtr)ICON_BIG, IntPtr.Zero);

            // Window装飾が変わったことを通知（再描画）
            SetWindowPos(
                windowHandle,
                IntPtr.Zero,
                0, 0,
                0, 0,
                SWP_NOSIZE |
                SWP_NOMOVE |
                SWP_NOZORDER |
                SWP_FRAMECHANGED
            );


            // bRevert false returns the window's own editable copy of the system menu rather than
            // resetting it to the default.
            IntPtr pSysMenu = GetSystemMenu(windowHandle, false);
            // MF_BYCOMMAND makes uPosition a command ID rather than a menu index. Close stays in
            // the menu, because only these four commands are removed.
            DeleteMenu(pSysMenu, SC_RESTORE, MF_BYCOMMAND);
            DeleteMenu(pSysMenu, SC_SIZE, MF_BYCOMMAND);
            DeleteMenu(pSysMenu, SC_MAXIMIZE, MF_BYCOMMAND);
            DeleteMenu(pSysMenu, SC_MINIMIZE, MF_BYCOMMAND);
        }
    }
}
