using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    /// <summary>
    /// Keeps the right panel's last navigated tab and whether the panel is shown, and tells of
    /// tab changes.
    /// </summary>
    public interface IToolsFiltersTabStateReporter
    {
        ButtonType CurrentTab { get; }

        bool IsPanelVisible { get; }

        void RaiseTabNavigated(ButtonType type);

        void RaiseEditsTabLoaded();

        void SetPanelVisibility(bool isPanelOpened);
    }
}
