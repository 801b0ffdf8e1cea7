using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;
using Common.Luminosity.ViewModels;
using Prism.Events;
using Unity;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

/// <summary>
/// Luminosity masking tab. It puts the luminosity module into the center panel on entry; the
/// range settings come from the container. The module's model keeps the mask's history.
/// </summary>
public class LuminosityTabViewModel : BaseMaskingTabContent
{
    private readonly INavigationManager _navigationManager;

    [Dependency]
    public LuminositySettingsViewModel LuminositySettingsViewModel { get; set; }

    public LuminosityTabViewModel(
        INavigationManager navigationManager,
        IEventAggregator eventAggregator,
        IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage,
        IBrushHistoryManager brushHistoryManager)
        : base(MaskingType.Luminosity, navigationManager, composerStorage, instrumentStorage)
    {
        _navigationManager = navigationManager;
    }

    public override void OnNavigateTo()
    {
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.Luminosity);
        base.OnNavigateTo();
    }
}
