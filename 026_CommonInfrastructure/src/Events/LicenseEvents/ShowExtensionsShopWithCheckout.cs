using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published to show the extensions shop, with whether to go straight to its checkout.
    /// </summary>
    public class ShowExtensionsShopWithCheckout : PubSubEvent<bool>
    {
    }
}
