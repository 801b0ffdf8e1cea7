/*
 * View model behind the animation view, pairing one animation model with the image view's view
 * model. The masking flag picks the masking or plain model from the global container at
 * construction. On navigate-to the model sets up first, then control settings are loaded into the
 * image view model, visibility is re-raised and ResultObtained is attached so visibility refreshes
 * when a result arrives; navigate-from reverses these steps.
 */
using Common.Animation.Models;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.MVVM;
using Unity;

namespace Common.Animation.ViewModels
{
    public class AnimationViewModel : ObservableItem, INavigateAwareExtended
    {
        private readonly IAnimationModel _animationModel;
        private readonly IImageViewModel _imageViewModel;
        private IImageView _imageView;

        public IImageView ImageView
        {
            get => _imageView;
            set => SetProperty(ref _imageView, value);
        }
        /// <summary>
        /// Not stored: it asks the model each time, so bindings update only when a property change
        /// is raised for it.
        /// </summary>
        public bool IsAnimationVisible => _animationModel.GetIsAnimationVisible();

        public AnimationViewModel(IImageView imageView, bool isMaskingAnimation)
        {
            _animationModel = isMaskingAnimation
                ? IOContainer.Instance.Resolve<MaskingAnimationModel>()
                : IOContainer.Instance.Resolve<AnimationModel>();
            ImageView = imageView.OrThrowIfNull(nameof(imageView));
            _imageViewModel = imageView.ViewModel;
        }

        public void OnNavigateTo()
        {
            _animationModel.OnNavigateTo();
            _imageViewModel.LoadControlSettings(CreateControlSettings());
            RaisePropertyChanged(nameof(IsAnimationVisible));
            // Attached after the first raise; with the masking model a later composer result
            // triggers another raise, which hides the animation.
            _animationModel.ResultObtained += OnAiObtained;
        }

        public void OnNavigateFrom(NavigationToViewEnum destinationMode)
        {
            _animationModel.OnNavigateFrom(destinationMode);
            _imageViewModel.ResetControlSettings();
            // Detached on leaving so a result for an inactive view raises nothing here.
            _animationModel.ResultObtained -= OnAiObtained;
        }

        private IControlSettings CreateControlSettings()
        {
            // Settings for object selection with split compare off and zoom on click allowed.
            ControlSettings controlSettings = new ControlSettings(null)
            {
                ControlType = NavigationToViewEnum.AIProcessingObjectSelectionView,
                IsCanSplitCompare = false,
                IsCanZoomOnClick = true
            };
            // Fit zoom is chosen only when the animation is visible and the model asks for it,
            // that is, the masking model with a pending result; the plain model never gets Fit.
            if (IsAnimationVisible
                && _animationModel.ZoomFitToScreen)
            {
                controlSettings.StartZoomMode = ZoomModeEnum.Fit;
            }

            return controlSettings;
        }

        private void OnAiObtained()
        {
            RaisePropertyChanged(nameof(IsAnimationVisible));
        }
    }
}
