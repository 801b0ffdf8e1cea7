/*
 * Disables the toolbar's zoom, quick compare and split compare toggles when the plain processing
 * animation is entered, and publishes them again on leaving. The animation is always reported
 * visible and never asks for fit-to-screen zoom.
 */
using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Prism.Events;

namespace Common.Animation.Models
{
    public class AnimationModel : IAnimationModel
    {
        private IEventAggregator _eventAggregator;

        public bool ZoomFitToScreen => false;

        public event Action ResultObtained;

        public AnimationModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public void OnNavigateTo()
        {
            UpdateButtonsEnabled(false);
        }

        public bool GetIsAnimationVisible() => true;

        public void OnNavigateFrom(NavigationToViewEnum destinationMode) => UpdateButtonsEnabled(true, destinationMode);

        /// <summary>
        /// The default destination only matters when isEnabled is true: entering passes false, so
        /// all three toggles get false whatever the destination.
        /// </summary>
        private void UpdateButtonsEnabled(bool isEnabled, NavigationToViewEnum destinationMode = NavigationToViewEnum.AIProcessingView)
        {
            _eventAggregator.GetEvent<ZoomEnabled>().Publish(isEnabled);
            _eventAggregator.GetEvent<QuickCompareEnabled>().Publish(isEnabled);
            // Split compare stays off when leaving for the adjustment layer masking view:
            // destination AdjustmentLayerMaskingView with isEnabled true gives false, and any
            // other destination gives true.
            bool isSplitCompareEnabled = destinationMode !=  NavigationToViewEnum.AdjustmentLayerMaskingView && isEnabled;
            _eventAggregator.GetEvent<SplitCompareEnabled>().Publish(isSplitCompareEnabled);
        }
    }
}
