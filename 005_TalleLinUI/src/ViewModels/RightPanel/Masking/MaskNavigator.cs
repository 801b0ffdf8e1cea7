using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Instruments;
using System;

namespace TalleLin.UI.ViewModels.RightPanel.Masking
{
    /// <summary>
    /// Represents the mask navigator.
    /// </summary>
    /// <seealso cref="IMaskNavigator" />
    public class MaskNavigator : IMaskNavigator
    {
        /// <summary>
        /// Occurs when some one need navigation to the [mask mode] on the right panel.
        /// </summary>
        public event Action<NavigationToViewEnum> NavigateToMaskMode;
        /// <summary>
        /// Occurs when some one need navigation to the tab of the selected [mask type] on the right panel.
        /// </summary>
        public event Action<NavigationToViewEnum, bool> NavigateMaskTab;
        /// <summary>
        /// Occurs when some one need navigation to the [all masks] tab on the right panel.
        /// </summary>
        public event Action NavigateAllMasksTab;
        /// <summary>
        /// Occurs when some one need create mask from current image.
        /// </summary>
        public event Action<NavigationToViewEnum> CreateMaskAction;
        /// <summary>
        /// Occurs when some one need AI create mask from current image.
        /// </summary>
        public event Action CreateAIMaskAction;
        /// <summary>
        /// Occurs when some one need invert layer mask of the current layer.
        /// </summary>
        public event Action InvertLayerMaskAction;

        /// <summary>
        /// Method for navigation to the [mask mode] on the right panel.
        /// </summary>
        /// <param name="maskView">The mask view enum.</param>
        public void SelectMaskMode(NavigationToViewEnum maskView)
        {
            // Each method below raises its event only when a handler is attached, so calls made
            // before the right panel subscribes are lost rather than queued.
            NavigateToMaskMode?.Invoke(maskView);
        }

        /// <summary>
        /// Method for navigation to the tab of the selected [mask type] on the right panel.
        /// </summary>
        /// <param name="maskView">The mask view enum.</param>
        /// <param name="doSubtract">If <c>true</c>, then erase mode is used.</param>
        public void SelectMaskTab(NavigationToViewEnum maskView, bool doSubtract = false)
        {
            // The subtract flag travels with the tab request so the receiving tab can switch to
            // erase mode for that view.
            NavigateMaskTab?.Invoke(maskView, doSubtract);
        }

        /// <summary>
        /// Method for navigation to the [all masks] tab on the right panel.
        /// </summary>
        public void NavigateToAllMasksTab()
        {
            NavigateAllMasksTab?.Invoke();
        }

        /// <summary>
        /// Method for create mask from current image.
        /// </summary>
        /// <param name="navigationToViewEnum">mask type enum.</param>
        public void CreateMask(NavigationToViewEnum navigationToViewEnum)
        {
            // The mask type is passed through unchanged; the subscriber decides how to build the
            // mask from the current image.
            CreateMaskAction?.Invoke(navigationToViewEnum);
        }

        /// <summary>
        /// method for AI create mask from current image.
        /// </summary>
        public void CreateAIMask()
        {
            CreateAIMaskAction?.Invoke();
        }

        /// <summary>
        /// method for invert layer mask of the current layer.
        /// </summary>
        public void InvertLayerMask()
        {
            InvertLayerMaskAction?.Invoke();
        }
    }
}
