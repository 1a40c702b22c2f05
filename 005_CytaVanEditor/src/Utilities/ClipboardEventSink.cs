/*
 * Registers a WPF window in the Win32 clipboard viewer chain and raises Clipped each time the
 * clipboard content changes. The constructor only captures the window's HwndSource, waiting for
 * Loaded if needed. Begin joins the chain and installs a message hook, End removes both, and
 * Dispose or the finalizer calls End once. While enabled, the hook also forwards chain messages to
 * the next viewer so other viewers keep receiving them.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace CytaVan.Editor.Utilities
{
    /// <summary>
    /// 受信クラス
    /// </summary>
    public sealed class ClipboardEventSink : IDisposable
    {
        /// <summary>
        /// クリップボードの内容に変更があった時に通知
        /// </summary>
        private const int WM_DRAWCLIPBOARD = 0x308;

        // The WM_CHANGECBCHAIN message is sent to the first window in the clipboard viewer chain when a window is being removed from the chain.
        private const int WM_CHANGECBCHAIN = 781; // 0x0000030D

        private HwndSource hwndSource;
        /// <summary>
        /// Handle of the next window in the viewer chain, as returned by SetClipboardViewer and
        /// updated on WM_CHANGECBCHAIN. It is zero when this window is the last one in the chain.
        /// </summary>
        private IntPtr hNextViewer;

        public bool IsEnabled { get; private set; }

        private bool disposed;

        /// <summary>
        /// クリップボードに新しいデータがセットされた時
        /// </summary>
        public event Action Clipped = () => { };

        [DllImport("kernel32.dll")]
        static extern uint GetLastError();

        [DllImport("user32.dll")]
        static extern int SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport("kernel32.dll")]
        static extern void SetLastError(uint dwErrCode);

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr SetClipboardViewer(IntPtr hWndNewViewer);

        [DllImport("user32.dll")]
        static extern bool ChangeClipboardChain(IntPtr hWndRemove, IntPtr hWndNewNext);

        /// <summary>
        /// <see cref="ClipboardEventSink"/>クラスのインスタンスを初期化します。
        /// </summary>
        public ClipboardEventSink(Window viewer)
        {
            if (viewer.IsLoaded)
            {
                hwndSource = PresentationSource.FromVisual(viewer) as HwndSource;
            }
            else
            {
                RoutedEventHandler loaded = null;

                // The handler removes itself after the first Loaded, so the source is fetched only
                // once. Until then hwndSource is null and Begin does nothing.
                loaded = (a, b) =>
                {
                    hwndSource = PresentationSource.FromVisual(viewer) as HwndSource;
                    viewer.Loaded -= loaded;
                };

                viewer.Loaded += loaded;
            }
        }

        /// <summary>
        /// Releases unmanaged resources and performs other cleanup operations before the
        /// <see cref="ClipboardEventSink"/> is reclaimed by garbage collection.
        /// </summary>
        ~ClipboardEventSink()
        {
            Trace.WriteLine("ClipboardEventSink is Finalizing...");
            Dispose(false);
        }

        /// <summary>
        /// 受信開始
        /// </summary>
        public void Begin()
        {
            if (hwndSource != null && !disposed && !IsEnabled)
            {
                // A zero return from SetClipboardViewer is also valid when no other viewer exists,
                // so the error code is cleared first. A zero handle then counts as success only if
                // no error was recorded.
                SetLastError(0);
                hNextViewer = SetClipboardViewer(hwndSource.Handle);

                if (hNextViewer != IntPtr.Zero || Marshal.GetLastWin32Error() == 0)
                {
                    hwndSource.AddHook(HookProc);
                    IsEnabled = true;
                }
            }

        }

        /// <summary>
        /// 受信終了
        /// </summary>
        public void End()
        {
            if (!disposed && IsEnabled)
            {
                hwndSource.RemoveHook(HookProc);
                // Removes this window from the chain and passes its successor, so the chain stays
                // linked.
                ChangeClipboardChain(hwndSource.Handle, hNextViewer);
                IsEnabled = false;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            if (!disposed)
            {
                End();

                if (hwndSource != null)
                    hwndSource = null;

                disposed = true;
            }
        }

        private IntPtr HookProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                switch (msg)
                {
                    case WM_DRAWCLIPBOARD:
                        Clipped();

                        // Forwarding keeps the rest of the chain notified. It is skipped when
                        // there is no next viewer or when the next handle is this window itself.
                        if (hNextViewer != IntPtr.Zero && hNextViewer != hwndSource.Handle)
                            SendMessage(hNextViewer, msg, wParam, lParam);

                        handled = true;
                        break;

                    case WM_CHANGECBCHAIN:
                        // If the window leaving the chain is this window's successor, that
                        // window's own successor (lParam) becomes the new next viewer; otherwise
                        // the message is passed along.
                        if (wParam == hNextViewer)
                            hNextViewer = lParam;
                        else if (hNextViewer != IntPtr.Zero && hNextViewer != hwndSource.Handle)
                            SendMessage(hNextViewer, msg, wParam, lParam);

                        handled = true;
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions, including those thrown by Clipped subscribers, are logged and not
                // allowed out of the window procedure.
                Logger.WriteErrorLog(e);
            }

            return IntPtr.Zero;
        }
    }
}
