using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published when the list of Photoshop plugins the program can run has changed.
    /// </summary>
    public class RefreshExtraPluginsEvent : PubSubEvent
    {
    }
}
