/*
 * Tests the layer name helper, the onboarding questionnaire, the getting-started checklist
 * tracker, the unavailable-image screen, the catalog migration dialogs, the layer flip and scale
 * buttons, and the web pages. Settings are real CommonSettings files in a per-instance temp
 * folder, which the constructor creates and Dispose deletes. Building a second settings object
 * over the same file shows what was saved. Collaborators are SmallPartsTests fakes, which answer
 * configured values by member name and count calls. Tests that need command mediators register a
 * fresh DAMCommandMediatorContainer on the shared CommandMediatorContainer.Instance. The class is
 * in the IOContainer collection, and xUnit runs the tests of one collection one at a time.
 */
using Common.Infrastructure.DataModels.Migration;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Enums.Migration;
using Common.Infrastructure.Enums.Plugin;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Mediators;
using Common.Login.DataModels;
using Common.Settings;
using Common.Core.Models.History;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using TalleLin.UI.ViewModels.LeftPanel.Layers;
using Common.ImageProcessing.Primitives;
using Common.Web.Helpers;
using Common.Web.Licensing;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Storages;
using Prism.Events;
using TalleLin.UI.Helpers;
using TalleLin.UI.Migration.ViewModels;
using TalleLin.UI.Migration.ViewModels.OpenCatalogMigration;
using TalleLin.UI.Migration.ViewModels.StartupMigration;
using TalleLin.UI.ViewModels;
using TalleLin.UI.ViewModels.Checklist;
using TalleLin.UI.ViewModels.UserQualification;
using TalleLin.UI.ViewModels.UserQualification.Steps;
using TalleLin.UI.ViewModels.Help;
using TalleLin.UI.ViewModels.WebPromo;
using Common.Core.Interfaces;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Part 005's left panel and onboarding: the next free layer name, the questionnaire, the
/// getting-started checklist, the unavailable-image screen and the catalog migration dialogs.
/// </summary>
[Collection("IOContainer")]
public class LeftPanelOnboardingTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so every test gets its own GUID-named folder.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "ApertyLeftPanelOnboarding", Guid.NewGuid().ToString("N"));

    public LeftPanelOnboardingTests()
    {
        Directory.CreateDirectory(_folder);
    }

    public void Dispose()
    {
        // The recursive delete also removes the settings files and the migration folders a test
        // created.
        Directory.Delete(_folder, true);
    }

    private CommonSettings CreateSettings()
    {
        // Each call makes a separate instance over the same file. That is how tests check what an
        // earlier instance persisted.
        var settings = new CommonSettings(Path.Combine(_folder, "CommonSettings.json"));
        settings.Load();
        return settings;
    }

    // ---------------------------------------------------------------- next free name

    [Fact]
    public void NextNameIsTheFirstFreeNumberedName()
    {
        // Background does not match the Layer names, so numbering starts at 1. With 1, 2 and 4
        // taken, the gap at 3 is chosen rather than 5.
        Assert.Equal("Layer 1", NextNameHelper.GetNextName(new[] { "Background" }, "Layer"));
        Assert.Equal("Layer 3", NextNameHelper.GetNextName(new[] { "Layer 1", "Layer 2", "Layer 4" }, "Layer"));
    }

    [Fact]
    public void NextNameOfAnEmptyListIsTheNameItself()
    {
        // With no names at all, the base name comes back without a number.
        Assert.Equal("Layer", NextNameHelper.GetNextName(Array.Empty<string>(), "Layer"));
    }

    // ---------------------------------------------------------------- questionnaire

    private (UserQualificationViewModel ViewModel, SmallPartsTests.Fake<INavigationModel> Navigation, CommonSettings Settings) CreateQuestionnaire(string userId)
    {
        var navigation = SmallPartsTests.Fake<INavigationModel>.Create();
        // GetUserId answers with the given id, which may be null. The navigation fake is returned
        // as well, so tests can count its calls.
        var licence = SmallPartsTests.Fake<ILicenseChecker>.Create().Returns("GetUserId", userId);
        CommonSettings settings = CreateSettings();
        return (new UserQualificationViewModel(navigation.Object, settings, licence.Object), navigation, settings);
    }

    [Fact]
    public void QuestionnaireWalksItsStepsAndKeepsTheAnswers()
    {
        var (viewModel, _, _) = CreateQuestionnaire("user-1");
        // Entering shows the Welcome step with the navigation buttons hidden.
        viewModel.OnNavigateTo();
        Assert.Equal(UserQualificationStep.Welcome, viewModel.CurrentStep);
        Assert.False(viewModel.IsNavigationButtonsVisible);

        viewModel.StartCommand.Execute();
        var workStep = Assert.IsType<WorkPersonalUseStepViewModel>(viewModel.CurrentStepViewModel);
        // No option is picked yet, so the first question cannot continue, and on the first
        // question Back is hidden.
        Assert.False(workStep.CanContinue);
        Assert.False(viewModel.IsBackButtonsVisible);
        // Selecting the second option is enough to enable continuing.
        workStep.SelectOptionCommand.Execute(workStep.Options[1]);
        Assert.True(workStep.CanContinue);

        viewModel.NextCommand.Execute();
        Assert.Equal(UserQualificationStep.TeamSize, viewModel.CurrentStep);
        Assert.True(viewModel.IsBackButtonsVisible);

        viewModel.BackCommand.Execute();
        // Going back returns the very same step instance, with its earlier selection kept and the
        // other option still unselected.
        Assert.Same(workStep, viewModel.CurrentStepViewModel);
        Assert.True(workStep.Options[1].IsSelected);
        Assert.False(workStep.Options[0].IsSelected);

        // Back stops at the first question and never returns to Welcome.
        viewModel.BackCommand.Execute();
        Assert.Equal(UserQualificationStep.WorkPersonalUse, viewModel.CurrentStep);

        // Two Next calls from the first question pass TeamSize and reach the local processing
        // benefit step, which can continue with no answer.
        viewModel.NextCommand.Execute();
        viewModel.NextCommand.Execute();
        Assert.IsType<LocalProcessingBenefitStepViewModel>(viewModel.CurrentStepViewModel);
        Assert.True(viewModel.CurrentStepViewModel.CanContinue);
        viewModel.NextCommand.Execute();
        // The domain step follows and, like the first question, waits for an answer.
        var domainStep = Assert.IsType<DomainStepViewModel>(viewModel.CurrentStepViewModel);
        Assert.False(domainStep.CanContinue);
    }

    [Fact]
    public void SkippingTheQuestionnaireRecordsTheUserOnceAndShowsTheFirstView()
    {
        var (viewModel, navigation, settings) = CreateQuestionnaire("user-1");
        viewModel.OnNavigateTo();

        // Skipping twice navigates twice but records the user id only once.
        viewModel.SkipCommand.Execute();
        viewModel.SkipCommand.Execute();

        Assert.Equal(new[] { "user-1" }, settings.OnboardingSettings.QualificationShownUserIds);
        Assert.Equal(2, navigation.Count("ShowFirstViewAfterQualification"));
        // A fresh settings instance reads the same single id, so the id was written to the file.
        Assert.Equal(new[] { "user-1" }, CreateSettings().OnboardingSettings.QualificationShownUserIds);
    }

    [Fact]
    public void QuestionnaireWithoutASignedInUserRecordsNoOne()
    {
        // A null user id means no one is recorded. The skip below still navigates once.
        var (viewModel, navigation, settings) = CreateQuestionnaire(null);
        viewModel.OnNavigateTo();

        viewModel.SkipCommand.Execute();

        Assert.Empty(settings.OnboardingSettings.QualificationShownUserIds);
        Assert.Equal(1, navigation.Count("ShowFirstViewAfterQualification"));
    }

    // ---------------------------------------------------------------- checklist

    private static SmallPartsTests.Fake<IPluginHelper> Plugin(bool isPhotoshop) =>
        SmallPartsTests.Fake<IPluginHelper>.Create()
            .Returns("IsPluginMode", isPhotoshop)
            .Returns("CurrentPlugin", isPhotoshop ? PluginEnum.PhotoShop : PluginEnum.None);

    [Fact]
    public void ChecklistTracksTheEditorsEventsAndKeepsTheStepsInSettings()
    {
        var events = SmallPartsTests.CreateEvents();
        CommonSettings settings = CreateSettings();
        // The tracker is built before anything is published, so every event below reaches it.
        var tracker = new ChecklistProgressTracker(events, settings, Plugin(false).Object);
        var completed = new List<ChecklistStepType>();
        // Collects each StepCompleted in order, completing at once so the publishers are not held
        // up.
        tracker.StepCompleted += step =>
        {
            completed.Add(step);
            return Task.CompletedTask;
        };

        // The popup is opened before any editor event is published.
        new ChecklistService(settings, tracker).OpenChecklistPopup();
        events.GetEvent<EffectUpdated>().Publish(new EffectUpdatedArgs("MIPLSkinFaceDefectsEffect", "Amount"));
        events.GetEvent<EffectUpdated>().Publish(new EffectUpdatedArgs("MIPLSkinFaceDefectsEffect", "Radius"));
        events.GetEvent<AdjustmentPasted>().Publish();
        events.GetEvent<AdjustmentPasted>().Publish();

        // Two skin-defect updates and two pastes give only one step each, so a step already done
        // is not reported again.
        Assert.Equal(new[] { ChecklistStepType.ImportFirstImage, ChecklistStepType.RemoveSkinBlemishes, ChecklistStepType.CopyEdits }, completed);
        // Three finished steps do not make the checklist complete.
        Assert.False(tracker.IsChecklistCompleted);

        // A new session reads the steps back from the settings file.
        var reloaded = new ChecklistProgressTracker(SmallPartsTests.CreateEvents(), CreateSettings(), Plugin(false).Object);
        Assert.True(reloaded.IsStepCompleted(ChecklistStepType.CopyEdits));
        Assert.False(reloaded.IsStepCompleted(ChecklistStepType.Export));
    }

    [Fact]
    public void ChecklistIsCompleteOnceEveryStepOfTheModeIsDone()
    {
        var events = SmallPartsTests.CreateEvents();
        CommonSettings settings = CreateSettings();
        // Plug-in mode changes which steps the checklist needs.
        var tracker = new ChecklistProgressTracker(events, settings, Plugin(true).Object);

        // Marks the import step directly, without opening the popup.
        tracker.MarkStepCompleted(ChecklistStepType.ImportFirstImage);
        // Skin defects, the per-person eye enhancer and dark circles are published. With the
        // import above and the plug-in export below, nothing else is needed for completion.
        events.GetEvent<EffectUpdated>().Publish(new EffectUpdatedArgs("MIPLSkinFaceDefectsEffect", "Amount"));
        events.GetEvent<EffectUpdated>().Publish(new EffectUpdatedArgs("MIPLFaceEnhancerPerPersonEffect", "Eye Enhancer"));
        events.GetEvent<EffectUpdated>().Publish(new EffectUpdatedArgs("MIPLSkinFaceDarkCirclesEffect", "Dark Circle"));
        // In Photoshop's plug-in, exporting to disk is not a step of the checklist.
        events.GetEvent<ImageExported>().Publish();
        // The disk export event is ignored in this mode, so Export stays undone and the checklist
        // stays incomplete.
        Assert.False(tracker.IsStepCompleted(ChecklistStepType.Export));
        Assert.False(tracker.IsChecklistCompleted);

        // Exporting to the plug-in finishes the checklist.
        events.GetEvent<ExportedToPsPlugin>().Publish();

        Assert.True(tracker.IsChecklistCompleted);
        // A freshly loaded settings file also shows completion, so it was saved.
        Assert.True(CreateSettings().OnboardingSettings.ChecklistSettings.IsChecklistCompleted);
    }

    [Fact]
    public void ACompletedChecklistListensToNothing()
    {
        CommonSettings settings = CreateSettings();
        // The checklist is marked complete before the tracker exists.
        settings.SetChecklistCompleted();
        var events = SmallPartsTests.CreateEvents();
        var tracker = new ChecklistProgressTracker(events, settings, Plugin(false).Object);

        // Neither the export event nor opening the popup records any step. The tracker reports
        // complete from the saved flag alone, and the settings file gains no completed steps.
        events.GetEvent<ImageExported>().Publish();
        new ChecklistService(settings, tracker).OpenChecklistPopup();

        Assert.True(tracker.IsChecklistCompleted);
        Assert.False(tracker.IsStepCompleted(ChecklistStepType.Export));
        Assert.False(tracker.IsStepCompleted(ChecklistStepType.ImportFirstImage));
        Assert.Empty(CreateSettings().OnboardingSettings.ChecklistSettings.CompletedSteps);
    }

    // ---------------------------------------------------------------- unavailable image

    [Fact]
    public void UnavailableImageScreenTellsAMissingFileFromAnUnreadableOne()
    {
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        // GetIsPathAccessible tells the two cases apart: false stands for a missing file, true for
        // one that exists but cannot be processed.
        var missing = SmallPartsTests.Fake<IDAMImageModel>.Create().Returns("GetIsPathAccessible", false);
        var unreadable = SmallPartsTests.Fake<IDAMImageModel>.Create().Returns("GetIsPathAccessible", true);
        var storage = new DAMStorage { SelectedModel = missing.Object };
        var events = SmallPartsTests.CreateEvents();
        var viewModel = new UnavailableImageViewModel(storage, events);

        // Entering the screen reads the storage's selected model, here the missing one.
        viewModel.OnNavigateTo();
        Assert.Equal("File Not Found", viewModel.Header);

        // A selection change while the screen is shown updates both the header and the
        // description.
        events.GetEvent<SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(unreadable.Object));
        Assert.Equal("Unable to Process File", viewModel.Header);
        Assert.Equal("This file may be in an unsupported format or it may be corrupted.", viewModel.Description);

        // Once the screen is left, selections no longer change it.
        viewModel.OnNavigateFrom();
        // After OnNavigateFrom, a newly selected missing file leaves the header as it was.
        events.GetEvent<SelectedImageModelChanged>().Publish(new SelectedImageChangedParameters(missing.Object));
        Assert.Equal("Unable to Process File", viewModel.Header);
    }

    [Fact]
    public void UnavailableImageScreenRemovesTheImageThroughTheNodeCommands()
    {
        var mediator = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(mediator);
        int removed = 0;
        // Counting calls to the node command's action shows that removal goes through the
        // container registered on the shared instance.
        mediator.NodeCommands.RemoveImage.ActionExecute = () => removed++;
        // The storage has no selected model, yet the remove command still runs the node command.
        var viewModel = new UnavailableImageViewModel(new DAMStorage(), SmallPartsTests.CreateEvents());

        viewModel.RemoveFromProjectCommand.Execute();

        Assert.Equal(1, removed);
    }

    // ---------------------------------------------------------------- migration dialogs

    private sealed class Dialogs
    {
        public readonly SmallPartsTests.Fake<IDialogCreator> Creator = SmallPartsTests.Fake<IDialogCreator>.Create();
        public readonly SmallPartsTests.Fake<IDialog> File = SmallPartsTests.Fake<IDialog>.Create();

        /// <summary>
        /// One fake dialog serves as the save, folder and load dialog alike. It answers ShowDialog
        /// with the given result and FileName with the given name.
        /// </summary>
        public Dialogs(DialogResult result, string fileName)
        {
            File.Returns("ShowDialog", result).Returns("FileName", fileName);
            Creator.Returns("CreateSaveFileDialog", File.Object)
                .Returns("CreateFolderDialog", File.Object)
                .Returns("CreateLoadDialog", File.Object);
        }
    }

    [Fact]
    public async Task ConfirmingTheMigrationAnswersTheFolderBesideTheOldCatalog()
    {
        string oldFolder = Path.Combine(_folder, "Catalog");
        var dialogs = new Dialogs(DialogResult.Ok, null);
        var viewModel = new ConfirmOnStartMigrationViewModel("Welcome", oldFolder, new CatalogOperationsManager(null, dialogs.Creator.Object));
        Task<MigrationResult> shown = viewModel.ShowAsync();

        // No Catalog-4 folder exists beside the old catalog, so confirming completes at once.
        viewModel.MigrateCommand.Execute(null);

        MigrationResult result = await shown;
        Assert.Equal(MigrationStatus.User, result.Status);
        // The answer is the old folder path with -4 appended, and no save dialog was created.
        Assert.Equal(oldFolder + "-4", result.NewCatalogPath);
        Assert.Equal(0, dialogs.Creator.Count("CreateSaveFileDialog"));
    }

    [Fact]
    public async Task ATakenMigrationFolderAsksForAnotherOfferingTheNextFreeName()
    {
        string oldFolder = Path.Combine(_folder, "Catalog");
        // Catalog-4 and Catalog-4 (2) both exist, so the next free name offered is Catalog-4 (3).
        Directory.CreateDirectory(oldFolder + "-4");
        Directory.CreateDirectory(oldFolder + "-4 (2)");
        string chosen = Path.Combine(_folder, "Chosen");
        var dialogs = new Dialogs(DialogResult.Ok, chosen);
        var viewModel = new ConfirmOnOpenMigrationViewModel(new CatalogOperationsManager(null, dialogs.Creator.Object), "Open", oldFolder);
        Task<MigrationResult> shown = viewModel.ShowAsync();

        viewModel.MigrateCommand.Execute(null);

        MigrationResult result = await shown;
        // The result carries the path the dialog returned, not the suggested one.
        Assert.Equal(chosen, result.NewCatalogPath);
        object[] args = dialogs.Creator.Last("CreateSaveFileDialog");
        // The save dialog's second argument is the suggested name, and its third is the folder
        // that holds the old catalog.
        Assert.Equal("Catalog-4 (3)", args[1]);
        Assert.Equal(_folder, args[2]);
    }

    [Fact]
    public void CancellingTheFolderChoiceKeepsTheMigrationDialogOpen()
    {
        string oldFolder = Path.Combine(_folder, "Catalog");
        // The taken -4 folder makes the save dialog open, and its Cancel answer leaves the
        // migration task pending.
        Directory.CreateDirectory(oldFolder + "-4");
        var dialogs = new Dialogs(DialogResult.Cancel, null);
        var viewModel = new ConfirmOnStartMigrationViewModel("Welcome", oldFolder, new CatalogOperationsManager(null, dialogs.Creator.Object));
        Task<MigrationResult> shown = viewModel.ShowAsync();

        viewModel.MigrateCommand.Execute(null);

        Assert.False(shown.IsCompleted);
    }

    [Fact]
    public async Task FailedMigrationOffersANewCatalogOrTheSupportPage()
    {
        var urls = SmallPartsTests.Fake<IOnlineUrls>.Create().Returns("SupportUrl", "https://support.example/");
        string newFolder = Path.Combine(_folder, "New");
        var dialogs = new Dialogs(DialogResult.Ok, newFolder);
        var viewModel = new FailedMigrationStartupViewModel("Welcome", "Quit", new CatalogOperationsManager(null, dialogs.Creator.Object), urls.Object);
        Task<MigrationResult> shown = viewModel.ShowAsync();

        // The start-up variant offers no open-catalog command, only the create-new command and the
        // support page.
        Assert.Null(viewModel.OpenCatalogCommand);
        Assert.Equal("https://support.example/", viewModel.SupportUrl);
        // Create new takes the folder from the dialog and appends Catalog.json to it.
        viewModel.CreateNewCommand.Execute(null);

        MigrationResult result = await shown;
        Assert.Equal(MigrationStatus.OpenNewInNewFolder, result.Status);
        Assert.Equal(Path.Combine(newFolder, "Catalog.json"), result.NewCatalogPath);
    }

    [Fact]
    public async Task FailedMigrationOnOpenFinishesBySelectingAnExistingCatalog()
    {
        var dialogs = new Dialogs(DialogResult.Cancel, null);
        var viewModel = new FailedMigrationOpenCatalogViewModel(new CatalogOperationsManager(null, dialogs.Creator.Object), "Open", "Cancel", SmallPartsTests.Fake<IOnlineUrls>.Create().Object);
        Task<MigrationResult> shown = viewModel.ShowAsync();

        // The open variant has no create-new command.
        Assert.Null(viewModel.CreateNewCommand);
        // Cancelling the catalog choice leaves the dialog open.
        viewModel.OpenCatalogCommand.Execute(null);
        // The cancelled catalog choice left the task unfinished.
        Assert.False(shown.IsCompleted);
        // Finish ends the dialog with SelectExistingCatalog and no path.
        viewModel.FinishCommand.Execute(null);

        MigrationResult result = await shown;
        Assert.Equal(MigrationStatus.SelectExistingCatalog, result.Status);
        Assert.Null(result.NewCatalogPath);
    }

    [Fact]
    public async Task SuccessAndProgressDialogsCloseThemselves()
    {
        var success = new SuccessMigrationViewModel(Path.Combine(_folder, "Catalog.json"), "Welcome");
        Task<bool> shownSuccess = success.ShowAsync();
        // Start using completes the success dialog's task.
        success.StartUsingCommand.Execute(null);
        await shownSuccess;

        var done = new TaskCompletionSource();
        var progress = new ProgressMigrationViewModel(done.Task, "Welcome");
        Task shownProgress = progress.ShowAsync();
        // The progress dialog stays open until the task it was given completes.
        Assert.False(shownProgress.IsCompleted);
        done.SetResult();
        await shownProgress;
    }

    // ---------------------------------------------------------------- layer flips

    [Fact]
    public async Task FlippingALayerIsUndoneByFlippingItBack()
    {
        var layer = SmallPartsTests.Fake<ILayerModel>.Create().Returns("Id", "layer-1");
        // The current layer and the lookup by id return the same fake, so the flips and their undo
        // land on one layer.
        var composer = SmallPartsTests.Fake<IImageComposer>.Create().Returns("CurrentLayer", layer.Object).Returns("GetLayerById", layer.Object);
        var storage = SmallPartsTests.Fake<IImageComposerStorage>.Create().Returns("CurrentImageComposer", composer.Object);
        var history = new ImageOperationManager();
        var flips = new LayerFlipRotateViewModel(storage.Object, history, null);

        // Each flip calls the layer once and dumps the composer state once, which makes two
        // history entries.
        flips.FlipHorizontalCommand.Execute();
        flips.FlipVerticalCommand.Execute();
        Assert.Equal(1, layer.Count("FlipHorizontally"));
        Assert.Equal(1, layer.Count("FlipVertically"));
        Assert.Equal(2, composer.Count("DumpState"));

        // Undo reverts only the last entry, the vertical flip. It finds the layer again by its id
        // and flips it vertically a second time, while the horizontal count stays at 1.
        Assert.True(await history.UndoAsync());
        Assert.Equal(2, layer.Count("FlipVertically"));
        Assert.Equal(1, layer.Count("FlipHorizontally"));
        Assert.Equal("layer-1", composer.Last("GetLayerById")[0]);
    }

    [Fact]
    public async Task FlippingWithoutAnImageDoesNothing()
    {
        var history = new ImageOperationManager();
        // The storage fake has no composer configured, so the flips record nothing, and Undo
        // reports false.
        var flips = new LayerFlipRotateViewModel(SmallPartsTests.Fake<IImageComposerStorage>.Create().Object, history, null);

        flips.FlipHorizontalCommand.Execute();
        flips.FlipVerticalCommand.Execute();

        Assert.False(await history.UndoAsync());
    }

    [Fact]
    public void ScaleModesApplyToTheCurrentLayer()
    {
        var layer = SmallPartsTests.Fake<ILayerModel>.Create().Returns("Id", "layer-1").Returns("GetTransform", MatrixData.Identity);
        var composer = SmallPartsTests.Fake<IImageComposer>.Create().Returns("CurrentLayer", layer.Object).Returns("GetLayerById", layer.Object);
        var storage = SmallPartsTests.Fake<IImageComposerStorage>.Create().Returns("CurrentImageComposer", composer.Object);
        var buttons = new LayerScaleModeButtonsViewModel(storage.Object, new ImageOperationManager(), null);

        // Each command passes its own mode to the current layer.
        buttons.AspectFitCommand.Execute();
        buttons.AspectFillCommand.Execute();
        buttons.ScaleToFillCommand.Execute();

        // The three commands reach the layer as SetAutoScale calls, with their modes in call
        // order.
        Assert.Equal(new object[] { ScaleMode.AspectFit, ScaleMode.AspectFill, ScaleMode.ScaleToFill },
            layer.Calls.Where(call => call.Member == "SetAutoScale").Select(call => call.Args[0]));
    }

    // ---------------------------------------------------------------- web pages

    [Fact]
    public void PromoPageOpensItsPageAndClosesThroughTheHideEvent()
    {
        var urls = SmallPartsTests.Fake<IOnlineUrls>.Create().Returns("MembershipPromo", "https://site.example/membership");
        var events = SmallPartsTests.CreateEvents();
        int hidden = 0;
        // Counts HideWebScreen publications so closing can be checked.
        events.GetEvent<HideWebScreen>().Subscribe(() => hidden++);
        var page = new MembershipViewModel(SmallPartsTests.Fake<IAccountManager>.Create().Object, new EvderiaAPIHelper(urls.Object),
            SmallPartsTests.Fake<IDialogCreator>.Create().Object, events);

        // Entering shows the page at the membership address, with no error and a browser width of
        // 875.
        page.OnNavigateTo();
        Assert.True(page.IsVisible);
        Assert.Equal("https://site.example/membership", page.WebViewModel.BrowserUri);
        Assert.Null(page.ErrorMessage);
        Assert.Equal(875, page.WebViewModel.Width);

        // The page's own close button goes the way of the close command.
        ((PromoWebSettings)page.WebBrowserSettings).CefJsObjectCallBack.close();

        // The page's close callback publishes HideWebScreen once and hides the view model.
        Assert.Equal(1, hidden);
        Assert.False(page.IsVisible);
    }

    [Fact]
    public void WebPageWithoutAnAddressShowsTheOfflineMessage()
    {
        // The referral address is empty.
        var urls = SmallPartsTests.Fake<IOnlineUrls>.Create().Returns("Referral", "");
        var licence = SmallPartsTests.Fake<ILicenseChecker>.Create().Returns("GetUserToken", "token");
        var page = new ReferralViewModel(SmallPartsTests.Fake<IAccountManager>.Create().Object, new EvderiaAPIHelper(urls.Object),
            SmallPartsTests.Fake<IDialogCreator>.Create().Object, SmallPartsTests.CreateEvents(), licence.Object);

        // Entering with no address sets an error message and leaves the browser address empty.
        page.OnNavigateTo();

        Assert.NotNull(page.ErrorMessage);
        Assert.True(string.IsNullOrEmpty(page.WebViewModel.BrowserUri));
    }

    [Fact]
    public void OnboardingPageClosesWhenItsPageAsks()
    {
        var urls = SmallPartsTests.Fake<IOnlineUrls>.Create().Returns("MenuHelpOnboarding", "https://site.example/onboarding");
        var events = SmallPartsTests.CreateEvents();
        int hidden = 0;
        events.GetEvent<HideWebScreen>().Subscribe(() => hidden++);
        var page = new OnboardingPageViewModel(SmallPartsTests.Fake<IAccountManager>.Create().Object, new EvderiaAPIHelper(urls.Object),
            SmallPartsTests.Fake<IDialogCreator>.Create().Object, events, urls.Object);
        page.OnNavigateTo();
        // Entering loads the onboarding address into the browser.
        Assert.Equal("https://site.example/onboarding", page.WebViewModel.BrowserUri);

        ((OnboardingWebViewWebSettings)page.WebBrowserSettings).CefJsObjectCallBack.closePopup("{}");

        // The page's closePopup callback, given an empty JSON object, publishes HideWebScreen once
        // and hides the page.
        Assert.Equal(1, hidden);
        Assert.False(page.IsVisible);
    }
}
