using Prism.Events;

namespace Common.Infrastructure.Events.ZoomEvents
{
    /// <summary>
    /// Published with whether the image can still be zoomed in.
    /// </summary>
    public class IsCanIncreaseScaleChangedEvent : PubSubEvent<bool>
    {
    }
}
