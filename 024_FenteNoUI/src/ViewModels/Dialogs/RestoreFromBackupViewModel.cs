/*
 * Backs a dialog for recovering a catalog by opening it or by restoring one of its backups. Given
 * a catalog path, the constructor fills BackupModels with the backups found for that catalog,
 * newest first. RestoreCommand is enabled only while a backup is selected. Each command stores its
 * outcome in RestoreFromBackupDialogResult and invokes Close. The initial result, with no paths
 * and button None, remains if the dialog closes any other way.
 */
using Common.Core;
using FenteNo.DAM.Infrastructure.Interfaces;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Logics.Loggers;
using Common.Infrastructure.Structures.Dialog;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;
using FenteNo.DAM.Core.Helpers;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models.Backup;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace FenteNo.UI.ViewModels.Dialogs
{
    public class RestoreFromBackupViewModel : ObservableItem
    {
        private readonly CatalogOperationsManager _catalogOperationsManager;
        /// <summary>
        /// Supplies the file extension used to pick backup files out of the backup directory.
        /// </summary>
        private readonly IDAMPathsProvider _pathsProvider;

        private string _projectName;
        private string _pathToFile;
        private IBackupModel _selectedBackupFile;

        private DelegateCommand _openCatalogCommand;
        private DelegateCommand _restoreCommand;

        public Action Close { get; set; }

        public ObservableCollection<IBackupModel> BackupModels { get; set; } = new ObservableCollection<IBackupModel>();

        public RestoreFromBackupDialogResult RestoreFromBackupDialogResult { get; private set; } = new RestoreFromBackupDialogResult(null, null, RestoreFromBackupDialogButton.None);

        public string ProjectName
        {
            get { return _projectName; }
            set { SetProperty(ref _projectName, value); }
        }

        public string PathToFile
        {
            get { return _pathToFile; }
            set { SetProperty(ref _pathToFile, value); }
        }

        public IBackupModel SelectedBackupFile
        {
            get { return _selectedBackupFile; }
            set
            {
                // The value is stored before the re-query, so the CanExecute lambda sees the new
                // selection. Clearing the selection to null disables Restore again.
                SetProperty(ref _selectedBackupFile, value);
                RestoreCommand.RaiseCanExecuteChanged();
            }
        }

        public DelegateCommand OpenCatalogCommand
        {
            get
            {
                return _openCatalogCommand ?? (_openCatalogCommand = new DelegateCommand(OnOpenCatalogExecute));
            }
        }

        public DelegateCommand RestoreCommand
        {
            get
            {
                // The guard makes the command unavailable until a backup is chosen, which is what
                // lets the execute method read SelectedBackupFile.FullPath directly.
                return _restoreCommand ?? (_restoreCommand = new DelegateCommand(OnRestoreFromBackupExecute, () => SelectedBackupFile != null));
            }
        }

        public RestoreFromBackupViewModel(IDAMPathsProvider pathsProvider, CatalogOperationsManager catalogOperationsManager, string catalogFilePath, string projectName)
        {
            _catalogOperationsManager = catalogOperationsManager;
            _pathsProvider = pathsProvider;

            // A null or empty path leaves PathToFile null and the list empty, so only Open stays
            // usable. Backing fields are set directly because no handler can be subscribed before
            // construction ends.
            if(!string.IsNullOrEmpty(catalogFilePath))
            {
                _pathToFile = catalogFilePath;
                AddBackupFilesFromCatalog(catalogFilePath);
            }

            if(!string.IsNullOrEmpty(projectName))
            {
                _projectName = projectName;
            }
        }

        private void OnOpenCatalogExecute()
        {
            // PathToFile may be null here when the dialog was created without a catalog path, and
            // no backup path is recorded for Open.
            RestoreFromBackupDialogResult = new RestoreFromBackupDialogResult(PathToFile, null, RestoreFromBackupDialogButton.Open);

            Close?.Invoke();
        }

        private void OnRestoreFromBackupExecute()
        {
            // The command runs only with a backup chosen.
            RestoreFromBackupDialogResult = new RestoreFromBackupDialogResult(PathToFile, SelectedBackupFile.FullPath, RestoreFromBackupDialogButton.Restore);

            Close?.Invoke();
        }

        /// <summary>
        /// The list is cleared first so a reload does not append to an old listing. ToList
        /// materializes and sorts every backup before any item is added, so an exception from
        /// locating or reading the backups is logged and leaves the list empty.
        /// </summary>
        private void AddBackupFilesFromCatalog(string path)
        {
            try
            {
                BackupModels.Clear();

                var fileInfo = new FileInfo(path);

                // The backup folder is derived from the catalog's directory, and sorting by
                // CreationDate descending puts a backup made later above one made earlier.
                var fileBackupModels = BackupHelper.GetFilesBackups(BackupHelper.GetBackupDirectoryPath(fileInfo.DirectoryName), _pathsProvider.SWPhotoEditorBackupExtension).OrderByDescending(x => x.CreationDate).ToList();

                foreach (var backupModel in fileBackupModels)
                {
                    BackupModels.Add(backupModel);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex);
            }
        }

        private void AddCatalogFileAndBackupFiles()
        {
            var dialog = new OpenFileDialog() { Filter = _catalogOperationsManager.FenteNoCatalogFilter };
            var result = dialog.ShowDialog();
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                var fileName = dialog.FileName;
                PathToFile = fileName;
                AddBackupFilesFromCatalog(fileName);
            }
        }
    }
}
