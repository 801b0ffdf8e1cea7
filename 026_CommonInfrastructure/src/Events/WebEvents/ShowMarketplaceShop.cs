using Common.Infrastructure.Events.EventArgs;
using Prism.Events;

namespace Common.Infrastructure.Events.WebEvents
{
    /// <summary>
    /// Asks for the shop, at an item or a category.
    /// </summary>
    public class ShowMarketplaceShop : PubSubEvent<MarketplaceShopEventArgs>
    {
    }
}
