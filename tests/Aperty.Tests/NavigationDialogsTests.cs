/*
 * Tests dialog view models for catalog handling and a few other screens, built by hand from fakes
 * instead of a container. The restore-from-backup dialog reads real files from a per-test
 * temporary folder. The catalog-not-found dialog drives a faked migrator and settings through
 * faked message box and file dialogs, whose recorded calls are read back with Last and Count.
 * Smaller cases cover the save-changes prompt, the plugin purchase offer and the single-image
 * module's image view settings. The constructor makes the folder and Dispose deletes it with
 * everything in it, so no test sees another's files.
 */
using Common.Core.DataModels;
using Common.Core.Interfaces.ImageView;
using Common.GLImageView.ViewModels;
using Common.Hand.ViewModels;
using Common.Infrastructure.DataModels.Dialogs;
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Migration;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.UI.Dialogs;
using FenteNo.UI.Helpers;
using FenteNo.UI.ViewModels.Dialogs;
using FenteNo.UI.ViewModels.Plugin;
using Prism.Commands;
using Prism.Events;
using TalleLin.Core.Providers;
using Xunit;

namespace Aperty.Tests;

public class NavigationDialogsTests : IDisposable
{
    /// <summary>
    /// The "N" Guid gives each instance its own folder, and xUnit makes a new instance for every
    /// test.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "ApertyNavigationDialogs", Guid.NewGuid().ToString("N"));

    public NavigationDialogsTests()
    {
        Directory.CreateDirectory(_folder);
    }

    public void Dispose()
    {
        Directory.Delete(_folder, true);
    }

    /// <summary>
    /// Only backups are written beside this path, never the catalog itself, so it names a catalog
    /// that does not exist.
    /// </summary>
    private string Catalog => Path.Combine(_folder, "Catalog.json");

    /// <summary>
    /// Writes a "{}" backup into a Backups folder under the test folder and returns its full path,
    /// which is compared with the FullPath the dialog lists.
    /// </summary>
    private string WriteBackup(string name, DateTime created)
    {
        string directory = Path.Combine(_folder, "Backups");
        Directory.CreateDirectory(directory);
        string path = Path.Combine(directory, name);
        File.WriteAllText(path, "{}");
        // The creation time is set after the write so it does not stay at the time of writing; the
        // dialog's newest-first order rests on this value.
        File.SetCreationTime(path, created);
        return path;
    }

    /// <summary>
    /// The dialog reads its backup list as it is built, so every test writes its backups before
    /// calling this.
    /// </summary>
    private static RestoreFromBackupViewModel CreateRestore(string catalogPath) =>
        new(new L5PathsProvider("ApertyTests"), null, catalogPath, "Project");

    // The dialog's file with its list, its answer and the filter of its load dialog.
    private sealed class Dialogs
    {
        public readonly SmallPartsTests.Fake<IDialogCreator> Creator = SmallPartsTests.Fake<IDialogCreator>.Create();
        public readonly SmallPartsTests.Fake<ICustomMessageBox> Box = SmallPartsTests.Fake<ICustomMessageBox>.Create();
        public readonly SmallPartsTests.Fake<IDialog> File = SmallPartsTests.Fake<IDialog>.Create();

        /// <summary>
        /// Both the load and the folder dialog are the same fake File, so fileResult and fileName
        /// answer whichever one the code opens; answer is what the message box's ShowDialog
        /// returns.
        /// </summary>
        public Dialogs(DialogResult answer, DialogResult fileResult, string fileName)
        {
            Box.Returns("ShowDialog", answer);
            File.Returns("ShowDialog", fileResult).Returns("FileName", fileName);
            Creator.Returns("CustomMessageBox", Box.Object)
                .Returns("CreateLoadDialog", File.Object)
                .Returns("CreateFolderDialog", File.Object);
        }
    }

    /// <summary>
    /// Each MigrateCatalogAsync call dequeues the next result in the order given, so a test passes
    /// one result per migration it expects; one call too many throws from the empty Queue.
    /// </summary>
    private static (CatalogDialog Dialog, SmallPartsTests.Fake<IDAMSettings> Settings, SmallPartsTests.Fake<IMigrator> Migrator) CreateCatalogDialog(Dialogs dialogs, params MigrationResult[] results)
    {
        var settings = SmallPartsTests.Fake<IDAMSettings>.Create();
        var migrator = SmallPartsTests.Fake<IMigrator>.Create();
        var queue = new Queue<MigrationResult>(results);
        migrator.Replies["MigrateCatalogAsync"] = _ => Task.FromResult(queue.Dequeue());
        var info = SmallPartsTests.Fake<IApplicationInfo>.Create().Returns("AppName", "Aperty");
        // The operations manager gets the same faked creator, so the dialogs it opens give the
        // test's answers.
        var operations = new CatalogOperationsManager(null, dialogs.Creator.Object);
        return (new CatalogDialog(settings.Object, migrator.Object, operations, dialogs.Creator.Object, info.Object), settings, migrator);
    }

    [Fact]
    public void RestoreDialogListsTheCatalogsBackupsNewestFirst()
    {
        string older = WriteBackup("Catalog-1.bak", new DateTime(2024, 1, 1));
        string newer = WriteBackup("Catalog-2.BAK", new DateTime(2024, 3, 1));
        // This file has the latest time but is not a backup, so it must not appear in the list.
        WriteBackup("notes.txt", new DateTime(2024, 5, 1));

        var viewModel = CreateRestore(Catalog);

        // Newest first by creation time, and the text file is left out; the upper-case ".BAK" name
        // is still listed.
        Assert.Equal(new[] { newer, older }, viewModel.BackupModels.Select(backup => backup.FullPath));
        Assert.Equal("Catalog-2.BAK", viewModel.BackupModels[0].FileName);
        Assert.Equal(Catalog, viewModel.PathToFile);
    }

    [Fact]
    public void RestoreDialogAnswersTheChosenBackupOrTheCatalog()
    {
        string backup = WriteBackup("Catalog-1.bak", new DateTime(2024, 1, 1));
        var viewModel = CreateRestore(Catalog);
        // Each command closes the dialog once, so the two commands below leave closed at 2.
        int closed = 0;
        viewModel.Close = () => closed++;
        // Before any command the result's button is None.
        Assert.Equal(RestoreFromBackupDialogButton.None, viewModel.RestoreFromBackupDialogResult.Button);

        viewModel.SelectedBackupFile = viewModel.BackupModels.Single();
        viewModel.RestoreCommand.Execute();
        Assert.Equal(RestoreFromBackupDialogButton.Restore, viewModel.RestoreFromBackupDialogResult.Button);
        Assert.Equal(Catalog, viewModel.RestoreFromBackupDialogResult.CatalogPath);
        Assert.Equal(backup, viewModel.RestoreFromBackupDialogResult.BackupPath);

        // Open replaces the earlier Restore result, and its BackupPath goes back to null.
        viewModel.OpenCatalogCommand.Execute();
        Assert.Equal(RestoreFromBackupDialogButton.Open, viewModel.RestoreFromBackupDialogResult.Button);
        Assert.Null(viewModel.RestoreFromBackupDialogResult.BackupPath);
        Assert.Equal(2, closed);
    }

    [Fact]
    public void RestoreDialogWithoutBackupsOrCatalogListsNothing()
    {
        // A catalog with no Backups folder and a null catalog path both give an empty list without
        // throwing.
        Assert.Empty(CreateRestore(Catalog).BackupModels);
        Assert.Empty(CreateRestore(null).BackupModels);
    }

    [Fact]
    public async Task MissingCatalogIsReplacedByTheChosenOneAsMigrated()
    {
        // No on the prompt leads to the load dialog, which picks an existing catalog to migrate.
        var dialogs = new Dialogs(DialogResult.No, DialogResult.Ok, @"D:\Photos\Old.json");
        var (dialog, settings, migrator) = CreateCatalogDialog(dialogs, new MigrationResult(MigrationStatus.CatalogMigrated, @"D:\Photos\Catalog.json"));

        await dialog.ShowCatalogNotFoundDialogAsync(@"C:\Gone\Catalog.json");

        // Last(...)[0] is the first argument of the last recorded call, here the load dialog's
        // filter.
        Assert.Equal("Catalog (*.json)|*.json", dialogs.Creator.Last("CreateLoadDialog")[0]);
        Assert.Equal(@"D:\Photos\Old.json", migrator.Last("MigrateCatalogAsync")[0]);
        // The path the migrator reports is saved as the last catalog, not the file that was
        // chosen.
        Assert.Equal(@"D:\Photos\Catalog.json", settings.Last("set_LastCatalogPath")[0]);
        // The prompt offers Yes, No and Cancel and names the missing catalog's path.
        var shown = (MessageBoxInfo)dialogs.Box.Last("ShowDialog")[0];
        Assert.Equal(CustomMessageBoxButton.YesNoCancel, shown.Buttons);
        Assert.Contains(@"C:\Gone\Catalog.json", shown.Message);
    }

    [Fact]
    public async Task NewCatalogGoesInTheChosenFolderAndIsAskedAgainWhenItsMigrationIsRefused()
    {
        string folder = Path.Combine(_folder, "New");
        // Yes leads to a new catalog inside the folder the folder dialog returns.
        var dialogs = new Dialogs(DialogResult.Yes, DialogResult.Ok, folder);
        // The first migration reports that the migrated catalog already exists, which brings the
        // prompt up again; the second succeeds, and only that one stores the last catalog path.
        var (dialog, settings, migrator) = CreateCatalogDialog(dialogs,
            new MigrationResult(MigrationStatus.MigratedCatalogAlreadyExists),
            new MigrationResult(MigrationStatus.Success));

        await dialog.ShowCatalogNotFoundDialogAsync(Catalog);

        Assert.Equal(2, dialogs.Box.Count("ShowDialog"));
        Assert.Equal(2, migrator.Count("MigrateCatalogAsync"));
        Assert.Equal(1, settings.Count("set_LastCatalogPath"));
        Assert.Equal(Path.Combine(folder, "Catalog.json"), settings.Last("set_LastCatalogPath")[0]);
    }

    [Fact]
    public void NewCatalogPathIsNoneWhenNoFolderIsChosen()
    {
        // A cancelled folder dialog gives no path.
        var operations = new CatalogOperationsManager(null, new Dialogs(DialogResult.Yes, DialogResult.Cancel, _folder).Creator.Object);
        Assert.Null(operations.CreateCatalogPathUsingDefaultFolderDialog());

        // An Ok with an empty folder name also gives no path.
        operations = new CatalogOperationsManager(null, new Dialogs(DialogResult.Yes, DialogResult.Ok, "").Creator.Object);
        Assert.Null(operations.CreateCatalogPathUsingDefaultFolderDialog());
    }

    [Fact]
    public void SaveChangesPromptGoesOnOnlyWithSaveOrDontSave()
    {
        // Each model's callback adds one here; Save and DontSave call it and Cancel does not,
        // while each of them sets Result to Yes, No or Cancel.
        int goneOn = 0;
        var save = new FileSaveDialogModel(() => goneOn++);
        var dontSave = new FileSaveDialogModel(() => goneOn++);
        var cancel = new FileSaveDialogModel(() => goneOn++);
        Assert.Equal(DialogResult.None, save.Result);

        save.Save(null);
        Assert.Equal(1, goneOn);
        dontSave.DontSave(null);
        Assert.Equal(2, goneOn);
        cancel.Cancel(null);
        Assert.Equal(2, goneOn);

        Assert.Equal(DialogResult.Yes, save.Result);
        Assert.Equal(DialogResult.No, dontSave.Result);
        Assert.Equal(DialogResult.Cancel, cancel.Result);
    }

    [Fact]
    public void PluginHomePurchaseShowsTheOffer()
    {
        // A real aggregator, so the count shows PurchaseCommand publishes ShowPurchase once.
        var events = new EventAggregator();
        int offers = 0;
        events.GetEvent<ShowPurchase>().Subscribe(() => offers++);

        new PluginVersionHomeViewModel(events, null).PurchaseCommand.Execute();

        Assert.Equal(1, offers);
    }

    [Fact]
    public void SingleImageModuleRunsTheImageViewByItsSettingsWhileShown()
    {
        // A real image view model behind the fake view, so the settings the module hands it can be
        // read back.
        var imageViewModel = new GLImageViewModel();
        var imageView = SmallPartsTests.Fake<IImageView>.Create().Returns("ViewModel", imageViewModel);
        var backToGallery = new DelegateCommand(() => { });
        ControlSettings settings = ControlSettingsHelper.CreateSingleImageViewSettings(backToGallery, true);
        var module = new HandViewModel(imageView.Object, new EventAggregator(), settings);

        module.OnNavigateTo();
        var loaded = Assert.IsType<ControlSettings>(imageViewModel.ControlSettings);
        Assert.Equal(NavigationToViewEnum.SingleImageView, loaded.ControlType);
        Assert.True(loaded.IsCanSplitCompare && loaded.IsCanQuickCompare && loaded.IsCanZoomOnClick);
        Assert.Same(backToGallery, loaded.DoubleClickAction);
        Assert.Null(loaded.Cursor);

        // Leaving the module takes its settings off the image view again.
        module.OnNavigateFrom();
        Assert.Null(imageViewModel.ControlSettings);
    }
}
