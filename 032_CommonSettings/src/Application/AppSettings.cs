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

        public string PresetExtensionWithDot => ".json";

        public string DefaultPresetName => "preset.json";

        /// <summary>
        /// The older version's presets are property lists.
        /// </summary>
        public ProcessingSettings ProcessingSettings { get; } = new ProcessingSettings(new[] { ".plist" });
    }
}
