// Stands in for the Windows API Code Pack shell dialogs (Microsoft.WindowsAPICodePack.Dialogs), which is not
// served as a package: only the members 005's DialogCircuits.cs calls. Its one caller asks for a folder picker
// (IsFolderPicker), shown as the WinForms FolderBrowserDialog.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
    }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }
        public bool EnsureReadOnly { get; set; }
        public bool AllowNonFileSystemItems { get; set; }
        public string InitialDirectory { get; set; }
        public string DefaultFileName { get; set; }
        public string Title { get; set; }
        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog(Window ownerWindow)
        {
            var owner = ownerWindow == null ? null : new Win32Window(new WindowInteropHelper(ownerWindow).Handle);
            using (var dialog = new System.Windows.Forms.FolderBrowserDialog { Description = Title, SelectedPath = DefaultFileName ?? InitialDirectory ?? string.Empty })
            {
                if (dialog.ShowDialog(owner) != System.Windows.Forms.DialogResult.OK)
                {
                    return CommonFileDialogResult.Cancel;
                }
                FileName = dialog.SelectedPath;
            }
            return CommonFileDialogResult.Ok;
        }

        private sealed class Win32Window : System.Windows.Forms.IWin32Window
        {
            public Win32Window(IntPtr handle) { Handle = handle; }
            public IntPtr Handle { get; }
        }
    }
}
