/*
 * Builds the "For This Photo" row of suggested skies. The constructor seeds the row with up to
 * three non-custom items from the parent sky list and preloads their thumbnails.
 * UpdateItemsForDocument refreshes categories from the parent and then ranks promo, purchased and
 * built-in categories by how well their tags match stored image scores. It takes one random
 * resource from each chosen category and replaces the row's items on the dispatcher, appending a
 * marketplace tile when there are no promo categories.
 */
using Common.Core.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using Common.Web.Interfaces;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using FenteNo.Filters;
using FenteNo.Filters.Interfaces;
using BravoRix.Filters.DataModels;
using BravoRix.Filters.Interfaces;
using BravoRix.Filters.Models.Textures;

namespace BravoRix.Filters.ViewModels.Textures;

[FilterItemDisplay(Margin = FilterItemMargin.Single)]
public class SuggestedSkyItemsViewModel : BaseImageTexturesViewModel
{
    /// <summary>
    /// Row size: the constructor seeds this many items, and the category groups split this many
    /// slots.
    /// </summary>
    private const int _suggestedItemsNumber = 3;

    private readonly ITexturesModel _model;
    private readonly IDispatcher _dispatcher;
    private readonly IPreviewLoader _previewLoader;
    private readonly IEventAggregator _eventAggregator;
    private readonly IProcessingStatusReporter _processingReporter;
    private readonly Action _initCategories;

    private readonly SuggestedSkyItemsCollectionViewModel _collection;
    /// <summary>
    /// Tag-to-probability scores used to rank categories; a tag missing from the map scores 0 in
    /// GetBestCategoriesFrom.
    /// </summary>
    private IReadOnlyDictionary<string, float>? _imageClassifications = new Dictionary<string, float>();

    protected override string DefaultTextureBitmapName => "default_sky_image@2x.png";
    public override string HeaderText { get; }
    public BaseTextureItemsCollectionViewModel SuggestedSkies => TextureItemsCollection;
    public SkyReplacementTexturesViewModel Parent { get; }

    public SuggestedSkyItemsViewModel(
        ITexturesModel model, ISkyReplacementTexturesStorage storage, TextureLoader textureLoader,
        IAssetsLoader assetsLoader, IPreviewLoader previewLoader, IDispatcher dispatcher, SkyReplacementTexturesViewModel parent,
        IEventAggregator eventAggregator, IProcessingStatusReporter processingReporter) : base(model)
    {
        HeaderText = TranslatorExtension.Translate("For This Photo");

        _model = model;
        _dispatcher = dispatcher;
        _previewLoader = previewLoader;
        Parent = parent;
        _eventAggregator = eventAggregator;
        _processingReporter = processingReporter;

        var entities = Parent?.TextureItemsCollection?.TextureItems
            .OrEmptyIfNull()
            .Where(x => !x.IsCustom)
            .Take(_suggestedItemsNumber);

        _collection = new SuggestedSkyItemsCollectionViewModel(entities,
            model, storage, textureLoader, assetsLoader, previewLoader, eventAggregator, processingReporter);
        TextureItemsCollection = _collection;

        _initCategories = () => _collection.InitCategories(Parent?.TextureItemsCollection);

        FillInDefaultSuggestedTextureItems();
        RaisePropertyChanged(nameof(SuggestedSkies));
    }

    private void GetSuggestedSkies(IImageComposer imageComposer, bool isAssetLoaded)
    {
        IReadOnlyDictionary<string, float>? imageClassifications = null;
        _imageClassifications = null;
        if (imageClassifications == null) return;

        // Nothing is redone when the scores match the last ones and no asset was newly loaded.
        if (imageClassifications.SequenceEqual(_imageClassifications!) && !isAssetLoaded)
        {
            return;
        }

        _initCategories();

        var promoCategories = TextureItemsCollection.PromoCategories;
        var purchasedCategories = TextureItemsCollection.PurchasedCategories;
        var embeddedCategories = TextureItemsCollection.EmbeddedCategories;

        if (promoCategories != null && embeddedCategories != null)
        {
            var promoSkies = new List<ResourceCategory>();
            var purchasedSkies = new List<ResourceCategory>();
            List<ResourceCategory>? builtInSkies = null;

            // The three slots split as follows. With purchased categories, one promo (if any) and
            // one purchased category leave one or two built-in picks. With neither purchased nor
            // promo categories, there is one built-in pick. With promos but no purchases, there is
            // one promo and two built-in. Because the first branch fails only when nothing is
            // purchased, the last condition is then true, so builtInSkies is set in each case.
            if (purchasedCategories.Any())
            {
                promoSkies = GetBestCategoriesFrom(promoCategories.ToList(), 1);
                purchasedSkies = GetBestCategoriesFrom(purchasedCategories.ToList(), 1);
                builtInSkies = GetBestCategoriesFrom(embeddedCategories.ToList(), _suggestedItemsNumber - promoSkies.Count - purchasedSkies.Count);
            }
            else if (!promoCategories.Any())
            {
                purchasedSkies = GetBestCategoriesFrom(purchasedCategories.ToList(), 1);
                builtInSkies = GetBestCategoriesFrom(embeddedCategories.ToList(), 1);
            }
            else if (!purchasedCategories.Any())
            {
                promoSkies = GetBestCategoriesFrom(promoCategories.ToList(), 1);
                builtInSkies = GetBestCategoriesFrom(embeddedCategories.ToList(), _suggestedItemsNumber - promoSkies.Count);
            }

            // Row order is built-in, then purchased, then promo; GetRandom throws if a chosen
            // category has no resources.
            List<ITextureItem> suggestedSkies = builtInSkies.Concat(purchasedSkies).Concat(promoSkies).Select(GetRandom).ToList();

            if (promoCategories.Count == 0 && suggestedSkies.Count != 0)
            {
                suggestedSkies.Add(new MarketplaceSkyViewModel(_eventAggregator));
            }

            // Deferred: item creation and thumbnail preloading run when Replace enumerates this
            // inside the dispatcher call. Non-image items pass through unchanged, and a null
            // created item stays in the sequence.
            var suggestedTextures = suggestedSkies.Select(item =>
            {
                if (item is not IImageTextureItem imageItem) return item;
                var result = _collection.CreateTextureItem(_model, imageItem, _previewLoader, _eventAggregator, _processingReporter);
                result?.PreloadTextureThumbnails();
                return result;
            });

            _dispatcher.Invoke(() => TextureItemsCollection.TextureItems.Replace(suggestedTextures));
        }
    }

    public void UpdateItemsForDocument(IImageComposer imageComposer, bool isAssetLoaded = false)
    {
        if (_collection.PromoCategories != null)
        {
            _collection.SetCategories(Parent?.TextureItemsCollection);
        }

        GetSuggestedSkies(imageComposer, isAssetLoaded);
    }

    private ITextureItem GetRandom(ResourceCategory category)
    {
        var random = new Random();
        // Orders the resources by a fresh random key and takes the first one.
        return category.Resources.OrderBy(x => random.Next()).First();
    }

    /// <summary>
    /// Narrows categories one tag position at a time. At each position it keeps the categories
    /// whose tag there scores highest, with ties decided by IsCloseTo. It moves to the next
    /// position while maximum, which is set from the leading categories' tag counts, lies past the
    /// current one. When narrowing stops, it adds the whole current group, not only that round's
    /// best. If more categories are needed, it restarts at position 0 with the ones not yet taken.
    /// The result is cut to count, and empty input gives an empty result.
    /// </summary>
    private List<ResourceCategory> GetBestCategoriesFrom(List<ResourceCategory> categories, int count)
    {
        var copyCategory = new List<ResourceCategory>(categories);
        int maximum = 0;
        var currentIndex = 0;
        var result = new List<ResourceCategory>();

        while (true)
        {
            var bestItems = new List<ResourceCategory>();
            var maximumPercent = 0f;
            foreach (var category in copyCategory)
            {
                if (category.Tags.Count > currentIndex)
                {
                    var currentTag = category.Tags[currentIndex];
                    var currentTagProbability = _imageClassifications!.GetValueOrDefault(currentTag);

                    // Scores start from 0, so a category whose tag has no score ties at 0 through
                    // IsCloseTo and still joins the group.
                    if (currentTagProbability > maximumPercent)
                    {
                        bestItems.Clear();
                        maximum = category.Tags.Count - 1;
                        bestItems.Add(category);
                        maximumPercent = currentTagProbability;
                    }
                    else if (currentTagProbability.IsCloseTo(maximumPercent))
                    {
                        bestItems.Add(category);
                        if (category.Tags.Count > maximum)
                        {
                            maximum = category.Tags.Count - 1;
                        }
                    }
                }
            }

            // Example with count 1: A has tags [sunset, clouds], B has [sunset], C has [night];
            // sunset scores 0.8, clouds 0.3, night 0.1. Position 0 keeps A and B at 0.8 with
            // maximum 1, so the loop moves on. Position 1 leaves only A, but maximum 1 is not past
            // 1, so both A and B are added. Since 2 ≥ 1 the loop ends, and Take returns just A.
            if (bestItems.Count > 0 && maximum > currentIndex)
            {
                copyCategory = new List<ResourceCategory>(bestItems);
                currentIndex++;
                continue;
            }

            result.AddRange(copyCategory);

            if (result.Count == categories.Count || result.Count >= count)
            {
                break;
            }

            copyCategory = new List<ResourceCategory>(categories.Except(result));
            currentIndex = 0;
        }

        if (result.Count > count)
        {
            result = result.Take(count).ToList();
        }

        return result;
    }

    private void FillInDefaultSuggestedTextureItems()
    {
        TextureItemsCollection?.PreloadTextureThumbnails(TextureItemsCollection?.TextureItems);
    }
}
