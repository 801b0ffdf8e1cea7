/*
 * Makes the overlay filter collapse and expand immediately, without waiting for an animation. The
 * flag is set directly and a completed task is returned. Animation completion is never reported.
 */
using System.Threading.Tasks;
using FenteNo.Filters.Models;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Common.UI.ViewModels.BrushSettings;
using Common.Settings.FeaturesDiscoverability;
using Common.Brush.ViewModels;
using Common.RadialGradient.ViewModels;

namespace FenteNo.Filters.ViewModels.Filters;

public class OverlayFilterViewModel : FilterViewModel
{
    /// <summary>
    /// Always false, so this filter never reports that a collapse animation has completed.
    /// </summary>
    public override bool IsCollapsedWithAnimationCompleted => false;

    public OverlayFilterViewModel(
        FilterModel filterModel, 
        string parentPanelName,
        PaintBrushSettingsViewModel settingsViewModel, 
        RadialSettingsViewModel radialSettingsViewModel,
        INavigationManager navigationManager, 
        IInstrumentCollapser collapser,
        BaseBrushSettingsViewModel linearSettingsViewModel, 
        BaseBrushSettingsViewModel horizonSettingsViewModel,
        IMaskNavigator maskNavigator,
        ICommonSettings commonSettings,
        IFeaturesDiscoverabilityHelper featuresDiscoverabilityHelper) : base(
        filterModel,
        parentPanelName,
        settingsViewModel,
        radialSettingsViewModel,
        navigationManager,
        collapser,
        linearSettingsViewModel,
        horizonSettingsViewModel,
        maskNavigator,
        commonSettings,
        featuresDiscoverabilityHelper)
    {
    }

    /// <summary>
    /// Sets `IsCollapsed` synchronously and returns `Task.CompletedTask`, so callers awaiting the
    /// collapse continue at once.
    /// </summary>
    protected override Task SetIsCollapsedAsync(bool isCollapsed)
    {
        IsCollapsed = isCollapsed;
        return Task.CompletedTask;
    }
}
