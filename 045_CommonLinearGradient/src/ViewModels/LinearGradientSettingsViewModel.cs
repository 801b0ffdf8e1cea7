using Common.Core.Interfaces.Brush;
using Common.UI.ViewModels.BrushSettings;

namespace Common.LinearGradient.ViewModels
{
    /// <summary>
    /// The panel of the linear gradient mask: whether the mask is shown and whether the gradient
    /// adds to the mask or takes away from it.
    /// </summary>
    public class LinearGradientSettingsViewModel : BaseBrushSettingsViewModel
    {
        private bool _doSubtract;

        public LinearGradientSettingsViewModel(IBrushModel model)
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
