using System;

namespace Common.Infrastructure.Interfaces
{
    public interface IAppSettings
    {
        Uri AppIconUri { get; }

        /// <summary>
        /// The extension of a preset collection's folder; empty, as new collections have none.
        /// </summary>
        string TemplateExtension { get; }

        /// <summary>
        /// The extension of a preset collection's file, without its dot.
        /// </summary>
        string TemplateCollectionExtension { get; }

        /// <summary>
        /// The extension of a preset file, with its dot.
        /// </summary>
        string PresetExtensionWithDot { get; }

        /// <summary>
        /// The name of the file that holds a preset in its folder.
        /// </summary>
        string DefaultPresetName { get; }

        ProcessingSettings ProcessingSettings { get; }
    }
}
