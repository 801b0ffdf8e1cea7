/*
 * Reads an XML file of the older version's plugin settings into LoaderSettings with XmlSerializer.
 * It reports success through a bool and the out value instead of throwing.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Common.Infrastructure.Logics.Loggers;

namespace Common.Settings.Helpers
{
    public static class DeserializeSettingsHelper
    {
        /// <summary>
        /// Reads the older version's plugin settings; false when the file is missing or is not
        /// such settings.
        /// </summary>
        public static bool TryDeserializeLoaderSettings(string filePath, out LoaderSettings settings)
        {
            // Set first so that every false return leaves settings null.
            settings = null;
            if (!File.Exists(filePath))
            {
                return false;
            }

            try
            {
                using var reader = XmlReader.Create(filePath);
                settings = new XmlSerializer(typeof(LoaderSettings)).Deserialize(reader) as LoaderSettings;
            }
            catch (Exception exception) when (exception is InvalidOperationException or IOException or XmlException or UnauthorizedAccessException)
            {
                // Only these four failures are caught and logged. The assignment never ran, so
                // settings stays null and the method returns false. Any other exception
                // propagates.
                Log.Warning($"The settings in {filePath} cannot be read: {exception.Message}");
            }

            return settings != null;
        }
    }
}
