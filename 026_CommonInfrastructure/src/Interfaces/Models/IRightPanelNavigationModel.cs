namespace Common.Infrastructure.Interfaces.Models
{
    public interface IRightPanelNavigationModel
    {
        /// <summary>
        /// Raised with the view the right panel shows now.
        /// </summary>
        event System.Action<IView> CurrentViewChanged;

        bool IsRightPanelVisible();

        void ExitToolsTab();
    }
}
