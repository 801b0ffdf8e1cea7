using Prism.Events;

namespace Common.Infrastructure.Events.StudioLightEvents
{
    /// <summary>
    /// A Prism event with no payload; publishing it is the whole request.
    /// </summary>
    public class RemoveSelectedRequested : PubSubEvent
    {
    }
}
