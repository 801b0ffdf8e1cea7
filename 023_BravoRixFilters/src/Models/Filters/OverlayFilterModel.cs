/*
 * Overlay texture filter whose display name comes from the current texture. Horizontal and
 * vertical flip buttons are placed among its panel items, and the "UseCorners" item is removed.
 * GetResource and SetOverlay read and replace the texture through the optional data returned by
 * GetTexture. An OverlayTexturesModel built over that data supplies the texture name. Select and
 * UnSelect track a selection flag and raise SelectionChanged only when it actually changes.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages.Files;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Settings;
using Common.Web.Interfaces;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Helpers;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Buttons;
using BravoRix.Filters.Models.Textures;
using System.IO.Abstractions;

namespace BravoRix.Filters.Models.Filters;

public class OverlayFilterModel : FilterModel
{
    public event Action<bool>? SelectionChanged;

    /// <summary>
    /// Computed on every read, so it follows texture changes.
    /// </summary>
    public override string Name => GetFilterName();

    private readonly TextureFlipButtonsViewModel? _flipTextureButton;
    private readonly OverlayTexturesModel _model;

    private readonly MarginItemViewModel _margin =
        new(MarginItemsEnum.TwoTextureFilterParameters);

    public bool IsSelected { get; private set; }

    public OverlayFilterModel(IFilterDTO filter, IEffectsFactory? effectsFactory,
        IPathsProvider pathsProvider,
        ICommonSettings commonSettings,
        IEditsManager editsManager,
        IMaskManager maskManager, IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IExtensionsManager extensionsManager,
        IFileSystem fileSystem,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator,
            descriptionInfoProvider)
    {
        var overlayModel = GetTexture();

        var overlayResourcesProvider = new OverlayResourcesProvider(pathsProvider);
        // The texture model is built from the overlay texture data, common settings, a paths-based
        // resource provider, the extensions manager and the file system.
        _model = new OverlayTexturesModel(overlayModel, commonSettings, overlayResourcesProvider, extensionsManager,
            fileSystem);

        // Both flip buttons are bound to the FlipH and FlipV effects and start enabled.
        _flipTextureButton = new TextureFlipButtonsViewModel(GetEffect("FlipH"), GetEffect("FlipV"))
        {
            IsEnabled = true
        };
    }

    public void Select()
    {
        SetSelected(isSelected: true);
    }

    public void UnSelect()
    {
        SetSelected(isSelected: false);
    }

    public override List<IFilterItem> GetFilterItems()
    {
        // "UseCorners" is filtered out before the inserts, so indices 3 and 4 count only the
        // remaining items. Fewer than three remaining items would make Insert(3) throw
        // ArgumentOutOfRangeException.
        var filterItems = base.GetFilterItems().Where(x => x.GetParamName() != "UseCorners").ToList();

        // The margin lands fourth and the flip buttons fifth.
        filterItems.Insert(3, _margin);
        filterItems.Insert(4, _flipTextureButton!);

        return filterItems;
    }

    public ResourceInfo GetResource()
    {
        var modelInfo = GetTexture();
        // The null-forgiving operator assumes the helper always finds resource info for the
        // texture data.
        return TexturesOptionalDataHelper.GetResourceInfo(modelInfo)!;
    }

    public void SetOverlay(ResourceInfo resourceInfo)
    {
        var modelInfo = GetTexture();
        // This changes the texture data in place, and GetFilterName reads the name back through
        // _model.
        modelInfo.UpdateTexture(resourceInfo);
    }

    private string GetFilterName()
    {
        var resource = TexturesOptionalDataHelper.GetName(_model.TextureName);
        // Falls back to the base filter name when the helper finds no name for the texture.
        return resource ?? base.Name;
    }

    private void SetSelected(bool isSelected)
    {
        // Example: calling Select twice raises SelectionChanged once, with true.
        if (IsSelected != isSelected)
        {
            IsSelected = isSelected;
            SelectionChanged?.Invoke(isSelected);
        }
    }
}
