using System.Threading.Tasks;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces
{
    /// <summary>
    /// Leaves a tool or mask mode that a change cannot be made in, before the change (of the
    /// given filter, if any) is made.
    /// </summary>
    public interface IModeManager
    {
        Task ChangeModeIfNeedAsync(FilterType? filterType = null);
    }
}
