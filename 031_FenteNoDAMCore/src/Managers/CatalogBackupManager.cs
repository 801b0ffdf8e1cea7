using System;
using System.IO;
using System.Linq;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Infrastructure.Helpers;
using FenteNo.DAM.Infrastructure.Interfaces;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Writes the open catalog's backups, copies of its file with the backup extension, into the
    /// Backups folder beside it: once when it opens for once per session, otherwise at most once
    /// an interval of the frequency the settings give when the catalog is written. The oldest
    /// backups (by the time they were written) are dropped while they take more room than the
    /// settings allow.
    /// </summary>
    public class CatalogBackupManager
    {
        private readonly IDAMSettings _settings;
        private readonly IDAMPathsProvider _pathsProvider;
        private DateTime _lastBackupTime;

        public CatalogBackupManager(DBManager dbManager, IDAMSettings settings, IDAMPathsProvider pathsProvider)
        {
            _settings = settings;
            _pathsProvider = pathsProvider;
            dbManager.CatalogOpened += OnCatalogOpened;
            dbManager.CatalogClosed += catalog => catalog.Saved -= OnCatalogSaved;
        }

        private void OnCatalogOpened(DAMCatalog catalog)
        {
            _lastBackupTime = DateTime.MinValue;
            catalog.Saved += OnCatalogSaved;
            if (_settings.BackupFrequency == BackupFrequencyEnum.OncePerSession)
            {
                Backup(catalog);
            }
        }

        private void OnCatalogSaved(DAMCatalog catalog)
        {
            TimeSpan interval = BackupFrequencyEnumHelper.GetBackupInterval(_settings.BackupFrequency);
            if (interval > TimeSpan.Zero && DateTime.UtcNow - _lastBackupTime >= interval)
            {
                Backup(catalog);
            }
        }

        private void Backup(DAMCatalog catalog)
        {
            _lastBackupTime = DateTime.UtcNow;
            string folder = Directory.CreateDirectory(BackupHelper.GetBackupDirectoryPath(Path.GetDirectoryName(catalog.FilePath))).FullName;
            string name = $"{Path.GetFileNameWithoutExtension(catalog.FilePath)} {_lastBackupTime:yyyy-MM-dd HH-mm-ss-fffffff}{_pathsProvider.SWPhotoEditorBackupExtension}";
            File.Copy(catalog.FilePath, Path.Combine(folder, name), true);

            var backups = BackupHelper.GetFilesBackups(folder, _pathsProvider.SWPhotoEditorBackupExtension)
                .Select(backup => new FileInfo(backup.FullPath))
                .OrderBy(file => file.LastWriteTimeUtc)
                .ToList();
            long size = backups.Sum(file => file.Length);
            foreach (FileInfo oldest in backups.TakeWhile(_ => size > _settings.MaxCacheBackupsSizeInBytes))
            {
                size -= oldest.Length;
                oldest.Delete();
            }
        }
    }
}
