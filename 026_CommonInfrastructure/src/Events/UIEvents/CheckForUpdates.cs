using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published to look for a newer version of the program.
    /// </summary>
    public class CheckForUpdates : PubSubEvent
    {
    }
}
