/*
 * A sky collection for suggestions that groups items into three category lists: embedded, promo
 * and purchased. Adding new textures is turned off. Promo items are built once, either taken from
 * storage or created and then stored for reuse. InitCategories builds the categories only on its
 * first call, while SetCategories rebuilds them on every call. Filtering always clears the current
 * selection.
 */
namespace BravoRix.Filters.ViewModels.Textures;

using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.Web.DataModels.Assets;
using Common.Web.Interfaces;
using DataModels;
using Models.Textures;
using Prism.Events;
using FenteNo.Filters.Interfaces;
using System.Collections.Generic;
using System.Linq;
using Common.Infrastructure.Extensions;

public class SuggestedSkyItemsCollectionViewModel : BaseTextureItemsCollectionViewModel
{
    private readonly List<ITextureItem> _promoTextures;
    private readonly ISkyReplacementTexturesStorage _storage;
    private readonly ITexturesModel _model;
    private bool _isInited;
    private readonly IAssetsLoader _assetsLoader;

    protected override bool IsAddNewTextureAvailable => false;

    public SuggestedSkyItemsCollectionViewModel(
        IEnumerable<ITextureItem> textureItems, ITexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader, IAssetsLoader assetsLoader,
        IPreviewLoader previewLoader, IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter)
        : base(textureItems, model, storage, textureLoader,
        previewLoader, eventAggregator, processingReporter)
    {
        _model = model;
        _storage = storage;
        _assetsLoader = assetsLoader;
        // GetPromoTextureItems reads _model and _storage, so both must already be assigned before
        // this line runs.
        _promoTextures = _storage.PromoTextureItems ?? GetPromoTextureItems();
    }

    /// <summary>
    /// Later calls return at once, even when they pass a different collection. Use SetCategories to
    /// rebuild.
    /// </summary>
    public void InitCategories(BaseTextureItemsCollectionViewModel textureItemsCollection)
    {
        // should be executed only once
        if (_isInited)
        {
            return;
        }

        _isInited = true;

        SetCategories(textureItemsCollection);
    }

    /// <summary>
    /// A null collection leaves all three category lists unchanged. OfType keeps
    /// SkyTextureViewModel and any derived types. Items are grouped by Category, and each group's
    /// tags come from its first item; a lookup group always has at least one item.
    /// </summary>
    public void SetCategories(BaseTextureItemsCollectionViewModel textureItemsCollection)
    {
        if (textureItemsCollection != null)
        {
            var purchasedMarketplaceAssets = _assetsLoader.GetPurchasedMarketplaceAssets().OrEmptyIfNull().SkipIfNull().ToHashSet();
            var textureSkyItems = textureItemsCollection.AllTextureItems.OfType<SkyTextureViewModel>().ToLookup(x => x.Category);
            EmbeddedCategories = textureSkyItems.Select(x => new ResourceCategory(x, x.First().Tags)).ToList().AsReadOnly();

            // A promo item is dropped only when some purchased asset has an Id equal to its
            // Identifier and Installed set to true. For example, promo "A" with a purchased asset
            // "A" where Installed is false is still listed.
            var promoSkyItemsLookup = _promoTextures.OfType<SkyTextureViewModel>()
                .Where(x => !purchasedMarketplaceAssets.Any(y => x.Identifier == y.Id && y.Installed))
                .ToLookup(x => x.Category);
            PromoCategories = promoSkyItemsLookup.Select(x => new ResourceCategory(x, x.First().Tags)).ToList().AsReadOnly();

            var purchasedTextureItems = textureItemsCollection.PurchasedTextureItems.OfType<SkyTextureViewModel>().ToLookup(x => x.Category);
            PurchasedCategories = purchasedTextureItems.Select(x => new ResourceCategory(x, x.First().Tags)).ToList().AsReadOnly();
        }
    }

    protected override BaseImageTextureViewModel CreateImageTextureViewModel(
        ITexturesModel model, ResourceInfo resourceInfo, IPreviewLoader previewLoader, IEventAggregator eventAggregator,
        IProcessingStatusReporter processingReporter)
    {
        // Promo resources get a view model that also receives the event aggregator, while the
        // others get the plain suggested sky view model.
        return resourceInfo.IsPromo
            ? new SuggestedSkyPromoTextureViewModel(model, resourceInfo, previewLoader, eventAggregator, processingReporter)
            : new SuggestedSkyTextureViewModel(model, resourceInfo, previewLoader, processingReporter);
    }

    protected override IEnumerable<ITextureItem> GetTextures()
    {
        // Returns the items given to the constructor instead of loading them again.
        return TextureItems;
    }

    internal override void FilterTextures(string key)
    {
        base.FilterTextures(key);
        // Cleared after filtering, so a selection hidden by the new filter does not stay selected.
        SelectedImageTexture = null;
    }

    private List<ITextureItem> GetPromoTextureItems()
    {
        IEnumerable<ITextureItem> promoTextures = GetTextureItems(_model.GetPromoResources());
        // The new promo items are saved in storage, so later instances read PromoTextureItems and
        // skip rebuilding them.
        _storage.UpdatePromoItems(promoTextures);
        return promoTextures.ToList();
    }
}
