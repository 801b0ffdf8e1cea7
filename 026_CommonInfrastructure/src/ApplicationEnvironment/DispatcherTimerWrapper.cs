/*
 * Adapts a WPF DispatcherTimer to IDispatcherTimer. Every member passes straight through to one
 * timer built in the constructor, so callers can depend on the interface.
 */
using System;
using System.Windows.Threading;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// IDispatcherTimer over a WPF DispatcherTimer.
    /// </summary>
    public class DispatcherTimerWrapper : IDispatcherTimer
    {
        private readonly DispatcherTimer _timer;

        public DispatcherTimerWrapper(DispatcherPriority priority, Dispatcher dispatcher)
        {
            // The timer is bound to the given dispatcher, so Tick is raised on that dispatcher's
            // thread at the given priority.
            _timer = new DispatcherTimer(priority, dispatcher);
        }

        public TimeSpan Interval
        {
            get => _timer.Interval;
            set => _timer.Interval = value;
        }

        public bool IsEnabled
        {
            get => _timer.IsEnabled;
            set => _timer.IsEnabled = value;
        }

        public event EventHandler Tick
        {
            add => _timer.Tick += value;
            remove => _timer.Tick -= value;
        }

        public void Start() => _timer.Start();

        public void Stop() => _timer.Stop();
    }
}
