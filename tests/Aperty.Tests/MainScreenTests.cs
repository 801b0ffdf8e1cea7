/*
 * Tests check the main screen's bottom-bar zoom model and menu, the bottom bar's enable rules, the
 * top toolbar's licence block, the tips carousel and the main content view model. Each test uses
 * fakes, temp folders and a fresh Prism event aggregator. Helper classes subclass the program's
 * view-model bases and pass fakes or nulls for the collaborators a test does not read. ImageState
 * records every zoom call so asserts can check calls in their order. Several tests replace
 * process-wide singletons: the command mediator container, IOContainer and the static DAM
 * settings. The "IOContainer" collection keeps xUnit from running these tests in parallel with the
 * rest of that collection.
 */
using Common.Core.DataModels;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Settings;
using Common.Web.Helpers;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Interfaces.Onboarding;
using FenteNo.DAM.Core.Settings;
using FenteNo.UI.ViewModels.MainContent;
using TalleLin.UI.Helpers;
using TalleLin.UI.Models;
using TalleLin.UI.ViewModels.Checklist;
using TalleLin.UI.ViewModels.Help;
using Unity;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.GLImageView.Models;
using Common.Core.Models.Image;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Events.ZoomEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Common.Web.Licensing;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Infrastructure.Interfaces;
using FenteNo.UI.Dialogs;
using FenteNo.UI.Models;
using FenteNo.UI.ViewModels;
using FenteNo.UI.ViewModels.TopToolBar;
using Prism.Events;
using TalleLin.UI.Models.Modes;
using Xunit;

namespace Aperty.Tests;

[Collection("IOContainer")]
public class MainScreenTests
{
    /// <summary>
    /// The view's image state as far as the bottom bar uses it: its zoom and its limits.
    /// </summary>
    private sealed class ImageState : IImageState
    {
        /// <summary>
        /// Each ZoomScaleStepChange call appends its direction, true for in, so a test can assert
        /// the exact order of step calls.
        /// </summary>
        public List<bool> Steps { get; } = new();
        /// <summary>
        /// Records each absolute scale the model sets; an empty list shows that a value was
        /// ignored.
        /// </summary>
        public List<double> Scales { get; } = new();
        public ImageStateInfo ImageStateInfo { get; } = new();
        /// <summary>
        /// Fixed limits: zoom in stops at 12 and zoom out at 0.25, while the fit scale is 0.4; the
        /// tests set ImageStateInfo.Scale against these numbers.
        /// </summary>
        public double MaxZoom => 12;
        public double MinZoom => 0.25;
        public double GetFitToScreenScale() => 0.4;
        public void ZoomScaleStepChange(bool isZoomIn) => Steps.Add(isZoomIn);
        public void ZoomScaleChange(double scale) => Scales.Add(scale);
        public void SetImageLoadState(ImageLoadState state) { }
        public IntPoint GetFlipRotatePixel(IntPoint pixel) => pixel;
        public List<ZoomModeEnum> Modes { get; } = new();
        /// <summary>
        /// Compares the live scale with the fixed fit scale 0.4, so a scale of 1 counts as bigger
        /// and exactly 0.4 does not; the zoom-mode test depends on that boundary.
        /// </summary>
        public bool IsScaleBiggerThanFitToScreen() => ImageStateInfo.Scale > GetFitToScreenScale();
        public void ZoomModeChange(ZoomModeEnum zoomMode) => Modes.Add(zoomMode);
    }

    /// <summary>
    /// Builds the bottom bar's model over a RenderManager whose fake image storage hands out the
    /// recording state; pass a command container to reach the model's commands from the test,
    /// otherwise a fresh one is made.
    /// </summary>
    private static (ImageSettingsModel Model, ImageState State) CreateImageSettingsModel(DAMCommandMediatorContainer commands = null)
    {
        var state = new ImageState();
        var render = new RenderManager();
        // The fake storage answers its ImageState member with the recording state, so zoom calls
        // that go through the render manager land in its lists.
        render.SetupRender(SmallPartsTests.Fake<IImageStorage>.Create().Returns("ImageState", state).Object, null, CancellationToken.None);
        var composers = SmallPartsTests.Fake<IImageComposerStorage>.Create();
        var model = new ImageSettingsModel(new DAMStorage(), render, commands ?? new DAMCommandMediatorContainer(), composers.Object);
        return (model, state);
    }

    [Fact]
    public void TheZoomMenuStepsInAndOutAndSetsTheChosenScaleOnTheImage()
    {
        var (model, state) = CreateImageSettingsModel();
        var menu = new ZoomMenuValuesViewModel();
        // Joined as the bottom bar joins them.
        menu.Zoom += model.ZoomValueChange;
        menu.ZoomIn += model.ZoomIn;
        menu.ZoomOut += model.ZoomOut;
        // These callbacks run from the model back to the menu, keeping the menu's shown value in
        // step with the image.
        model.FitToScreenScaleChanged = menu.SetFitToScreenValue;
        model.ZoomScaleChanged = menu.ZoomScaleChanged;

        // Three button presses must reach the state as steps in order: in, out, in.
        menu.ZoomInCommandExecute();
        menu.ZoomOutCommandExecute();
        menu.ZoomInCommandExecute();
        Assert.Equal(new[] { true, false, true }, state.Steps);

        // Selecting the 50% entry and running the zoom command sets 0.5 as one absolute scale, not
        // as a step.
        menu.ZoomMenuItemSelected = menu.ZoomMenuItemsList.Single(item => item.Name == "50%");
        menu.ZoomCommandExecute();
        Assert.Equal(0.5, Assert.Single(state.Scales));
    }

    [Fact]
    public void SwitchingTheZoomModeFitsACloserZoomToTheViewAndShowsAFittedImageAtFullSize()
    {
        var commands = new DAMCommandMediatorContainer();
        var (_, state) = CreateImageSettingsModel(commands);

        // At scale 1, above the fit scale 0.4, switching picks ToScreen; at exactly 0.4, which is
        // not bigger than the fit scale, it picks Original.
        state.ImageStateInfo.Scale = 1;
        commands.ContentCommands.SwitchZoomMode.Execute();
        state.ImageStateInfo.Scale = 0.4;
        commands.ContentCommands.SwitchZoomMode.Execute();

        Assert.Equal(new[] { ZoomModeEnum.ToScreen, ZoomModeEnum.Original }, state.Modes);
    }

    [Fact]
    public void TheZoomMenuShowsTheTruncatedPercentAndSelectsOnlyAnExactEntry()
    {
        var menu = new ZoomMenuValuesViewModel();
        // 0.25 equals a menu entry, so that entry is selected and the text reads 25%.
        menu.ZoomScaleChanged(0.25);
        Assert.Equal(("25%", "25%"), (menu.ZoomMenuItemSelected?.Name, menu.ZoomValueStr));

        // 0.456 is 45.6 percent and shows as 45%, truncated rather than rounded to 46%; no entry
        // equals it, so none is selected.
        menu.ZoomScaleChanged(0.456);
        Assert.Null(menu.ZoomMenuItemSelected);
        Assert.Equal("45%", menu.ZoomValueStr);

        // Fit to screen matches nothing until the view has told its scale.
        Assert.False(menu.IsFitToScreen(double.NaN));
        // Once the fit value is 0.4, a scale of 0.4 selects the Fit to Screen entry.
        menu.SetFitToScreenValue(0.4);
        menu.ZoomScaleChanged(0.4);
        Assert.True(menu.IsFitToScreen(0.4));
        Assert.Equal("Fit to Screen", menu.ZoomMenuItemSelected.Name);
    }

    [Fact]
    public void AnImageSetUpAtItsFitScaleSelectsFitToScreenInTheZoomMenu()
    {
        // The program's render manager and view state, the bottom bar's model and menu joined after
        // the model is made, as the bar joins them.
        var view = new ImageViewState();
        // The real ImageViewState is used here, so the fit scale comes from the view instead of
        // the fixed numbers of ImageState.
        var render = new RenderManager(view);
        var model = new ImageSettingsModel(new DAMStorage(), render, new DAMCommandMediatorContainer(), SmallPartsTests.Fake<IImageComposerStorage>.Create().Object);
        var menu = new ZoomMenuValuesViewModel();
        model.FitToScreenScaleChanged = menu.SetFitToScreenValue;
        model.ZoomScaleChanged = menu.ZoomScaleChanged;

        // SetupRender runs after the callbacks are joined, so the scale it reports reaches the
        // menu; the test expects Fit to Screen to be selected.
        render.SetupRender(view, null, CancellationToken.None);

        Assert.Equal("Fit to Screen", menu.ZoomMenuItemSelected?.Name);
    }

    [Fact]
    public void TheImageZoomStaysWithinItsLimitsAndIgnoresEmptyValues()
    {
        var (model, state) = CreateImageSettingsModel();
        // 12 equals MaxZoom and refuses zoom in; 0.25 equals MinZoom and still allows zoom out,
        // while 0.2 is below it and refuses.
        state.ImageStateInfo.Scale = 12;
        Assert.False(model.IsCanZoomIn());
        state.ImageStateInfo.Scale = 0.25;
        Assert.True(model.IsCanZoomOut());
        state.ImageStateInfo.Scale = 0.2;
        Assert.False(model.IsCanZoomOut());

        // Zero, a negative value and NaN must all leave Scales empty.
        model.ZoomValueChange(0);
        model.ZoomValueChange(-1);
        model.ZoomValueChange(double.NaN);
        Assert.Empty(state.Scales);
    }

    [Fact]
    public void TheBottomBarEnablesCompareAndZoomByModuleOnboardingAndEvents()
    {
        var events = SmallPartsTests.CreateEvents();
        // The fake's replies read this variable, so changing it before a publish changes what the
        // navigation manager reports.
        NavigationToViewEnum current = NavigationToViewEnum.Crop;
        var navigation = SmallPartsTests.Fake<INavigationManager>.Create();
        navigation.Replies["GetCurrentModule"] = _ => current;
        navigation.Replies["IsCurrentModule"] = args => (NavigationToViewEnum)args[0] == current;
        var model = new SettingsToolbarEnableModel(events, new SettingsBarStateManager(), navigation.Object, new PluginHelper(),
            new DAMCommandMediatorContainer(), null);
        // In Crop, quick compare is off.
        Assert.False(model.GetIsImageQuickCompareCanExecute());

        var previews = new List<bool>();
        model.QuickPreviewVisibilityChangedAction += previews.Add;
        // Moving to SingleImageView and publishing the module event turns quick compare on and
        // raises the preview action once, with true.
        current = NavigationToViewEnum.SingleImageView;
        events.GetEvent<NavigationToModuleEvent>().Publish(current);
        Assert.True(model.GetIsImageQuickCompareCanExecute());
        Assert.Equal(new[] { true }, previews);

        // Onboarding turns quick compare off, and navigation leaves it so.
        model.SetEnabledForOnboarding(true);
        Assert.False(model.GetIsImageQuickCompareCanExecute());
        current = NavigationToViewEnum.SingleImageView;
        events.GetEvent<NavigationToModuleEvent>().Publish(current);
        Assert.False(model.GetIsImageQuickCompareCanExecute());

        // ZoomEnabled and IsCanIncreaseScaleChangedEvent each raise ZoomInCanExecuteAction, which
        // gives the count of 2; zoom stays executable even though increase is reported false.
        int zoomInRaised = 0;
        model.ZoomInCanExecuteAction += () => zoomInRaised++;
        events.GetEvent<ZoomEnabled>().Publish(true);
        events.GetEvent<IsCanIncreaseScaleChangedEvent>().Publish(false);
        Assert.True(model.GetIsZoomCanExecute());
        Assert.Equal(2, zoomInRaised);
    }

    private sealed class Toolbar : TopToolbarViewModelBase
    {
        /// <summary>
        /// The toolbar tests vary only navigation, events, the licence checker and the projects
        /// storage's folder; the other base arguments are fakes, nulls or plain instances.
        /// </summary>
        public Toolbar(IEventAggregator events, INavigationManager navigation, ILicenseChecker licenseChecker, string dataFolder)
            : base(SmallPartsTests.Fake<INodeManager>.Create().Object,
                navigation,
                events,
                null,
                SmallPartsTests.Fake<IRightPanelNavigationModel>.Create().Object,
                SmallPartsTests.Fake<ITopBarButtonsStateManager>.Create().Object,
                new SettingsBarStateManager(),
                new PluginHelper(),
                SmallPartsTests.Fake<Common.Core.Interfaces.Instruments.IInstrumentCollapser>.Create().Object,
                SmallPartsTests.Fake<FenteNo.Core.Interfaces.Tutorial.IHintExecutor>.Create().Object,
                null,
                new DAMStorage(),
                null,
                new ProjectsStorage(SmallPartsTests.Fake<IDAMPathsProvider>.Create().Returns("GetStateSettingsDirectoryPath", dataFolder).Object),
                new UpdateDialog(),
                licenseChecker,
                SmallPartsTests.Fake<IApplicationInfo>.Create().Object)
        {
        }
    }

    private static (Toolbar Toolbar, EventAggregator Events) CreateToolbar(ILicenseChecker licenseChecker)
    {
        // The command container is process-wide, so each toolbar gets a fresh DAM registration
        // instead of one left by an earlier test.
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        var events = SmallPartsTests.CreateEvents();
        var navigation = SmallPartsTests.Fake<INavigationManager>.Create().Returns("GetCurrentModule", NavigationToViewEnum.Gallery);
        // A unique temp path for each call keeps the projects storage of separate tests apart;
        // nothing here creates the folder.
        string dataFolder = Path.Combine(Path.GetTempPath(), "aperty-tests-" + Guid.NewGuid().ToString("N"));
        return (new Toolbar(events, navigation.Object, licenseChecker, dataFolder), events);
    }

    [Fact]
    public void TheToolbarEnablesTheLibraryAndSingleButtonsOnlyInEditAndGallery()
    {
        var (toolbar, events) = CreateToolbar(new LicenseChecker());

        // Edit and Gallery enable the library and single buttons and Crop disables them; Gallery
        // also checks the gallery button and sets the header to All projects.
        events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Edit);
        Assert.True(toolbar.IsGallerySingleButtonsEnabled);
        events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Crop);
        Assert.False(toolbar.IsGallerySingleButtonsEnabled);
        events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Gallery);
        Assert.True(toolbar.IsGallerySingleButtonsEnabled);
        Assert.True(toolbar.IsGalleryButtonChecked);
        Assert.Equal("All projects", toolbar.ProjectHeader);
    }

    [Fact]
    public void TheRefusingLicenceBlocksTheToolbarAndOffersThePurchaseUntilTheTrialChanges()
    {
        var (toolbar, events) = CreateToolbar(new LicenseChecker());
        int purchases = 0;
        events.GetEvent<ShowPurchase>().Subscribe(() => purchases++);
        Assert.True(toolbar.IsProjectsModeEnabled);

        // The test expects a plain LicenseChecker to block the toolbar after navigation to
        // Settings: project mode and right-panel buttons go off and the purchase offer shows.
        events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Settings);
        Assert.True(toolbar.IsBlockedByLicense);
        Assert.False(toolbar.IsProjectsModeEnabled);
        Assert.False(toolbar.IsRightPanelModeButtonsEnabled);
        Assert.True(toolbar.PurchaseVisible);
        Assert.True(toolbar.IsPurchaseButtonVisible);
        Assert.False(toolbar.IsTrial);

        // The purchase command publishes ShowPurchase exactly once.
        toolbar.PurchaseCommand.Execute();
        Assert.Equal(1, purchases);

        // Edit enables the library and single buttons, but the block masks them.
        events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Edit);
        Assert.False(toolbar.IsGallerySingleButtonsEnabled);

        // TrialChanged lifts the block, and the buttons that Edit enabled show again.
        events.GetEvent<TrialChanged>().Publish();
        Assert.False(toolbar.IsBlockedByLicense);
        Assert.True(toolbar.IsGallerySingleButtonsEnabled);
        // Still not activated: the purchase stays offered.
        Assert.True(toolbar.PurchaseVisible);
    }

    [Fact]
    public void TheTipsCarouselShowsEveryTipOnceInARandomOrderFromTheFirst()
    {
        // Six distinct tips, so the order-free comparison shows that each appears exactly once.
        var tips = new List<string> { "Tip one", "Tip two", "Tip three", "Tip four", "Tip five", "Tip six" };
        var carousel = new GenerativeTipsViewModel(SmallPartsTests.Fake<IOnlineUrls>.Create().Object, null, tips);
        int shown = 0;
        carousel.TipsShowed += () => shown++;

        carousel.StartShow();
        try
        {
            // StartShow raises TipsShowed once and starts at index 0.
            Assert.Equal(1, shown);
            Assert.Equal(0, carousel.SelectedIndex);
            Assert.Equal(6, carousel.MaxCountTips);
            // Sorting both sides ignores the random order of the shown tips.
            Assert.Equal(tips.OrderBy(tip => tip), carousel.Tips.OrderBy(tip => tip));

            // A second StartShow must not add tips again; the count stays at 6.
            carousel.StartShow();
            Assert.Equal(6, carousel.Tips.Count);
        }
        finally
        {
            // FinishShow runs even when an assert fails, so the started show is always stopped.
            carousel.FinishShow();
        }
    }

    /// <summary>
    /// The edit panel, as the right panel's navigation shows it for an open image.
    /// </summary>
    private sealed class RightPanel : BaseRightPanelNavigationModel
    {
        /// <summary>
        /// The fake view completes OnNavigateToAsync at once, so navigating to the panel does not
        /// wait.
        /// </summary>
        private readonly IView _develop = SmallPartsTests.Fake<IView>.Create().Returns("OnNavigateToAsync", Task.CompletedTask).Object;

        public RightPanel(IEventAggregator events)
            : base(events, null)
        {
        }

        /// <summary>
        /// The base takes its view from GetView; returning the one field keeps the same view on
        /// every call.
        /// </summary>
        protected override IView GetView() => _develop;
    }

    private sealed class MainContent : BaseMainContentViewModel
    {
        /// <summary>
        /// Most collaborators are null or fakes; the tests read only panel visibility, the web
        /// view, and the onboarding and checklist state.
        /// </summary>
        public MainContent(L5MainContentModel model, INavigationModel navigation, IEventAggregator events, IOnboardingService onboarding,
            ProjectsStorage projects, IChecklistService checklist)
            : base(model, navigation, SmallPartsTests.Fake<Common.Infrastructure.Interfaces.ViewModels.ITopToolbarViewModel>.Create().Object,
                null, null, null, null, new RightPanel(events), onboarding, SmallPartsTests.Fake<IPluginManager>.Create().Object,
                SmallPartsTests.Fake<IWindowHelper>.Create().Object, events, new EvderiaAPIHelper(null), null,
                SmallPartsTests.Fake<IImageComposerStorage>.Create().Object, new DAMStorage(), projects, null, null, checklist)
        {
        }
    }

    /// <summary>
    /// The main screen's view model as the start joins it: its model, the right panel's navigation,
    /// the panels' visibility manager and the checklist on the program's event aggregator. The
    /// module's own views are WPF's, which cannot load here.
    /// </summary>
    private sealed class MainScreen : IDisposable
    {
        public readonly EventAggregator Events = SmallPartsTests.CreateEvents();
        public readonly SmallPartsTests.Fake<INavigationModel> Navigation = SmallPartsTests.Fake<INavigationModel>.Create();
        public readonly ChecklistProgressTracker Checklist;
        public readonly MainContent ViewModel;
        private readonly DAMPanelsVisibilityManager _panels;
        /// <summary>
        /// Each screen gets its own fresh temp folder for settings and projects; Dispose deletes
        /// it.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("aperty-main-").FullName;

        public MainScreen()
        {
            // The container that holds this screen's aggregator replaces the process-wide
            // IOContainer, so code that resolves events through it shares the aggregator the test
            // publishes on.
            CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(Events);
            container.RegisterInstance(SmallPartsTests.Fake<IImageComposerStorage>.Create().Object);
            IOContainer.Init(container);
            var settings = new CommonSettings(Path.Combine(_folder, "common.json"));
            // Settings load from this screen's folder, where no common.json exists yet.
            settings.Load();
            // The tracker and the checklist service share these settings and this tracker, so a
            // step the view model completes shows in Checklist.
            Checklist = new ChecklistProgressTracker(Events, settings, SmallPartsTests.Fake<IPluginHelper>.Create().Object);
            var storage = new DAMStorage();
            _panels = new DAMPanelsVisibilityManager(storage, null, new L5PanelsVisibilitySettings(), null, Events, null, null, null, null,
                null, null, null, new DAMLoader(storage, SmallPartsTests.Fake<IImageComposerCreator>.Create().Object));
            var paths = SmallPartsTests.Fake<IDAMPathsProvider>.Create().Returns("GetStateSettingsDirectoryPath", _folder);
            ViewModel = new MainContent(new L5MainContentModel(null, null, null, null, null, null, null, null, null, null, null),
                Navigation.Object, Events, new FenteNo.DAM.Core.Onboarding.OnboardingService(), new ProjectsStorage(paths.Object), new ChecklistService(settings, Checklist));
        }

        /// <summary>
        /// Shows the module as the main navigation model does: the module event, the view, then the
        /// panels.
        /// </summary>
        public async Task NavigateAsync(NavigationToViewEnum module)
        {
            await NavigationManager.Instance.NavigateToModuleAsync(module);
            Events.GetEvent<NavigationToModuleEvent>().Publish(module);
            // The raised argument is a bare object; the test only needs the event to fire.
            Navigation.Raise("CurrentViewChanged", new object());
            _panels.OnNavigateToModule(module);
        }

        /// <summary>
        /// Removes the folder and all it holds; tests dispose the screen through using
        /// declarations.
        /// </summary>
        public void Dispose() => Directory.Delete(_folder, true);
    }

    [Fact]
    public async Task TheEditPanelAndFilmStripShowWhenTheFirstImageOpensAndTheCatalogPanelInTheLibrary()
    {
        using var screen = new MainScreen();
        await screen.ViewModel.Init();

        // Gallery shows the catalog panel; AdjustView then shows the edit panel and the film strip
        // and hides the catalog.
        await screen.NavigateAsync(NavigationToViewEnum.Gallery);
        Assert.True(screen.ViewModel.CatalogPanelIsVisible);
        await screen.NavigateAsync(NavigationToViewEnum.AdjustView);

        Assert.True(screen.ViewModel.RightPanelIsVisible);
        Assert.True(screen.ViewModel.StripePanelIsVisible);
        Assert.False(screen.ViewModel.CatalogPanelIsVisible);
    }

    [Fact]
    public async Task TheHelpPagesCloseButtonTakesThePageAwayFromTheMainContent()
    {
        using var screen = new MainScreen();
        await screen.ViewModel.Init();
        // The fake URL provider answers MenuHelpShortcuts with a fixed address, which the page's
        // web view model must show.
        var urls = SmallPartsTests.Fake<IOnlineUrls>.Create().Returns("MenuHelpShortcuts", "https://site.example/shortcuts");
        var page = new ShortcutsPageViewModel(SmallPartsTests.Fake<Common.Core.Interfaces.IAccountManager>.Create().Object,
            new EvderiaAPIHelper(urls.Object), SmallPartsTests.Fake<IDialogCreator>.Create().Object, screen.Events, urls.Object);
        // The help view's stand-in: the page is its data context, and it enters and leaves the page.
        var view = SmallPartsTests.Fake<IView>.Create().Returns("DataContext", page);
        // The fake view forwards entering and leaving to the page, so the page follows the main
        // content's navigation.
        view.Replies["OnNavigateToAsync"] = _ =>
        {
            page.OnNavigateTo();
            return Task.CompletedTask;
        };
        view.Replies["OnNavigateFrom"] = _ =>
        {
            page.OnNavigateFrom();
            // OnNavigateFrom has no result, so the reply is null.
            return null;
        };

        // Raising WebViewChanged on the navigation fake puts the view into the main content's
        // WebView.
        screen.Navigation.Raise("WebViewChanged", view.Object);
        Assert.Same(view.Object, screen.ViewModel.WebView);
        // The address that the page's web control shows.
        Assert.Equal("https://site.example/shortcuts", page.WebViewModel.BrowserUri);
        // Closing must clear WebView, leave the view exactly once and hide the page.
        page.CloseCommand.Execute();

        Assert.Null(screen.ViewModel.WebView);
        Assert.Equal(1, view.Count("OnNavigateFrom"));
        Assert.False(page.IsVisible);
    }

    [Fact]
    public async Task TheFirstVisitToTheLibraryShowsTheOnboardingAndItsEndTicksTheImportStep()
    {
        using var screen = new MainScreen();
        await screen.ViewModel.Init();
        // The static flag is set after Init, just before the first library visit, so onboarding
        // shows on that visit.
        SettingsProvider.DAMSettings.IsNeedShowOnboardingOnStart = true;

        await screen.NavigateAsync(NavigationToViewEnum.Gallery);
        Assert.True(screen.ViewModel.IsOnboardingStartPage);
        Assert.False(screen.Checklist.IsStepCompleted(ChecklistStepType.ImportFirstImage));
        // Closing onboarding is what completes the import step.
        screen.ViewModel.CloseOnboardingCommand.Execute();
        Assert.True(screen.Checklist.IsStepCompleted(ChecklistStepType.ImportFirstImage));

        // Later visits open the checklist at once.
        using var later = new MainScreen();
        await later.ViewModel.Init();
        await later.NavigateAsync(NavigationToViewEnum.Gallery);
        Assert.True(later.Checklist.IsStepCompleted(ChecklistStepType.ImportFirstImage));
    }
}
