/*
 * Keeps handlers in a static list and subscribes to the AppDomain's unhandled-exception event when
 * the first handler is added. When the event fires, each handler gets the same
 * CorruptedStateException. That exception carries a UTF-8 text snapshot of the process when
 * IsMemoryDumpEnabled is set. The list is guarded by locking on itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Common.Infrastructure.Common.CrashLogging
{
    /// <summary>
    /// Hands faults that end the process to the registered handlers, with a dump of the process
    /// state when dumps are enabled.
    /// </summary>
    public static class Kernel32ExceptionHelper
    {
        private static readonly List<Action<ICorruptedStateException>> Handlers = new();

        public static bool IsMemoryDumpEnabled { get; set; }

        public static void AddHandler(Action<ICorruptedStateException> handler)
        {
            lock (Handlers)
            {
                // Subscribes only when the first handler arrives, so the event has one
                // subscription however many handlers are added.
                if (Handlers.Count == 0)
                {
                    AppDomain.CurrentDomain.UnhandledException += OnUnhandledException;
                }

                Handlers.Add(handler);
            }
        }

        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            var exception = new CorruptedStateException(e.ExceptionObject as Exception, IsMemoryDumpEnabled ? CreateDump() : null);
            Action<ICorruptedStateException>[] handlers;
            lock (Handlers)
            {
                // Copies the handlers under the lock and calls them outside it. A handler that
                // adds another handler therefore cannot change the list mid-loop.
                handlers = Handlers.ToArray();
            }

            foreach (Action<ICorruptedStateException> handler in handlers)
            {
                handler(exception);
            }
        }

        private static byte[] CreateDump()
        {
            using Process process = Process.GetCurrentProcess();
            var dump = new StringBuilder();
            dump.AppendLine($"{process.ProcessName} {process.Id} {DateTime.UtcNow:O}");
            dump.AppendLine($"Working set: {process.WorkingSet64}; managed heap: {GC.GetTotalMemory(false)}; threads: {process.Threads.Count}");
            dump.AppendLine(Environment.StackTrace);
            return Encoding.UTF8.GetBytes(dump.ToString());
        }
    }
}
