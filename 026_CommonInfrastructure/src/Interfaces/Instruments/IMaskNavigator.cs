using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Instruments
{
    public interface IMaskNavigator
    {
        event Action<NavigationToViewEnum> NavigateToMaskMode;

        void NavigateToAllMasksTab();

        void SelectMaskTab(NavigationToViewEnum maskView, bool doSubtract = false);
    }
}
