/*
 * Finds DebugSettings.json in the application settings folder, writes a file of defaults on
 * request and reads it back as DebugSettings. A missing, empty or malformed file yields a fresh
 * default object, while other I/O errors propagate.
 */
using System.IO;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Settings.Trace.DataModels;
using Newtonsoft.Json;

namespace Common.Settings.Trace
{
    /// <summary>
    /// Reads the debug settings file; without one, every setting has its default.
    /// </summary>
    public class DebugSettingsProvider
    {
        private readonly string _filePath;

        public DebugSettingsProvider(IPathsProvider pathsProvider)
        {
            _filePath = Path.Combine(pathsProvider.GetAppSettingsFolder(), "DebugSettings.json");
        }

        public void CreateDefaultSettings()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_filePath));
            // Overwrites any existing file, so settings edited by hand are lost.
            File.WriteAllText(_filePath, JsonConvert.SerializeObject(new DebugSettings(), Formatting.Indented));
        }

        public DebugSettings GetSettings()
        {
            if (!File.Exists(_filePath))
            {
                return new DebugSettings();
            }

            try
            {
                // Empty text or a JSON null deserializes to null, hence the fallback.
                return JsonConvert.DeserializeObject<DebugSettings>(File.ReadAllText(_filePath)) ?? new DebugSettings();
            }
            catch (JsonException)
            {
                return new DebugSettings();
            }
        }
    }
}
