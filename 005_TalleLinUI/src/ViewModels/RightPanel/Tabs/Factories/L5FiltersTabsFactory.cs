/*
 * Builds the tab button for the edits and tools panels. It holds every dependency the tab view
 * models need, then picks one of three view models for each button info by two tests. A tools tab
 * whose identifier is Info gets an InfoTabViewModel, any other tools tab gets a ToolsViewModel,
 * and a non-tools tab gets a plain EditsViewModel. The result is always wrapped in an
 * EditsTabButtonViewModel with the collapser, the tools flag and the license checker.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings;
using Common.Web.Licensing;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;
using FenteNo.RightPanel.ViewModels.Tabs;
using FenteNo.RightPanel.ViewModels.TabButtons;
using Common.Core.Interfaces;
namespace TalleLin.UI.ViewModels.RightPanel.Tabs.Factories
{
    public class L5FiltersTabsFactory : IFiltersTabsFactory
    {
        private readonly IFiltersFactory _filtersFactory;
        /// <summary>
        /// The same instance is passed to every tab view model this factory creates.
        /// </summary>
        private readonly IToolsFiltersTabStateReporter _toolsFiltersTabStateReporter;
        private readonly IRightPanelNavigationModel _rightPanelNavigationModel;
        /// <summary>
        /// Passed only to ToolsViewModel; the Info and plain edits tabs are built without it.
        /// </summary>
        private readonly IToolsStateReporter _toolsStateReporter;
        private readonly IImageComposerStorage _composerStorage;
        private readonly IInstrumentCollapser _instrumentCollapser;
        private readonly IDispatcher _dispatcher;
        private readonly IFiltersAvailabilityProvider _filtersAvailabilityProvider;
        private readonly IModeManager _modeManager;
        private readonly IPluginHelper _pluginHelper;
        /// <summary>
        /// Passed only to InfoTabViewModel; neither of the other tab types receives it.
        /// </summary>
        private readonly IPluginManager _pluginManager;
        private readonly EffectAnalyticsTracker _effectAnalyticsTracker;
        /// <summary>
        /// Not given to any tab view model; only the button wrapper receives it.
        /// </summary>
        private readonly ILicenseChecker _licenseChecker;
        private readonly ICommonSettings _settings;

        /// <summary>
        /// Stores each dependency as given, without checks; the parameters list settings before the
        /// license checker, unlike the fields.
        /// </summary>
        public L5FiltersTabsFactory(IFiltersFactory filtersFactory,
                                    IToolsFiltersTabStateReporter toolsFiltersTabStateReporter,
                                    IRightPanelNavigationModel rightPanelNavigationModel,
                                    IToolsStateReporter toolsStateReporter,
                                    IImageComposerStorage composerStorage,
                                    IInstrumentCollapser instrumentCollapser,
                                    IDispatcher dispatcher,
                                    IFiltersAvailabilityProvider filtersAvailabilityProvider,
                                    IModeManager modeManager,
                                    IPluginHelper pluginHelper,
                                    IPluginManager pluginManager,
                                    EffectAnalyticsTracker effectAnalyticsTracker,
                                    ICommonSettings settings,
                                    ILicenseChecker licenseChecker)
        {
            _filtersFactory = filtersFactory;
            _toolsFiltersTabStateReporter = toolsFiltersTabStateReporter;
            _rightPanelNavigationModel = rightPanelNavigationModel;
            _toolsStateReporter = toolsStateReporter;
            _composerStorage = composerStorage;
            _instrumentCollapser = instrumentCollapser;
            _dispatcher = dispatcher;
            _filtersAvailabilityProvider = filtersAvailabilityProvider;
            _modeManager = modeManager;
            _pluginHelper = pluginHelper;
            _pluginManager = pluginManager;
            _settings = settings;
            _effectAnalyticsTracker = effectAnalyticsTracker;
            _licenseChecker = licenseChecker;
        }
        /// <summary>
        /// Builds a fresh view model and button on each call and caches nothing, so two calls with
        /// the same button info give two independent buttons.
        /// </summary>
        public ITabButton<IEditTabViewModel> CreateEditsButton(IButtonInfo buttonInfo)
        {
            // Declared as the common base so all three branches can be assigned to it; the
            // conditional compiles only because both of its results convert to EditsViewModel.
            EditsViewModel tabViewModel;
            // IsToolsTab chooses the family first, and the identifier matters only inside it, so a
            // non-tools button with the Info identifier still gets a plain EditsViewModel.
            if (buttonInfo.IsToolsTab)
            {
                // For example, IsToolsTab true with identifier Info gives an InfoTabViewModel that
                // receives the plugin manager. IsToolsTab true with any other identifier gives a
                // ToolsViewModel that receives the tools state reporter instead. Apart from that
                // one argument each, both lists carry the same arguments in the same order.
                tabViewModel = buttonInfo.Identifier == Common.Infrastructure.Enums.ButtonType.Info ?
                     new InfoTabViewModel(buttonInfo,
                                      _filtersFactory,
                                      _composerStorage,
                                      _instrumentCollapser,
                                      _toolsFiltersTabStateReporter,
                                      _dispatcher,
                                      _filtersAvailabilityProvider,
                                      _rightPanelNavigationModel,
                                      _modeManager,
                                      _pluginHelper,
                                      _pluginManager,
                                      _effectAnalyticsTracker,
                                      _settings) :
                                         new ToolsViewModel(buttonInfo,
                                                            _filtersFactory,
                                                            _composerStorage,
                                                            _instrumentCollapser,
                                                            _toolsFiltersTabStateReporter,
                                                            _dispatcher,
                                                            _filtersAvailabilityProvider,
                                                            _rightPanelNavigationModel,
                                                            _toolsStateReporter,
                                                            _modeManager,
                                                            _pluginHelper,
                                                            _effectAnalyticsTracker,
                                                            _settings);
            }
            else
            {
                // This case takes neither the tools state reporter nor the plugin manager; its
                // other arguments keep the order of the tools branches.
                tabViewModel = new EditsViewModel(buttonInfo,
                                                  _filtersFactory,
                                                  _composerStorage,
                                                  _instrumentCollapser,
                                                  _toolsFiltersTabStateReporter,
                                                  _dispatcher,
                                                  _filtersAvailabilityProvider,
                                                  _rightPanelNavigationModel,
                                                  _modeManager,
                                                  _pluginHelper,
                                                  _effectAnalyticsTracker,
                                                  _settings);
            }


            // The same IsToolsTab value that chose the view model is also handed to the button,
            // together with the shared collapser and the license checker.
            return new EditsTabButtonViewModel(tabViewModel,
                                               _instrumentCollapser,
                                               buttonInfo.IsToolsTab,
                                               _licenseChecker);
        }
    }
}
