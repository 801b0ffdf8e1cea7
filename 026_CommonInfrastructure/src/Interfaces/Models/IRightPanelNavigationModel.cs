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

        /// <summary>
        /// Raised with the develop panel's tab shown.
        /// </summary>
        event Action<ButtonType> DevelopTabChanged;

        /// <summary>
        /// Raised when the panel asks for the Dodge &amp; Burn tool, as the toolbar's button does.
        /// </summary>
        event Action DodgeBurnNavigationRequested;

        /// <summary>
        /// Raised when the panel asks for the Erase &amp; Clone tool, as the toolbar's button does.
        /// </summary>
        event Action EraseCloneNavigationRequested;

        void NavigateToTab(ButtonType tabType);

        void ExitToolsTab();

        void NavigateToRefineMaskTab();

        void NotifyDevelopTabChanged(ButtonType tabType);

        /// <summary>
        /// Opens the develop panel's tab.
        /// </summary>
        void OpenTab(ButtonType tabType);

        event Action<ButtonType> TabNavigationRequested;

        event Action<ButtonType> OpenTabRequested;

        event Action RefineMaskNavigationRequested;

        event Action ToolsTabExitRequested;

        /// <summary>
        /// The crop tab's requests: open or toggle crop, and leave it.
        /// </summary>
        event Action CropNavigationRequested;

        event Action CropTabExitRequested;
    }
}
