/*
 * Layout item with effect and parameter strings and a list of child LayoutItem entries, each read
 * through LayoutItemConverter.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

public class LightTabGroup : LayoutItem
{
    [JsonProperty("effect")]
    public string Effect { get; set; }

    [JsonProperty("parameter")]
    public string Parameter { get; set; }

    [JsonProperty("children")]
    public List<LayoutItem> Children { get; set; }
}
