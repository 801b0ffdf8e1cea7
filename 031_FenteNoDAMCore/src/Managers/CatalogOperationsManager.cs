using System.IO;
using System.Threading.Tasks;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Localizer.Helpers;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Operations on the catalog as a whole.
    /// </summary>
    public class CatalogOperationsManager
    {
        private readonly DBManager _dbManager;
        private readonly IDialogCreator _dialogCreator;

        public CatalogOperationsManager(DBManager dbManager, IDialogCreator dialogCreator)
        {
            _dbManager = dbManager;
            _dialogCreator = dialogCreator;
        }

        /// <summary>
        /// The file dialogs' filter for catalog files.
        /// </summary>
        public string FenteNoCatalogFilter => CatalogFilesManager.CatalogFilter;

        public Task CloseCurrentCatalogAsync() => _dbManager.CloseCatalogAsync();

        /// <summary>
        /// Asks for a folder for a new catalog; the catalog's path in it, or null when none was
        /// chosen.
        /// </summary>
        public string CreateCatalogPathUsingDefaultFolderDialog()
        {
            IDialog dialog = _dialogCreator.CreateFolderDialog("Choose a folder for the new catalog".Translate());
            if (dialog.ShowDialog() != DialogResult.Ok || string.IsNullOrEmpty(dialog.FileName))
            {
                return null;
            }

            return Path.Combine(dialog.FileName, CatalogFilesManager.CatalogFileName);
        }

        /// <summary>
        /// Asks for the new catalog's folder, offering the given folder name in the given folder;
        /// the catalog's path in the chosen folder, or null when none was chosen.
        /// </summary>
        public string CreateCatalogPathUsingFolderDialog(string folderName, string initialDirectory)
        {
            IDialog dialog = _dialogCreator.CreateSaveFileDialog(string.Empty, folderName, initialDirectory);
            if (dialog.ShowDialog() != DialogResult.Ok || string.IsNullOrEmpty(dialog.FileName))
            {
                return null;
            }

            return Path.Combine(dialog.FileName, CatalogFilesManager.CatalogFileName);
        }

        /// <summary>
        /// Asks for a catalog file and opens it; whether one was opened.
        /// </summary>
        public async Task<bool> OpenCatalogWithDialogAsync()
        {
            IDialog dialog = _dialogCreator.CreateLoadDialog(FenteNoCatalogFilter);
            if (dialog.ShowDialog() != DialogResult.Ok || string.IsNullOrEmpty(dialog.FileName))
            {
                return false;
            }

            await _dbManager.OpenCatalogAsync(dialog.FileName);
            return true;
        }
    }
}
