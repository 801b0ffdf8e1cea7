using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using FenteNo.DAM.Core.Models.Backup;

namespace FenteNo.DAM.Core.Helpers
{
    /// <summary>
    /// Where a catalog's backups are kept (a Backups folder beside the catalog) and which of them
    /// are there.
    /// </summary>
    public static class BackupHelper
    {
        private const string BackupFolderName = "Backups";

        public static string GetBackupDirectoryPath(string catalogDirectoryPath)
        {
            return Path.Combine(catalogDirectoryPath, BackupFolderName);
        }

        /// <summary>
        /// The files of the folder with the extension (any case); none when the folder is missing.
        /// </summary>
        public static List<IBackupModel> GetFilesBackups(string backupDirectoryPath, string extension)
        {
            var directory = new DirectoryInfo(backupDirectoryPath);
            if (!directory.Exists)
            {
                return new List<IBackupModel>();
            }

            return directory.EnumerateFiles()
                .Where(file => string.Equals(file.Extension, extension, StringComparison.OrdinalIgnoreCase))
                .Select(file => (IBackupModel)new BackupModel(file))
                .ToList();
        }
    }
}
