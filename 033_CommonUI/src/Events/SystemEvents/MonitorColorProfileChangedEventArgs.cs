using System;

namespace Common.UI.Events.SystemEvents
{
    /// <summary>
    /// The colour profile of the monitor that shows the program has changed.
    /// </summary>
    public class MonitorColorProfileChangedEventArgs : EventArgs
    {
    }
}
