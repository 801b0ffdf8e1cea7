/*
 * Forwards each IDispatcher call to the WPF Dispatcher given at construction, so other code
 * reaches the interface thread through the interface alone. The async overloads return the Task of
 * the DispatcherOperation, not the operation itself.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// IDispatcher over the application's WPF dispatcher.
    /// </summary>
    public class ApplicationDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public bool CheckAccess() => _dispatcher.CheckAccess();

        public void Invoke(Action action) => _dispatcher.Invoke(action);

        public T Invoke<T>(Func<T> function) => _dispatcher.Invoke(function);

        public Task InvokeAsync(Action action, DispatcherPriority priority = DispatcherPriority.Normal, CancellationToken cancellationToken = default)
            => _dispatcher.InvokeAsync(action, priority, cancellationToken).Task;

        public Task InvokeAsync(Action action, CancellationToken cancellationToken)
            => _dispatcher.InvokeAsync(action, DispatcherPriority.Normal, cancellationToken).Task;

        /// <summary>
        /// InvokeAsync with a Func&lt;Task&gt; yields a Task&lt;Task&gt;. Unwrap makes the result
        /// complete when the inner task ends, not merely when it has started.
        /// </summary>
        public Task InvokeAsync(Func<Task> function, DispatcherPriority priority = DispatcherPriority.Normal)
            => _dispatcher.InvokeAsync(function, priority).Task.Unwrap();

        /// <summary>
        /// This neither waits nor returns anything, so exceptions thrown by the action are raised
        /// on the dispatcher and never reach the caller.
        /// </summary>
        public void BeginInvoke(Action action, DispatcherPriority priority = DispatcherPriority.Normal) => _dispatcher.BeginInvoke(action, priority);

        public IDispatcherTimer CreateDispatcherTimer(DispatcherPriority priority) => new DispatcherTimerWrapper(priority, _dispatcher);
    }
}
