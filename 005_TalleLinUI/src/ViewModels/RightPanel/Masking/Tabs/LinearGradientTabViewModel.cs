/*
 * Linear gradient masking tab. On each visit it requests the linear gradient settings module and
 * then runs the shared masking-tab navigation, exposing the injected gradient settings for
 * binding.
 */
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.LinearGradient.ViewModels;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

public class LinearGradientTabViewModel : BaseMaskingTabContent
{
    private readonly INavigationManager _navigationManager;

    public LinearGradientSettingsViewModel LinearGradientSettingsViewModel { get; }

    public LinearGradientTabViewModel(
        LinearGradientSettingsViewModel linearGradientSettingsViewModel,
        INavigationManager navigationManager,
        IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage)
        : base(MaskingType.LinearGradient, navigationManager, composerStorage, instrumentStorage)
    {
        LinearGradientSettingsViewModel = linearGradientSettingsViewModel;
        _navigationManager = navigationManager;
    }
    
    public override void OnNavigateTo()
    {
        // The returned task is not awaited, so base.OnNavigateTo runs right after the navigation
        // is requested.
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.LinearGradientSettings);
        base.OnNavigateTo();
    }
}
