using Prism.Events;

namespace Common.Infrastructure.Events.TopToolbarEnabledEvents
{
    /// <summary>
    /// Published with whether the toolbar's quick compare is enabled.
    /// </summary>
    public class QuickCompareEnabled : PubSubEvent<bool>
    {
    }
}
