/*
 * Navigation callbacks where leaving also receives the view being navigated to.
 */
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    public interface INavigateAwareExtended
    {
        void OnNavigateTo();
        void OnNavigateFrom(NavigationToViewEnum destinationMode);
    }
}
