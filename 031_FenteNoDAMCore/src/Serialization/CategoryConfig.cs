using System.Collections.Generic;
using Newtonsoft.Json;

namespace FenteNo.DAM.Core.Serialization
{
    /// <summary>
    /// The config.json of a bought or membership LUT pack: the identifiers of its LUTs, which are
    /// also the names of their folders, in the order they are shown.
    /// </summary>
    public class CategoryConfig
    {
        [JsonProperty("collections")]
        public List<string> Collections { get; set; }
    }
}
