/*
 * Plain brush masking tab. On each visit it requests the refinement brush module and then runs the
 * shared masking-tab navigation, exposing the injected brush settings for binding.
 */
using Common.Brush.ViewModels;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Managers;

namespace TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;

public class BrushTabViewModel : BaseMaskingTabContent
{
    private readonly INavigationManager _navigationManager;
    public PaintBrushSettingsViewModel PaintSettingsViewModel { get; }
    
    public BrushTabViewModel(
        PaintBrushSettingsViewModel brushSettingsViewModel, 
        INavigationManager navigationManager,
        IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage) 
        : base(MaskingType.Brush, navigationManager, composerStorage, instrumentStorage)
    {
        PaintSettingsViewModel = brushSettingsViewModel;
        _navigationManager = navigationManager;
    }
    
    public override void OnNavigateTo()
    {
        // The returned task is not awaited, so base.OnNavigateTo runs right after the navigation
        // is requested.
        _navigationManager.NavigateToModuleAsync(NavigationToViewEnum.RefinementsBrush);
        base.OnNavigateTo();
    }
}
