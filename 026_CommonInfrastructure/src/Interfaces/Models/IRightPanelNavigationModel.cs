namespace Common.Infrastructure.Interfaces.Models
{
    public interface IRightPanelNavigationModel
    {
        bool IsRightPanelVisible();

        void ExitToolsTab();
    }
}
