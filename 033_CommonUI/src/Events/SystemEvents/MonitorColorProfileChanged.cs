using Prism.Events;

namespace Common.UI.Events.SystemEvents
{
    /// <summary>
    /// Published when the colour profile of the program's monitor changes, so that shown images
    /// are colour-managed again.
    /// </summary>
    public class MonitorColorProfileChanged : PubSubEvent<MonitorColorProfileChangedEventArgs>
    {
    }
}
