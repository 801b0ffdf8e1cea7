/*
 * Builds the program's DAM services the way its start does: a Unity container filled by the
 * injection model, with settings files in a temporary folder and fakes for application info,
 * licensing, dialogs and the image composer storage. Each test writes small PPM files, imports
 * them into a catalog under that folder, and drives managers, commands and view models against it.
 * The command mediator container and IOContainer are process-wide singletons that the constructor
 * fills, so every test leans on that shared state. Gallery add and remove events are recorded into
 * two lists so tests can read what the gallery was last told to show or drop. Dispose removes the
 * temporary folder and the per-instance application state folder.
 */
using System.ComponentModel;
using BravoRix.MainContent.Mediators;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.ChecklistEvents;
using Common.Infrastructure.Events.LicenseEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Logics;
using Common.Web.Licensing;
using FenteNo.DAM.Dialogs.ViewModels;
using FenteNo.DAM.TopMenu.ViewModels;
using FenteNo.DAM.Infrastructure.Enums.Import;
using Common.Core.Images.Base;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Images;
using Common.Infrastructure.Mediators;
using Common.Plugin;
using Common.Settings;
using Common.Settings.Application;
using Common.Settings.Trace;
using FenteNo.DAM.AppBase.Models;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Interfaces;
using FenteNo.DAM.Core.Interfaces.Managers;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Models.Nodes;
using FenteNo.DAM.Core.Models.Projects;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using FenteNo.DAM.Infrastructure.DataModels;
using FenteNo.DAM.Infrastructure.Enums;
using FenteNo.DAM.Library.ViewModels;
using FenteNo.DAM.Library.ViewModels.Shortcuts;
using Prism.Events;
using TalleLin.Core.Providers;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The photo manager's core as the start joins it: a catalog in a temporary folder, filled by
/// importing a folder of images, with its nodes, the gallery's selection and the attribute
/// commands. The commands are shared program-wide, so these tests run in the container's
/// collection.
/// </summary>
[Collection("IOContainer")]
public class PhotoManagerTests : IDisposable
{
    /// <summary>
    /// Holds the catalog, both settings files and the imported photos; each test class instance
    /// gets its own folder, which Dispose deletes.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory("aperty-dam-").FullName;
    /// <summary>
    /// A fresh name per instance, so the state-settings directory that L5PathsProvider derives from
    /// it (projects, catalogs) is not shared between tests.
    /// </summary>
    private readonly string _appName = "ApertyTests-" + Guid.NewGuid().ToString("N");
    /// <summary>
    /// Every GalleryImagesAdded payload in arrival order; ShownNames reads only the newest one.
    /// </summary>
    private readonly List<ImagesUpdatedArgs> _shown = new();
    /// <summary>
    /// Every GalleryImagesRemoved payload in order; a test reads the last one to see which images a
    /// filter change dropped.
    /// </summary>
    private readonly List<IReadOnlyCollection<IDAMImageModel>> _removed = new();
    private readonly IUnityContainer _container;
    /// <summary>
    /// The aggregator handed to the injection context; tests subscribe to and publish program
    /// events on it directly.
    /// </summary>
    private readonly EventAggregator _events = SmallPartsTests.CreateEvents();

    /// <summary>
    /// The order matters: InitIOC registers the program's types first, and the RegisterInstance
    /// calls after it replace any earlier registration of those interfaces, since Unity resolves
    /// the last one.
    /// </summary>
    public PhotoManagerTests()
    {
        var paths = new L5PathsProvider(_appName);
        var context = new InjectionModelContext(null, _events, null, paths, new DebugSettingsProvider(paths),
            new ArgumentsProvider(Array.Empty<string>()), new PluginHelper(), false, false);
        _container = new UnityContainer();
        new DAMInjectionModel(context, _container).InitIOC();
        // Both settings objects write JSON inside the temporary folder, so nothing reaches the
        // real user's settings.
        _container.RegisterInstance<IDAMSettings>(new DAMSettings(Path.Combine(_folder, "settings.json")));
        _container.RegisterInstance<ICommonSettings>(new CommonSettings(Path.Combine(_folder, "common.json")));
        _container.RegisterInstance(SmallPartsTests.Fake<IApplicationInfo>.Create().Object);
        _container.RegisterInstance(SmallPartsTests.Fake<ILicenseChecker>.Create().Object);
        _container.RegisterInstance(SmallPartsTests.Fake<IDialogCreator>.Create().Object);
        // No image is open in the editor.
        _container.RegisterInstance(SmallPartsTests.Fake<Common.Infrastructure.ImageProcessing.IImageComposerStorage>.Create().Object);
        // Must happen before any test fetches commands through
        // CommandMediatorContainer.Instance.GetMediator, which is how every command test reaches
        // them.
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        // Gives code that resolves through the static IOContainer the same container the test
        // uses.
        IOContainer.Init(_container);
        // Subscribing through the context's aggregator catches the gallery events that the
        // managers publish.
        context.EventAggregator.GetEvent<GalleryImagesAdded>().Subscribe(_shown.Add);
        context.EventAggregator.GetEvent<GalleryImagesRemoved>().Subscribe(_removed.Add);
    }

    /// <summary>
    /// Each of these properties asks the container again on every use; the tests compare nodes and
    /// catalogs across calls, so they rely on the container handing back the same manager.
    /// </summary>
    private DBManager Db => _container.Resolve<DBManager>();

    private NodeManager Nodes => _container.Resolve<NodeManager>();

    private GalleryManager Gallery => _container.Resolve<GalleryManager>();

    /// <summary>
    /// Opened by ImportAsync and reopened by tests that close the catalog; the "catalog" folder
    /// sits beside "photos".
    /// </summary>
    private string CatalogPath => Path.Combine(_folder, "catalog", "Catalog.json");

    public void Dispose()
    {
        Directory.Delete(_folder, true);
        // A new provider with the same name yields the same state-settings directory that
        // ProjectsStorage and CatalogFilesManager may have written into.
        string appData = new L5PathsProvider(_appName).GetStateSettingsDirectoryPath();
        if (Directory.Exists(appData))
        {
            Directory.Delete(appData, true);
        }
    }

    /// <summary>
    /// A binary Netpbm colour image of the given size.
    /// </summary>
    private static void WriteImage(string path, int width, int height)
    {
        // Creates nested folders so names such as "trip/b.ppm" or a catalog path inside a new
        // folder can be written.
        Directory.CreateDirectory(Path.GetDirectoryName(path)!);
        // The P6 header gives the width, height and a maximum sample of 255, followed by 3 bytes
        // per pixel; for 4 by 3 that is 36 bytes after the header.
        byte[] header = System.Text.Encoding.ASCII.GetBytes($"P6\n{width} {height}\n255\n");
        // Every file gets PPM contents whatever its extension, so "c.nef", "c.jpg" and "notes.txt"
        // hold the same kind of bytes as the .ppm files.
        File.WriteAllBytes(path, header.Concat(new byte[width * height * 3]).ToArray());
    }

    /// <summary>
    /// Opens the catalog, joins the services the start makes, and imports a folder of images.
    /// </summary>
    private async Task<List<DAMImageModel>> ImportAsync(params string[] names)
    {
        // Created even when no names are given, so ImportAsync() with no arguments still opens a
        // catalog and imports an empty folder.
        Directory.CreateDirectory(Path.Combine(_folder, "photos"));
        foreach (string name in names)
        {
            WriteImage(Path.Combine(_folder, "photos", name), 4, 3);
        }

        // Node and attribute managers are resolved only so that they exist before the catalog
        // opens, as at start; the discards keep nothing.
        _ = Nodes;
        _ = _container.Resolve<AttributesManager>();
        await Db.OpenCatalogAsync(CatalogPath);
        // The cast reaches ImportFolderAsync on the concrete manager, which returns the newly
        // imported images.
        var imported = await ((ImageImportingManager)_container.Resolve<IImageImportingManager>()).ImportFolderAsync(Path.Combine(_folder, "photos"));
        // Sorting by file name makes the result independent of import order: ImportAsync("b.ppm",
        // "a.ppm", "c.ppm") returns a, b, c.
        return imported.Cast<DAMImageModel>().OrderBy(image => image.GetFileName()).ToList();
    }

    private void Select(params IDAMImageModel[] images)
    {
        // The first image becomes the current one; the multiselection is then cleared and refilled
        // with all the given images, including that first one.
        Gallery.SelectImage(images[0], null);
        Gallery.ClearMultiselectedModels();
        Gallery.AddImagesToMultiselectedCollection(images);
    }

    /// <summary>
    /// Throws when no GalleryImagesAdded event has arrived yet, so callers must select a node
    /// first.
    /// </summary>
    private List<string> ShownNames() => _shown.Last().ChildImages.Select(image => image.GetFileName()).ToList();

    /// <summary>
    /// "notes.txt" is written but must not become a catalog image; the rating and flag go through
    /// the selection, while b's rating is set by a tuple without touching the selection. After
    /// close and reopen the attributes and the 4 by 3 size read from the header must survive, and
    /// importing the same folder again must add nothing.
    /// </summary>
    [Fact]
    public async Task AnImportedFolderKeepsItsRatingsAndFlagsWhenTheCatalogIsOpenedAgain()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm", "b.ppm", "notes.txt");
        AttributesCommandManager commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().AttributesCommands;

        Select(images[0]);
        commands.SetRating.Execute(4);
        commands.SetFlag.Execute(ImageFlagType.Flagged);
        commands.SetRatingWithoutSelection.Execute((images[1], 2));
        await Db.CloseCatalogAsync();
        DAMCatalog reopened = await Db.OpenCatalogAsync(CatalogPath);

        Assert.Equal(new[] { "a.ppm", "b.ppm" }, reopened.Images.Select(image => image.GetFileName()).OrderBy(name => name));
        DAMImageModel a = reopened.Images.Single(image => image.GetFileName() == "a.ppm");
        Assert.Equal((4, ImageFlagType.Flagged, 4, 3), (a.Rating, a.ImageFlag, a.Width, a.Height));
        Assert.Equal(2, reopened.Images.Single(image => image.GetFileName() == "b.ppm").Rating);
        Assert.Empty(await ((ImageImportingManager)_container.Resolve<IImageImportingManager>()).ImportFolderAsync(Path.Combine(_folder, "photos")));
    }

    /// <summary>
    /// Flagged a, rated b and trashed c must each appear in their own shortcut, while All Photos
    /// keeps only the two untrashed images under a single year with a single day beneath a single
    /// month. Emptying the trash must delete c from the catalog, leaving two images.
    /// </summary>
    [Fact]
    public async Task TheShortcutsFollowTheImagesAttributesAndTheTrash()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm", "b.ppm", "c.ppm");
        images[0].SetFlag(ImageFlagType.Flagged);
        images[1].SetRating(3);
        Select(images[2]);

        CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().AttributesCommands.MoveToTrash.Execute();

        Assert.Equal(new[] { images[0] }, Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Picked).Images);
        Assert.Equal(new[] { images[1] }, Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Rated).Images);
        Assert.Equal(new[] { images[2] }, Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Trash).Images);
        Assert.Equal(2, Nodes.GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos).GetImagesCount());
        CatalogNodeModel year = Assert.Single(Nodes.GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos).Children);
        CatalogNodeModel day = Assert.Single(Assert.Single(year.Children).Children);
        Assert.Equal(2, day.GetImagesCount());
        Assert.Single(Nodes.GetSmartFilter(DefaultSmartFiltersEnum.RecentAdded).Children.OfType<RecentImportNodeModel>());

        Nodes.EmptyTrash();

        Assert.Equal(2, Db.Catalog.Images.Count);
        Assert.Empty(Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Trash).Images);
    }

    /// <summary>
    /// With ascending file-name sorting the extension breaks ties, so "c.jpg" comes before "c.nef"
    /// and "c.ppm". Stars4 keeps ratings 5 and 4 (b, c.ppm), Stars5 keeps only b, and lowering b to
    /// 1 while Stars5 is on must publish a removal of b. RawOnly hides "c.jpg" because "c.nef"
    /// shares its base name, and "c.jpg" stays typed as Jpg.
    /// </summary>
    [Fact]
    public async Task TheShownNodesImagesAreSortedAndFilteredAsItsSettingsSay()
    {
        List<DAMImageModel> images = await ImportAsync("b.ppm", "a.ppm", "c.ppm", "c.nef", "c.jpg");
        SmartFilterNodeModel allPhotos = Nodes.GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos);
        Nodes.SelectNode(allPhotos);
        images.Single(image => image.GetFileName() == "b.ppm").SetRating(5);
        images.Single(image => image.GetFileName() == "c.ppm").SetRating(4);

        allPhotos.SetSortSettings(new SortSettingsDataModel(SortTypeEnum.FileName, ListSortDirection.Ascending));
        Assert.Equal(new[] { "a.ppm", "b.ppm", "c.jpg", "c.nef", "c.ppm" }, ShownNames());

        allPhotos.SetFilterSettings(FilterTypeEnum.Stars4);
        Assert.Equal(new[] { "b.ppm", "c.ppm" }, ShownNames());

        allPhotos.SetFilterSettings(FilterTypeEnum.Stars5);
        Assert.Equal(new[] { "b.ppm" }, ShownNames());
        images.Single(image => image.GetFileName() == "b.ppm").SetRating(1);
        Assert.Equal("b.ppm", Assert.Single(_removed.Last()).GetFileName());

        allPhotos.SetFilterSettings(FilterTypeEnum.AllPhotos);
        allPhotos.SetRawJpgFilterSettings(RawJpgPairDisplayOptions.RawOnly);
        Assert.Equal(new[] { "a.ppm", "b.ppm", "c.nef", "c.ppm" }, ShownNames());
        Assert.Equal(RawJpgType.Jpg, images.Single(image => image.GetFileName() == "c.jpg").RawJpgType);
    }

    [Fact]
    public async Task RemovingTheCurrentImageMakesTheNextOneCurrentAndLeavesTheSelection()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm", "b.ppm", "c.ppm");
        var inGallery = new List<DAMImageModel>(images);
        var shown = SmallPartsTests.Fake<IRelativeImageModelProvider>.Create();
        // The fake answers GetImageModelRelativeTo(guid, offset) from the test's own list: the
        // image at the found index plus the offset, or null past either end; an unknown guid gives
        // index -1 plus the offset.
        shown.Replies["GetImageModelRelativeTo"] = args => inGallery.ElementAtOrDefault(inGallery.FindIndex(image => image.Guid == (string)args[0]) + (int)args[1]);
        Gallery.ImageSelector = shown.Object;
        // b becomes current, and b and c form the multiselection.
        Select(images[1], images[2]);

        // The provider is asked while b is still in inGallery, so b's index 1 plus 1 gives c; the
        // list is updated only afterwards to match what the gallery would show.
        Gallery.GalleryImagesUpdated(new ImagesUpdatedArgs(new[] { images[1] }, ImagesUpdateModeEnum.Remove));
        inGallery.Remove(images[1]);

        Assert.Same(images[2], Gallery.CurrentSelectedModel);
        Assert.Equal(new IDAMImageModel[] { images[2] }, _container.Resolve<DAMStorage>().MultiselectedModels);
        Assert.Same(images[2], _container.Resolve<DAMStorage>().SelectedModel);

        // Now inGallery is a, c; c is at index 1 and the +1 neighbour (index 2) does not exist,
        // and the assertion expects the image before it, a.
        Gallery.GalleryImagesUpdated(new ImagesUpdatedArgs(new[] { images[2] }, ImagesUpdateModeEnum.Remove));

        Assert.Same(images[0], Gallery.CurrentSelectedModel);
    }

    /// <summary>
    /// A pinned Picked shortcut must come back after reopening as the only user shortcut at the
    /// root, pointing at the same smart filter node. Rated must stay hidden, while All Photos must
    /// be visible again even though it was hidden before closing. Unpinning must clear both the
    /// tree and the catalog's shortcut list.
    /// </summary>
    [Fact]
    public async Task PinnedShortcutsAndHiddenShortcutsStayWithTheCatalog()
    {
        await ImportAsync("a.ppm");
        SmartFilterNodeModel picked = Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Picked);
        picked.AddToShortcuts();
        Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Rated).ChangeVisibility(false);
        Nodes.GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos).ChangeVisibility(false);

        await Db.CloseCatalogAsync();
        await Db.OpenCatalogAsync(CatalogPath);

        UserShortcutNodeModel shortcut = Assert.Single(Nodes.RootNode.Children.OfType<UserShortcutNodeModel>());
        Assert.Same(Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Picked), shortcut.OriginalModel);
        Assert.False(Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Rated).IsVisible);
        Assert.True(Nodes.GetSmartFilter(DefaultSmartFiltersEnum.AllPhotos).IsVisible);

        shortcut.RemoveFromShortcuts();

        Assert.Empty(Nodes.RootNode.Children.OfType<UserShortcutNodeModel>());
        Assert.Empty(Db.Catalog.Shortcuts);
    }

    /// <summary>
    /// Names are handed out as "Project 1", then "Project 2". Renaming to a name already taken or
    /// to whitespace must fail; after renaming the first to "Holidays", "Project 1" is free again.
    /// A second storage built from the same paths must read the same names, and deleting a project
    /// must remove its catalog's folder, which WriteImage created only so that folder exists.
    /// </summary>
    [Fact]
    public void ProjectsAreNamedInTurnAndKeepTheirNamesApart()
    {
        var projects = new ProjectsStorage(new L5PathsProvider(_appName));
        string catalogsFolder = Path.Combine(new L5PathsProvider(_appName).GetStateSettingsDirectoryPath(), "Catalogs");
        string first = Path.Combine(catalogsFolder, "Catalog 1", "Catalog.json");
        WriteImage(first, 1, 1);
        projects.AddProject(first, projects.GetNextAvailableName());
        projects.AddProject(Path.Combine(catalogsFolder, "Catalog 2", "Catalog.json"), projects.GetNextAvailableName());

        Assert.False(projects.RenameProject(first, "Project 2"));
        Assert.False(projects.RenameProject(first, " "));
        Assert.True(projects.RenameProject(first, "Holidays"));
        Assert.Equal("Project 1", projects.GetNextAvailableName());
        Assert.Equal(new[] { "Holidays", "Project 2" }, new ProjectsStorage(new L5PathsProvider(_appName)).Projects.Select(project => project.Name));

        projects.DeleteProject(first);

        Assert.False(Directory.Exists(Path.GetDirectoryName(first)));
        Assert.Equal("Project 2", Assert.Single(projects.Projects).Name);
    }

    /// <summary>
    /// The program's dispatcher with no WPF dispatcher behind it: enough for view models that keep
    /// it and do not call it here.
    /// </summary>
    internal static readonly IDispatcher NoDispatcher = (IDispatcher)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(ApplicationDispatcher));

    /// <summary>
    /// Exposes the protected CreateFavoritesRootNode; the base receives the given node manager,
    /// NoDispatcher, a separate aggregator and null.
    /// </summary>
    private sealed class Library : LibraryViewModelBase
    {
        public Library(INodeManager nodeManager)
            : base(nodeManager, NoDispatcher, new EventAggregator(), null)
        {
        }

        public NodeViewModel CreateTree() => CreateFavoritesRootNode();
    }

    /// <summary>
    /// The fake node manager answers only GetSmartFilter, forwarding to the real one, which is
    /// enough to build the tree. The children must come in the listed order with the pinned Trash
    /// shortcut last. All Photos must count the one image and hold one year node, and Recent Added
    /// (index 3) one import node.
    /// </summary>
    [Fact]
    public async Task TheLibraryTreeHoldsEveryShortcutAndThePinnedOnesInTheirOrder()
    {
        await ImportAsync("a.ppm");
        Nodes.GetSmartFilter(DefaultSmartFiltersEnum.Trash).AddToShortcuts();
        var nodes = SmallPartsTests.Fake<INodeManager>.Create();
        nodes.Replies["GetSmartFilter"] = args => Nodes.GetSmartFilter((DefaultSmartFiltersEnum)args[0]);

        NodeViewModel root = new Library(nodes.Object).CreateTree();

        Assert.Equal(new[]
        {
            typeof(AllPhotosNodeViewModel), typeof(OpenedImagesViewModel), typeof(RecentEditsFolderViewModel), typeof(RecentAddedFolderViewModel),
            typeof(OnThisDayViewModel), typeof(PickedFolderViewModel), typeof(RatedFolderViewModel), typeof(UnflaggedFolderViewModel),
            typeof(TutorialFolderViewModel), typeof(LostEditsViewModel), typeof(TrashFolderViewModel), typeof(SearchNodeViewModel),
            typeof(UserShortcutNodeViewModel),
        }, root.Children.Select(child => child.GetType()));
        Assert.Equal("Trash", root.Children.Last().Caption);
        Assert.Equal(1, root.Children[0].ImagesCount);
        Assert.Single(root.Children[0].Children);
        Assert.Single(root.Children[3].Children);
    }

    [Fact]
    public async Task RecentEditsAreSplitIntoTodayYesterdayTheWeekAndTheMonth()
    {
        await ImportAsync();
        DateTime now = DateTime.Now;
        // Builds an image that carries only a guid and an edit time in Unix seconds, enough for
        // the period split.
        DAMImageModel Edited(DateTime time) => new(new CatalogImageData { Guid = Guid.NewGuid().ToString("N"), EditTime = new DateTimeOffset(time).ToUnixTimeSeconds() }, null);
        DAMImageModel justNow = Edited(now.AddSeconds(-1));
        // Noon of the previous calendar day, so it counts as yesterday whatever the hour of the
        // run.
        DAMImageModel yesterday = Edited(now.Date.AddDays(-1).AddHours(12));
        DAMImageModel daysAgo = Edited(now.AddDays(-3));
        DAMImageModel longAgo = Edited(now.AddDays(-40));
        SmartFilterNodeModel recentEdits = Nodes.GetSmartFilter(DefaultSmartFiltersEnum.RecentEdits);
        recentEdits.AddChildImageModels(new[] { justNow, yesterday, daysAgo, longAgo });

        // The view model splits the Recent Edits node into period children; each is looked up by
        // its smart filter identifier.
        var folder = new RecentEditsFolderViewModel(recentEdits, null, null);

        Dictionary<string, IReadOnlyCollection<IDAMImageModel>> periods = folder.Children.ToDictionary(child => ((SmartFilterNodeModel)child.Model).Identifier, child => child.Model.Images);
        Assert.Contains(justNow, periods["recent_edits_today"]);
        Assert.DoesNotContain(daysAgo, periods["recent_edits_today"]);
        Assert.Equal(new[] { yesterday }, periods["recent_edits_yesterday"]);
        // The week and month periods hold everything edited within them, today's and yesterday's
        // images included; the edit 40 days ago falls in none.
        Assert.Equal(new[] { justNow, yesterday, daysAgo }, periods["recent_edits_week"]);
        Assert.Equal(new[] { justNow, yesterday, daysAgo }, periods["recent_edits_month"]);
    }

    [Fact]
    public async Task PreviewsAreMadeFromTheFileAtTheAskedWidthOncePerEditState()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm");
        var factory = SmallPartsTests.Fake<IPreviewImageFactory>.Create();
        // Every call returns a fresh fake preview, so Assert.Same below can only pass if the
        // second request never reached the factory.
        factory.Replies["CreatePreviewFromFile"] = _ => SmallPartsTests.Fake<IPreviewImage>.Create().Object;
        var previews = new PreviewManager(factory.Object);

        IImagePreviewDataModel first = await previews.GetPreviewAsync(images[0], PreviewSizeEnum.Width300Px, CancellationToken.None);
        IImagePreviewDataModel again = await previews.GetPreviewAsync(images[0], PreviewSizeEnum.Width300Px, CancellationToken.None);

        // The recorded arguments show the preview is made from the image file at 300 pixels with
        // the TopLeftSide orientation.
        Assert.Equal(new object[] { images[0].GetImagePath(), 300, ImageOrientationEnum.TopLeftSide }, factory.Last("CreatePreviewFromFile"));
        Assert.Equal(1, factory.Count("CreatePreviewFromFile"));
        Assert.Same(first.Preview, again.Preview);
        Assert.True(previews.IsPreviewInMemoryCache(images[0], PreviewSizeEnum.Width300Px));
        Assert.False(previews.IsPreviewInMemoryCache(images[0], PreviewSizeEnum.Width600Px));
    }

    /// <summary>
    /// Copy is needed before paste can run; pasting onto b and c gives all three a's state "A".
    /// Syncing with b current copies "B" onto a, and resetting c leaves an empty hash. Events must
    /// arrive as copied, pasted, reset, and the reporter must bracket the paste and the sync each
    /// as Sync, then the reset as Reset.
    /// </summary>
    [Fact]
    public async Task AdjustmentsAreCopiedPastedSyncedAndResetAsEditStatesAndEachBatchIsReported()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm", "b.ppm", "c.ppm");
        var reports = new List<string>();
        var reporter = _container.Resolve<IAdjustmentStatesReporter>();
        reporter.ProcessingStarted += action => reports.Add("start " + action);
        reporter.ProcessingFinished += action => reports.Add("end " + action);
        var told = new List<string>();
        _events.GetEvent<AdjustmentPasted>().Subscribe(() => told.Add("pasted"));
        _events.GetEvent<AdjustmentCopiedStateChanged>().Subscribe(() => told.Add("copied"));
        _events.GetEvent<AdjustmentReset>().Subscribe(() => told.Add("reset"));
        GalleryCommandManager commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().GalleryCommands;
        // save: true gives a an edit state that the copy command can take.
        images[0].SetImageState(new ImageState("A"), save: true);

        Select(images[0]);
        Assert.False(commands.PasteAdjustment.CanExecute());
        commands.CopyAdjustment.Execute();
        Select(images[1], images[2]);
        commands.PasteAdjustment.Execute();
        Assert.Equal(new[] { "A", "A", "A" }, images.Select(image => image.CurrentState.Hash));

        images[1].SetImageState(new ImageState("B"), save: true);
        Select(images[1], images[0]);
        commands.SyncAdjustment.Execute();
        Select(images[2]);
        commands.ResetAdjustmentSingleImage.Execute();

        Assert.Equal(new[] { "B", "B", "" }, images.Select(image => image.CurrentState.Hash));
        Assert.Equal(new[] { "copied", "pasted", "reset" }, told);
        Assert.Equal(new[] { "start Sync", "end Sync", "start Sync", "end Sync", "start Reset", "end Reset" }, reports);
    }

    /// <summary>
    /// The first import copies into a year/month layout without subfolders, so only a.ppm goes, to
    /// 2021/05 from its last write time. The second uses the dialog's defaults (keep structure,
    /// include subfolders) with a move, bringing a.ppm and day/b.ppm and emptying the source. The
    /// photos folder node must then count all four images.
    /// </summary>
    [Fact]
    public async Task ImportedImagesAreCopiedOrMovedIntoTheChosenLayoutAndJoinTheCatalog()
    {
        await ImportAsync("x.ppm");
        string source = Path.Combine(_folder, "camera");
        string photos = Path.Combine(_folder, "photos");
        WriteImage(Path.Combine(source, "a.ppm"), 2, 2);
        WriteImage(Path.Combine(source, "day", "b.ppm"), 2, 2);
        // The write time is what places a.ppm under 2021/05 in the year/month layout.
        File.SetLastWriteTime(Path.Combine(source, "a.ppm"), new DateTime(2021, 5, 7));
        // After ImportAsync the root folder holds exactly one folder node, the "photos" folder.
        FolderNodeModel target = Assert.Single(Nodes.RootFolder.Children.OfType<FolderNodeModel>());
        IImageImportingManager importing = _container.Resolve<IImageImportingManager>();
        var dialog = new ImportImagesViewModel(new NodeItemViewModel(target, 1), Nodes);
        Assert.Equal((target, ImportImageActionType.CopyImages, OrganizeFoldersType.KeepExistingFileStructure, true),
            (dialog.SelectedFolder.Folder, dialog.SelectedImportImageActionType, dialog.SelectedOrganizeFoldersType, dialog.IsIncludeSubfolders));

        await importing.ImportImagesAsync(source, target, ImportImageActionType.CopyImages, OrganizeFoldersType.YearMonth, false);
        await importing.ImportImagesAsync(source, target, ImportImageActionType.MoveImages, dialog.SelectedOrganizeFoldersType, dialog.IsIncludeSubfolders);

        string[] expected = { Path.Combine("2021", "05", "a.ppm"), "a.ppm", Path.Combine("day", "b.ppm"), "x.ppm" };
        Assert.All(expected, file => Assert.True(File.Exists(Path.Combine(photos, file))));
        Assert.Empty(Directory.GetFiles(source, "*", SearchOption.AllDirectories));
        Assert.Equal(expected.OrderBy(file => file), Db.Catalog.Images.Select(image => Path.GetRelativePath(photos, image.GetImagePath())).OrderBy(file => file));
        Assert.Equal(4, Assert.Single(Nodes.RootFolder.Children).GetImagesCount());
    }

    /// <summary>
    /// Import must be off with no catalog open, on once one is, and off again while search is
    /// visible or on the open-files tab; Preferences must be off on the DAM welcome screen.
    /// </summary>
    [Fact]
    public async Task ImportNeedsACatalogFolderAndNoSearchAndPreferencesAreShutOnTheWelcomeScreens()
    {
        var panels = SmallPartsTests.Fake<IDAMPanelsVisibilityManager>.Create();
        // Built only for its effect on the shared commands; the discard keeps nothing.
        _ = new DialogMediatorCommandManager(Nodes, panels.Object, null, null, null);
        IDAMCommandMediatorContainer commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>();
        await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.GalleryModule);
        Assert.False(commands.NodeCommands.ImportImages.CanExecute());

        await ImportAsync("a.ppm");

        Assert.True(commands.NodeCommands.ImportImages.CanExecute());
        Assert.True(commands.DamFilesCommands.ShowPreferences.CanExecute());
        // Returns sets the fake's answer for IsSearchVisible; it is reset to false before the
        // navigation checks.
        panels.Returns("IsSearchVisible", true);
        Assert.False(commands.NodeCommands.ImportImages.CanExecute());
        panels.Returns("IsSearchVisible", false);
        await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.OpenFilesTab);
        Assert.False(commands.NodeCommands.ImportImages.CanExecute());
        await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.DamWelcome);
        Assert.False(commands.DamFilesCommands.ShowPreferences.CanExecute());
    }

    /// <summary>
    /// Opening "other" and then the test catalog must list them oldest first; opening a catalog
    /// through this manager must also make it a project. Clearing the history must leave nothing
    /// for the command to clear.
    /// </summary>
    [Fact]
    public async Task OpenedCatalogsAreKeptAsRecentNewestLastAndTheListCanBeCleared()
    {
        await ImportAsync();
        var files = _container.Resolve<CatalogFilesManager>();
        string other = Path.Combine(_folder, "other", "Catalog.json");

        await files.OpenCatalogAsync(other);
        await files.OpenCatalogAsync(CatalogPath);

        Assert.Equal(new[] { other, CatalogPath }, _container.Resolve<IDAMSettings>().CatalogsHistory);
        Assert.True(_container.Resolve<ProjectsStorage>().IsProject(other));
        DAMFilesCommandManager commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().DamFilesCommands;
        Assert.True(commands.ClearCatalogsHistory.CanExecute());
        commands.ClearCatalogsHistory.Execute();
        Assert.False(commands.ClearCatalogsHistory.CanExecute());
    }

    /// <summary>
    /// The menu tracks a trial change, the module, search visibility and onboarding; after each
    /// change the flags are checked as a tuple. Selecting a and running the menu-selected command
    /// must fill in its file name. Deleting the only project must keep adding images to a project
    /// off.
    /// </summary>
    [Fact]
    public async Task TheMenusOpenOnATrialChangeAndFollowTheModuleTheSearchAndOnboarding()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm");
        var projects = _container.Resolve<ProjectsStorage>();
        projects.AddProject(CatalogPath, projects.GetNextAvailableName());
        await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.GalleryModule);
        var menu = new WindowMenuViewModel(projects);
        Assert.Equal((false, true), (menu.FileMenuEnable, menu.HelpMenuEnable));

        _events.GetEvent<TrialChanged>().Publish();
        Assert.Equal((true, true, true), (menu.FileMenuEnable, menu.IsInProjectsFileMenuItemsEnabled, menu.IsAddImagesToProjectEnabled));

        await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Loupe);
        _events.GetEvent<SearchDialogVisibilityChanged>().Publish(true);
        Assert.Equal((false, true, true, false), (menu.FileMenuEnable, menu.IsInProjectsFileMenuItemsEnabled, menu.IsExportEnabled, menu.IsAddImagesToProjectEnabled));

        await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.Detailed);
        _events.GetEvent<SearchDialogVisibilityChanged>().Publish(false);
        Assert.Equal((true, false, false, false), (menu.FileMenuEnable, menu.IsInProjectsFileMenuItemsEnabled, menu.IsExportEnabled, menu.IsAddImagesToProjectEnabled));

        _events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Welcome);
        menu.SetOnboardingState(true);
        _events.GetEvent<TrialChanged>().Publish();
        Assert.Equal((false, true), (menu.ViewMenuEnable, menu.HelpMenuEnable));

        Select(images[0]);
        menu.MenuSelectedCommand.Execute();
        Assert.Equal("a.ppm", menu.SelectedImageName);

        // With no project left, adding images to one stays off in Detailed too.
        projects.DeleteProject(CatalogPath);
        _events.GetEvent<SearchDialogVisibilityChanged>().Publish(false);
        Assert.Equal((true, false), (menu.FileMenuEnable, menu.IsAddImagesToProjectEnabled));
    }

    /// <summary>
    /// Go to Folder must be off with nothing selected. With b from "trip" selected it must make the
    /// "trip" folder node current, and Go to Day must make current and selected the day node whose
    /// title is the long date of b's capture date.
    /// </summary>
    [Fact]
    public async Task GoingToTheCurrentImagesFolderOrDaySelectsTheLowestNodeThatHoldsIt()
    {
        List<DAMImageModel> images = await ImportAsync("a.ppm", Path.Combine("trip", "b.ppm"));
        NodeCommandManager commands = CommandMediatorContainer.Instance.GetMediator<IDAMCommandMediatorContainer>().NodeCommands;
        Assert.False(commands.GoToFolder.CanExecute());
        Select(images[1]);

        commands.GoToFolder.Execute();
        Assert.Equal(Path.Combine(_folder, "photos", "trip"), ((FolderNodeModel)Nodes.CurrentNode).Path);

        commands.GoToDayNode.Execute();
        Assert.Equal(images[1].CaptureTime.Date.ToLongDateString(), Nodes.CurrentNode.Title);
        Assert.True(Nodes.CurrentNode.IsSelected);
    }

    /// <summary>
    /// With frequent backups and two 10,000-byte files, the import and the rating must leave
    /// old.bak plus exactly one new file named "Catalog ... .bak", with older.bak, the oldest,
    /// removed.
    /// </summary>
    [Fact]
    public async Task CatalogBackupsAreWrittenOnceAnIntervalAndTheOldestDropPastTheRoomAllowed()
    {
        var settings = _container.Resolve<IDAMSettings>();
        settings.BackupFrequency = BackupFrequencyEnum.Often;
        // Beside the catalog, two older backups of 10,000 bytes; there is room for 15,000.
        string backups = Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(CatalogPath)!, "Backups")).FullName;
        File.WriteAllText(Path.Combine(backups, "older.bak"), new string('x', 10000));
        File.WriteAllText(Path.Combine(backups, "old.bak"), new string('x', 10000));
        // The write times make older.bak the older of the two, so it is the one expected to go.
        File.SetLastWriteTimeUtc(Path.Combine(backups, "older.bak"), DateTime.UtcNow.AddHours(-2));
        File.SetLastWriteTimeUtc(Path.Combine(backups, "old.bak"), DateTime.UtcNow.AddHours(-1));
        settings.MaxCacheBackupsSizeInBytes = 15000;
        // As the start creates it.
        _container.Resolve<CatalogBackupManager>();

        List<DAMImageModel> images = await ImportAsync("a.ppm");
        images[0].SetRating(3);

        // The import's writes and the rating's: one backup, and the oldest backup dropped.
        string backup = Assert.Single(Directory.GetFiles(backups), file => Path.GetFileName(file) != "old.bak");
        // Assert.Single with the filter demands exactly one file other than old.bak, and the count
        // below proves older.bak is gone.
        Assert.StartsWith("Catalog ", Path.GetFileName(backup));
        Assert.Equal(".bak", Path.GetExtension(backup));
        Assert.Equal(2, Directory.GetFiles(backups).Length);
    }

    [Fact]
    public async Task ADamagedCatalogOpenedAgainIsRestoredFromTheBackupChosen()
    {
        // The dialog is answered Restore with the catalog's one backup.
        string backup = Path.Combine(Path.GetDirectoryName(CatalogPath)!, "Backups", "Catalog.bak");
        var dialog = SmallPartsTests.Fake<IRestoreFromBackupDialog>.Create();
        // The reply echoes the catalog path passed in and chooses Restore with the prepared
        // backup.
        dialog.Replies["ShowDialog"] = args => new Common.Infrastructure.Structures.Dialog.RestoreFromBackupDialogResult((string)args[0], backup, Common.Infrastructure.Enums.Dialogs.RestoreFromBackupDialogButton.Restore);
        _container.RegisterInstance(dialog.Object);
        await ImportAsync("a.ppm");
        await Db.CloseCatalogAsync();
        Directory.CreateDirectory(Path.GetDirectoryName(backup)!);
        // The backup is a copy of the catalog as it stood after the import, holding a.ppm.
        File.Copy(CatalogPath, backup);
        // Text that cannot be parsed as JSON, so opening the catalog fails and the restore dialog
        // is shown.
        File.WriteAllText(CatalogPath, "{ damaged");

        // As File > Open Catalog opens it.
        await _container.Resolve<CatalogFilesManager>().OpenCatalogAsync(CatalogPath);

        // The dialog must have been asked about this catalog, and the restored catalog must hold
        // a.ppm again.
        Assert.Equal(CatalogPath, dialog.Last("ShowDialog")[0]);
        Assert.Equal("a.ppm", Assert.Single(Db.Catalog.Images).GetFileName());
    }
}
