using Common.Infrastructure.Enums;

namespace Common.Infrastructure.Interfaces.Filters
{
    /// <summary>
    /// Gives the description of a tool, or null when it has none.
    /// </summary>
    public interface IDescriptionInfoProvider
    {
        IDescriptionInfo GetDescriptionInfo(FilterType filterType);
    }
}
