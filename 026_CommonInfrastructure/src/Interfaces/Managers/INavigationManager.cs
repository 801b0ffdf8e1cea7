using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface INavigationManager
    {
        NavigationToViewEnum GetCurrentModule();

        bool IsCurrentModule(NavigationToViewEnum module);
    }
}
