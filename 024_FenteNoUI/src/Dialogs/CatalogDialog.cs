/*
 * Asks the user what to do when the stored catalog path no longer exists, then migrates the chosen
 * catalog and saves its path in settings. ShowDialog keeps showing a three-button prompt until the
 * user produces a path, either a new catalog path from the default folder dialog or an existing
 * file from a filtered load dialog, or quits and forces the application to exit.
 * ShowCatalogNotFoundDialogAsync passes that path to the migrator. Some migration outcomes restart
 * the whole prompt with the same old path, and a successful migration replaces the picked path
 * with the migrated one before it becomes LastCatalogPath.
 */
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Settings;
using System.Threading.Tasks;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;

namespace FenteNo.UI.Dialogs
{
    public class CatalogDialog : ICatalogDialog
    {
        private readonly IDAMSettings _settings;
        private readonly IMigrator _migrator;
        private readonly CatalogOperationsManager _catalogOperationsManager;

        private readonly IDialogCreator _dialogCreator;
        private readonly IApplicationInfo _applicationInfo;
        
        /// <summary>
        /// Translated once per instance; ShowDialog fills {0} with the application name.
        /// </summary>
        private readonly string _captionStringFormat = TranslatorExtension.Translate("{0} catalog was not found");
        /// <summary>
        /// ShowDialog fills {0} with the missing catalog path so the user sees which location
        /// failed.
        /// </summary>
        private readonly string _messageStringFormat = TranslatorExtension.Translate("The catalog at location ({0}) could not be found. Would you like to locate an existing catalog or use the default one?");
        
        public CatalogDialog(
            IDAMSettings settings,
            IMigrator migrator,
            CatalogOperationsManager catalogOperationsManager,
            IDialogCreator dialogCreator,
            IApplicationInfo applicationInfo)
        {
            _settings = settings;
            _migrator = migrator;
            _catalogOperationsManager = catalogOperationsManager;
            _dialogCreator = dialogCreator;
            _applicationInfo = applicationInfo;
        }

        public async Task ShowCatalogNotFoundDialogAsync(string oldCatalogPath)
        {
            string catalogPath = ShowDialog(oldCatalogPath);
            if (!string.IsNullOrEmpty(catalogPath))
            {
                MigrationResult result = await _migrator.MigrateCatalogAsync(catalogPath);
                // Statuses not listed here keep the path the user picked, and it is still saved
                // below.
                switch (result.Status)
                {
                    case MigrationStatus.MigrationAttemptsAreOver:
                    case MigrationStatus.MigratedCatalogAlreadyExists:
                        // Starts over with the original missing path so the prompt text is
                        // unchanged. The return keeps this call from overwriting the setting the
                        // inner call already stored.
                        await ShowCatalogNotFoundDialogAsync(oldCatalogPath);
                        return;
                    case MigrationStatus.CatalogMigrated:
                        // Settings should point at the migrated copy, not at the file the user
                        // picked.
                        catalogPath = result.NewCatalogPath;
                        break;
                }
                // Written only after migration has settled on the final path.
                _settings.LastCatalogPath = catalogPath;
            }
            else
            {
                ApplicationHelper.ForceExit();
            }
        }

        /// <summary>
        /// Returns only a non-empty path. Empty results from either picker loop back to the prompt
        /// instead of being returned.
        /// </summary>
        private string ShowDialog(string oldCatalogPath)
        {
            string caption = string.Format(_captionStringFormat, _applicationInfo.AppName);
            string message = string.Format(_messageStringFormat, oldCatalogPath);
            while (true)
            {
                // The Ok passed to the constructor is replaced by the initializer, which sets
                // YesNoCancel and relabels the buttons as create, choose and quit.
                var result = _dialogCreator.CustomMessageBox.ShowDialog(new MessageBoxInfo(caption, message, CustomMessageBoxButton.Ok)
                {
                    Buttons = CustomMessageBoxButton.YesNoCancel,
                    YesButtonText = TranslatorExtension.Translate("Create New Catalog..."),
                    NoButtonText = TranslatorExtension.Translate("Choose a Different Catalog..."),
                    CancelButtonText = TranslatorExtension.Translate("Quit")
                });

                switch (result)
                {
                    case DialogResult.Yes:
                        string newCatalogPath = _catalogOperationsManager.CreateCatalogPathUsingDefaultFolderDialog();
                        // Empty means the user backed out of the folder dialog, so the prompt is
                        // shown again.
                        if (string.IsNullOrEmpty(newCatalogPath))
                        {
                            continue;
                        }
                         
                        return newCatalogPath;
                    case DialogResult.No:
                        IDialog loadDialog = _dialogCreator.CreateLoadDialog(_catalogOperationsManager.FenteNoCatalogFilter);
                        // Any result other than Ok, such as closing the picker, returns to the
                        // prompt.
                        if (loadDialog.ShowDialog() != DialogResult.Ok)
                        {
                            continue;
                        }

                        if (string.IsNullOrEmpty(loadDialog.FileName))
                        {
                            continue;
                        }

                        return loadDialog.FileName;
                    case DialogResult.Cancel:
                        // Cancel, and any result not matched above, reaches the forced exit below.
                        break;
                }
                ApplicationHelper.ForceExit();
            }
        }
    }
}
