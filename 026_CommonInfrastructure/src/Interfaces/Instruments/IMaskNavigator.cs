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

        void NavigateToAllMasksTab();

        void SelectMaskTab(NavigationToViewEnum maskView, bool doSubtract = false);
    }
}
