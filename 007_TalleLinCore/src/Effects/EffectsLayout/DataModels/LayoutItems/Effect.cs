/*
 * Layout item that LayoutItemConverter builds for type Parameter. It carries the "effect",
 * "effectRAW" and "parameter" strings.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

internal class Effect : LayoutItem
{
    [JsonProperty("effect")]
    public string Name { get; set; }

    [JsonProperty("effectRAW")]
    public string NameRaw { get; set; }

    [JsonProperty("parameter")]
    public string ParameterName { get; set; }
}
