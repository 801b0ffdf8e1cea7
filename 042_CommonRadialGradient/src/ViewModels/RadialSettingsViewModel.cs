using Common.Core.Interfaces.Brush;
using Common.UI.ViewModels.BrushSettings;

namespace Common.RadialGradient.ViewModels
{
    /// <summary>
    /// The panel of the radial gradient mask: whether the mask is shown and whether the gradient
    /// adds to the mask or takes away from it.
    /// </summary>
    public class RadialSettingsViewModel : BaseBrushSettingsViewModel
    {
        private bool _doSubtract;

        public RadialSettingsViewModel(IBrushModel model)
            : base(model)
        {
        }

        /// <summary>
        /// True when the gradient takes away from the mask.
        /// </summary>
        public bool DoSubtract
        {
            get => _doSubtract;
            private set => SetProperty(ref _doSubtract, value);
        }

        public void SetDoSubtract(bool doSubtract)
        {
            DoSubtract = doSubtract;
        }
    }
}
