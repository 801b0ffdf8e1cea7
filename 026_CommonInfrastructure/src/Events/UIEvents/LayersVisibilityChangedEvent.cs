using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published with whether the layers panel is now shown.
    /// </summary>
    public class LayersVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
