using System;
using System.IO;

namespace Common.Infrastructure.Common.CrashLogging
{
    /// <summary>
    /// Whether faults that end the process are reported, and how many memory dumps may still be
    /// sent; the remaining count is kept in a file beside the crash reports, so it lasts across
    /// sessions.
    /// </summary>
    public class CseHandlingConfig
    {
        private const int MaxDumpCount = 3;
        private readonly string _counterPath;

        public CseHandlingConfig()
            : this(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "CrashReports", "dumps-sent.txt"))
        {
        }

        public CseHandlingConfig(string counterPath)
        {
            _counterPath = counterPath;
            IsHandlingEnabled = Environment.GetEnvironmentVariable("CSE_REPORTING") == "1";
        }

        public bool IsHandlingEnabled { get; }

        public int DumpRemainingCount => Math.Max(0, MaxDumpCount - ReadSentCount());

        /// <summary>
        /// Counts one more dump; false once none remain.
        /// </summary>
        public bool DumpIncrement()
        {
            int sent = ReadSentCount();
            if (sent >= MaxDumpCount)
            {
                return false;
            }

            Directory.CreateDirectory(Path.GetDirectoryName(_counterPath));
            File.WriteAllText(_counterPath, (sent + 1).ToString());
            return true;
        }

        private int ReadSentCount()
        {
            return File.Exists(_counterPath) && int.TryParse(File.ReadAllText(_counterPath), out int sent) ? sent : 0;
        }
    }
}
