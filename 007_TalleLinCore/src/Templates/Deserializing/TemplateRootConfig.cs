/*
 * Maps a template root's JSON "name" and "uuid" fields to properties.
 */
using Newtonsoft.Json;

namespace TalleLin.Core.Templates.Deserializing;

public class TemplateRootConfig
{
    [JsonProperty("name")]
    public string Name { get; set; }

    [JsonProperty("uuid")]
    public string Uuid { get; set; }
}
