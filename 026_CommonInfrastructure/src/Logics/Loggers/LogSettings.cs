using System;
using System.Diagnostics;
using System.IO;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Where the log goes: a daily file under the local application data, and whether performance
    /// profiling is logged ("-profile-performance" on the command line).
    /// </summary>
    public static class LogSettings
    {
        public static bool IsProfilePerformance { get; private set; }

        public static string LogFolder { get; private set; }

        public static void Initialize()
        {
            IsProfilePerformance = Array.Exists(Environment.GetCommandLineArgs(), arg => arg == "-profile-performance");
            string appName = Path.GetFileNameWithoutExtension(Environment.ProcessPath) ?? "Application";
            LogFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), appName, "Logs");
            Directory.CreateDirectory(LogFolder);
            Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(LogFolder, $"{DateTime.Now:yyyy-MM-dd}.log")));
            Trace.AutoFlush = true;
        }
    }
}
