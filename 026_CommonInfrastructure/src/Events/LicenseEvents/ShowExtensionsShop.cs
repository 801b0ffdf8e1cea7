using Prism.Events;

namespace Common.Infrastructure.Events.LicenseEvents
{
    /// <summary>
    /// Published to show the extensions shop; true opens its assets tab.
    /// </summary>
    public class ShowExtensionsShop : PubSubEvent<bool>
    {
    }
}
