using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface IMaskNavigator
    {
        /// <summary>
        /// Asks the masking panel to create an AI mask on the current layer.
        /// </summary>
        void CreateAIMask();

        event Action<NavigationToViewEnum> NavigateToMaskMode;

        /// <summary>
        /// Raised with the mask tab asked for and whether its brush subtracts.
        /// </summary>
        event Action<NavigationToViewEnum, bool> NavigateMaskTab;

        event Action NavigateAllMasksTab;

        event Action<NavigationToViewEnum> CreateMaskAction;

        event Action CreateAIMaskAction;

        event Action InvertLayerMaskAction;

        void NavigateToAllMasksTab();

        /// <summary>
        /// Asks the masking panel to make a mask of the type (brush or linear gradient).
        /// </summary>
        void CreateMask(NavigationToViewEnum navigationToViewEnum);

        /// <summary>
        /// Asks the masking panel to invert the current layer's mask.
        /// </summary>
        void InvertLayerMask();

        void SelectMaskTab(NavigationToViewEnum maskView, bool doSubtract = false);
    }
}
