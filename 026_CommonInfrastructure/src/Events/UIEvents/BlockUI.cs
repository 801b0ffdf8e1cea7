using Prism.Events;

namespace Common.Infrastructure.Events.UIEvents
{
    /// <summary>
    /// Published when the interface is to stop taking input until UnblockUI.
    /// </summary>
    public class BlockUI : PubSubEvent
    {
    }
}
