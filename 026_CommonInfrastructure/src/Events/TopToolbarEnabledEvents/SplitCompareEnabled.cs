using Prism.Events;

namespace Common.Infrastructure.Events.TopToolbarEnabledEvents
{
    /// <summary>
    /// Published with whether the toolbar's split compare is enabled.
    /// </summary>
    public class SplitCompareEnabled : PubSubEvent<bool>
    {
    }
}
