/*
 * Adds to the develop panel: expanding a filter by type, and attaching or detaching a user action
 * for a filter type.
 */
using Common.Infrastructure.Enums;
using Common.Infrastructure.Interfaces.Filters;

namespace Common.Infrastructure.Interfaces.ViewModels
{
    public interface IDevelopViewModel : IDevelopViewModelPanel
    {
        void ExpandFilter(FilterType filterType);

        void HookUserChange(FilterType filterType, IUserAction userAction);

        void UnHookUserChange(FilterType filterType, IUserAction userAction);
    }
}
