using System;

namespace Common.Infrastructure.ApplicationEnvironment
{
    /// <summary>
    /// A timer that ticks on the UI thread every Interval while it is enabled.
    /// </summary>
    public interface IDispatcherTimer
    {
        TimeSpan Interval { get; set; }

        bool IsEnabled { get; set; }

        event EventHandler Tick;

        void Start();

        void Stop();
    }
}
