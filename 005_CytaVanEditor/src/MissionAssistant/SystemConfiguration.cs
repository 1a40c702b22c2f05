using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Win32;

namespace CytaVan.Editor.MissionAssistant
{
    /// <summary>
    /// The environment the program runs in, as App logs it at startup and adds to error reports.
    /// </summary>
    public static class SystemConfiguration
    {
        private const string windowsVersionKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Windows NT\CurrentVersion";

        /// <summary>
        /// The real OS version: Windows 10 and later report 6.2 through Environment.OSVersion to a
        /// program without a manifest, so the version numbers are read from the registry when present.
        /// </summary>
        public static Version OperatingSystemVersion
        {
            get
            {
                try
                {
                    var major = Registry.GetValue(windowsVersionKey, "CurrentMajorVersionNumber", null);
                    var minor = Registry.GetValue(windowsVersionKey, "CurrentMinorVersionNumber", null);
                    int build;
                    if (major is int && minor is int)
                    {
                        return int.TryParse(Registry.GetValue(windowsVersionKey, "CurrentBuildNumber", null) as string, out build)
                            ? new Version((int)major, (int)minor, build)
                            : new Version((int)major, (int)minor);
                    }
                }
                catch (Exception)
                {
                    // 読めない時は実行環境の報告に従う
                }
                return Environment.OSVersion.Version;
            }
        }

        /// <summary>
        /// Several lines: program and version, OS, CLR, bitness, processors, culture, time zone.
        /// </summary>
        public static string Description
        {
            get
            {
                var assembly = Assembly.GetExecutingAssembly().GetName();
                string productName = null;
                try
                {
                    productName = Registry.GetValue(windowsVersionKey, "ProductName", null) as string;
                }
                catch (Exception)
                {
                }
                return new StringBuilder()
                    .AppendLine($"Application: {assembly.Name} {assembly.Version}")
                    .AppendLine($"OS: {(string.IsNullOrEmpty(productName) ? Environment.OSVersion.Platform.ToString() : productName)} {OperatingSystemVersion} ({Environment.OSVersion.VersionString})")
                    .AppendLine($"64bit OS: {Environment.Is64BitOperatingSystem}, 64bit Process: {Environment.Is64BitProcess}")
                    .AppendLine($"CLR: {Environment.Version}")
                    .AppendLine($"Processors: {Environment.ProcessorCount}")
                    .AppendLine($"Culture: {CultureInfo.CurrentCulture.Name} / UI: {CultureInfo.CurrentUICulture.Name}")
                    .Append($"TimeZone: {TimeZoneInfo.Local.Id}")
                    .ToString();
            }
        }
    }
}
