using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published to show the upgrade shop.
    /// </summary>
    public class ShowUpgradeShop : PubSubEvent
    {
    }
}
