// Stand-in for the image engine's preset migration: it knows only the current preset format.
using System;
using System.IO;

namespace CyraTo
{
    public partial class MiplCoreMigrator
    {
        /// <summary>
        /// The preset at the path as a property list (XML) of the current format, for the given
        /// app version. The stand-in engine knows one preset format, the current one, so a preset
        /// already in it is returned as it is; anything that is not an XML property list cannot be
        /// migrated.
        /// </summary>
        public static string MigratePreset(string pathToPreset, string appVersion)
        {
            ArgumentException.ThrowIfNullOrEmpty(pathToPreset);
            ArgumentException.ThrowIfNullOrEmpty(appVersion);

            string text = File.ReadAllText(pathToPreset);
            if (!text.Contains("<plist", StringComparison.Ordinal))
                throw new InvalidDataException($"'{pathToPreset}' is not a preset the engine can migrate.");

            return text;
        }
    }
}
