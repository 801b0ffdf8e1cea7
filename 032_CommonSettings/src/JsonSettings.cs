using System;
using System.IO;
using Newtonsoft.Json;

namespace Common.Settings
{
    /// <summary>
    /// Settings kept as a JSON file; every change is written at once.
    /// </summary>
    public abstract class JsonSettings
    {
        private readonly object _syncRoot = new();
        private bool _isLoading;

        protected JsonSettings(string filePath)
        {
            FilePath = filePath;
        }

        [JsonIgnore]
        public string FilePath { get; }

        /// <summary>
        /// The folder of the program's settings under the user's roaming application data.
        /// </summary>
        public static string GetDefaultFolder()
        {
            string appName = Path.GetFileNameWithoutExtension(Environment.ProcessPath) ?? "Application";
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), appName);
        }

        public virtual void Load()
        {
            lock (_syncRoot)
            {
                if (!File.Exists(FilePath))
                {
                    return;
                }

                _isLoading = true;
                try
                {
                    JsonConvert.PopulateObject(File.ReadAllText(FilePath), this);
                }
                catch (JsonException)
                {
                    // A damaged file leaves the values as they were; the next change rewrites it.
                }
                finally
                {
                    _isLoading = false;
                }
            }
        }

        public void Save()
        {
            lock (_syncRoot)
            {
                if (_isLoading)
                {
                    return;
                }

                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
            }
        }

        protected void Set<T>(ref T field, T value)
        {
            field = value;
            Save();
        }
    }
}
