/*
 * Extends the sky filter with a sky texture picker and a list of suggested skies, both built from
 * the injected services and sharing one textures model. The suggested list is refreshed for the
 * current image when a sky zip pack finishes loading or when a sky is found in the image. Choosing
 * a texture updates the horizon slider. GetTexturesViewModel must run before
 * GetSuggestedSkyItemsViewModel, because the latter passes on the model the former stores.
 */
using System.Collections.Generic;
using System.IO.Abstractions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages.Files;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Settings;
using Common.Web.Enums;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Events;
using FenteNo.Filters;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;
using BravoRix.Filters.Enums;
using BravoRix.Filters.Models.Textures;
using BravoRix.Filters.ViewModels.Textures;

namespace BravoRix.Filters.Models.Filters.Sky;

public class SkyReplacementFilterModel : SkyFilterModel
{
	private const string ManualHorizonName = "Horizon";
	private const string SkyEffectName = "MIPLSkyReplacementEffect";
	private readonly IPathsProvider _pathsProvider;
	private readonly IDialogCreator _dialogCreator;
	private readonly IPreviewLoader _previewLoader;
	private readonly IPathValidator _pathValidator;
	private readonly IEditsManager _editsManager;
	private readonly ISkyReplacementTexturesStorage _storage;
	private readonly IProcessingStatusReporter _processingReporter;
	private readonly IApplicationInfo _applicationInfo;
	private readonly IImageComposerStorage _composerStorage;
	private readonly IAssetsLoader _assetsLoader;
	private readonly IExtensionsManager _extensionsManager;
	private readonly IFileSystem _fileSystem;
	private readonly ILicenseChecker _licenseChecker;
	private readonly IEventAggregator _eventAggregator;
	/// <summary>
	/// Set only by GetTexturesViewModel and handed to the suggested list, so both view models work
	/// on the same textures model.
	/// </summary>
	private SkyReplacementTexturesModel _model;

	/// <summary>
	/// Rebuilt on every GetFilterItems call and null before the first, hence the null checks in the
	/// handlers.
	/// </summary>
	protected SuggestedSkyItemsViewModel SuggestedItemsViewModel { get; private set; }

	public SkyReplacementFilterModel
	(
		IFilterDTO filter,
		ISkyReplacementTexturesStorage storage,
		IEffectsFactory effectsFactory,
		IDispatcher dispatcher,
		IPathsProvider pathsProvider,
		IDialogCreator dialogCreator,
		IPreviewLoader previewLoader,
		IPathValidator pathValidator,
		IEditsManager editsManager,
		IMaskManager maskManager,
		IImageComposerStorage composerStorage,
		IFiltersAvailabilityProvider filtersAvailabilityProvider,
		IAssetsLoader assetsLoader,
		IExtensionsManager extensionsManager,
		IFileSystem fileSystem,
		ILicenseChecker licenseChecker,
		IEventAggregator eventAggregator,
		IDescriptionInfoProvider descriptionInfoProvider,
		IProcessingStatusReporter processingReporter,
		IApplicationInfo applicationInfo
	) : base
	(
		filter,
		effectsFactory,
		dispatcher,
		editsManager,
		maskManager,
		composerStorage,
		filtersAvailabilityProvider,
		eventAggregator,
		descriptionInfoProvider
	)
	{
		_pathsProvider = pathsProvider;
		_dialogCreator = dialogCreator;
		_previewLoader = previewLoader;
		_pathValidator = pathValidator;
		_editsManager = editsManager;
		_composerStorage = composerStorage;
		_assetsLoader = assetsLoader;
		_extensionsManager = extensionsManager;
		_fileSystem = fileSystem;
		_licenseChecker = licenseChecker;
		_eventAggregator = eventAggregator;

		// Subscribed in the constructor, so asset loads arriving before GetFilterItems find no
		// suggested list and do nothing.
		_assetsLoader.AssetLoaded += OnAssetLoaded;

		_storage = storage;
		_processingReporter = processingReporter;
		_applicationInfo = applicationInfo;
	}

	public override void StartExpand()
	{
		// The textures view model is refreshed and its thumbnails preloaded before the base
		// expansion; both calls are skipped while it is still null.
		RaiseCheckInitItems();

		TexturesViewModel?.UpdateModel();
		TexturesViewModel?.PreloadThumbnails();

		base.StartExpand();
	}

	private void OnAssetLoaded(AssetWebType assetType, AssetWebPage webPage)
	{
		// Only sky zip packs matter. Invoke runs the refresh on the application's UI dispatcher
		// and blocks this handler until it ends.
		if (assetType == AssetWebType.Zip && webPage == AssetWebPage.Skies)
			Application.Current.Dispatcher.Invoke(() =>
			{
				SuggestedItemsViewModel?.UpdateItemsForDocument(_composerStorage.CurrentImageComposer);
			});
	}

	protected override void OnHasSkyChanged(bool hasSky)
	{
		// Only a newly detected sky triggers a refresh, which runs on the thread pool and is not
		// awaited.
		if (hasSky)
			Task.Run(() =>
			{
				SuggestedItemsViewModel?.UpdateItemsForDocument(_composerStorage.CurrentImageComposer, false);
			});
	}

	public override List<IFilterItem> GetFilterItems()
	{
		// The suggested list is inserted at index 0 after the base items are built, so it sits
		// above anything the base put first.
		var items = base.GetFilterItems();
		SuggestedItemsViewModel = GetSuggestedSkyItemsViewModel();
		if (SuggestedItemsViewModel != null)
			items.Insert(0, SuggestedItemsViewModel);
		return items;
	}

	protected override void OnTextureChanged(ResourceInfo resource)
	{
		// The chosen resource is ignored; only the horizon effect is refreshed.
		UpdateSliders();
	}

	protected override TexturesViewModel GetTexturesViewModel(ITextureDataModel datamodel)
	{
		// Each call builds its own resource provider and loader, and the new model replaces _model
		// for later suggested lists.
		var resourceProvider = new SkyReplacementResourcesProvider(_pathsProvider);
		var textureLoader = new TextureLoader(_dialogCreator, resourceProvider, _pathValidator);
		_model = new SkyReplacementTexturesModel(
			datamodel,
			CommonSettings.Instance,
			resourceProvider,
			_extensionsManager,
			_fileSystem
		);

		return new SkyReplacementTexturesViewModel(_model,
			_storage,
			textureLoader,
			_previewLoader,
			_assetsLoader,
			_licenseChecker,
			_eventAggregator,
			_processingReporter,
			_applicationInfo);
	}

	private SuggestedSkyItemsViewModel GetSuggestedSkyItemsViewModel()
	{
		var resourceProvider = new SkyReplacementResourcesProvider(_pathsProvider);
		var textureLoader = new TextureLoader(_dialogCreator, resourceProvider, _pathValidator);

		// The as-cast passes null when the textures view model is missing or is not the sky kind.
		return new SuggestedSkyItemsViewModel(
			_model,
			_storage,
			textureLoader,
			_assetsLoader,
			_previewLoader,
			Dispatcher,
			TexturesViewModel as SkyReplacementTexturesViewModel,
			_eventAggregator,
			_processingReporter
		);
	}

	private void UpdateSliders()
	{
		// Looks up the Horizon parameter of the sky replacement effect and passes it to
		// UpdateEffect.
		var effect = GetEffectDTO(ManualHorizonName, SkyEffectName);
		UpdateEffect(effect);
	}
}
