using Prism.Events;

namespace Common.Infrastructure.Events.ZoomEvents
{
    /// <summary>
    /// Published with whether the image can still be zoomed out.
    /// </summary>
    public class IsCanReduceScaleChangedEvent : PubSubEvent<bool>
    {
    }
}
