using Common.Core.Interfaces.Brush;
using Common.UI.ViewModels.BrushSettings;

namespace Common.SmartObjectBrush.ViewModels
{
    /// <summary>
    /// The brush settings of the AI smart selection: the show-mask switch over the brush model
    /// that paints the smart object's mask.
    /// </summary>
    public class SmartObjectMaskingSettingsViewModel : BaseBrushSettingsViewModel
    {
        public SmartObjectMaskingSettingsViewModel(IBrushModel model) : base(model)
        {
        }
    }
}
