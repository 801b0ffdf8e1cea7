/*
 * Holds the fields of a container's config.json. The archive loader uses Type to choose a loader
 * and passes the whole object on to that loader.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace TalleLin.Core.SWPhotoEditorContainer.Serialization.DataModels
{
    public class ContainerConfig
    {
        [JsonPropertyName("identifier")]
        public string Identifier { get; set; }

        [JsonPropertyName("version")]
        public double Version { get; set; }

        [JsonPropertyName("creationDate")]
        public int CreationDate { get; set; }

        [JsonPropertyName("type")]
        public string Type { get; set; }

        [JsonPropertyName("items")]
        public List<string> Items { get; set; }
    }
}
