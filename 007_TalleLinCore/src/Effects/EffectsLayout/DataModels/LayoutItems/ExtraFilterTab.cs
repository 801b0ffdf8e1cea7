/*
 * Titled tab whose "children" are further LayoutItemsGroup objects, so groups can nest through it.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

public class ExtraFilterTab
{
    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("children")]
    public List<LayoutItemsGroup> Children { get; set; }
}
