using System;
using Common.Core.Interfaces.Brush;
using Common.MVVM;

namespace Common.UI.ViewModels.BrushSettings
{
    /// <summary>
    /// Base of the settings panels of the brush and mask tools. It holds the tool's model and
    /// whether the mask is shown over the image, and reports that choice through
    /// MaskVisibilityChanged.
    /// </summary>
    public class BaseBrushSettingsViewModel : ObservableItem
    {
        private bool _isMaskVisible;

        public BaseBrushSettingsViewModel(IBrushModel model)
        {
            Model = model;
        }

        public event Action<bool> MaskVisibilityChanged;

        protected IBrushModel Model { get; }

        /// <summary>
        /// Bound to the panel's show-mask switch; a change is reported at once.
        /// </summary>
        public bool IsMaskVisible
        {
            get => _isMaskVisible;
            set
            {
                if (SetProperty(ref _isMaskVisible, value))
                {
                    MaskVisibilityChanged?.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Takes the instrument's own choice of showing its mask, as the panel is shown for it.
        /// </summary>
        public void SetSettings(bool isMaskVisible)
        {
            IsMaskVisible = isMaskVisible;
        }

        /// <summary>
        /// Reports the panel's choice so the image view shows or hides the mask to match.
        /// </summary>
        public virtual void OnNavigateTo()
        {
            MaskVisibilityChanged?.Invoke(_isMaskVisible);
        }

        /// <summary>
        /// Leaving the tool takes its mask off the image; the panel keeps its choice for the
        /// next visit.
        /// </summary>
        public virtual void OnNavigateFrom()
        {
            MaskVisibilityChanged?.Invoke(false);
        }
    }
}
