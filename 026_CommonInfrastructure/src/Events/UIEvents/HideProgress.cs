using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// No payload; it pairs with ShowProgress, which carries a ProgressInfo.
    /// </summary>
    public class HideProgress : PubSubEvent
    {
    }
}
