/*
 * Root of the effects layout JSON. Its "AdjustmentLayers" object becomes lists of item groups
 * keyed by FilterType, through DictionaryWithFilterTypeKeyConverter.
 */
using Common.Infrastructure.Enums;
using TalleLin.Core.Effects.JsonConverters;
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels;

public class EffectsLayoutInfo
{
    [JsonProperty("AdjustmentLayers")]
    [JsonConverter(typeof(DictionaryWithFilterTypeKeyConverter))]
    public Dictionary<FilterType, List<LayoutItemsGroup>> EffectsLayout { get; set; }
}
