using Prism.Events;

namespace Common.Infrastructure.Events.TopToolbarEnabledEvents
{
    /// <summary>
    /// Published with whether the toolbar's zoom controls are enabled.
    /// </summary>
    public class ZoomEnabled : PubSubEvent<bool>
    {
    }
}
