/*
 * Holds the JSON fields shared by template configs, mapped by their Newtonsoft names. Tags gives a
 * read-only view of TagsList and is null when the JSON has no tags. FileCreationTime is not part
 * of the JSON; the deserializer fills it from the config file's creation time.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base
{
    public abstract class BaseConfig : IConfig
    {
        [JsonIgnore]
        public IReadOnlyCollection<string>? Tags => TagsList;
        
        [JsonIgnore]
        public DateTime FileCreationTime { get; set; }
        
        [JsonProperty("identifier")]
        public string? Identifier { get; set; }
        
        [JsonProperty("creationDate")]
        public string? OriginalCreationDate { get; set; }
        
        [JsonProperty("version")]
        public double Version { get; set; }
        
        [JsonProperty("tags")]
        public List<string>? TagsList { get; set; }
        
        [JsonProperty("name")]
        public string? Name { get; set; }
        
        [JsonProperty("description")]
        public string? Description { get; set; }
    }
}
