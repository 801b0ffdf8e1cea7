using System;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface IRightPanelNavigationModel : IRightPanelStateReporter
    {
        /// <summary>
        /// Raised when the program starts going to the single image view.
        /// </summary>
        event Action StartNavigateToSIV;

        void ExitToolsTab();

        void NavigateToRefineMaskTab();

        void NotifyDevelopTabChanged(ButtonType tabType);
    }
}
