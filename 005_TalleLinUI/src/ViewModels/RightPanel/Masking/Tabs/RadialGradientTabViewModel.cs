/*
 * Supplies the masking panel's radial gradient tab. The base is built with the RadialGradient
 * masking type, and entering the tab first asks the navigation manager to show the radial gradient
 * module, then runs the base's entry steps.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.RadialGradient.ViewModels;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

/// <summary>
/// Radial gradient masking tab. It puts the radial gradient module into the center panel on
/// entry.
/// </summary>
public class RadialGradientTabViewModel : BaseMaskingTabContent
{
    private readonly INavigationManager _navigationManager;

    /// <summary>
    /// The settings view model given to the constructor, exposed as it was received.
    /// </summary>
    public RadialSettingsViewModel RadialSettingsViewModel { get; }

    public RadialGradientTabViewModel(
        RadialSettingsViewModel radialSettingsViewModel,
        INavigationManager navigationManager,
        IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage)
        : base(MaskingType.RadialGradient, navigationManager, composerStorage, instrumentStorage)
    {
        RadialSettingsViewModel = radialSettingsViewModel;
        _navigationManager = navigationManager;
    }

    public override void OnNavigateTo()
    {
        // Nothing here waits for the module navigation to finish before base.OnNavigateTo runs.
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.RadialGradient);
        base.OnNavigateTo();
    }
}
