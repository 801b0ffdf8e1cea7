using Newtonsoft.Json;

namespace FenteNo.DAM.Core.Serialization
{
    /// <summary>
    /// The config.json of one bought or membership LUT: its identifier and the path of its table
    /// file, relative to the LUT's folder.
    /// </summary>
    public class LutConfig
    {
        [JsonProperty("identifier")]
        public string Identifier { get; set; }

        [JsonProperty("path")]
        public string Path { get; set; }
    }
}
