/*
 * Sets the quick compare button state for a view. Outside onboarding mode it is enabled except in
 * the Crop, RotateCrop and LayerMask views; in onboarding mode the state object is left unchanged.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Models;

namespace TalleLin.UI.Models.Modes;

public class SettingsBarStateManager : ISettingsButtonsStateManager
{
    public void SetState(NavigationToViewEnum view, SettingsButtonsState settingsButtonsState, bool isPhotoshopPlugin)
    {
        if (!settingsButtonsState.IsOnboardingMode)
        {
            settingsButtonsState.IsEnabledQuickCompare = true;
            switch (view)
            {
                case NavigationToViewEnum.Crop:
                case NavigationToViewEnum.RotateCrop:
                case NavigationToViewEnum.LayerMask:
                    settingsButtonsState.IsEnabledQuickCompare = false;
                    break;
            }
        }
    }
}
