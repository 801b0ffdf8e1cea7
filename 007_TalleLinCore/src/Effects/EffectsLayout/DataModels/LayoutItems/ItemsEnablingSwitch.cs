/*
 * Layout item with effect, parameter and title strings plus child items. Each child is dispatched
 * again through LayoutItemConverter.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

public class ItemsEnablingSwitch : LayoutItem
{
    [JsonProperty("effect")]
    public string Name { get; set; }

    [JsonProperty("parameter")]
    public string ParameterName { get; set; }

    [JsonProperty("title")]
    public string Title { get; set; }

    [JsonProperty("children")]
    public List<LayoutItem> Children { get; set; }
}
