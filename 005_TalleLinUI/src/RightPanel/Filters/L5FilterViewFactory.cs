/*
 * Builds the views and view models that the right panel uses for filter tools. The view methods
 * wrap an instrument or tool in a new view object. CreateToolViewModel maps a FilterType to an
 * instrument view model, giving it a model and whichever of the constructor's services it needs.
 * Most models come into the constructor and are kept in fields, so every view model this factory
 * makes for one filter type shares that model instance. The AI adjustments and refine-mask models
 * are built once here, while the people model is built anew on each call, and unlisted filter
 * types yield null.
 */
using System.IO.Abstractions;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.MVVM.ViewModels;
using Common.Settings;
using Prism.Events;
using TalleLin.UI.Models.Modes.Erase;
using TalleLin.UI.ViewModels.RightPanel.Instruments.Erase;
using TalleLin.UI.ViewModels.RightPanel.Instruments;
using TalleLin.UI.Views.RightPanel.Filters;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Edits;
using Common.Infrastructure.ApplicationEnvironment;
using TalleLin.UI.ViewModels.RightPanel.Instruments.CloneStamp;
using TalleLin.UI.Models.Modes.CloneStamp;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.Filters.Models;
using Common.Brush.ViewModels;
using Common.Infrastructure.Interfaces.Managers;
using TalleLin.UI.Models.Modes;
using Common.Infrastructure.ImageProcessing;
using FenteNo.DAM.Infrastructure.ViewModels.Instruments;
using TalleLin.UI.Models.RightPanel;
using Common.Core.Models.History;
using Common.Core.Interfaces.History;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Models;
using Common.Web.Interfaces;
using Common.Settings.FeaturesDiscoverability;
using FenteNo.Core.Interfaces.Tutorial;
using Common.Web.Licensing;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Crop.Models;

namespace TalleLin.UI.RightPanel.Filters
{
    public class L5FilterViewFactory : IFilterViewFactory
    {
        private readonly IFileSystem _fileSystemApi;
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly ICommonSettings _commonSettings;
        /// <summary>
        /// Passed unchanged to every EraseInstrumentViewModel this factory creates, so all of them
        /// work on the same erase model.
        /// </summary>
        private readonly L5EraseModel _eraseModel;
        /// <summary>
        /// Built in the constructor rather than injected; it is the only consumer of the mask
        /// manager and the brush state and history services.
        /// </summary>
        private readonly RefineMaskModel _refineMaskModel;
        private readonly LayerInstrumentModel _layerModel;
        private readonly PresetModel _presetModel;
        private readonly Core.Templates.Deserializing.ResourceImages.ITemplateResourceImagesProvider _imagesProvider;
        private readonly IRightPanelStateReporter _rightPanelStateReporter;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        private readonly IToolsFiltersTabStateNotifier _filtersTabStateNotifier;
        private readonly IDialogCreator _dialogCreator;
        private readonly IExtensionsManager _extensionsManager;
        private readonly IDispatcher _dispatcher;
        private readonly L5CloneStampModel _cloneStampModel;
        /// <summary>
        /// Built in the constructor rather than injected; one instance backs every
        /// AIAdjustmentsViewModel from this factory.
        /// </summary>
        private readonly AIAdjustmentsModel _aIAdjustmentsModel;
        /// <summary>
        /// Handed to each CloneStampInstrumentViewModel together with the clone stamp model, so the
        /// same controls instance is reused across them.
        /// </summary>
        private readonly CloneStampControlsViewModel _cloneStampViewModel;
        private readonly IEventAggregator _eventAggregator;
        private readonly IImageComposerStorage _imageComposerStorage;
        /// <summary>
        /// One paint brush settings view model shared by the layer and refine-mask instrument view
        /// models.
        /// </summary>
        private readonly PaintBrushSettingsViewModel _settingsViewModel;
        private readonly INavigationManager _navigationManager;
        private readonly IImageOperationManager _historyService;
        private readonly IHistoryNavigator _historyNavigator;
        private readonly IFeaturesDiscoverabilityHelper _featuresDiscoverabilityHelper;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;
        private readonly IDescriptionInfoProvider _descriptionInfoProvider;
        private readonly CropImageModel _cropImageModel;
        private readonly IHintExecutor _hintExecutor;
        private readonly ILicenseChecker _licenseChecker;
        private readonly EffectAnalyticsTracker _effectAnalyticsTracker;

        /// <summary>
        /// Stores the injected services and models in fields. maskManager, brushStateReporter and
        /// brushHistoryManager are not kept; they only feed the RefineMaskModel built at the end.
        /// </summary>
        public L5FilterViewFactory(
            IImageComposerStorage imageComposerStorage,
            L5EraseModel eraseModel,
            LayerInstrumentModel layerModel,
            L5CloneStampModel cloneStampModel,
            CloneStampControlsViewModel cloneStampViewModel,
            IEventAggregator eventAggregator,
            IDispatcher dispatcher,
            PaintBrushSettingsViewModel settingsViewModel,
            INavigationManager navigationManager,
            PresetModel presetModel,
            Core.Templates.Deserializing.ResourceImages.ITemplateResourceImagesProvider imagesProvider,
            IFileSystem fileSystemApi,
            IDAMPathsProvider pathsProvider,
            ICommonSettings commonSettings,
            IRightPanelStateReporter rightPanelStateReporter,
            IRightPanelNavigationModel rightPanelNavigationModel,
            IToolsFiltersTabStateNotifier filtersTabStateNotifier,
            IDialogCreator dialogCreator,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IExtensionsManager extensionsManager,
            IImageOperationManager historyService,
            IHistoryNavigator historyNavigator,
            IDescriptionInfoProvider descriptionInfoProvider,
            EffectAnalyticsTracker effectAnalyticsTracker,
            IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper,
            CropImageModel cropImageModel,
            IHintExecutor hintExecutor,
            ILicenseChecker licenseChecker,
            IMaskManager maskManager,
            IBrushStateReporter brushStateReporter,
            IBrushHistoryManager brushHistoryManager)
        {
            _fileSystemApi = fileSystemApi;
            _pathsProvider = pathsProvider;
            _commonSettings = commonSettings;
            _layerModel = layerModel;
            _eraseModel = eraseModel;
            _dispatcher = dispatcher;
            _cloneStampModel = cloneStampModel;
            _cloneStampViewModel = cloneStampViewModel;
            _eventAggregator = eventAggregator;
            _imageComposerStorage = imageComposerStorage;
            _settingsViewModel = settingsViewModel;
            _navigationManager = navigationManager;
            _presetModel = presetModel;
            _imagesProvider = imagesProvider;
            _effectAnalyticsTracker = effectAnalyticsTracker;
            _rightPanelStateReporter = rightPanelStateReporter;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _filtersTabStateNotifier = filtersTabStateNotifier;
            _dialogCreator = dialogCreator;
            _extensionsManager = extensionsManager;
            _historyService = historyService;
            _historyNavigator = historyNavigator;
            _cropImageModel = cropImageModel;
            _hintExecutor = hintExecutor;
            _licenseChecker = licenseChecker;
            _featuresDiscoverabilityHelper = featuresDiscoverabilityHelper;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
            _descriptionInfoProvider = descriptionInfoProvider;

            // Each model is constructed with its FilterType given explicitly, and each is created
            // only once per factory instance, so availability, events and descriptions are bound
            // to it at construction time.
            _aIAdjustmentsModel = new AIAdjustmentsModel(FilterType.AIAdjustments, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider);
            // Reads _imageComposerStorage from the field rather than the argument, so it must stay
            // after the field assignments; moved above them, it would receive null.
            _refineMaskModel = new RefineMaskModel(FilterType.L5RefineMask, filtersAvailabilityProvider, brushStateReporter, brushHistoryManager, _imageComposerStorage, eventAggregator, descriptionInfoProvider, maskManager);
        }

        /// <summary>
        /// Wraps the given instrument in a new EditFilterView; nothing is cached, so each call
        /// yields a separate view.
        /// </summary>
        public IEditFilterView GetEditView(IInstrument viewModel)
        {
            return new EditFilterView(viewModel);
        }

        /// <summary>
        /// Returns the same interface as GetEditView, but for tools: the ITool is wrapped in a new
        /// ToolView.
        /// </summary>
        public IEditFilterView GetToolView(ITool viewModel)
        {
            return new ToolView(viewModel);
        }

        /// <summary>
        /// Produces a new L5FilterView for the instrument on every call.
        /// </summary>
        public IFilterView GetFilterView(IInstrument viewModel)
        {
            return new L5FilterView(viewModel);
        }

        /// <summary>
        /// parentInfo supplies the display name for every created view model and, for People, also
        /// the edits group index; it is dereferenced in every supported case, so it must be
        /// non-null for them. collapser and editManager may be null and are forwarded as they are.
        /// </summary>
        public IInstrument? CreateToolViewModel(FilterType filterType, FenteNo.Filters.DataModels.PanelItems.IButtonInfo parentInfo,
            IInstrumentCollapser? collapser, IEditsManager? editManager)
        {
            switch (filterType)
            {
                case FilterType.AIAdjustments: return new AIAdjustmentsViewModel(_aIAdjustmentsModel, parentInfo.Name, collapser, editManager, _commonSettings, _featuresDiscoverabilityHelper);
                case FilterType.L5Layers: return new LayerInstrumentViewModel(_layerModel, parentInfo.Name, collapser, editManager, _imageComposerStorage, _settingsViewModel, _navigationManager, _eventAggregator, _commonSettings, _rightPanelStateReporter, _filtersTabStateNotifier, _extensionsManager, _historyService, _historyNavigator, _featuresDiscoverabilityHelper);
                case FilterType.L5Erase: return new EraseInstrumentViewModel(_eraseModel, parentInfo.Name, _imageComposerStorage, collapser, editManager, _commonSettings, _dialogCreator, _dispatcher, _featuresDiscoverabilityHelper);
                case FilterType.CloneAndStamp: return new CloneStampInstrumentViewModel(_cloneStampModel, parentInfo.Name, _cloneStampViewModel, collapser, editManager, _commonSettings, _featuresDiscoverabilityHelper);
                // Crop is the one supported case that does not receive editManager; it takes the
                // hint executor and navigation manager instead.
                case FilterType.Crop: return new L5CropInstrumentViewModel(_cropImageModel, parentInfo.Name, collapser, _eventAggregator, _hintExecutor, _navigationManager, _commonSettings, _featuresDiscoverabilityHelper);
                // Unlike the other cases, the model is constructed per call, so two People view
                // models never share a PeopleModel.
                case FilterType.People: return new PeopleInstrumentViewModel(new PeopleModel(FilterType.People, _filtersAvailabilityProvider, _eventAggregator, _descriptionInfoProvider), parentInfo.Name, parentInfo.PeopleEditsGroupIndex, collapser, editManager, _imageComposerStorage, _commonSettings, _featuresDiscoverabilityHelper, _dispatcher);
                case FilterType.L5RefineMask: return new RefineMaskInstrumentViewModel(_refineMaskModel, parentInfo.Name, collapser, editManager, _commonSettings, _settingsViewModel, _featuresDiscoverabilityHelper, _navigationManager, _eventAggregator);
                // Clear falls through to default, so callers get null both for Clear and for any
                // FilterType without a case here and must check the result before use.
                case FilterType.Clear:
                default: return null;
            }
        }
    }
}
