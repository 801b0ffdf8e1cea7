/*
 * Tests the presets panel's context menus and command rules on a stub look, and the overlays
 * catalogue's view models on the core's own overlay models. Each test instance builds a fresh core
 * container over its own settings folder and registers the overlay view-model factories as
 * singletons; Dispose then disposes the container and deletes that folder. The menu tests build
 * TemplateContextMenuFactory directly with a faked application info. The overlay tests make models
 * through IOverlaysFactory and check packs, locking, ordering and navigation. The overlay command
 * test drives OverlaysCommandProvider from a fake manager whose answer reads a list the test
 * changes between refreshes.
 */
using System.IO.Abstractions;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Images;
using Common.Infrastructure.Logics.Special;
using TalleLin.Core.Filters.Factories;
using PresetSettings = Common.ImageProcessing.Primitives.PresetSettings;
using CyraTo;
using Common.Infrastructure.Interfaces;
using Common.UI.DataModels;
using Common.UI.Interfaces.MenuItems;
using Common.Web.Licensing;
using TalleLin.Core.Providers;
using Prism.Commands;
using Prism.Events;
using TalleLin.Core.Overlays;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Menu;
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.Helpers;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Base;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Comparators;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Factories;
using TalleLin.UI.ViewModels.RightPanel.Overlays.ImageMenuItems;
using TalleLin.UI.ViewModels.RightPanel.Overlays.Tabs;
using TalleLin.UI.ViewModels.RightPanel.Overlays.UserOverlays;
using TalleLin.UI.ViewModels.RightPanel.Templates.ContextMenu;
using TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The presets panel's command rules and the overlays catalogue of part 005, on the core's own
/// overlay models.
/// </summary>
[Collection("IOContainer")]
public class PresetsUiTests : IDisposable
{
    /// <summary>
    /// A new Guid in "N" form (32 hex digits, no hyphens) gives each test instance its own settings
    /// folder, so files one test leaves cannot reach the next.
    /// </summary>
    private readonly L5PathsProvider _paths = new("ApertyTests" + Guid.NewGuid().ToString("N"));
    private readonly UnityContainer _container;

    public PresetsUiTests()
    {
        // The core container is built over these paths, so file infos made by File below and the
        // folder that Dispose deletes are the same place.
        _container = StartTests.CreateCoreContainer(_paths);
        // The overlays' view-model factories, registered as L5UIInjectionModel registers them.
        // The filters' factory builds view models, which these tests do not reach.
        _container.RegisterInstance(SmallPartsTests.Fake<IOverlayFilterFactory>.Create().Object);
        // Singletons, so each Resolve in a test returns one instance;
        // SeeAllOpensTheCategoryDetailsByPack relies on the navigator it subscribes to being the
        // one the view model navigates through.
        _container.RegisterSingleton<ILayersTabNavigator, LayersTabNavigator>();
        _container.RegisterSingleton<OverlayViewModelsFactory>();
        _container.RegisterSingleton<OverlayTabsFactory>();
        _container.RegisterSingleton<OverlayCategoryViewModelsFactory>();
        _container.RegisterSingleton<OverlayCategoryDetailsViewModelsFactory>();
        _container.RegisterSingleton<OverlayDetailsFactory>();
    }

    /// <summary>
    /// The container goes first, then the folder; the Exists check covers tests that never create
    /// it, since Directory.Delete throws on a missing folder.
    /// </summary>
    public void Dispose()
    {
        _container.Dispose();
        if (Directory.Exists(_paths.GetAppSettingsFolder()))
        {
            Directory.Delete(_paths.GetAppSettingsFolder(), true);
        }
    }

    /// <summary>
    /// A look of the given type (the preset model has members internal to the core, which a
    /// generated fake cannot implement); it counts its edits.
    /// </summary>
    private sealed class PresetStub(PresetType type, bool isChanged, bool isEditing) : INewPresetModel
    {
        /// <summary>
        /// Raised only by Edit, so a test can count how many times a menu command edited the look.
        /// </summary>
        public int EditCount { get; private set; }
        /// <summary>
        /// Empty accessors drop every subscriber: none of these events is ever raised by the stub.
        /// </summary>
        public event Action Renamed { add { } remove { } }
        public event Action UpdateTemplates { add { } remove { } }
        public event Action PresetRendered { add { } remove { } }
        public event Action<PresetSettings, bool> PreviewExistsChanged { add { } remove { } }
        public event Action<float> AmountChanged { add { } remove { } }
        public event Action<bool> Edited { add { } remove { } }
        public event Action<string> NameChanged { add { } remove { } }
        public event Action<bool> IsFavoriteChanged { add { } remove { } }
        public LazyImageControl LazyImage => null;
        public string Guid => "look";
        public PresetType PresetType => type;
        IDirectoryInfo INewPresetModel.Directory => null;
        public string AnalyticsName => Name;
        public IReadOnlyCollection<string> Tags => [];
        public bool IsFavorite => false;
        public int Order => 0;
        public string Name => "Look";
        public DateTime CreationDate => DateTime.MinValue;
        /// <summary>
        /// IsEditing and GetIsChangedAsync return the constructor's flags, which are what
        /// TemplateCommandValidator's answers are checked against.
        /// </summary>
        public bool IsEditing() => isEditing;
        public Task<bool> GetIsChangedAsync() => Task.FromResult(isChanged);
        public void Edit() => EditCount++;
        /// <summary>
        /// True only for the type the stub was made with, so every other type check fails.
        /// </summary>
        public bool GetIs(PresetType presetType) => presetType == type;
        public bool TryDelete() => false;
        public PresetSettings GetPresetSettings(float amount = 1) => null;
        void INewPresetModel.SetImage(LazyImageControl lazyImage) { }
        Task INewPresetModel.UpdateIsChangedAsync() => Task.CompletedTask;
        public void Select(float amount) { }
        public void Deselect() { }
        public void ExitLookPreviewMode() { }
        public void EnterPreviewMode() { }
        public void ResetAmount() { }
        public void DeleteWithDialog() { }
        public void ShowInExplorer() { }
        public void UpdateName(string name) { }
        public void SetAmountFromState(float amount) { }
        public void GoToShop() { }
        public void GeneratePreview(IPresetPreviewGenerator presetPreviewGenerator, CancellationToken cancellationToken) { }
        public void UpdateAmount(float amount) { }
        public void UpdatePreviewAmount(float amount, CancellationToken cancellationToken) { }
        public void SetIsPreviewReady(PresetSettings presetSettings, bool value) { }
        public void SendAnalytics(AnalyticsEventsEnum eventType, string presetName) { }
        public void SetFavorite(bool isFavorite) { }
        public void Dispose() { }
    }

    /// <summary>
    /// By default a look is unchanged and not being edited.
    /// </summary>
    private static PresetStub Preset(PresetType type, bool isChanged = false, bool isEditing = false) => new(type, isChanged, isEditing);

    /// <summary>
    /// The fake answers IsWindowsStore with the given flag; the validator is the real one, so menu
    /// entries follow its rules.
    /// </summary>
    private static TemplateContextMenuFactory MenuFactory(bool isWindowsStore = false) =>
        new(SmallPartsTests.Fake<IApplicationInfo>.Create().Returns("IsWindowsStore", isWindowsStore).Object, new TemplateCommandValidator());

    /// <summary>
    /// Empty-action commands held statically, so tests can check by reference with Assert.Same that
    /// the menu hands these same instances back.
    /// </summary>
    private static readonly DelegateCommand Save = new(() => { }), Rename = new(() => { }), Delete = new(() => { }), Explorer = new(() => { });

    /// <summary>
    /// Materialised to a list so tests can index entries and enumerate them more than once.
    /// </summary>
    private static List<ICommonMenuItem> UserMenu(INewPresetModel preset, bool isWindowsStore = false) =>
        MenuFactory(isWindowsStore).GetUserCollectionTemplateMenu(preset, Save, Rename, Delete, Explorer).ToList();

    [Fact]
    public void UserLookMenuEditsRenamesDeletesAndShowsInExplorer()
    {
        var preset = Preset(PresetType.User);

        var menu = UserMenu(preset);

        // Four entries in this order for a user look; the tests below index them by position.
        Assert.Equal(["Edit", "Rename", "Delete", "Show in Explorer"], menu.Select(x => x.Name));
        var items = menu.Cast<SelectableMenuItem>().ToList();
        // Only Rename, Delete and Explorer are checked as passed through; Save is not among the
        // entries.
        Assert.Same(Rename, items[1].Command);
        Assert.Same(Delete, items[2].Command);
        Assert.Same(Explorer, items[3].Command);
        // Edit is built for the look itself and edits it.
        Assert.True(items[0].Command.CanExecute(null));
        items[0].Command.Execute(null);
        // One Execute gives one Edit call on the stub, so EditCount goes from 0 to 1.
        Assert.Equal(1, preset.EditCount);
    }

    [Fact]
    public void ImportedLooksOnlyDeleteAndBuiltInLooksOfferNothing()
    {
        // An imported look keeps only Delete, at the third position, with null in the other slots;
        // a built-in look gets four nulls.
        var external = UserMenu(Preset(PresetType.External));
        var builtIn = UserMenu(Preset(PresetType.Default));

        // Commands a look does not support come as empty entries.
        Assert.Equal([null, null, "Delete", null], external.Select(x => x?.Name));
        Assert.All(builtIn, Assert.Null);
        // The legacy menu has one slot: Delete for an imported look, null for a legacy one.
        Assert.Equal("Delete", Assert.Single(MenuFactory().GetLegacyTemplateMenu(Preset(PresetType.External), Delete)).Name);
        Assert.Null(Assert.Single(MenuFactory().GetLegacyTemplateMenu(Preset(PresetType.Legacy), Delete)));
    }

    [Fact]
    public void StoreBuildsLeaveOutShowInExplorerAndNoLookGivesNoMenu()
    {
        // On a Store build the Show in Explorer entry is left out of a user look's menu.
        Assert.DoesNotContain("Show in Explorer", UserMenu(Preset(PresetType.User), isWindowsStore: true).Select(x => x.Name));
        // A null look yields an empty menu from both factory methods, not a list of nulls.
        Assert.Empty(MenuFactory().GetUserCollectionTemplateMenu(null, Save, Rename, Delete, Explorer));
        Assert.Empty(MenuFactory().GetLegacyTemplateMenu(null, Delete));
    }

    [Fact]
    public async Task ManualAndAiLooksAreReviewedAndEditedOnlyWhenUnchanged()
    {
        var validator = new TemplateCommandValidator();

        // Review: a Manual unchanged look passes, an AI changed one fails, a User look passes even
        // when changed, and null fails.
        Assert.True(await validator.CanReviewAsync(Preset(PresetType.Manual)));
        Assert.False(await validator.CanReviewAsync(Preset(PresetType.AI, isChanged: true)));
        Assert.True(await validator.CanReviewAsync(Preset(PresetType.User, isChanged: true)));
        Assert.False(await validator.CanReviewAsync(null));

        // Edit: an AI unchanged look passes, a Manual changed one fails, a User changed one
        // passes, but a User look already being edited fails, as does null.
        Assert.True(await validator.CanEditAsync(Preset(PresetType.AI)));
        Assert.False(await validator.CanEditAsync(Preset(PresetType.Manual, isChanged: true)));
        Assert.True(await validator.CanEditAsync(Preset(PresetType.User, isChanged: true)));
        Assert.False(await validator.CanEditAsync(Preset(PresetType.User, isEditing: true)));
        Assert.False(await validator.CanEditAsync(null));
    }

    /// <summary>
    /// Only a path under the settings folder; creating the file info writes nothing to disk.
    /// </summary>
    private IFileInfo File(string name) => new FileSystem().FileInfo.New(Path.Combine(_paths.GetAppSettingsFolder(), name));

    /// <summary>
    /// Two purchased overlays and one membership overlay; the Light pack lists leak before dust and
    /// Grain holds grain, so pack order differs from creation order.
    /// </summary>
    private IOverlayCategoryModel PurchasedCategory(out IOverlayModel dust, out IOverlayModel grain, out IOverlayModel leak)
    {
        var factory = _container.Resolve<IOverlaysFactory>();
        dust = factory.CreateOverlay(Guid.NewGuid(), "Dust", OverlayType.Purchased, File("dust.png"), 1f, MiplBlendMode.Screen, ScaleMode.AspectFill);
        grain = factory.CreateOverlay(Guid.NewGuid(), "Grain", OverlayType.Purchased, File("grain.png"), 1f, MiplBlendMode.Normal, ScaleMode.AspectFill);
        leak = factory.CreateOverlay(Guid.NewGuid(), "Leak", OverlayType.XMembership, File("leak.png"), 1f, MiplBlendMode.Screen, ScaleMode.AspectFill);
        return factory.CreateOverlayCategory(Guid.NewGuid(), "Grunge", OverlayType.Purchased, string.Empty,
            [new OverlayPack("Light", [leak.Guid, dust.Guid]), new OverlayPack("Grain", [grain.Guid])]);
    }

    [Fact]
    public void CatalogueShowsPurchasedCategoryInItsPacksWithMembershipOverlaysLocked()
    {
        var category = PurchasedCategory(out var dust, out var grain, out var leak);

        var viewModel = _container.Resolve<OverlayCategoryViewModelsFactory>().CreateOverlayCategoryViewModel(category);

        Assert.IsType<OverlayCategoryViewModel>(viewModel);
        // Packs keep the category's order, and within Light the children follow the pack's Guid
        // list: leak, then dust.
        Assert.Equal(["Light", "Grain"], viewModel.Packs.Select(x => x.Title));
        var light = viewModel.Packs[0].Children;
        Assert.Equal([leak, dust], light.Select(x => x.OverlayModel));
        // The licence server refuses, so membership overlays stay locked.
        Assert.False(_container.Resolve<ILicenseChecker>().IsMembership);
        Assert.IsType<MembershipOverlayViewModel>(light[0]);
        // The membership overlay is disabled and the purchased one beside it is enabled.
        Assert.False(light[0].IsEnable);
        Assert.True(light[1].IsEnable);
        // Children spans every pack, 2 in Light plus 1 in Grain, giving 3.
        Assert.Equal(3, viewModel.Children.Count);
        viewModel.Dispose();
    }

    [Fact]
    public void UserCategoryPutsTheAddEntryFirstAndFollowsNewOverlays()
    {
        var user = _container.Resolve<IOverlaysStorage>().GetUserCategory();
        var viewModel = _container.Resolve<OverlayCategoryViewModelsFactory>().CreateOverlayCategoryViewModel(user);
        Assert.IsType<UserOverlayCategoryViewModel>(viewModel);
        // Before any overlay is added, the user category holds only the add entry.
        Assert.IsType<AddNewOverlayViewModel>(Assert.Single(viewModel.Children));

        var overlay = _container.Resolve<IOverlaysFactory>().CreateUserOverlay(File("mine.png"));
        // Adding to the model after the view model exists checks that the view model follows the
        // category's changes.
        user.AddChild(overlay);

        Assert.Equal(2, viewModel.Children.Count);
        Assert.IsType<AddNewOverlayViewModel>(viewModel.Children[0]);
        Assert.Same(overlay, Assert.IsType<UserOverlayViewModel>(viewModel.Children[1]).OverlayModel);
        // The add entry stays out of the pack: the single pack holds only the new overlay.
        Assert.Same(overlay, Assert.Single(Assert.Single(viewModel.Packs).Children).OverlayModel);

        // After Dispose the view model stops following, so removing the overlay leaves the count
        // at 2.
        viewModel.Dispose();
        user.RemoveChild(overlay);
        Assert.Equal(2, viewModel.Children.Count);
    }

    [Fact]
    public void SeeAllOpensTheCategoryDetailsByPack()
    {
        var category = PurchasedCategory(out _, out _, out _);
        // A purchased category gets the see-all view model, so the cast holds for it.
        var viewModel = (SeeAllOverlayCategoryViewModel)_container.Resolve<OverlayCategoryViewModelsFactory>().CreateOverlayCategoryViewModel(category);
        BaseLayersTabContent opened = null;
        // Captures the tab that SeeAllCommand navigates to through the singleton navigator.
        _container.Resolve<ILayersTabNavigator>().Navigated += tab => opened = tab;

        viewModel.SeeAllCommand.Execute(null);

        var tab = Assert.IsType<OverlayCategoryDetailsByPackTabViewModel>(opened);
        // The details view model is read after OnNavigateTo, when the tab is shown.
        tab.OnNavigateTo();
        var details = Assert.IsType<OverlayCategoryDetailsByPackViewModel>(tab.DetailsViewModel);
        Assert.Same(category, details.CategoryModel);
        // Two packs, Light and Grain, as PurchasedCategory made them.
        Assert.Equal(2, details.Packs.Count);
        tab.OnNavigateFrom();
    }

    [Fact]
    public void CategoriesAreOrderedByOverlayTypeThenName()
    {
        var factory = _container.Resolve<IOverlaysFactory>();
        // Given out of order, so the sorted result shows the comparer's work rather than input
        // order.
        var models = new[]
        {
            factory.CreateOverlayCategory(Guid.NewGuid(), "Light", OverlayType.Purchased, string.Empty, []),
            _container.Resolve<IOverlaysStorage>().GetUserCategory(),
            factory.CreateOverlayCategory(Guid.NewGuid(), "Bokeh", OverlayType.Purchased, string.Empty, []),
            factory.GetXMembershipCategory().Value,
        };
        var viewModels = _container.Resolve<OverlayCategoryViewModelsFactory>();

        var sorted = Common.Infrastructure.Extensions.EnumerableExtensions.ToSortedObservableCollection(
            models.Select(viewModels.CreateOverlayCategoryViewModel), new OverlayCategoryComparer());

        // Traced: the membership category comes first, then the two purchased ones by name (Bokeh
        // before Light), then the user category.
        Assert.Equal(["X-Membership", "Bokeh", "Light", "My Overlays"], sorted.Select(x => x.CategoryModel.LocalizedName));
    }

    /// <summary>
    /// A fake menu item whose IsSelected answers the given flag.
    /// </summary>
    private static SmallPartsTests.Fake<IOverlayMenuItem> Overlay(bool isSelected) =>
        SmallPartsTests.Fake<IOverlayMenuItem>.Create().Returns("IsSelected", isSelected);

    [Fact]
    public void OverlayMenuMovesOnlyASelectedOverlayAmongSeveral()
    {
        var overlays = new List<IOverlayMenuItem> { Overlay(false).Object, Overlay(true).Object };
        var manager = SmallPartsTests.Fake<IOverlaysManager>.Create();
        // The reply reads the list on each call, so changes to overlays show after
        // commands.Refresh.
        manager.Replies["GetOverlays"] = _ => overlays.ToArray();
        var commands = new OverlaysCommandProvider(manager.Object);

        // Two overlays, one of them selected: moving forward and removing are allowed.
        Assert.True(commands.BringForwardCommand.CanExecute());
        Assert.True(commands.RemoveCommand.CanExecute());

        overlays.RemoveAt(0);
        commands.Refresh();
        // With only one overlay left, even a selected one cannot be sent back, yet it can still be
        // duplicated.
        Assert.False(commands.SendToBackCommand.CanExecute());
        Assert.True(commands.DuplicateCommand.CanExecute());

        overlays[0] = Overlay(false).Object;
        commands.Refresh();
        // With the lone overlay unselected, Remove is disabled while SelectLayer stays enabled.
        Assert.False(commands.RemoveCommand.CanExecute());
        Assert.True(commands.SelectLayerCommand.CanExecute());
    }
}
