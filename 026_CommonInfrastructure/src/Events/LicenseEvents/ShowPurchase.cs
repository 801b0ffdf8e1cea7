using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published to show the offer to buy a licence.
    /// </summary>
    public class ShowPurchase : PubSubEvent
    {
    }
}
