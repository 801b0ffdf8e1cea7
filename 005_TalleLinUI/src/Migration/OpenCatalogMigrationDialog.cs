/*
 * Shows the migration prompts used when a catalog is opened and needs updating. The base receives
 * a translated "Catalog Update" title. Each override builds a view model from the stored catalog
 * manager and shows it through the base ShowDialogAsync, which yields the MigrationResult the
 * dialog finishes with.
 */
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using FenteNo.DAM.Core.Managers;
using TalleLin.UI.Migration.ViewModels.OpenCatalogMigration;
using System.Threading.Tasks;

namespace TalleLin.UI.Migration;

public class OpenCatalogMigrationDialog : WindowMigrationDialog
{
    private readonly CatalogOperationsManager _catalogOperationsManager;
    private readonly IOnlineUrls _onlineUrls;

    public OpenCatalogMigrationDialog(CatalogOperationsManager catalogOperationsManager, IOnlineUrls onlineUrls)
            : base(TranslatorExtension.Translate("Catalog Update"))
    {
        _catalogOperationsManager = catalogOperationsManager;
        _onlineUrls = onlineUrls;
    }

    public override Task<MigrationResult> ShowConfirmMigrationAsync(string oldFolderPath)
    {
        // The confirm view model gets the folder path of the old catalog so the prompt can refer
        // to it. It also gets the base's TopText.
        return ShowDialogAsync<MigrationResult>(new ConfirmOnOpenMigrationViewModel(_catalogOperationsManager, TopText, oldFolderPath));
    }

    public override Task<MigrationResult> ShowMigrationFailedAsync()
    {
        // Here the failure prompt's dismiss text is "Cancel", while the startup dialog uses
        // "Quit"; both texts are translated first.
        var textToCancel = TranslatorExtension.Translate("Cancel");
        return ShowDialogAsync<MigrationResult>(new FailedMigrationOpenCatalogViewModel(_catalogOperationsManager, TopText, textToCancel, _onlineUrls));
    }
}
