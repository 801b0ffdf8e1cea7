/*
 * Awaitable counterparts of the navigation callbacks, returning tasks the caller can await.
 */
using System.Threading.Tasks;

namespace Common.Core.Interfaces
{
    public interface INavigateAwareAsync
    {
        Task OnNavigateToAsync();

        Task OnNavigateFromAsync();
    }
}
