/*
 * Layout item whose "children" array is read as a list of Effect items.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

internal class Curves : LayoutItem
{
    [JsonProperty("children")]
    public List<Effect> Children { get; set; }
}
