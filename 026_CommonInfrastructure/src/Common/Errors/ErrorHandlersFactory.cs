using System;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Common.Errors
{
    /// <summary>
    /// Handlers for the errors of commands that run without a caller to report to.
    /// </summary>
    public static class ErrorHandlersFactory
    {
        /// <summary>
        /// Writes the error to the log and lets the program go on.
        /// </summary>
        public static Action<Exception> GetLogErrorHandler()
        {
            return exception => Log.Error(exception);
        }
    }
}
