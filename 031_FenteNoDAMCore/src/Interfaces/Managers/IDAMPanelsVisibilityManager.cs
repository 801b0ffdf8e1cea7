/*
 * Reports whether search is visible and receives each navigation to a module view.
 */
namespace FenteNo.DAM.Core.Interfaces.Managers
{
    public interface IDAMPanelsVisibilityManager
    {
        bool IsSearchVisible { get; }

        void OnNavigateToModule(Common.Infrastructure.Enums.NavigationToViewEnum view);
    }
}
