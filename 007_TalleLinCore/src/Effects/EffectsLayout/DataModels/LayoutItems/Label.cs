/*
 * Layout item that holds only a "title" string from JSON.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

internal class Label : LayoutItem
{
    [JsonProperty("title")]
    public string Title { get; set; }
}
