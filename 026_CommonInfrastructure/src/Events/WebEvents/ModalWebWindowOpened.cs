using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Published just before a modal web window (purchase, licences, shop) is shown.
    /// </summary>
    public class ModalWebWindowOpened : PubSubEvent
    {
    }
}
