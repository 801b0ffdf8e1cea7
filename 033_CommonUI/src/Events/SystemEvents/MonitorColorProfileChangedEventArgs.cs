using System;

namespace Common.UI.Events.SystemEvents
{
    /// <summary>
    /// The colour profile of the monitor that shows the program has changed.
    /// </summary>
    public class MonitorColorProfileChangedEventArgs : EventArgs
    {
        public MonitorColorProfileChangedEventArgs(string colorProfilePath)
        {
            ColorProfilePath = colorProfilePath;
        }

        /// <summary>
        /// The profile of the display the program is on now.
        /// </summary>
        public string ColorProfilePath { get; }
    }
}
