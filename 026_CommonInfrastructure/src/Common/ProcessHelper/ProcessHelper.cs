using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Common.ProcessHelper
{
    /// <summary>
    /// The other running instances of this program: processes with the same name as this one;
    /// and starting another program or opening a file with the program the system gives it.
    /// </summary>
    public static class ProcessHelper
    {
        public static void Start(string path, bool useShellExecute)
        {
            try
            {
                Process.Start(new ProcessStartInfo(path) { UseShellExecute = useShellExecute })?.Dispose();
            }
            catch (Exception exception)
            {
                Log.Warning(exception);
            }
        }

        public static IEnumerable<Process> GetSWPhotoEditorAiProcessesExceptCurrent()
        {
            using Process current = Process.GetCurrentProcess();
            return Process.GetProcessesByName(current.ProcessName).Where(process => process.Id != current.Id).ToList();
        }

        public static void KillPreviousInstances()
        {
            foreach (Process process in GetSWPhotoEditorAiProcessesExceptCurrent())
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception exception)
                {
                    Log.Warning(exception);
                }
                finally
                {
                    process.Dispose();
                }
            }
        }
    }
}
