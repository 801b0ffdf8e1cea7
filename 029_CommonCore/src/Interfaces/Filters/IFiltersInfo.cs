using Common.Core.DataModels;
using Common.Infrastructure.Enums;

namespace Common.Core.Interfaces.Filters
{
    public interface IFiltersInfo
    {
        void Load();

        /// <summary>
        /// The lookup key is a FilterType value, not a name or an id.
        /// </summary>
        AdjustmentLayerInfo GetAdjustmentLayerInfo(FilterType filterType);
    }
}
