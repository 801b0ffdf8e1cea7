/*
 * Sky tile for a promo texture that opens the marketplace shop instead of loading a file. LoadFile
 * publishes ShowMarketplaceShop carrying this item's Identifier.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces;
using Prism.Events;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures;

public class SuggestedSkyPromoTextureViewModel : SkyTextureViewModel
{
    private readonly IEventAggregator _eventAggregator;

    public SuggestedSkyPromoTextureViewModel(ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter) : base(model, resourceInfo, previewLoader, processingReporter)
    {
        _eventAggregator = eventAggregator;
    }

    protected override void LoadFile()
    {
        // Nothing is loaded locally; publishing this event is the only effect of selecting the
        // tile.
        _eventAggregator.GetEvent<ShowMarketplaceShop>().Publish(new MarketplaceShopEventArgs(Identifier, null));
    }
}
