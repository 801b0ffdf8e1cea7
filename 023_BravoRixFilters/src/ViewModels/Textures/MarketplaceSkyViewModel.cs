/*
 * A fixed texture item that stands for the sky marketplace: it is never custom, and its name, full
 * name and category all return "skies". Its command is created on first access and then reused.
 * Running it publishes a ShowMarketplaceShop event that carries that same category through the
 * shared event aggregator.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.WebEvents;
using Common.Web.Licensing;
using Prism.Commands;
using Prism.Events;
using FenteNo.Filters.Interfaces;

public class MarketplaceSkyViewModel : ITextureItem
{
    private const string MarketplaceCategory = "skies";
    private readonly IEventAggregator _eventAggregator;

    private DelegateCommand? _openSkiesMarketplaceCommand;

    public MarketplaceSkyViewModel(IEventAggregator eventAggregator)
    {
        _eventAggregator = eventAggregator;
    }

    public DelegateCommand OpenSkiesMarketplaceCommand => _openSkiesMarketplaceCommand ??= new DelegateCommand(OpenSkiesMarketplaceCommandExecute);

    public bool IsCustom => false;

    public string FullName => MarketplaceCategory;

    public string Name => MarketplaceCategory;

    public string Category => MarketplaceCategory;

    private void OpenSkiesMarketplaceCommandExecute()
    {
        _eventAggregator.GetEvent<ShowMarketplaceShop>().Publish(new MarketplaceShopEventArgs(null, MarketplaceCategory));
    }
}
