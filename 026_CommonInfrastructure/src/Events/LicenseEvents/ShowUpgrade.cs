using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published to show the offer to upgrade the licence.
    /// </summary>
    public class ShowUpgrade : PubSubEvent
    {
    }
}
