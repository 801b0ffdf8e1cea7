using System.Threading.Tasks;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Managers;

namespace Common.Core.Managers
{
    /// <summary>
    /// Before a change that the current mode cannot take (an undo, a value set from elsewhere),
    /// leaves a brush mode for the module it came from, or a mask mode for the module before it.
    /// </summary>
    public class ModeManager : IModeManager
    {
        private readonly INavigationManager _navigationManager;

        public ModeManager(INavigationManager navigationManager)
        {
            _navigationManager = navigationManager;
        }

        public Task ChangeModeIfNeedAsync(FilterType? filterType = null)
        {
            if (_navigationManager.IsBrushMode())
            {
                return _navigationManager.ExitBrushModeAsync();
            }

            return _navigationManager.IsInMaskMode() ? _navigationManager.NavigateToPreviousModuleAsync() : Task.CompletedTask;
        }
    }
}
