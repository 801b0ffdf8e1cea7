using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Leaves a tool or mask mode that a change cannot be made in, before the change is made;
    /// with a filter given, goes back to that filter's panel.
    /// </summary>
    public interface IModeManager
    {
        Task ChangeModeIfNeedAsync(FilterType? filterType = null);
    }
}
