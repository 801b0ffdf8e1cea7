using System.IO;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Primitives;
using Newtonsoft.Json.Linq;

namespace ImageProcessing
{
    /// <summary>
    /// Works on preset files: a preset is its file, or the folder that holds its preset.json.
    /// </summary>
    public class PresetsHandler : IPresetsHandler
    {
        private const string PresetFileName = "preset.json";

        public void RenamePreset(PresetSettings presetSettings, string name)
        {
            string path = Directory.Exists(presetSettings.Path) ? Path.Combine(presetSettings.Path, PresetFileName) : presetSettings.Path;
            JObject preset = JObject.Parse(File.ReadAllText(path));
            preset["name"] = name;
            File.WriteAllText(path, preset.ToString());
        }
    }
}
