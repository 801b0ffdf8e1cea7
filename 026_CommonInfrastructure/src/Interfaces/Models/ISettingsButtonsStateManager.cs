/*
 * Applies a settings buttons state to the given view, taking the plugin flag as well.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface ISettingsButtonsStateManager
    {
        void SetState(NavigationToViewEnum view, SettingsButtonsState settingsButtonsState, bool isPhotoshopPlugin);
    }
}
