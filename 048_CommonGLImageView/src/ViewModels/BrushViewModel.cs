using System;
using Common.Core.Interfaces.ImageView;
using Common.MVVM;

namespace Common.GLImageView.ViewModels
{
    /// <summary>
    /// The brush cursor over the image view; tells when it comes onto the image and leaves it.
    /// </summary>
    public class BrushViewModel : ObservableItem, IBrushViewModel, IBrushStateReporter
    {
        private bool _isOverImage;

        public event Action MouseEnter;

        public event Action MouseLeave;

        public bool IsOverImage => _isOverImage;

        /// <summary>
        /// Called by the image view as the pointer crosses the image's edge; each crossing is
        /// reported once.
        /// </summary>
        public void SetIsOverImage(bool isOverImage)
        {
            if (!SetProperty(ref _isOverImage, isOverImage, nameof(IsOverImage)))
            {
                return;
            }

            if (isOverImage)
            {
                MouseEnter?.Invoke();
            }
            else
            {
                MouseLeave?.Invoke();
            }
        }
    }
}
