/*
 * Static facade over the Enterprise Library logging block. Its static constructor publishes a
 * per-user log folder and a compact version string as process environment variables. The write
 * methods then build LogEntry objects: general entries carry a headline extended property, error
 * entries format an exception with an optional remark, and export entries go to a separate
 * category with the export details attached.
 */
using Microsoft.Practices.EnterpriseLibrary.Logging;
using Microsoft.Practices.EnterpriseLibrary.Logging.Configuration;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using System.IO;

namespace CytaVan.Editor.Utilities
{
    public static class Logger
    {
        private const string logDirEnvName = "CYTAVAN_LOGDIR";
        private const string versionEnvName = "CYTAVAN_VERSION";

        /// <summary>
        /// 静的コンストラクタ
        /// </summary>
        static Logger()
        {
            // On OS major versions 5 and below, neither environment variable is set.
            if (Environment.OSVersion.Version.Major <= 5)
                return;

            var entryAssembly = Assembly.GetEntryAssembly();
            var title = entryAssembly.GetCustomAttributes(typeof(AssemblyTitleAttribute), false).FirstOrDefault() as AssemblyTitleAttribute
                ?? new AssemblyTitleAttribute(string.Empty);
            var company = entryAssembly.GetCustomAttributes(typeof(AssemblyCompanyAttribute), false).FirstOrDefault() as AssemblyCompanyAttribute
                ?? new AssemblyCompanyAttribute(string.Empty);

            // ユーザーロギングフォルダを設定する
            var userDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), company.Company, title.Title) + " (x64)\\";
            // The folder is LocalApplicationData combined with the company and title, followed by
            // " (x64)\". For example, company "A" and title "B" give a path ending in \A\B (x64)\.
            // A missing attribute falls back to an empty string.
            Environment.SetEnvironmentVariable(logDirEnvName, userDir, EnvironmentVariableTarget.Process);

            Environment.SetEnvironmentVariable(versionEnvName, "v" + Assembly.GetEntryAssembly().GetName().Version.ToString().Replace(".", string.Empty), EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// ログを記録します。
        /// </summary>
        public static void WriteLog(TraceEventType noticeType, string title, string message)
        {
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                new LogEntry
                {
                    TimeStamp = DateTime.Now,
                    Categories = new[] { "General" },
                    Severity = noticeType,
                    Message = message,
                    ExtendedProperties = { { "headline", title } }
                });
        }

        /// <summary>
        /// ログを記録します。
        /// </summary>
        public static void WriteLog(TraceEventType noticeType, string message)
        {
            // The headline is derived from the message itself, with a limit argument of 20, before
            // delegating to the three-argument overload.
            WriteLog(noticeType, Utility.MakeHeadline(message, 20), message);
        }

        /// <summary>
        /// エラーの内容をログに記録します。
        /// </summary>
        public static void WriteErrorLog(this Exception exception, string remark)
        {
            // Layout: the remark and two newlines when a remark is given, then the collected
            // exception messages, a newline, "[Stack Trace]", a newline and the stack trace. For
            // example, remark "Save" gives "Save", a blank line, the messages and so on. The entry
            // is logged at Error with a headline made by the two-argument overload.
            WriteLog(TraceEventType.Error, string.Format("{1}{2}{0}[Stack Trace]{0}{3}",
                Environment.NewLine,
                string.IsNullOrEmpty(remark) ? string.Empty : string.Format("{1}{0}{0}", Environment.NewLine, remark),
                Utility.CollectExceptionMessages(exception, true),
                exception.StackTrace));
        }

        /// <summary>
        /// エラーの内容をログに記録します。
        /// </summary>
        public static void WriteErrorLog(this Exception exception)
        {
            WriteErrorLog(exception, null);
        }

        /// <summary>
        /// 書き出しの記録をログに残します。
        /// </summary>
        /// <param name="outputPath">書き出したファイルのパス。</param>
        /// <param name="singerId">話者の識別子（該当なしは空）。</param>
        /// <param name="exportCount">書き出した数。</param>
        /// <param name="exportId">この書き出しの識別子。</param>
        public static void WriteEntExportLog(string outputPath, string singerId, int exportCount, string exportId)
        {
            // Uses the "Export" category instead of "General", with the path as the message and
            // the singer, count and export identifiers as extended properties.
            Microsoft.Practices.EnterpriseLibrary.Logging.Logger.Write(
                new LogEntry
                {
                    TimeStamp = DateTime.Now,
                    Categories = new[] { "Export" },
                    Severity = TraceEventType.Information,
                    Message = outputPath,
                    ExtendedProperties = { { "singerId", singerId }, { "exportCount", exportCount }, { "exportId", exportId } }
                });
        }
    }
}
