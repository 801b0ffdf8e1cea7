using Common.Core.Interfaces.Brush;
using Common.UI.ViewModels.BrushSettings;

namespace Common.HorizonControl.ViewModels
{
    /// <summary>
    /// The panel of the horizon (the sky's edge): whether its mask is shown over the image.
    /// </summary>
    public class HorizonSettingsViewModel : BaseBrushSettingsViewModel
    {
        public HorizonSettingsViewModel(IBrushModel model)
            : base(model)
        {
        }
    }
}
