/*
 * Wraps the Sentry SDK in static methods that do nothing unless Initialize got a non-empty DSN.
 * Until Initialize runs, and after Dispose, IsEnabled is false and every capture call returns
 * without sending. The handle from SentrySdk.Init is kept so Dispose can shut the SDK down.
 */
using System;
using Sentry;

namespace Common.Infrastructure.Common.CrashLogging
{
    /// <summary>
    /// Crash reporting. With no address (an empty link) the reporter stays off and nothing is
    /// sent.
    /// </summary>
    public static class SentryLogger
    {
        private static IDisposable _sentry;

        public static bool IsEnabled { get; private set; }

        public static void Initialize(string link, string appName, string releasePrefix)
        {
            IsEnabled = !string.IsNullOrEmpty(link);
            if (!IsEnabled)
            {
                return;
            }

            _sentry = SentrySdk.Init(options =>
            {
                options.Dsn = link;
                // The prefix is joined directly to the app name with no separator. For example,
                // prefix "win-" and app "Editor" give "win-Editor".
                options.Release = releasePrefix + appName;
            });
        }

        public static void SetUserName(string userName)
        {
            if (IsEnabled)
            {
                SentrySdk.ConfigureScope(scope => scope.User = new SentryUser { Username = userName });
            }
        }

        public static void CaptureMessage(string message, int code, string fingerprint)
        {
            if (IsEnabled)
            {
                // The code is appended in parentheses. The fingerprint makes Sentry group every
                // event carrying it together, whatever the message text.
                SentrySdk.CaptureMessage($"{message} ({code})", scope => scope.SetFingerprint(new[] { fingerprint }));
            }
        }

        public static void CaptureUnhandledException(Exception exception)
        {
            if (IsEnabled)
            {
                SentrySdk.CaptureException(exception);
            }
        }

        public static void CaptureCoreClrException(ICorruptedStateException exception)
        {
            if (IsEnabled)
            {
                // The fallback covers an unhandled-exception object that was not an Exception.
                // When a dump is present, it is attached as memory.dmp.
                SentrySdk.CaptureException(exception.AsThrowable() ?? new InvalidOperationException("Corrupted state"), scope =>
                {
                    if (exception.MemoryDump != null)
                    {
                        scope.AddAttachment(exception.MemoryDump, "memory.dmp");
                    }
                });
            }
        }

        public static void Dispose()
        {
            _sentry?.Dispose();
            _sentry = null;
            IsEnabled = false;
        }
    }
}
