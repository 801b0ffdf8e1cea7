using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published when the interface takes input again after BlockUI.
    /// </summary>
    public class UnblockUI : PubSubEvent
    {
    }
}
