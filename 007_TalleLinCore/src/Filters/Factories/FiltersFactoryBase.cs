/*
 * Builds filter models, their view models and their editor views for a requested FilterType,
 * choosing each concrete class with a switch and passing in the services held in this class's
 * fields. GetOrCreateView sends tool types down a tool path: a new edits manager, then a view
 * model from the view factory or the brush path, then a tool or edit view. Every other type takes
 * the DTO path: DTO, filter model, items factory, view model, instruments storage, edit view.
 * Subclasses choose only the items factory. The factory keeps one lazily built sky texture
 * storage, plus two property-injected services that must be set before anything is created.
 */
using System.IO.Abstractions;
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Models.Instruments;
using Common.Filters.Interfaces;
using Common.HorizonControl.ViewModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.LinearGradient.ViewModels;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.UI.ViewModels.BrushSettings;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using Prism.Events;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Filters;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.Filters;
using BravoRix.Filters.Models;
using BravoRix.Filters.Models.Filters;
using BravoRix.Filters.Models.Filters.Sky;
using BravoRix.Filters.Models.Textures;
using BravoRix.Filters.ViewModels.Filters;
using Unity;
using ITool = FenteNo.DAM.Infrastructure.ViewModels.Instruments.ITool;

namespace TalleLin.Core.Filters.Factories
{
    /// <summary>
    /// Subclasses implement only GetFilterItemsFactory; everything else is shared. Because the
    /// class implements both IOverlayFilterFactory and IFiltersFactory, one instance serves overlay
    /// model requests and general filter and view requests with the same set of services.
    /// </summary>
    internal abstract class FiltersFactoryBase : IOverlayFilterFactory, IFiltersFactory
    {
        /// <summary>
        /// Set once in the constructor and never reassigned. The factory calls only the DTO
        /// factory, the view factory and the instruments storage itself; the rest are handed
        /// unchanged to the models, view models and edits managers it builds.
        /// </summary>
        private readonly IEffectsFactory _effectsFactory;
        private readonly IFilterViewFactory _filterViewFactory;
        private readonly IDispatcher _dispatcher;
        private readonly IPathsProvider _pathsProvider;
        /// <summary>
        /// One instance is passed to every view model built here and to the brush-based models
        /// (Bokeh, DodgeAndBurn, MagicLights, WaterColor), so all of them hold the same settings
        /// object.
        /// </summary>
        private readonly PaintBrushSettingsViewModel _brushSettingsViewModel;
        private readonly RadialSettingsViewModel _radialSettingsViewModel;
        private readonly IDialogCreator _dialogCreator;
        private readonly INavigationManager _navigationManager;
        private readonly IFileSystem _fileSystem;
        private readonly IBrushHistoryManager _brushHistoryManager;
        private readonly IImageOperationManager _imageOperationManager;
        private readonly IDescriptionInfoProvider _descriptionInfoProvider;
        private readonly IFeaturesDiscoverabilityHelper _featuresDiscoverabilityHelper;
        private readonly IProcessingStatusReporter _processingStatusReporter;
        private readonly IApplicationInfo _applicationInfo;
        private readonly IInstrumentCollapser _collapser;
        private readonly IOnlineUrls _onlineUrls;
        private readonly IFiltersDTOFactory _filtersDTOFactory;
        private readonly LinearGradientSettingsViewModel _linearSettingsViewModel;
        private readonly HorizonSettingsViewModel _horizonSettingsViewModel;
        private readonly IPreviewLoader _previewLoader;
        private readonly IPathValidator _pathValidator;
        private readonly ICommonSettings _commonSettings;
        private readonly IDocumentStateReporter _documentStateReporter;
        private readonly IRightPanelNavigationModel _panelNavigationModel;
        private readonly IInstrumentsStorage _instrumentsStorage;
        private readonly IToolsFiltersTabStateNotifier _toolsFiltersTabStateNotifier;
        private readonly IMaskManager _maskManager;
        private readonly ICacheManager _cacheManager;
        private readonly IMaskNavigator _maskNavigator;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRenderManager _renderManager;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;
        private readonly IAssetsLoader _assetsLoader;
        private readonly IExtensionsManager _extensionsManager;
        private readonly ILicenseChecker _licenseChecker;
        /// <summary>
        /// Not readonly, because it stays null until the first SkyReplacement model is built.
        /// GetOrCreateSkyTextureStorage then fills it, and every later sky model from this factory
        /// instance reuses the same storage.
        /// </summary>
        private SkyReplacementTexturesStorage _skyTexturesStorage;

        /// <summary>
        /// Unity sets this property only after the constructor has run, so it is null during
        /// construction. It is passed to the Bokeh, DodgeAndBurn, MagicLights and WaterColor
        /// models, which therefore get null if the factory was not resolved through the container.
        /// </summary>
        [Dependency]
        public IBrushStateReporter BrushStateReporter { get; set; }
        /// <summary>
        /// Property-injected like BrushStateReporter. It is passed to every EditsManager created
        /// here and to most specialised models, so it must be set before GetOrCreateView or any
        /// CreateViewModel call.
        /// </summary>
        [Dependency]
        public IImageComposerStorage ImageComposerStorage { get; set; }

        /// <summary>
        /// Only stores its arguments and checks none of them, so a null dependency is kept and
        /// handed on as it is. The parameter order differs from the field order, so match arguments
        /// by name when adding a dependency.
        /// </summary>
        protected FiltersFactoryBase(IEffectsFactory effectsFactory,
            IFilterViewFactory filterViewFactory,
            IDispatcher dispatcher,
            IPathsProvider pathsProvider,
            PaintBrushSettingsViewModel brushSettingsViewModel,
            RadialSettingsViewModel radialSettingsViewModel,
            IDialogCreator dialogCreator,
            INavigationManager navigationManager,
            IInstrumentCollapser collapser,
            IOnlineUrls onlineUrls,
            IFiltersDTOFactory filtersDTOFactory,
            LinearGradientSettingsViewModel linearSettingsViewModel,
            IPreviewLoader previewLoader,
            IPathValidator pathValidator,
            ICommonSettings commonSettings,
            IDocumentStateReporter documentStateReporter,
            IRightPanelNavigationModel panelNavigationModel,
            IInstrumentsStorage instrumentsStorage,
            IToolsFiltersTabStateNotifier toolsFiltersTabStateNotifier,
            HorizonSettingsViewModel horizonSettingsViewModel,
            IMaskManager maskManager,
            ICacheManager cacheManager,
            IMaskNavigator maskNavigator,
            IEventAggregator eventAggregator,
            IRenderManager renderManager,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IAssetsLoader assetsLoader,
            IFileSystem fileSystem,
            IExtensionsManager extensionsManager,
            ILicenseChecker licenseChecker,
            IBrushHistoryManager brushHistoryManager,
            IImageOperationManager imageOperationManager,
            IDescriptionInfoProvider descriptionInfoProvider,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper,
            IProcessingStatusReporter processingStatusReporter,
            IApplicationInfo applicationInfo)
        {
            _effectsFactory = effectsFactory;
            _filterViewFactory = filterViewFactory;
            _dispatcher = dispatcher;
            _pathsProvider = pathsProvider;
            _brushSettingsViewModel = brushSettingsViewModel;
            _radialSettingsViewModel = radialSettingsViewModel;
            _dialogCreator = dialogCreator;
            _navigationManager = navigationManager;
            _collapser = collapser;
            _onlineUrls = onlineUrls;
            _filtersDTOFactory = filtersDTOFactory;
            _linearSettingsViewModel = linearSettingsViewModel;
            _horizonSettingsViewModel = horizonSettingsViewModel;
            _previewLoader = previewLoader;
            _pathValidator = pathValidator;
            _commonSettings = commonSettings;
            _documentStateReporter = documentStateReporter;
            _panelNavigationModel = panelNavigationModel;
            _instrumentsStorage = instrumentsStorage;
            _toolsFiltersTabStateNotifier = toolsFiltersTabStateNotifier;
            _maskManager = maskManager;
            _cacheManager = cacheManager;
            _maskNavigator = maskNavigator;
            _eventAggregator = eventAggregator;
            _renderManager = renderManager;
            _fileSystem = fileSystem;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
            _assetsLoader = assetsLoader;
            _extensionsManager = extensionsManager;
            _licenseChecker = licenseChecker;
            _brushHistoryManager = brushHistoryManager;
            _imageOperationManager = imageOperationManager;
            _descriptionInfoProvider = descriptionInfoProvider;
            _featuresDiscoverabilityHelper = featuresDiscoverabilityHelper;
            _processingStatusReporter = processingStatusReporter;
            _applicationInfo = applicationInfo;
        }

        /// <summary>
        /// The caller supplies the edits manager, so it decides which edits the new model works
        /// against. Unlike GetOrCreateView, this overload does not add the result to the
        /// instruments storage.
        /// </summary>
        public FilterViewModel CreateViewModel(IFilterDTO filter, IButtonInfo parentInfo, IEditsManager editsManager)
        {
            return CreateViewModel(filter, parentInfo, editsManager, null);
        }

        /// <summary>
        /// Every call builds a new view model rather than looking one up here. For example,
        /// GetOrCreateView(Vignette, info) skips the tool switch, gets a Vignette DTO, builds a
        /// VignetteFilterModel and wraps it in the base FilterViewModel, because the view-model
        /// switch has no Vignette case. It then adds that view model to the instruments storage and
        /// returns its edit view.
        /// </summary>
        public IEditFilterView GetOrCreateView(FilterType filterType, IButtonInfo parentInfo)
        {
            switch (filterType)
            {
                // DodgeAndBurn is listed here beside the tool types, so it never takes the DTO
                // path below. CreateToolViewModel builds it through the brush view model path
                // instead; the view factory builds the other tools.
                case FilterType.DodgeAndBurn:
                case FilterType.Crop:
                case FilterType.L5Erase:
                case FilterType.CloneAndStamp:
                case FilterType.L5Layers:
                case FilterType.People:
                case FilterType.AIAdjustments:
                case FilterType.L5RefineMask:
                case FilterType.MaskTool:
                case FilterType.EraserTool:
                case FilterType.AdjustmentsTool:
                case FilterType.DodgeAndBurnTool:
                case FilterType.BokehTool:
                case FilterType.WaterColorTool:
                case FilterType.MagicLightsTool:
                case FilterType.AiFaceDepthTool:
                    // Each listed type, DodgeAndBurn included, gets its own edits manager inside
                    // CreateToolEdit and is registered in the instruments storage by
                    // CreateToolViewModel, not by this method.
                    return CreateToolEdit(filterType, parentInfo);
            }

            // A DTO is requested from the DTO factory on every call; nothing in this method reuses
            // an earlier DTO or view model for the same type.
            var filter = _filtersDTOFactory.CreateFilter(filterType);
            // Each view gets its own EditsManager built from the DTO factory, ImageComposerStorage
            // and cache manager. ImageComposerStorage must therefore already be injected at this
            // point.
            IEditsManager editsManager = new Edits.EditsManager(
                _filtersDTOFactory, ImageComposerStorage, _cacheManager);
            var result = CreateViewModel(filter, parentInfo, editsManager);

            // The TryAdd result is ignored: the returned view wraps this new view model whether or
            // not the storage accepted it. Registration happens before GetEditView, so the view
            // model is already in storage when the view is made.
            _instrumentsStorage.TryAdd(result);

            return _filterViewFactory.GetEditView(result);
        }

        /// <summary>
        /// The shared route for tool types: it builds the view model, registers it through
        /// CreateToolViewModel, and then chooses the kind of view from the interfaces the view
        /// model implements.
        /// </summary>
        private IEditFilterView CreateToolEdit(FilterType filterType, IButtonInfo parentInfo)
        {
            // The edits manager is built as its concrete class, so the cast below cannot fail; it
            // exists because CreateToolViewModel takes the concrete type.
            IEditsManager editsManager = new Edits.EditsManager(
                _filtersDTOFactory, ImageComposerStorage, _cacheManager);
            var viewModel = CreateToolViewModel(filterType, parentInfo, (Edits.EditsManager) editsManager);

            switch (viewModel)
            {
                // ITool here is the alias declared at the top, the FenteNo.DAM instruments
                // interface, not any other ITool the using directives bring in. Only view models
                // that implement it get a tool view.
                case ITool tool:
                    return _filterViewFactory.GetToolView(tool);
                // Any view model that does not implement that ITool, whichever branch of
                // CreateToolViewModel made it, falls back to the edit view.
                default:
                    return _filterViewFactory.GetEditView(viewModel);
            }
        }

        /// <summary>
        /// The model class is chosen from the DTO's own FilterType, so a DTO of a given type always
        /// yields the same model class. Every branch passes the DTO, effects factory, mask manager,
        /// availability provider, event aggregator and description provider; the others add what
        /// the model needs.
        /// </summary>
        private FilterModel CreateFilterModel(IFilterDTO filter, IEditsManager editsManager)
        {
            switch (filter.FilterType)
            {
                case FilterType.AIEnhance:
                    return new AIEnhanceFilterModel(filter, _effectsFactory, _dispatcher, editsManager,
                        _maskManager, ImageComposerStorage, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider);
                case FilterType.SplitToning:
                    return new SplitToningFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider);
                // Overlay and Texture share OverlayFilterModel. That branch does not receive the
                // caller's edits manager, so these models are built without it.
                case FilterType.Overlay:
                case FilterType.Texture:
                    return CreateOverlayFilterModel(filter);
                case FilterType.SkyReplacement:
                    // Every SkyReplacement model from this factory gets the same texture storage
                    // instance. The first sky model creates it and later ones reuse it.
                    ISkyReplacementTexturesStorage storage = GetOrCreateSkyTextureStorage();

                    return new SkyReplacementFilterModel(filter, storage, _effectsFactory, _dispatcher,
                        _pathsProvider, _dialogCreator, _previewLoader, _pathValidator, editsManager, _maskManager,
                        ImageComposerStorage, _filtersAvailabilityProvider, _assetsLoader,
                        _extensionsManager, _fileSystem, _licenseChecker, _eventAggregator, _descriptionInfoProvider, 
                        _processingStatusReporter, _applicationInfo);
                case FilterType.Vignette:
                    return new VignetteFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider, _navigationManager);
                case FilterType.LutMapping:
                    return new LutMappingFilterModel(filter, _effectsFactory, _cacheManager, _pathsProvider,
                        _dialogCreator, editsManager, _maskManager, _filtersAvailabilityProvider, _fileSystem,
                        _extensionsManager, _assetsLoader, _licenseChecker, _eventAggregator, _descriptionInfoProvider,
                        _applicationInfo, _onlineUrls);
                case FilterType.GodRays:
                    return new SunRaysFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _imageOperationManager,
                        _descriptionInfoProvider, _collapser);
                case FilterType.PortraitEnhancer:
                    return new PortraitEnhancerFilterModel(filter, _effectsFactory, _dispatcher, editsManager,
                        _maskManager, ImageComposerStorage, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider);
                case FilterType.SkinEnhancer:
                    return new SkinEnhancerFilterModel(filter, _effectsFactory, _dispatcher, editsManager,
                        _maskManager, ImageComposerStorage, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider);
                case FilterType.SlimPeople:
                    return new SlimPeopleFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider);
                case FilterType.Bokeh:
                    // The brush-based models (Bokeh, DodgeAndBurn, MagicLights, WaterColor) all
                    // receive the shared brush settings view model, BrushStateReporter and brush
                    // history manager, so they work on the same brush state objects.
                    return new BokehFilterModel(filter, _effectsFactory, _brushSettingsViewModel,
                        _dispatcher, BrushStateReporter, editsManager, _maskManager, ImageComposerStorage,
                        _filtersAvailabilityProvider, _eventAggregator, _brushHistoryManager, _descriptionInfoProvider);
                // Normally reached through CreateBrushToolViewModel, because GetOrCreateView sends
                // DodgeAndBurn down the tool path. The DTO it receives is built there, and the
                // tool's edits manager comes with it.
                case FilterType.DodgeAndBurn:
                    return new DodgeBurnFilterModel(filter, _effectsFactory, _brushSettingsViewModel,
                        BrushStateReporter, editsManager, _maskManager, _filtersAvailabilityProvider,
                        _eventAggregator, _brushHistoryManager, _descriptionInfoProvider, ImageComposerStorage);
                case FilterType.Develop:
                    return new DevelopFilterModel(filter, _effectsFactory, _dispatcher, editsManager,
                        _maskManager, ImageComposerStorage, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider);
                case FilterType.DenoiseAI:
                    return new DenoiseAIFilterModel(filter, _effectsFactory, _dispatcher, editsManager,
                        _maskManager, ImageComposerStorage, _renderManager, _navigationManager,
                        _eventAggregator, _filtersAvailabilityProvider, _descriptionInfoProvider);
                case FilterType.DeblurAI:
                    return new DeblurAIFilterModel(filter, _effectsFactory, editsManager,
                        _maskManager, ImageComposerStorage, _navigationManager,
                        _eventAggregator, _filtersAvailabilityProvider, _descriptionInfoProvider);
                case FilterType.MagicLights:
                    return new MagicLightsFilterModel(filter, _effectsFactory, editsManager,
                        _maskManager, ImageComposerStorage, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider, _brushSettingsViewModel, BrushStateReporter, _brushHistoryManager,
                        _navigationManager);
                case FilterType.Blur:
                    return new BlurFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _imageOperationManager, 
                        _descriptionInfoProvider);
                case FilterType.AiFaceDepth:
                    return new AIFaceDepthFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        ImageComposerStorage, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider, _cacheManager, _pathsProvider, _dispatcher, _imageOperationManager, _dialogCreator);
                case FilterType.Optics:
                    return new OpticsFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider);
                case FilterType.WaterColor:
                    return new WaterColorFilterModel(filter, _effectsFactory, ImageComposerStorage, _brushSettingsViewModel,
                        _dispatcher, BrushStateReporter, editsManager, _maskManager, _filtersAvailabilityProvider,
                        _eventAggregator, _brushHistoryManager, _descriptionInfoProvider);
                case FilterType.BodySkin:
                    return new BodySkinFilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider);
                case FilterType.TwilightEnhancer:
                    return new TwilightEnhancerFilterModel(filter, _effectsFactory, _dispatcher, editsManager,
                        _maskManager, _filtersAvailabilityProvider, _eventAggregator,
                        _descriptionInfoProvider, ImageComposerStorage);
                // Any type without a case here gets the base FilterModel with the common
                // dependency set. A new specialised model needs a case in this switch and, if it
                // needs its own view model, a case in the view-model switch too.
                default:
                    return new FilterModel(filter, _effectsFactory, editsManager, _maskManager,
                        _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider);
            }
        }

        /// <summary>
        /// Builds a view model with no parent button info, so it has no parent panel name.
        /// </summary>
        public FilterViewModel CreateViewModel(FilterModel filterModel)
        {
            return CreateViewModel(filterModel, null);
        }

        /// <summary>
        /// Picks the view model class by FilterType; without parentInfo the view model has no
        /// parent panel name. Types without a case get the base FilterViewModel.
        /// </summary>
        public FilterViewModel CreateViewModel(FilterModel filterModel, IButtonInfo parentInfo)
        {
            // Only ten types have their own view model class. The rest, such as Texture,
            // SkyReplacement, Vignette, LutMapping and AIEnhance, get the base FilterViewModel.
            // Texture therefore gets an OverlayFilterModel wrapped in a plain FilterViewModel
            // rather than an OverlayFilterViewModel.
            switch (filterModel.FilterType)
            {
                case FilterType.Optics:
                    // Every branch passes the same shared brush, radial, linear and horizon
                    // settings view models, together with the navigation manager, collapser, mask
                    // navigator, common settings and discoverability helper. Only the extra
                    // arguments differ from case to case.
                    return new OpticsFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _horizonSettingsViewModel, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.Develop:
                    return new DevelopFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _horizonSettingsViewModel, _toolsFiltersTabStateNotifier, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.DenoiseAI:
                    return new DenoiseAIFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _horizonSettingsViewModel, _toolsFiltersTabStateNotifier, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.Bokeh:
                    return new BokehFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _documentStateReporter, _panelNavigationModel, _toolsFiltersTabStateNotifier,
                        _horizonSettingsViewModel, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.DodgeAndBurn:
                    return new DodgeAndBurnFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _horizonSettingsViewModel, _brushHistoryManager, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper, _eventAggregator);
                case FilterType.Overlay:
                    return new OverlayFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel, _radialSettingsViewModel,
                        _navigationManager, _collapser, _linearSettingsViewModel, _horizonSettingsViewModel, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.DeblurAI:
                    return new DeblurAIFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _horizonSettingsViewModel, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.MagicLights:
                    return new MagicLightFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel, _radialSettingsViewModel,
                        _navigationManager, _collapser, _linearSettingsViewModel, _horizonSettingsViewModel, _maskNavigator,
                        _commonSettings, _panelNavigationModel, _toolsFiltersTabStateNotifier, _eventAggregator, _featuresDiscoverabilityHelper);
                case FilterType.AiFaceDepth:
                    return new AIFaceDepthFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel, _radialSettingsViewModel,
                        _navigationManager, _collapser, _linearSettingsViewModel, _horizonSettingsViewModel, _maskNavigator,
                        _commonSettings, _panelNavigationModel, _toolsFiltersTabStateNotifier, _eventAggregator, _featuresDiscoverabilityHelper);
                case FilterType.WaterColor:
                    return new WaterColorFilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _documentStateReporter, _panelNavigationModel, _toolsFiltersTabStateNotifier,
                        _horizonSettingsViewModel, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
                default:
                    return new FilterViewModel(filterModel, parentInfo?.Name, _brushSettingsViewModel,
                        _radialSettingsViewModel, _navigationManager, _collapser, _linearSettingsViewModel,
                        _horizonSettingsViewModel, _maskNavigator, _commonSettings, _featuresDiscoverabilityHelper);
            }
        }
 
        /// <summary>
        /// Sets the items factory itself, so a model returned to an outside caller through
        /// IOverlayFilterFactory already has one. When the model is reached through
        /// CreateFilterModel, the private CreateViewModel sets the items factory once more.
        /// </summary>
        public OverlayFilterModel CreateOverlayFilterModel(IFilterDTO filter)
        {
            var resultModel = new OverlayFilterModel(
                filter, _effectsFactory, _pathsProvider, _commonSettings, null, 
                _maskManager, _filtersAvailabilityProvider, _extensionsManager, _fileSystem, _eventAggregator, _descriptionInfoProvider);

            // The items factory comes from the subclass's GetFilterItemsFactory, so overlay items
            // follow the same subclass choice as every other filter.
            SetItemsFactory(resultModel);

            return resultModel;
        }

        /// <summary>
        /// Both branches use the edits manager created in CreateToolEdit, and both results pass
        /// through the single TryAdd below.
        /// </summary>
        private IInstrument CreateToolViewModel(FilterType filterType, IButtonInfo parentInfo, Edits.EditsManager editManager)
        {
            IInstrument result = filterType == FilterType.DodgeAndBurn ? 
                CreateBrushToolViewModel(filterType, parentInfo, editManager) : 
                _filterViewFactory.CreateToolViewModel(filterType, parentInfo, _collapser, editManager);

            // Registration for both branches happens here, so CreateBrushToolViewModel must not
            // add its result as well, or TryAdd would run twice for one view model.
            _instrumentsStorage.TryAdd(result);

            return result;
        }

        /// <summary>
        /// Only DodgeAndBurn reaches this method. It runs the same DTO, model and view-model steps
        /// as the non-tool path, yielding a DodgeBurnFilterModel inside a
        /// DodgeAndBurnFilterViewModel, but it reuses the tool's edits manager instead of creating
        /// one.
        /// </summary>
        private IInstrument CreateBrushToolViewModel(FilterType filterType, IButtonInfo parentInfo, Edits.EditsManager editManager)
        {
            var dto = _filtersDTOFactory.CreateFilter(filterType);

            // The FilterViewModel is stored as an IInstrument, so CreateToolEdit can test it for
            // ITool like any tool view model.
            IInstrument result = CreateViewModel(dto, parentInfo, editManager);

            return result;
        }

        /// <summary>
        /// Creates the storage on first call and returns the same instance afterwards. The first
        /// SkyReplacement model triggers the creation, and a second sky model gets the identical
        /// object.
        /// </summary>
        private ISkyReplacementTexturesStorage GetOrCreateSkyTextureStorage()
        {
            return _skyTexturesStorage ?? (_skyTexturesStorage = new SkyReplacementTexturesStorage());
        }

        /// <summary>
        /// Order matters here: the model is built, then given its items factory, and only then
        /// wrapped, so the view model is always constructed around a model that already has its
        /// items factory.
        /// </summary>
        private FilterViewModel CreateViewModel(IFilterDTO filter, IButtonInfo parentInfo, IEditsManager editsManager,
            LayerInfo? layerInfo)
        {
            var filterModel = CreateFilterModel(filter, editsManager);

            SetItemsFactory(filterModel);

            FilterViewModel resultVm = CreateViewModel(filterModel, parentInfo);

            return resultVm;
        }

        /// <summary>
        /// The subclass decides which items factory fits this model; this method only attaches the
        /// chosen factory to the model.
        /// </summary>
        private void SetItemsFactory(FilterModel filterModel)
        {
            var factory = GetFilterItemsFactory(filterModel);
            filterModel.SetFilterItemsFactory(factory);
        }

        /// <summary>
        /// Receives the fully built model, so an implementation can choose by the model's
        /// FilterType or class. It runs for every model built here, including overlay models built
        /// directly.
        /// </summary>
        protected abstract IFilterItemsFactory GetFilterItemsFactory(FilterModel filterModel);
    }
}
