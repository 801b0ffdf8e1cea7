using System.Collections.Generic;

namespace Common.Infrastructure.Interfaces
{
    /// <summary>
    /// What the image engine reads.
    /// </summary>
    public class ProcessingSettings
    {
        public ProcessingSettings(IReadOnlyCollection<string> supportedPresetFileExtensions)
        {
            SupportedPresetFileExtensions = supportedPresetFileExtensions;
        }

        /// <summary>
        /// The extensions (with the dot) of the preset files that the engine can bring to its
        /// current format.
        /// </summary>
        public IReadOnlyCollection<string> SupportedPresetFileExtensions { get; }
    }
}
