using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Infrastructure.Common.Extensions
{
    /// <summary>
    /// Await helpers: KeepContext resumes on the caller's context (the UI thread), FreeContext on
    /// any thread.
    /// </summary>
    public static class TaskExtensions
    {
        public static ConfiguredTaskAwaitable KeepContext(this Task task) => task.ConfigureAwait(true);

        public static ConfiguredTaskAwaitable<T> KeepContext<T>(this Task<T> task) => task.ConfigureAwait(true);

        public static ConfiguredTaskAwaitable FreeContext(this Task task) => task.ConfigureAwait(false);

        public static ConfiguredTaskAwaitable<T> FreeContext<T>(this Task<T> task) => task.ConfigureAwait(false);

        public static ConfiguredValueTaskAwaitable FreeContext(this ValueTask task) => task.ConfigureAwait(false);

        public static ConfiguredValueTaskAwaitable<T> FreeContext<T>(this ValueTask<T> task) => task.ConfigureAwait(false);

        /// <summary>
        /// Lets the task run on without waiting for it; a failure goes to the error handler, or is
        /// observed and dropped when there is none.
        /// </summary>
        public static void DontAwait(this Task task, Action<Exception> onError = null)
        {
            task?.ContinueWith(finished => onError?.Invoke(finished.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        /// <summary>
        /// Lets the task run on without waiting for it; a failure is written to the log.
        /// </summary>
        public static void DontAwaitLogError(this Task task)
        {
            task?.ContinueWith(finished => Log.Error(finished.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
