using System.Collections.Generic;

namespace FenteNo.DAM.Core.DataModels
{
    /// <summary>
    /// Everything a catalog keeps in its file.
    /// </summary>
    public class CatalogData
    {
        public long NextId { get; set; } = 1;

        public List<CatalogFolderData> Folders { get; set; } = new();

        public List<CatalogImportData> Imports { get; set; } = new();

        public List<CatalogImageData> Images { get; set; } = new();

        public List<CatalogShortcutData> Shortcuts { get; set; } = new();

        /// <summary>
        /// The built-in shortcuts the user hid.
        /// </summary>
        public List<string> HiddenShortcuts { get; set; } = new();
    }
}
