using Prism.Events;

namespace Common.Infrastructure.Events.LayersEvents
{
    /// <summary>
    /// Published with whether an instrument's mask tab is now shown (true) or its adjustments
    /// (false).
    /// </summary>
    public class MaskingVisibilityChanged : PubSubEvent<bool>
    {
    }
}
