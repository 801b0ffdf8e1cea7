using System.Collections.Concurrent;
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing.Layers;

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

        /// <summary>
        /// The filter's data under the key for the layer's kind: the raw or the image set of
        /// effect descriptions, else the filter's common set; null when none holds the key.
        /// </summary>
        public static object GetFilterExpandedData(LayerInfo layerInfo, FilterType filterType, string key)
        {
            EffectInfoTypeEnum layerSet = layerInfo.IsRaw ? EffectInfoTypeEnum.Raw : EffectInfoTypeEnum.Img;
            foreach (EffectInfoTypeEnum effectInfoType in new[] { layerSet, EffectInfoTypeEnum.Normal })
            {
                if (_data.TryGetValue((filterType, effectInfoType), out object data)
                    && data is IDictionary<string, object> values && values.TryGetValue(key, out object value))
                {
                    return value;
                }
            }

            return null;
        }
    }
}
