/*
 * Declares how callers hand work to the UI thread: synchronously with Invoke, as an awaitable task
 * with InvokeAsync, or without waiting with BeginInvoke. CreateDispatcherTimer makes timers that
 * tick on that thread.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// Runs work on the UI thread.
    /// </summary>
    public interface IDispatcher
    {
        bool CheckAccess();
        void Invoke(Action action);
        T Invoke<T>(Func<T> function);
        Task InvokeAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, CancellationToken cancellationToken = default);
        Task InvokeAsync(Action action, CancellationToken cancellationToken);
        Task InvokeAsync(Func<Task> function, DispatcherPriority priority = DispatcherPriority.Normal);
        void BeginInvoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal);
        IDispatcherTimer CreateDispatcherTimer(DispatcherPriority priority);
    }
}
