/*
 * Turns a button in the sky list into a request for the marketplace shop. Pressing it publishes a
 * ShowMarketplaceShop event through the injected Prism event aggregator, carrying the skies
 * category, for whichever subscriber opens the shop.
 */
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.WebEvents;
using Common.Localizer.Helpers;
using Prism.Events;

namespace BravoRix.Filters.ViewModels.Textures
{
    /// <summary>
    /// The sky popup's last entry: opens the marketplace shop on its skies.
    /// </summary>
    public class DownloadSkyButtonViewModel : BaseDownloadMoreTexturesButtonViewModel
    {
        private const string MarketplaceCategory = "skies";

        private readonly IEventAggregator _eventAggregator;

        public DownloadSkyButtonViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public override string Header => TranslatorExtension.Translate("Get More Skies");

        protected override void DownloadMoreTextures()
        {
            // The first argument is left null; only the category is given.
            _eventAggregator.GetEvent<ShowMarketplaceShop>().Publish(new MarketplaceShopEventArgs(null, MarketplaceCategory));
        }
    }
}
