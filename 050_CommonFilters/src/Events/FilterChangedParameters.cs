using Common.Filters.Interfaces;

namespace Common.Filters.Events
{
    /// <summary>
    /// The filter whose state a filter event reports.
    /// </summary>
    public class FilterChangedParameters
    {
        public FilterChangedParameters(IFilterModel filter)
        {
            Filter = filter;
        }

        public IFilterModel Filter { get; }
    }
}
