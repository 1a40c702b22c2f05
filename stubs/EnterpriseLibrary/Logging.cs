// Stands in for the Enterprise Library Logging Application Block (Microsoft.Practices.EnterpriseLibrary.Logging),
// which is not served as a package: only LogEntry and Logger.Write, as 005's Utilities/Logger.cs calls them.
// Entries are appended to a text file in the folder named by %CYTAVAN_LOGDIR% (set by 005's Logger), or go to
// Trace when that variable is unset.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;

namespace Microsoft.Practices.EnterpriseLibrary.Logging
{
    public class LogEntry
    {
        public DateTime TimeStamp { get; set; }
        public ICollection<string> Categories { get; set; } = new List<string>();
        public TraceEventType Severity { get; set; }
        public string Message { get; set; }
        public IDictionary<string, object> ExtendedProperties { get; } = new Dictionary<string, object>();

        public override string ToString()
        {
            var properties = string.Join(", ", ExtendedProperties.Select(p => p.Key + "=" + p.Value));
            return string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}{4}{5}",
                TimeStamp, Severity, string.Join(",", Categories ?? new string[0]), properties, Environment.NewLine, Message);
        }
    }

    public static class Logger
    {
        private static readonly object sync = new object();

        public static void Write(LogEntry entry)
        {
            var directory = Environment.GetEnvironmentVariable("CYTAVAN_LOGDIR");
            if (string.IsNullOrEmpty(directory))
            {
                Trace.WriteLine(entry.ToString());
                return;
            }
            lock (sync)
            {
                Directory.CreateDirectory(directory);
                File.AppendAllText(Path.Combine(directory, "trace.log"), entry + Environment.NewLine, Encoding.UTF8);
            }
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Logging.Configuration
{
    /// <summary>Marks the configuration namespace that 005's Logger imports; the stand-in needs no configuration.</summary>
    internal static class NamespaceDoc
    {
    }
}
