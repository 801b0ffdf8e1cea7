using System;
using Common.Infrastructure.Interfaces;

namespace Common.Settings.Application
{
    /// <summary>
    /// The fixed settings of one product, given by its start.
    /// </summary>
    public class AppSettings : IAppSettings
    {
        public AppSettings(Uri appIconUri)
        {
            AppIconUri = appIconUri;
        }

        public Uri AppIconUri { get; }

        public string TemplateExtension => string.Empty;

        /// <summary>
        /// A preset collection is a zip archive (the loaders open it with the zip archiver).
        /// </summary>
        public string TemplateCollectionExtension => "zip";

        public string PresetExtensionWithDot => ".json";

        public string DefaultPresetName => "preset.json";

        /// <summary>
        /// The older version's presets are property lists.
        /// </summary>
        public ProcessingSettings ProcessingSettings { get; } = new ProcessingSettings(new[] { ".plist" });
    }
}
