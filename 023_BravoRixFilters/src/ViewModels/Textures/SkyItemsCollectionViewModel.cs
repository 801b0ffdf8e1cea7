/*
 * Keeps the sky texture list in step with account and marketplace activity. The constructor
 * subscribes to asset-loader and license events. Those events trigger reloads of the XMembership
 * items or the purchased items. Every reload after the first user change is run through the WPF
 * dispatcher. Items built by this collection are SkyTextureViewModel instances.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Web.Enums;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Models.Textures;
using Prism.Events;
using FenteNo.Filters.Interfaces;
using System.Threading.Tasks;
using System.Windows;
using Common.Core.DataModels;

public class SkyItemsCollectionViewModel : BaseTextureItemsCollectionViewModel
{
    private bool _isFirstUserLogin = true;

    public SkyItemsCollectionViewModel(
        ITexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader,
        IPreviewLoader previewLoader, IAssetsLoader assetsLoader, ILicenseChecker licenseChecker, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter)
        : base(model, storage, textureLoader, previewLoader, eventAggregator, processingReporter)
    {
        assetsLoader.AssetLoaded += OnAssetLoaded;
        assetsLoader.PurchaseAssetLoaded += OnPurchasedAssetLoaded;
        licenseChecker.UserChanged += OnUserChanged;
    }

    protected override BaseImageTextureViewModel CreateImageTextureViewModel(
        ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IEventAggregator eventAggregator,
        IProcessingStatusReporter processingReporter)
    {
        return new SkyTextureViewModel(model, resourceInfo, previewLoader, processingReporter);
    }

    /// <summary>
    /// The first user change runs InitXMembershipItems on the thread pool. Every later change does
    /// a synchronous reload on the UI thread. The flag is cleared after the branch, so the initial
    /// load happens only once per instance.
    /// </summary>
    private void OnUserChanged(string userName)
    {
        if (_isFirstUserLogin)
        {
            Task.Run(InitXMembershipItems);
        }
        else
        {
            ReloadXMembershipItems();
        }

        _isFirstUserLogin = false;
    }

    /// <summary>
    /// Only marketplace assets matter here. The Purchases page refreshes purchased items, the Skies
    /// page refreshes XMembership items, and any other type or page is ignored.
    /// </summary>
    private void OnAssetLoaded(AssetWebType assetType, AssetWebPage webPage)
    {
        if (assetType == AssetWebType.MarketplaceAsset && webPage == AssetWebPage.Purchases)
        {
            ReloadPurchasedItems();
        }
        else if (assetType == AssetWebType.MarketplaceAsset && webPage == AssetWebPage.Skies)
        {
            ReloadXMembershipItems();
        }
    }

    private void OnPurchasedAssetLoaded(AssetType assetType)
    {
        // one marketplace item has been purchased
        if (assetType == AssetType.Marketplace)
        {
            ReloadXMembershipItems();
        }
    }

    /// <summary>
    /// Dispatcher.Invoke runs the update on the UI thread and blocks the raising thread until it
    /// finishes, whichever thread raised the event.
    /// </summary>
    private void ReloadXMembershipItems()
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            UpdateXMembershipItems();
        });
    }

    private void ReloadPurchasedItems()
    {
        Application.Current.Dispatcher.Invoke(() =>
        {
            UpdatePurchasedItems();
        });
    }
}
