/*
 * Tests that drive the shell's toolbar and settings state managers, the panels-visibility manager,
 * the EXIF panel, the hint executor and a few helpers through a Prism event aggregator and the
 * program-wide command mediator container. Each test builds its own aggregator with CreateEvents
 * from SmallPartsTests. Where commands are involved, it registers a new
 * DAMCommandMediatorContainer in CommandMediatorContainer.Instance before building the object
 * under test. Interfaces a test does not exercise are filled with Fake<T> proxies that answer per
 * member name. A test publishes an event, executes a command or calls a method, then asserts on
 * the flags, published values, formatted text or recorded calls that follow.
 */
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.LayersEvents;
using Common.Infrastructure.Events.PanelsVisibility;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Interfaces.ViewModels;
using Common.Infrastructure.Mediators;
using Common.Web.Interfaces;
using Common.Web.Licensing;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Infrastructure.ViewModels.Locators;
using FenteNo.TopBar.Models;
using TalleLin.UI.Converters;
using TalleLin.UI.Helpers;
using TalleLin.UI.Models;
using TalleLin.UI.Models.Modes;
using TalleLin.UI.Models.TopToolbar;
using TalleLin.UI.Models.Tutorial;
using TalleLin.UI.ViewModels.RightPanel.Library;
using Xunit;
using static Aperty.Tests.SmallPartsTests;

namespace Aperty.Tests;

/// <summary>
/// Part 005's shell: the top bar's and settings bar's enablement tables, the modes that hide the
/// side panels, the EXIF text, the smart filter's name, the tutorial's hint executor, the export
/// menu's model and the next free name. The command mediators are
/// program-wide, so these tests run in the container's collection.
/// </summary>
[Collection("IOContainer")]
public class ShellUiTests
{
    /// <summary>
    /// Builds a TopToolbarEnabledModel over the real L5TopBarButtonsStateManager, so the tests
    /// below check the shipped tables rather than a scripted SetState. The fake navigation manager
    /// reports Gallery as the current module until a test publishes another module; the plugin
    /// helper answers the given flag.
    /// </summary>
    private static TopToolbarEnabledModel CreateToolbar(EventAggregatorHolder holder, bool isPhotoshopPlugin = false)
    {
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        var plugin = Fake<IPluginHelper>.Create().Returns("IsPhotoshopPlugin", isPhotoshopPlugin);
        var navigation = Fake<INavigationManager>.Create().Returns("GetCurrentModule", NavigationToViewEnum.Gallery);
        return new TopToolbarEnabledModel(plugin.Object, navigation.Object, holder.Events,
            Fake<IRightPanelNavigationModel>.Create().Object, new L5TopBarButtonsStateManager());
    }

    /// <summary>
    /// Holds one aggregator so that CreateToolbar and the test body publish and subscribe on the
    /// same instance.
    /// </summary>
    private sealed class EventAggregatorHolder
    {
        public readonly Prism.Events.EventAggregator Events = CreateEvents();
    }

    /// <summary>
    /// Each NavigationToModuleEvent makes the toolbar reapply the table for that module, so every
    /// group of asserts reads only the state left by the latest publish. Develop enables share and
    /// full screen but not search, Crop disables share and full screen, and GenOutpaint enables
    /// share and search.
    /// </summary>
    [Fact]
    public void TheTopBarFollowsTheTableOfTheModuleNavigatedTo()
    {
        var holder = new EventAggregatorHolder();
        var toolbar = CreateToolbar(holder);

        holder.Events.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Publish(NavigationToViewEnum.Develop);
        Assert.True(toolbar.GetIsShareCanExecute());
        Assert.True(toolbar.GetIsFullScreenModeCanExecute());
        Assert.False(toolbar.GetIsSearchCanExecute());

        holder.Events.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Publish(NavigationToViewEnum.Crop);
        Assert.False(toolbar.GetIsShareCanExecute());
        Assert.False(toolbar.GetIsFullScreenModeCanExecute());

        holder.Events.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Publish(NavigationToViewEnum.GenOutpaint);
        Assert.True(toolbar.GetIsShareCanExecute());
        Assert.True(toolbar.GetIsSearchCanExecute());
    }

    [Fact]
    public void TheTopBarTableSetsDefaultsFirstHidesCropInPhotoshopAndLeavesOnboardingAlone()
    {
        var manager = new L5TopBarButtonsStateManager();

        // Both flags start true so the test can see which flags SetState overwrites and which it
        // leaves alone. For Filters, left-panel visibility is forced off while the crop and
        // panels-view flags come on.
        var state = new TopBarButtonsState { IsAllButtonEnabled = true, IsLeftPanelVisible = true };
        manager.SetState(NavigationToViewEnum.Filters, state, false);
        Assert.False(state.IsCatalogNavigationEnabled);
        Assert.True(state.IsEnabledCrop && state.IsPanelsViewButtonVisible && state.IsCropButtonVisible);
        Assert.False(state.IsLeftPanelVisible);

        // A view of the defaults only: the editing flags go back, the others stay as they were.
        manager.SetState(NavigationToViewEnum.Settings, state, true);
        Assert.True(state.IsCatalogNavigationEnabled && state.IsEnabledShare && state.IsRightPanelModuleChangeEnabled);
        Assert.False(state.IsEnabledCrop || state.IsPanelsViewButtonVisible || state.IsCropButtonVisible);
        Assert.True(state.IsAllButtonEnabled);

        // Settings had just turned right-panel module change on, so a false value here shows that
        // WebViewAdditional's table turns it off.
        manager.SetState(NavigationToViewEnum.WebViewAdditional, state, false);
        Assert.False(state.IsRightPanelModuleChangeEnabled);

        // Share starts false. With IsOnboardingMode set, Develop's table does not switch share,
        // full screen or catalog navigation on, although the first test shows Develop's table
        // enabling share and full screen.
        var onboarding = new TopBarButtonsState { IsOnboardingMode = true, IsEnabledShare = false };
        manager.SetState(NavigationToViewEnum.Develop, onboarding, false);
        Assert.False(onboarding.IsEnabledShare || onboarding.IsFullScreenEnabled || onboarding.IsCatalogNavigationEnabled);
    }

    [Fact]
    public void TheSettingsBarTurnsQuickCompareOffWhileCroppingOrMaskingAndLeavesOnboardingAlone()
    {
        var manager = new SettingsBarStateManager();
        var state = new SettingsButtonsState();

        // Develop turns quick compare on first, so the first loop pass shows a real change from
        // true to false. The later passes start from false and show that the flag stays off.
        manager.SetState(NavigationToViewEnum.Develop, state, false);
        Assert.True(state.IsEnabledQuickCompare);
        foreach (var view in new[] { NavigationToViewEnum.Crop, NavigationToViewEnum.RotateCrop, NavigationToViewEnum.LayerMask })
        {
            manager.SetState(view, state, false);
            Assert.False(state.IsEnabledQuickCompare);
        }

        // Onboarding mode stops Develop from enabling quick compare.
        var onboarding = new SettingsButtonsState { IsOnboardingMode = true };
        manager.SetState(NavigationToViewEnum.Develop, onboarding, false);
        Assert.False(onboarding.IsEnabledQuickCompare);
    }

    [Fact]
    public void TheListedModesHideTheSidePanelsAndLeavingThemBringsThemBack()
    {
        var holder = new EventAggregatorHolder();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        // Only the settings and the aggregator are supplied. The nulls show that
        // OnNavigateToModule does not reach the other services for these modules.
        var manager = new DAMPanelsVisibilityManager(null, null, new L5PanelsVisibilitySettings(), null, holder.Events,
            null, null, null, null, null, null, null, null);
        var filmStrip = new List<bool>();
        var rightPanel = new List<bool>();
        holder.Events.GetEvent<FilmStripVisibilityChanged>().Subscribe(filmStrip.Add);
        holder.Events.GetEvent<RightPanelVisibilityChanged>().Subscribe(rightPanel.Add);

        // Each navigation publishes one value on each visibility event: false for a mode listed in
        // ModesToHidePanels, true otherwise. Develop, AIMask, EditPresetMode, Develop therefore
        // give true, false, false, true for both the film strip and the right panel.
        manager.OnNavigateToModule(NavigationToViewEnum.Develop);
        manager.OnNavigateToModule(NavigationToViewEnum.AIMask);
        manager.OnNavigateToModule(NavigationToViewEnum.EditPresetMode);
        manager.OnNavigateToModule(NavigationToViewEnum.Develop);

        Assert.Equal(new[] { true, false, false, true }, filmStrip);
        Assert.Equal(new[] { true, false, false, true }, rightPanel);
        // Develop must not be in the list, because the first and last expected entries depend on
        // it.
        Assert.DoesNotContain(NavigationToViewEnum.Develop, new L5PanelsVisibilitySettings().ModesToHidePanels);
    }

    [Fact]
    public async Task TheMainViewCommandsSwitchBetweenTheGalleryAndTheEditorWhichOpensTheSelectedImageOrTellsItIsUnavailable()
    {
        var holder = new EventAggregatorHolder();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        var navigation = new NavigationManager();
        var creator = Fake<IImageComposerCreator>.Create();
        var storage = new DAMStorage();
        var manager = new DAMPanelsVisibilityManager(storage, null, new L5PanelsVisibilitySettings(), navigation, holder.Events,
            null, null, null, null, null, null, null, new DAMLoader(storage, creator.Object));
        // The manager is wired to the real NavigationManager through NavigationStarted, so every
        // command that navigates also reaches OnNavigateToModule.
        navigation.NavigationStarted += module =>
        {
            manager.OnNavigateToModule(module);
            return Task.CompletedTask;
        };
        var commands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();
        var masking = new List<bool>();
        holder.Events.GetEvent<MaskingVisibilityChanged>().Subscribe(masking.Add);

        // With no selected image, ShowEdit cannot execute.
        Assert.False(commands.PanelsVisibilityCommands.ShowEdit.CanExecute());
        // The selected image's path is reported as accessible. Open then has the DAMLoader create
        // an image composer, which happens asynchronously.
        storage.SelectedModel = Fake<IDAMImageModel>.Create().Returns("GetIsPathAccessible", true).Object;
        commands.FilesCommands.Open.Execute();
        // Polls up to 200 times at 10 ms, about 2 seconds, until the composer creation has been
        // recorded, so the asserts do not race the loader.
        for (int wait = 0; wait < 200 && creator.Count("CreateImageComposer") == 0; wait++)
        {
            await Task.Delay(10);
        }

        Assert.True(navigation.IsCurrentModule(NavigationToViewEnum.AdjustView));
        // The composer is created for the selected model, which is passed as the first argument.
        Assert.Same(storage.SelectedModel, creator.Last("CreateImageComposer")[0]);
        commands.PanelsVisibilityCommands.ShowProjectsView.Execute();
        Assert.True(navigation.IsCurrentModule(NavigationToViewEnum.Gallery));
        // This fake has no reply for GetIsPathAccessible, so the proxy answers false and ShowEdit
        // goes to LostImage instead of the editor.
        storage.SelectedModel = Fake<IDAMImageModel>.Create().Object;
        commands.PanelsVisibilityCommands.ShowEdit.Execute();
        Assert.True(navigation.IsCurrentModule(NavigationToViewEnum.LostImage));
        // An accessible video takes ShowEdit to VideoView rather than AdjustView.
        storage.SelectedModel = Fake<IDAMImageModel>.Create().Returns("GetIsPathAccessible", true).Returns("IsVideo", true).Object;
        commands.PanelsVisibilityCommands.ShowEdit.Execute();
        Assert.True(navigation.IsCurrentModule(NavigationToViewEnum.VideoView));
        // ShowMasking toggles: two executions publish true and then false on
        // MaskingVisibilityChanged.
        commands.PanelsVisibilityCommands.ShowMasking.Execute();
        commands.PanelsVisibilityCommands.ShowMasking.Execute();
        Assert.Equal(new[] { true, false }, masking);
    }

    /// <summary>
    /// A fake image carrying the values the EXIF panel formats. Its size of 1536 bytes shows as
    /// "1.5 KB" because 1536 / 1024 = 1.5.
    /// </summary>
    private static IDAMImageModel CreateImage(ImageAttributesModel attributes) =>
        Fake<IDAMImageModel>.Create()
            .Returns("ImageAttributesModel", attributes)
            .Returns("Width", 6000).Returns("Height", 4000)
            .Returns("Size", 1536L)
            .Returns("GetFileName", "IMG_0001.CR3")
            .Returns("IsRaw", true).Object;

    [Fact]
    public void TheExifPanelShowsTheSelectedImagesCameraLensAndExposure()
    {
        var holder = new EventAggregatorHolder();
        var storage = new DAMStorage();
        var exif = new ExifInfoViewModel(storage, holder.Events, Fake<IPluginManager>.Create().Object);
        // With no selected image, the panel shows a placeholder file name.
        Assert.Equal("No Image Selected", exif.FileName);

        var image = CreateImage(new ImageAttributesModel
        {
            CameraName = "Canon ", CameraModel = "Canon EOS R5", LensMaker = "Canon", LensPrettyName = "RF 24-70mm",
            ISO = 400, Aperture = 5.6f, ExposureValue = 0.33f, FocalLength = 35, ShutterSpeed = 0.004
        });
        // The selection is stored before publishing, because the panel ignores updates for any
        // image other than the selected one (see the next test).
        storage.SelectedModel = image;
        holder.Events.GetEvent<SelectedImageModelUpdated>().Publish(image);

        Assert.Equal("IMG_0001.CR3", exif.FileName);
        // The camera model already contains the maker, so the full name is the model alone. The
        // lens name joins the maker and the pretty name with a space.
        Assert.Equal("Canon EOS R5", exif.CameraFullName);
        Assert.Equal("Canon RF 24-70mm", exif.LensFullName);
        Assert.Equal("ISO 400", exif.ISO);
        Assert.Equal("ƒ/5.6", exif.Aperture);
        // The exposure is rounded to one decimal (0.33 gives 0.3). The shutter speed 0.004 s is
        // shown as a fraction, since 1 / 0.004 = 250.
        Assert.Equal("0.3 EV", exif.ExposureValue);
        Assert.Equal("35mm", exif.FocalLength);
        Assert.Equal("1/250s", exif.ShutterSpeed);
        Assert.Equal("6000 x 4000", exif.FileDimensions);
        Assert.Equal("1.5 KB", exif.FileSize);
        Assert.True(exif.IsRaw);
    }

    [Fact]
    public void TheExifPanelShowsDashesForMissingValuesAFocalRangeForAnUnnamedLensAndIgnoresOtherImages()
    {
        var holder = new EventAggregatorHolder();
        var storage = new DAMStorage();
        var exif = new ExifInfoViewModel(storage, holder.Events, Fake<IPluginManager>.Create().Object);

        // With no lens name, the lens is described by its focal range. Every other unset value
        // shows as a dash inside its unit.
        var image = CreateImage(new ImageAttributesModel { MinFocalLength = 18, MaxFocalLength = 55 });
        storage.SelectedModel = image;
        holder.Events.GetEvent<SelectedImageModelUpdated>().Publish(image);
        Assert.Equal("Lens: 18 - 55 mm", exif.LensFullName);
        Assert.Equal("ISO -", exif.ISO);
        Assert.Equal("ƒ/ -", exif.Aperture);
        Assert.Equal("- EV", exif.ExposureValue);
        Assert.Equal("-mm", exif.FocalLength);
        Assert.Equal("-s", exif.ShutterSpeed);

        // An update of an image that is not the selected one changes nothing.
        holder.Events.GetEvent<SelectedImageModelUpdated>().Publish(CreateImage(new ImageAttributesModel { ISO = 100 }));
        Assert.Equal("ISO -", exif.ISO);
        // The panel still holds the first image after the update for another image.
        Assert.Same(image, exif.SelectedImage);
    }

    [Fact]
    public void ASmartFilterIsNamedByItsStoredNameAndTheRetouchFilterBySingleImageEdits()
    {
        // The Retouch default filter ignores its stored name and is always shown as "Single Image
        // Edits". A RecentEdits filter shows "Recent Edits" when it has no stored name, and its
        // stored name otherwise.
        var converter = new SmartFilterNameConverter();

        Assert.Equal("Single Image Edits", converter.GetName(new SmartFilterNodeModel(1, DefaultSmartFiltersEnum.Retouch, name: "Retouched")));
        Assert.Equal("Recent Edits", converter.GetName(new SmartFilterNodeModel(2, DefaultSmartFiltersEnum.RecentEdits)));
        Assert.Equal("Last week", converter.GetName(new SmartFilterNodeModel(3, DefaultSmartFiltersEnum.RecentEdits, "week", "Last week")));
    }

    /// <summary>
    /// Fakes and a command container for a HintExecutor. The locator lets a test raise
    /// DevelopCreated, and the tools locker records lock calls. Commands is registered before the
    /// executor is built, and the test sets ShowExport's action on it.
    /// </summary>
    private sealed class Hints
    {
        public readonly Fake<IViewModelsLocator> Locator = Fake<IViewModelsLocator>.Create();
        public readonly Fake<IToolsLocker> ToolsLocker = Fake<IToolsLocker>.Create();
        public readonly DAMCommandMediatorContainer Commands = new();
        public readonly HintExecutor Executor;

        public Hints()
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(Commands);
            // The executor gets its own aggregator, and no test publishes on it.
            Executor = new HintExecutor(Locator.Object, Fake<IRightPanelNavigationModel>.Create().Object, CreateEvents(),
                Fake<ILicenseChecker>.Create().Object, ToolsLocker.Object, Fake<IExtensionsManager>.Create().Object);
        }
    }

    [Fact]
    public void TheHintExecutorReachesTheDevelopPanelOnceItIsCreatedAndRelaysTheUsersSteps()
    {
        var hints = new Hints();
        var develop = Fake<IDevelopViewModel>.Create();

        // Before the develop panel exists, a filter cannot be opened.
        hints.Executor.NavigateToFilter(FilterType.Erase);
        int created = 0;
        hints.Executor.DevelopCreated += () => created++;
        // Raising the locator's DevelopCreated hands the panel to the executor, which raises its
        // own DevelopCreated once.
        hints.Locator.Raise("DevelopCreated", develop.Object);
        Assert.Equal(1, created);

        hints.Executor.NavigateToFilter(FilterType.Erase);
        Assert.Equal(new object[] { FilterType.Erase }, develop.Last("ExpandFilter"));
        Assert.Equal(1, develop.Count("ExpandFilter"));

        var action = Fake<IUserAction>.Create().Object;
        hints.Executor.HookUserChange(FilterType.Erase, action);
        // The user action is passed on as the second argument of the panel's HookUserChange.
        Assert.Same(action, develop.Last("HookUserChange")[1]);

        bool exportShown = false;
        hints.Commands.PanelsVisibilityCommands.ShowExport.ActionExecute = () => exportShown = true;
        hints.Executor.NavigateToExport();
        Assert.True(exportShown);

        hints.Executor.NavigateToEdits();
        // Going to the edits locks the tools of the current composer with true.
        Assert.Equal(new object[] { true }, hints.ToolsLocker.Last("LockToolsForCurrentComposer"));

        var modes = new List<FilterType>();
        string template = null;
        hints.Executor.HookMode += modes.Add;
        hints.Executor.SuggestedTemplateSelected += name => template = name;
        // InstrumentChanged raises HookMode with the filter, and UserSelectSuggestedTemplate
        // raises SuggestedTemplateSelected with the template's name.
        hints.Executor.InstrumentChanged(FilterType.Crop);
        hints.Executor.UserSelectSuggestedTemplate("Golden Hour");
        Assert.Equal(new[] { FilterType.Crop }, modes);
        Assert.Equal("Golden Hour", template);
    }

    [Fact]
    public void TheExportMenuModelRunsTheQuickExportCommandsAndAsksTheirState()
    {
        var commands = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
        var exported = new List<string>();
        commands.FilesCommands.ExportJPEG80.ActionExecute = () => exported.Add("jpeg 80");
        commands.FilesCommands.ExportTIFF16.ActionExecute = () => exported.Add("tiff 16");
        commands.FilesCommands.Email.ActionExecute = () => exported.Add("mail");
        commands.FilesCommands.Export.FunctionCanExecute = () => false;
        // ShareModesModel forwards each quick export to its FilesCommands entry, so the list
        // records them in call order. GetExportImageCanExecute reads Export's FunctionCanExecute,
        // which is set to false here.
        var model = new ShareModesModel(CreateEvents());

        model.ExportJPEG80Image();
        model.ExportTIFF16Image();
        model.ShareMail();

        Assert.Equal(new[] { "jpeg 80", "tiff 16", "mail" }, exported);
        Assert.False(model.GetExportImageCanExecute());
    }

    [Fact]
    public void TheNextNameIsTheFirstFreeNumberedOne()
    {
        // The bare base name is returned only for an empty list. An unrelated name such as
        // "Background" already leads to "Layer 1".
        Assert.Equal("Layer", NextNameHelper.GetNextName(Array.Empty<string>(), "Layer"));
        Assert.Equal("Layer 1", NextNameHelper.GetNextName(new[] { "Background" }, "Layer"));
        // Numbers 1, 2 and 4 are taken, so 3 is the first free one.
        Assert.Equal("Layer 3", NextNameHelper.GetNextName(new[] { "Layer 1", "Layer 2", "Layer 4" }, "Layer"));
    }

    [Fact]
    public void TheMetadataReaderGivesTheWhiteBalanceIconOfTheLightSource()
    {
        // A JPEG whose EXIF tells the light source 10, cloudy: the TIFF header, the first directory
        // with the EXIF directory's place, and the EXIF directory.
        byte[] tiff =
        {
            (byte)'I', (byte)'I', 42, 0, 8, 0, 0, 0,
            1, 0, 0x69, 0x87, 4, 0, 1, 0, 0, 0, 26, 0, 0, 0, 0, 0, 0, 0,
            1, 0, 0x08, 0x92, 3, 0, 1, 0, 0, 0, 10, 0, 0, 0, 0, 0, 0, 0,
        };
        // A GUID in the file name keeps runs from overwriting each other's file.
        string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".jpg");
        // The length byte is computed as 8 plus the table's length, 52 here. Because of the cast
        // to byte, the sum must fit in a byte.
        File.WriteAllBytes(path, [0xFF, 0xD8, 0xFF, 0xE1, 0, (byte)(8 + tiff.Length), .. "Exif\0\0"u8, .. tiff, 0xFF, 0xD9]);
        try
        {
            // The reader gets both the raw light-source value and the icon type mapped from it.
            ImageAttributesModel attributes = FenteNo.DAM.Core.Helpers.ImageFileMetadataReader.ReadAttributes(path, DateTime.Now);

            Assert.Equal(10, attributes.WhiteBalance);
            Assert.Equal(FenteNo.DAM.Core.Enums.WhiteBalanceIconTypeEnum.Cloudy, attributes.WhiteBalanceIconType);
        }
        finally
        {
            // The temporary file is removed even when an assertion fails.
            File.Delete(path);
        }
    }
}
