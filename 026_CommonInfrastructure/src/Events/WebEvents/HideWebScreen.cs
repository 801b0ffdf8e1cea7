using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Published when the web screen shown over the program is closed.
    /// </summary>
    public class HideWebScreen : PubSubEvent
    {
    }
}
