using System.Collections.Generic;

namespace Common.Settings.Helpers
{
    /// <summary>
    /// The settings that the program kept as a plugin of its older version (an XML file).
    /// </summary>
    public class LoaderSettings
    {
        /// <summary>
        /// The uuids of the presets marked as favourites.
        /// </summary>
        public List<string> FavoritePresets { get; set; } = new List<string>();
    }
}
