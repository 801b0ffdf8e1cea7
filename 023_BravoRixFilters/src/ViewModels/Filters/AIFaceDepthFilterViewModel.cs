/*
 * Filter view model for the AI face depth filter that adds studio-light handling to deletion. If
 * the studio light view is open, delete first navigates back to the Filter module. It then runs
 * the base delete and afterwards asks the filter model to refresh its light spots. The other
 * constructor arguments are passed through to the base filter view model.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.RadialGradient.ViewModels;
using Common.Settings;
using Common.Settings.FeaturesDiscoverability;
using Common.UI.ViewModels.BrushSettings;
using Prism.Events;
using BravoRix.Filters.Models.Filters;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Buttons;
using FenteNo.Filters.ViewModels;

namespace BravoRix.Filters.ViewModels.Filters;

public class AIFaceDepthFilterViewModel : FilterViewModel
{
    private readonly INavigationManager _navigationManager;
    private readonly AIFaceDepthFilterModel _filterModel;
    public AIFaceDepthFilterViewModel(FilterModel filterModel, string parentPanelName, PaintBrushSettingsViewModel settingsViewModel, RadialSettingsViewModel radialSettingsViewModel, INavigationManager navigationManager, IInstrumentCollapser collapser, BaseBrushSettingsViewModel linearSettingsViewModel, BaseBrushSettingsViewModel horizonSettingsViewModel, IMaskNavigator maskNavigator, ICommonSettings commonSettings, IRightPanelStateReporter rightPanelStateReporter, IToolsFiltersTabStateNotifier toolsFiltersTabStateNotifier, IEventAggregator eventAggregator, IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : base(filterModel, parentPanelName, settingsViewModel, radialSettingsViewModel, navigationManager, collapser, linearSettingsViewModel, horizonSettingsViewModel, maskNavigator, commonSettings, featuresDiscoverabilityHelper)
    {
        // Direct cast, so constructing this with any other FilterModel type throws
        // InvalidCastException.
        _filterModel = (AIFaceDepthFilterModel)filterModel;
        _navigationManager = navigationManager;
    }

    protected override void DeleteCommandExecute()
    {
        NavigateFromStudioLight();

        base.DeleteCommandExecute();
        // Called after the base delete, so the refresh sees the state that the deletion left.
        _filterModel.RefreshLightSpots();
    }

    private void NavigateFromStudioLight()
    {
        // Navigation happens only from the studio light view; from any other module, delete goes
        // ahead without navigating.
        if (_navigationManager.IsCurrentModule(NavigationToViewEnum.StudioLight))
        {
            _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Filter);
        }
    }
}
