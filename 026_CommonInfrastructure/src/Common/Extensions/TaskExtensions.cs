using System.Runtime.CompilerServices;
using System.Threading.Tasks;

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
    }
}
