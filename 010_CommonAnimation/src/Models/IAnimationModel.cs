/*
 * Contract used by the animation view model to drive the animation's visibility, zoom and toolbar
 * state around navigation.
 */
using System;
using Common.Infrastructure.Enums;

namespace Common.Animation.Models
{
    public interface IAnimationModel
    {
        bool ZoomFitToScreen { get; }

        /// <summary>
        /// Raised when the awaited result arrives, so callers can re-read GetIsAnimationVisible.
        /// </summary>
        event Action ResultObtained;
        bool GetIsAnimationVisible();
        void OnNavigateFrom(NavigationToViewEnum destinationMode);
        void OnNavigateTo();
    }
}
