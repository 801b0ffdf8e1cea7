/*
 * Shows the migration prompts used at application startup. It has the same structure as the
 * open-catalog dialog, but its base title is "Welcome to <AppName>" and it uses the startup view
 * models. Each override returns the MigrationResult that the shown dialog completes with.
 */
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Interfaces;
using Common.Localizer.Helpers;
using FenteNo.DAM.Core.Managers;
using TalleLin.UI.Migration.ViewModels.StartupMigration;
using System.Threading.Tasks;

namespace TalleLin.UI.Migration;

public class StartupMigrationDialog : WindowMigrationDialog
{
    private readonly CatalogOperationsManager _catalogOperationsManager;
    private readonly IOnlineUrls _onlineUrls;

    public StartupMigrationDialog(CatalogOperationsManager catalogOperationsManager, IOnlineUrls onlineUrls)
            : base(TranslatorExtension.Translate("Welcome to <AppName>"))
    {
        _catalogOperationsManager = catalogOperationsManager;
        _onlineUrls = onlineUrls;
    }

    public override Task<MigrationResult> ShowConfirmMigrationAsync(string oldFolderPath)
    {
        // The argument order differs from the open-catalog confirm view model: top text, then
        // folder path, then manager.
        return ShowDialogAsync<MigrationResult>(new ConfirmOnStartMigrationViewModel(TopText, oldFolderPath, _catalogOperationsManager));
    }

    public override Task<MigrationResult> ShowMigrationFailedAsync()
    {
        // In the startup flow the failure prompt's dismiss text is "Quit".
        var textToCancel = TranslatorExtension.Translate("Quit");
        return ShowDialogAsync<MigrationResult>(new FailedMigrationStartupViewModel(TopText, textToCancel, _catalogOperationsManager, _onlineUrls));
    }
}
