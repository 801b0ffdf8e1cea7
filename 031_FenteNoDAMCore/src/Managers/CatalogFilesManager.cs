/*
 * The constructor binds the shared DamFilesCommands, and the node command AddRefFolder, to private
 * handlers. Async handlers are started without awaiting through DontAwaitLogError, so their errors
 * are logged instead of reaching the command. Every way of opening a catalog ends in
 * OpenCatalogAsync: a new catalog is the chosen folder joined with Catalog.json, and a catalog is
 * opened through DBManager and then added as a project if it is not one yet. The image commands
 * are enabled only while a catalog is open. Files from the dialog or from a drop go through
 * OpenImagesAsync, and a chosen folder goes to the importing manager.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Mediators;
using Common.Localizer.Helpers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Settings;

namespace FenteNo.DAM.Core.Managers
{
    /// <summary>
    /// Carries out the shared catalog file commands: a new catalog in a chosen folder, opening a
    /// catalog (by a dialog or from the ones opened last), clearing that list, showing the catalog
    /// on disk, opening images or dropped files, and adding a folder of images.
    /// </summary>
    public class CatalogFilesManager
    {
        /// <summary>
        /// A new catalog's file name: choosing the folder D:\Pics gives D:\Pics\Catalog.json.
        /// </summary>
        internal const string CatalogFileName = "Catalog.json";
        /// <summary>
        /// The load dialog's filter, which lists only .json files.
        /// </summary>
        internal const string CatalogFilter = "Catalog (*.json)|*.json";
        private readonly DBManager _dbManager;
        private readonly ImageImportingManager _importingManager;
        private readonly ProjectsStorage _projectsStorage;
        private readonly IDialogCreator _dialogCreator;
        private readonly IDAMSettings _settings;

        public CatalogFilesManager(DBManager dbManager, ImageImportingManager importingManager, ProjectsStorage projectsStorage, IDialogCreator dialogCreator, IDAMSettings settings)
        {
            _dbManager = dbManager;
            _importingManager = importingManager;
            _projectsStorage = projectsStorage;
            _dialogCreator = dialogCreator;
            _settings = settings;

            var mediator = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
            DAMFilesCommandManager files = mediator.DamFilesCommands;
            files.NewCatalogWithFolderDialog.ActionExecute = () => NewCatalogAsync().DontAwaitLogError();
            files.OpenCatalog.ActionExecute = () => OpenCatalogWithDialogAsync().DontAwaitLogError();
            files.OpenCatalogFromHistory.ActionExecute = path => OpenCatalogAsync(path).DontAwaitLogError();
            files.ClearCatalogsHistory.ActionExecute = ClearCatalogsHistory;
            // When CatalogsHistory is null, `?.Count > 0` is false, so the command stays disabled.
            files.ClearCatalogsHistory.FunctionCanExecute = () => _settings.CatalogsHistory?.Count > 0;
            files.ShowCatalogInExplorer.ActionExecute = ShowCatalogInExplorer;
            files.ShowCatalogInExplorer.FunctionCanExecute = () => _dbManager.Catalog != null;
            files.OpenImages.ActionExecute = () => OpenImagesWithDialogAsync().DontAwaitLogError();
            files.OpenImages.FunctionCanExecute = IsCatalogOpen;
            files.OpenDraggedImages.ActionExecute = paths => OpenImagesAsync(paths).DontAwaitLogError();
            files.OpenDraggedImages.FunctionCanExecute = IsCatalogOpen;
            // Both drag-and-drop commands run the same OpenImagesAsync, so whether the project is
            // empty makes no difference here.
            files.OpenDraggedImagesToNonEmptyProject.ActionExecute = paths => OpenImagesAsync(paths).DontAwaitLogError();
            files.OpenDraggedImagesToNonEmptyProject.FunctionCanExecute = IsCatalogOpen;
            files.OpenImagesFromFolder.ActionExecute = () => AddFolderWithDialogAsync().DontAwaitLogError();
            files.OpenImagesFromFolder.FunctionCanExecute = IsCatalogOpen;
            // The command's argument is ignored; the folder is always asked for through the
            // dialog.
            mediator.NodeCommands.AddRefFolder.ActionExecute = _ => AddFolderWithDialogAsync().DontAwaitLogError();
            mediator.NodeCommands.AddRefFolder.FunctionCanExecute = IsCatalogOpen;
        }

        /// <summary>
        /// Opens the catalog at the path and keeps it among the projects.
        /// </summary>
        public async Task OpenCatalogAsync(string catalogPath)
        {
            // An empty history entry or a dialog that gave no name opens nothing.
            if (string.IsNullOrEmpty(catalogPath))
            {
                return;
            }

            DAMCatalog catalog = await _dbManager.OpenCatalogAsync(catalogPath);
            // The project check uses the path of the catalog that was opened, not the string
            // passed in, and a new project gets the next free name.
            if (!_projectsStorage.IsProject(catalog.FilePath))
            {
                _projectsStorage.AddProject(catalog.FilePath, _projectsStorage.GetNextAvailableName());
            }
        }

        /// <summary>
        /// Opens image or video files, or the images of dropped folders, in the open catalog and
        /// marks them as opened.
        /// </summary>
        public async Task OpenImagesAsync(IEnumerable<string> paths)
        {
            DAMCatalog catalog = _dbManager.Catalog;
            if (catalog == null || paths == null)
            {
                return;
            }

            // The walk runs on the thread pool, away from the caller's thread. A folder expands to
            // all its files, subfolders included, and a plain path stays as it is; then only
            // existing files that IsSupportedFile accepts remain. For example, a dropped folder
            // holding a.jpg and notes.txt, plus a dropped b.png, yields a.jpg and b.png if both
            // are accepted.
            List<string> files = await Task.Run(() => paths
                .SelectMany(path => Directory.Exists(path) ? Directory.EnumerateFiles(path, "*", SearchOption.AllDirectories) : new[] { path })
                .Where(path => File.Exists(path) && DAMCatalog.IsSupportedFile(path))
                .ToList());
            // The opened mark is set on every image FindImages returns for all the files, not only
            // on the collection AddFiles returned; only that collection goes to the metadata
            // update.
            IReadOnlyCollection<DAMImageModel> added = catalog.AddFiles(files);
            foreach (DAMImageModel image in catalog.FindImages(files))
            {
                image.SetIsOpened(true);
            }

            await _importingManager.UpdateShortImagesMetadataIfNeededAsync(added, null);
        }

        private bool IsCatalogOpen() => _dbManager.Catalog != null;

        private async Task NewCatalogAsync()
        {
            // A null folder means the dialog was cancelled or gave no name, so no catalog is
            // created.
            string folder = ChooseFolder("Choose a folder for the new catalog");
            if (folder != null)
            {
                await OpenCatalogAsync(Path.Combine(folder, CatalogFileName));
            }
        }

        private async Task OpenCatalogWithDialogAsync()
        {
            IDialog dialog = _dialogCreator.CreateLoadDialog(CatalogFilter);
            // Only Ok opens the chosen file; any other result does nothing.
            if (dialog.ShowDialog() == DialogResult.Ok)
            {
                await OpenCatalogAsync(dialog.FileName);
            }
        }

        private void ClearCatalogsHistory()
        {
            // The setting receives a new empty list rather than having its current list cleared.
            _settings.CatalogsHistory = new List<string>();
        }

        private void ShowCatalogInExplorer()
        {
            string path = _dbManager.Catalog?.FilePath;
            if (path != null)
            {
                Process.Start(new ProcessStartInfo("explorer.exe", $"/select,\"{path}\"") { UseShellExecute = true });
            }
        }

        private async Task OpenImagesWithDialogAsync()
        {
            // The "All files" choice lets any file through; OpenImagesAsync then drops those that
            // IsSupportedFile rejects.
            IOpenDialog dialog = _dialogCreator.CreateMultiOpenFileDialog("Images|*.jpg;*.jpeg;*.png;*.tif;*.tiff;*.bmp;*.gif;*.heic;*.webp;*.dng;*.cr2;*.cr3;*.nef;*.arw;*.raf;*.orf;*.rw2|All files|*.*");
            if (dialog.ShowDialog() == DialogResult.Ok)
            {
                await OpenImagesAsync(dialog.FileNames);
            }
        }

        private async Task AddFolderWithDialogAsync()
        {
            string folder = ChooseFolder("Choose a folder to add to the catalog");
            if (folder != null)
            {
                await _importingManager.ImportFolderAsync(folder);
            }
        }

        private string ChooseFolder(string description)
        {
            IDialog dialog = _dialogCreator.CreateFolderDialog(description.Translate());
            // Returns null when the dialog is not Ok or the name is empty; the callers test for
            // null to stop. The description is translated before the dialog shows it.
            return dialog.ShowDialog() == DialogResult.Ok && !string.IsNullOrEmpty(dialog.FileName) ? dialog.FileName : null;
        }
    }
}
