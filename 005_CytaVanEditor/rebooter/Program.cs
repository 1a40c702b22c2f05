using System;
using System.Diagnostics;

namespace CytaVan.Rebooter
{
    /// <summary>
    /// Arguments: the id of the editor process and the path of its executable
    /// (AppSettingArchiveHelper.DeclareToImportSettings). Waits until that process has ended, then starts the
    /// executable again, which applies the reserved settings import on start-up.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int processId;
            if (args.Length < 2 || !int.TryParse(args[0], out processId))
            {
                return 1;
            }
            try
            {
                using (var process = Process.GetProcessById(processId))
                {
                    process.WaitForExit();
                }
            }
            catch (ArgumentException)
            {
                // The editor has already ended.
            }
            Process.Start(new ProcessStartInfo(args[1]) { UseShellExecute = false });
            return 0;
        }
    }
}
