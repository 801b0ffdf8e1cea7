/*
 * Same shape for the top bar: a view, its buttons state, and the plugin flag.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Models
{
    public interface ITopBarButtonsStateManager
    {
        void SetState(NavigationToViewEnum view, TopBarButtonsState topBarButtonsState, bool isPhotoshopPlugin);
    }
}
