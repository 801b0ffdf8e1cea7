using System.Collections.Generic;
using Newtonsoft.Json;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;

/// <summary>
/// Root of the categories config file.
/// </summary>
public class CategoriesRootConfig : ICategoriesRootConfig
{
    [JsonIgnore]
    public IReadOnlyCollection<ICategoryConfig> CategoriesCollection => Categories!;
    
    //HINT: This property is only needed for consistency as most of the configs contain a version property
    [JsonProperty("version")]
    public double Version { get; set; }
    
    [JsonProperty("categories")]
    public List<CategoryConfig>? Categories { get; set; }
}
