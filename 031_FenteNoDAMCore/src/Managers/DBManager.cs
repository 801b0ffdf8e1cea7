using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Structures.Dialog;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Interfaces;
using Newtonsoft.Json;
using Prism.Events;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Opens and closes the photo manager's catalog; one catalog is open at a time, and the one
    /// opened last is opened again at the next start.
    /// </summary>
    public class DBManager
    {
        private const string CatalogFileName = "Catalog.json";
        private const int CatalogsHistoryLength = 10;
        private readonly IDAMPathsProvider _pathsProvider;
        private readonly IDAMSettings _settings;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRestoreFromBackupDialog _restoreDialog;

        public DBManager(IDAMPathsProvider pathsProvider, IDAMSettings settings, IEventAggregator eventAggregator, IRestoreFromBackupDialog restoreDialog)
        {
            _pathsProvider = pathsProvider;
            _settings = settings;
            _eventAggregator = eventAggregator;
            _restoreDialog = restoreDialog;
        }

        public event Action<DAMCatalog> CatalogOpened;

        public event Action<DAMCatalog> CatalogClosed;

        public DAMCatalog Catalog { get; private set; }

        /// <summary>
        /// Opens the catalog at the path, making it where there is none, after closing the one
        /// open.
        /// </summary>
        public async Task<DAMCatalog> OpenCatalogAsync(string catalogPath)
        {
            await CloseCatalogAsync();
            DAMCatalog catalog = await OpenOrRestoreAsync(catalogPath);
            Catalog = catalog;
            _pathsProvider.CatalogPathsProvider.SetCatalogFilePath(catalog.FilePath);
            _settings.LastCatalogPath = catalog.FilePath;
            AddToHistory(catalog.FilePath);
            CatalogOpened?.Invoke(catalog);
            _eventAggregator.GetEvent<CatalogChanged>().Publish(Path.GetFileNameWithoutExtension(catalog.FilePath));
            return catalog;
        }

        /// <summary>
        /// A catalog file that cannot be read goes to the restore-from-backup dialog: Restore
        /// copies the chosen backup over it, Open tries it as it is again, and closing the dialog
        /// lets the failure through.
        /// </summary>
        private async Task<DAMCatalog> OpenOrRestoreAsync(string catalogPath)
        {
            try
            {
                return await Task.Run(() => DAMCatalog.Open(catalogPath));
            }
            catch (JsonException)
            {
                RestoreFromBackupDialogResult result = _restoreDialog.ShowDialog(catalogPath);
                if (result.Button == RestoreFromBackupDialogButton.Restore)
                {
                    File.Copy(result.BackupPath, catalogPath, true);
                }
                else if (result.Button != RestoreFromBackupDialogButton.Open)
                {
                    throw;
                }

                return await OpenOrRestoreAsync(catalogPath);
            }
        }

        public Task CloseCatalogAsync()
        {
            DAMCatalog catalog = Catalog;
            if (catalog == null)
            {
                return Task.CompletedTask;
            }

            Catalog = null;
            catalog.Close();
            _pathsProvider.CatalogPathsProvider.SetCatalogFilePath(null);
            CatalogClosed?.Invoke(catalog);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Puts the catalog at the end of the catalogs opened last, keeping the latest ten.
        /// </summary>
        private void AddToHistory(string catalogPath)
        {
            var history = new List<string>(_settings.CatalogsHistory ?? new List<string>());
            history.RemoveAll(path => string.Equals(path, catalogPath, StringComparison.OrdinalIgnoreCase));
            history.Add(catalogPath);
            _settings.CatalogsHistory = history.Skip(Math.Max(0, history.Count - CatalogsHistoryLength)).ToList();
        }

        /// <summary>
        /// The path of a new catalog: the catalog file in a folder of its own, the first free
        /// "Catalog N" in the program's catalogs folder.
        /// </summary>
        public string GetNextCatalogPath()
        {
            string catalogsFolder = Path.Combine(_pathsProvider.GetStateSettingsDirectoryPath(), "Catalogs");
            int number = 1;
            while (Directory.Exists(Path.Combine(catalogsFolder, $"Catalog {number}")))
            {
                number++;
            }

            return Path.Combine(catalogsFolder, $"Catalog {number}", CatalogFileName);
        }
    }
}
