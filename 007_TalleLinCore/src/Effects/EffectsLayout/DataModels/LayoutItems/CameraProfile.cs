/*
 * Layout item read from JSON with only its "effectRAW" and "parameter" strings, and no "effect"
 * field.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;

public class CameraProfile : LayoutItem
{
    [JsonProperty("effectRAW")]
    public string NameRaw { get; set; }
    
    [JsonProperty("parameter")]
    public string ParameterName { get; set; }
}
