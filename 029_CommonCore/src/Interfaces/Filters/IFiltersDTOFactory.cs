using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    /// <summary>
    /// Makes a fresh description of a filter, with its default effects, from the filters' info.
    /// </summary>
    public interface IFiltersDTOFactory
    {
        IFilterDTO CreateFilter(FilterType filterType);
    }
}
