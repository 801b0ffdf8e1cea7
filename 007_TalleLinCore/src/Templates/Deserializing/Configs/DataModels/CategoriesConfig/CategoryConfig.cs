/*
 * Represents one category entry of the categories JSON, listing the identifiers of the collections
 * it groups. The parameterless constructor serves JSON deserialization, and the other builds an
 * entry in code.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig
{
    public class CategoryConfig : BaseConfig, ICategoryConfig
    {
        public CategoryConfig()
        {
        }
        
        public CategoryConfig(string identifier, IEnumerable<string> collections)
        {
            Identifier = identifier;
            // Copies the sequence into a new list, so later changes to the caller's collection
            // don't reach this config.
            Collections = new List<string>(collections);
        }
        
        [JsonProperty("modificationDate")]
        public int ModificationDate { get; set; }
        
        [JsonProperty("collections")]
        public List<string>? Collections { get; set; } //HINT: Collection contains collections identifiers

        [JsonProperty("title")]
        public string? Title { get; set; }

        [JsonProperty("isPromoVersion")]
        public bool IsPromoVersion { get; set; }
    }
}
