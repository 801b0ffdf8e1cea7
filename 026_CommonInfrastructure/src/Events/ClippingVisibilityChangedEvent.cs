using Prism.Events;

namespace Common.Infrastructure.Events
{
    /// <summary>
    /// Published with whether clipped highlights and shadows are now shown.
    /// </summary>
    public class ClippingVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
