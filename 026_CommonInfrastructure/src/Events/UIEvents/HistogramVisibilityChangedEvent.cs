using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published with whether the histogram is now shown.
    /// </summary>
    public class HistogramVisibilityChangedEvent : PubSubEvent<bool>
    {
    }
}
