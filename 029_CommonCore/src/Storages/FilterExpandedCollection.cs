using System.Collections.Concurrent;
using Common.Infrastructure.Enums;

namespace Common.Core.Storages
{
    /// <summary>
    /// The extra data of each filter read from the effects description (discrete values,
    /// presets), kept per filter type and per set of effect descriptions.
    /// </summary>
    public static class FilterExpandedCollection
    {
        private static readonly ConcurrentDictionary<(FilterType, EffectInfoTypeEnum), object> _data = new();

        /// <summary>
        /// Data added again for the same filter and set replaces what was there.
        /// </summary>
        public static void AddFilterExpandedData(FilterType filterType, object data, EffectInfoTypeEnum effectInfoType)
        {
            _data[(filterType, effectInfoType)] = data;
        }
    }
}
