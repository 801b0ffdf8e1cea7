/*
 * Mask object entry for AI masking: it passes MaskingType.AI to the base model, and after the base
 * adds the object mask it switches the current composer to show the mask, so a newly checked
 * object is visible at once.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;

namespace TalleLin.UI.Models.RightPanel;

public class AIMaskObjectViewModel : BaseMaskObjectViewModel
{
    private readonly IImageComposerStorage _composerStorage;

    public AIMaskObjectViewModel(IImageComposerStorage composerStorage, ICurrentInstrumentStorage instrumentStorage,
        IUIController uiController, IBrushHistoryManager brushHistoryManager, AIMaskingObject maskingObject) : base(MaskingType.AI, composerStorage,
        instrumentStorage, uiController, brushHistoryManager, maskingObject)
    {
        _composerStorage = composerStorage;
    }

    protected override void AddObjectMask()
    {
        base.AddObjectMask();
        _composerStorage.CurrentImageComposer?.SetShowMask(true);
    }
}
