using Prism.Events;

namespace Common.Infrastructure.Events.FiltersCommandEvents
{
    /// <summary>
    /// Published when a filter's mask tab is unloaded.
    /// </summary>
    public class FilterMaskingTabUnloaded : PubSubEvent
    {
    }
}
