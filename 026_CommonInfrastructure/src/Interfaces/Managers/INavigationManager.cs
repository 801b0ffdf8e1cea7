/*
 * Moves to a module, back to the previous one or out of brush mode, and tells which module is
 * current and whether it is a crop, brush or mask mode.
 */
using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Managers
{
    public interface INavigationManager
    {
        NavigationToViewEnum GetCurrentModule();

        bool IsCurrentModule(NavigationToViewEnum module);

        Task NavigateToModuleAsync(NavigationToViewEnum module);

        Task NavigateToPreviousModuleAsync();

        Task ExitBrushModeAsync();

        void InitManager();

        bool IsNotCropMode();

        bool IsBrushMode();

        bool IsInMaskMode();
    }
}
