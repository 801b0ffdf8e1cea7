using System.Collections.Generic;
using Newtonsoft.Json;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.Base;

namespace TalleLin.Core.Templates.Deserializing.Configs.DataModels;

/// <summary>
/// Collection config; JSON keys are mapped explicitly, so renaming properties does not change the
/// file format.
/// </summary>
internal class TemplateCollectionConfig  : BaseConfig, ICollectionConfig
{
    [JsonProperty("detailedDescription")]
    public string LongDescription { get; set; } //HINT: Means additional description about the Template Collections, which is displayed inside the collection only
    
    [JsonProperty("templates")]
    public IReadOnlyList<string> Templates { get; set; } //HINT: Means Identifiers of Templates, which collection contains 
    
    [JsonProperty("promoVersion")]
    public bool IsPromoVersion { get; set; }

    [JsonProperty("purchaseLink")]
    public string PurchaseLink { get; set; }
}
