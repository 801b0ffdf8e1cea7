/*
 * Maps the name, identifier, description and numeric version fields of a JSON collection config
 * onto properties through Newtonsoft.Json.
 */
namespace TalleLin.Core.Templates.PurchasedTemplates.ConfigDeserializing;

using Newtonsoft.Json;

public class PurchasedConfig
{
	[JsonProperty("name")]
	public string Name { get; set; }

	[JsonProperty("identifier")]
	public string Identifier { get; set; }

	[JsonProperty("description")]
	public string Description { get; set; }

	[JsonProperty("version")]
	public double Version { get; set; }
}
