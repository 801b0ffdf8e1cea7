/*
 * LUT mapping filter whose panel puts a LUT loader item first, built over the filter's "Texture"
 * optional string data. Most of the constructor's services are only stored and handed on to that
 * loader. GetFilterItems builds a new loader on every call and keeps the latest one in
 * _lutLoaderViewModel. Reset and Delete reset that loader after the base work. Before the first
 * GetFilterItems call, those loader resets are skipped because the field is still null.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels.BaseEffects;
using System.IO.Abstractions;

namespace BravoRix.Filters.Models.Filters;

public class LutMappingFilterModel : FilterModel
{
    private readonly IPathsProvider _pathsProvider;
    private readonly IDialogCreator _dialogCreator;
    private readonly IEditsManager _editsManager;
    private readonly IFileSystem? _fileSystem;
    private readonly IExtensionsManager _extensionsManager;
    private readonly IAssetsLoader _assetsLoader;
    private readonly ILicenseChecker _licenseChecker;
    private readonly ICacheManager _cacheManager;
    private readonly IApplicationInfo _applicationInfo;
    private readonly IOnlineUrls _onlineUrls;
    /// <summary>
    /// Null until GetFilterItems runs. Each later call replaces it, so Reset and Delete reach only
    /// the most recent loader.
    /// </summary>
    private LutLoaderViewModel? _lutLoaderViewModel;

    public LutMappingFilterModel(IFilterDTO filter, IEffectsFactory? effectsFactory,
        ICacheManager cacheManager,
        IPathsProvider pathsProvider,
        IDialogCreator dialogCreator,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IFileSystem fileSystem,
        IExtensionsManager extensionsManager,
        IAssetsLoader assetsLoader,
        ILicenseChecker licenseChecker,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider,
        IApplicationInfo applicationInfo,
        IOnlineUrls onlineUrls)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator,
            descriptionInfoProvider)
    {
        _pathsProvider = pathsProvider;
        _dialogCreator = dialogCreator;
        _editsManager = editsManager;
        _fileSystem = fileSystem;
        _extensionsManager = extensionsManager;
        _assetsLoader = assetsLoader;
        _licenseChecker = licenseChecker;
        _cacheManager = cacheManager;
        _applicationInfo = applicationInfo;
        _onlineUrls = onlineUrls;
    }

    public override void Reset()
    {
        base.Reset();

        // The loader is reset after base.Reset, so it runs once the base reset has finished.
        _lutLoaderViewModel?.Reset();
    }

    public override void Delete()
    {
        base.Delete();
        _lutLoaderViewModel?.Reset();
    }

    public override List<IFilterItem> GetFilterItems()
    {
        var filterItems = base.GetFilterItems();

        var textureModel = GetTextureModel();

        // The loader gets the filter's texture model along with the paths, dialog, file, asset,
        // license, cache and URL services it needs.
        _lutLoaderViewModel = new LutLoaderViewModel(textureModel, _pathsProvider, _dialogCreator, _fileSystem,
            _assetsLoader, _extensionsManager, _licenseChecker, _cacheManager, _onlineUrls, _applicationInfo);
        // Index 0 puts the loader above every item the base returns.
        filterItems.Insert(0, _lutLoaderViewModel);

        return filterItems;
    }

    private OptionalDataModel<string> GetTextureModel()
    {
        // A missing "Texture" entry throws instead of returning null, so a DTO without it fails as
        // soon as the panel items are built.
        var model = GetOptionalData<string>("Texture");
        if (model == null)
        {
            throw new Exception("textureModel is null in LutMappingFilterModel");
        }

        return model;
    }
}
