/*
 * Mask object entry for background removal: it passes MaskingType.BackgroundRemoval to the base
 * model and adds an IsEnabled flag that raises change notification through SetProperty.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;

namespace TalleLin.UI.Models.RightPanel;

public class BackgroundMaskObjectViewModel : BaseMaskObjectViewModel
{
    private readonly ICurrentInstrumentStorage _instrumentStorage;

    private bool _isEnabled;
    public bool IsEnabled
    {
        get => _isEnabled;
        set => SetProperty(ref _isEnabled, value);
    }

    public BackgroundMaskObjectViewModel(IImageComposerStorage composerStorage,
        ICurrentInstrumentStorage instrumentStorage, IUIController uiController, IBrushHistoryManager brushHistoryManager, 
        AIMaskingObject maskingObject) : base(MaskingType.BackgroundRemoval, composerStorage, instrumentStorage, uiController, 
        brushHistoryManager, maskingObject)
    {
        _instrumentStorage = instrumentStorage;
        // Set through the property rather than the field, so the starting true value raises
        // notification like any later change.
        IsEnabled = true;
    }
}
