/*
 * Filter factory that adds effects layout data to the base factory's work. When the base asks for
 * an items factory for a FilterModel, it builds an L5FilterItemsFactory from the parsed layout and
 * the services held here. The layout JSON is parsed on the first such request and then shared, so
 * every items factory receives the same EffectsLayoutInfo object. Most constructor arguments only
 * flow through to FiltersFactoryBase.
 */
using Common.Brush.ViewModels;
using Common.Core.Document;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.Core.Models.Picker;
using Common.Core.Storages;
using Common.Filters;
using Common.Filters.Interfaces;
using Common.HorizonControl.ViewModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics.Loggers;
using Common.LinearGradient.ViewModels;
using Common.RadialGradient.ViewModels;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using Prism.Events;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.Filters.DataModels;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using TalleLin.Core.Effects.EffectsLayout;
using TalleLin.Core.Effects.EffectsLayout.DataModels;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Providers;
using System.IO.Abstractions;

namespace TalleLin.Core.Filters.Factories;

internal class L5FiltersFactory : FiltersFactoryBase
{
    private readonly IPathsProvider _pathsProvider;
    /// <summary>
    /// Kept only for L5FilterItemsFactory. histogramManager, like pickerModel, is not passed to the
    /// base, so these fields are its only holders in this class.
    /// </summary>
    private readonly IHistogramManager _histogramManager;
    private readonly IDialogCreator _dialogCreator;
    private readonly IEventAggregator _eventAggregator;
    private readonly EffectsLayoutDeserializer _deserializer;
    private readonly PickerModel _pickerModel;
    private readonly INavigationManager _navigationManager;
    /// <summary>
    /// Filled by GetEffectsLayout; it stays null until the first items factory is requested.
    /// </summary>
    private EffectsLayoutInfo _effectsLayout;

    /// <summary>
    /// Takes the full base dependency set plus histogramManager and pickerModel. The rest are
    /// passed positionally to FiltersFactoryBase, so the argument order there must match the base
    /// signature.
    /// </summary>
    internal L5FiltersFactory(IEffectsFactory effectsFactory,
                              IFilterViewFactory filterViewFactory,
                              IDispatcher dispatcher,
                              IPathsProvider pathsProvider,
                              IHistogramManager histogramManager,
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
                              PickerModel pickerModel,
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
        : base(effectsFactory,
               filterViewFactory,
               dispatcher,
               pathsProvider,
               brushSettingsViewModel,
               radialSettingsViewModel,
               dialogCreator,
               navigationManager,
               collapser,
               onlineUrls,
               filtersDTOFactory,
               linearSettingsViewModel,
               previewLoader,
               pathValidator,
               commonSettings,
               documentStateReporter,
               panelNavigationModel,
               instrumentsStorage,
               toolsFiltersTabStateNotifier,
               horizonSettingsViewModel,
               maskManager,
               cacheManager,
               maskNavigator,
               eventAggregator,
               renderManager,
               filtersAvailabilityProvider,
               assetsLoader,
               fileSystem,
               extensionsManager,
               licenseChecker,
               brushHistoryManager,
               imageOperationManager,
               descriptionInfoProvider,
               featuresDiscoverabilityHelper,
               processingStatusReporter,
               applicationInfo)
    {
        // pathsProvider, dialogCreator, navigationManager and eventAggregator also go to the base
        // and are kept here as well for the items factory.
        _histogramManager = histogramManager;
        _pathsProvider = pathsProvider;
        _dialogCreator = dialogCreator;
        _pickerModel = pickerModel;
        _eventAggregator = eventAggregator;
        _navigationManager = navigationManager;

        // The deserializer and its provider are created here rather than injected, so each factory
        // instance has its own pair. Nothing is read until the first GetEffectsLayout call.
        _deserializer = new EffectsLayoutDeserializer(new EffectsLayoutProvider());
    }

    /// <summary>
    /// Each call returns a new L5FilterItemsFactory, but the layout passed in is the cached object.
    /// Changes made to it through one items factory are therefore seen by all later ones.
    /// </summary>
    protected override IFilterItemsFactory GetFilterItemsFactory(FilterModel filterModel)
    {
        var effectsDescription = GetEffectsLayout();
        // ImageComposerStorage is not declared in this class; it comes from FiltersFactoryBase.
        return new L5FilterItemsFactory(filterModel,
                                        effectsDescription,
                                        _dialogCreator,
                                        ImageComposerStorage,
                                        _pathsProvider,
                                        _navigationManager,
                                        _histogramManager,
                                        _pickerModel,
                                        _eventAggregator);
    }

    private EffectsLayoutInfo GetEffectsLayout()
    {
        // The ??= parses only while the cache is null. If the JSON text is the literal null,
        // DeserializeObject returns null and every later call reads and parses again. A parse
        // exception reaches the caller of GetFilterItemsFactory and leaves the cache empty, so the
        // next call retries.
        return _effectsLayout ??= _deserializer.GetEffectsLayout();
    }
}
