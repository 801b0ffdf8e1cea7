// Stand-in for the native image engine "mipl" (not rebuilt here), written from the callers in
// 009_CyraTo/src/ImageProcessing.
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ImageProcessing
{
    /// <summary>
    /// A preset as the engine stores it (JSON): its name and uuid, as the editor's template list
    /// reads them, and the edits it applies, each a tool with the values of its effects'
    /// parameters.
    /// </summary>
    internal sealed class PresetFile
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("edits")]
        public List<PresetEdit> Edits { get; set; } = new List<PresetEdit>();
    }

    internal sealed class PresetEdit
    {
        [JsonProperty("tool")]
        public string Tool { get; set; }

        [JsonProperty("effects")]
        public List<PresetEffect> Effects { get; set; } = new List<PresetEffect>();
    }

    internal sealed class PresetEffect
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("parameters")]
        public Dictionary<string, float> Parameters { get; set; } = new Dictionary<string, float>();
    }
}
