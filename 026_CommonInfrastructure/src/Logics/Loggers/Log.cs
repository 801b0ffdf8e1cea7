/*
 * Formats each entry as local time to the millisecond, the level in brackets and the message, with
 * any exception's full text on the following line, then writes it through Trace. The overloads
 * only pick the level and where the text comes from.
 */
using System;
using System.Diagnostics;

namespace Common.Infrastructure.Logics.Loggers
{
    /// <summary>
    /// Application log. Each entry goes to the trace listeners with its level and time.
    /// </summary>
    public static class Log
    {
        public static void Info(string message) => Write("INFO", message, null);

        /// <summary>
        /// Invokes the delegate at once; a null delegate logs an empty message.
        /// </summary>
        public static void Info(Func<string> message) => Write("INFO", message?.Invoke(), null);

        public static void Warning(string message, Exception exception = null) => Write("WARN", message, exception);

        public static void Warning(Exception exception) => Write("WARN", exception?.Message, exception);

        public static void Error(string message, Exception exception = null) => Write("ERROR", message, exception);

        public static void Error(Exception exception) => Write("ERROR", exception?.Message, exception);

        public static void Fatal(Exception exception) => Write("FATAL", exception?.Message, exception);

        private static void Write(string level, string message, Exception exception)
        {
            string text = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss.fff} [{level}] {message}";
            if (exception != null)
            {
                text += Environment.NewLine + exception;
            }

            // Reaches the daily file only after LogSettings.Initialize has added its listener.
            Trace.WriteLine(text);
        }
    }
}
