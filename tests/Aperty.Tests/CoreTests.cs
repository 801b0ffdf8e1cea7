using System.IO.Compression;
using BravoRix.Core.Providers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Migration;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Logics;
using CyraTo;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.Onboarding;
using FenteNo.DAM.Core.Settings;
using ImageProcessing;
using Prism.Events;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Overlays.Factories;
using TalleLin.Core.Overlays.Models;
using TalleLin.Core.Overlays.Notifiers;
using TalleLin.Core.Providers;
using TalleLin.Core.SWPhotoEditorContainer;
using TalleLin.Core.Settings;
using TalleLin.Core.Templates.Deserializing.Configs.DataModels.CategoriesConfig;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.Core.Templates.PurchasedTemplates;
using TalleLin.Core.Templates.SuggestedItems;
using TalleLin.EducationCenter.ViewModels;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Part 007's core as the start's container joins it: presets, packs, migration, overlays.
/// </summary>
public class CoreTests : IDisposable
{
    private readonly L5PathsProvider _paths = new("ApertyTests" + Guid.NewGuid().ToString("N"));
    private readonly IUnityContainer _container;
    private readonly string _collection = Guid.NewGuid().ToString();

    public CoreTests()
    {
        _container = StartTests.CreateCoreContainer(_paths);
    }

    public void Dispose()
    {
        if (Directory.Exists(_paths.GetAppSettingsFolder()))
        {
            Directory.Delete(_paths.GetAppSettingsFolder(), true);
        }
    }

    private static void WritePreset(string folder, string name, string uuid)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "preset.json"), $$"""{ "name": "{{name}}", "uuid": "{{uuid}}" }""");
    }

    /// <summary>
    /// A collection folder: its config.json, tagged, and one preset.
    /// </summary>
    private static void WriteCollection(string folder, string identifier, string name, string tag, string presetName)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "config.json"), $$"""{ "identifier": "{{identifier}}", "name": "{{name}}", "tags": ["{{tag}}"] }""");
        WritePreset(Path.Combine(folder, Guid.NewGuid().ToString()), presetName, Guid.NewGuid().ToString());
    }

    /// <summary>
    /// The program's presets: a category of one collection, and one preset of the user's.
    /// </summary>
    private async Task<IPresetsProvider> LoadPresetsAsync()
    {
        string presets = _paths.GetTemplatesCollectionsFolderPath();
        string category = Guid.NewGuid().ToString();
        WriteCollection(Path.Combine(presets, _collection), _collection, "Mountains", "mountain", "Alpine");
        File.WriteAllText(_paths.GetDefaultCategoriesConfigFilePath(),
            $$"""{ "version": 1, "categories": [ { "identifier": "{{category}}", "name": "Landscapes", "collections": ["{{_collection}}"] } ] }""");
        WritePreset(Path.Combine(_paths.GetUserTemplatesFolderPath(), Guid.NewGuid().ToString()), "Mine", Guid.NewGuid().ToString());

        var provider = _container.Resolve<IPresetsProvider>();
        try
        {
            await provider.InitAsync();
        }
        finally
        {
            Directory.Delete(presets, true);
        }

        return provider;
    }

    [Fact]
    public async Task PresetsLoadFromTheirFoldersByCategoryAndCollection()
    {
        IPresetsProvider provider = await LoadPresetsAsync();

        INewTemplateCategoryModel category = Assert.Single(provider.GetAllCategories());
        INewTemplateCollectionModel collection = Assert.Single(category.Children);
        Assert.Equal("Mountains", collection.Name);
        Assert.Equal("Alpine", Assert.Single(collection.Children).Name);
        INewPresetModel mine = Assert.Single(provider.GetUserTemplates());
        Assert.Equal("Mine", mine.Name);
        Assert.True(mine.GetIs(PresetType.User));
    }

    [Fact]
    public async Task CollectionsAreSuggestedByTheImagesTags()
    {
        IPresetsProvider provider = await LoadPresetsAsync();
        var finder = _container.Resolve<ISuggestedItemsFinder<INewTemplateCollectionModel>>();
        INewTemplateCategoryModel category = provider.GetAllCategories().Single();

        Assert.Equal(_collection, finder.GetMarketplaceSuggestedItem(category, new Dictionary<string, float> { ["mountain"] = 0.9f }).Guid);
        Assert.Null(finder.GetMarketplaceSuggestedItem(category, new Dictionary<string, float> { ["portrait"] = 0.9f }));
    }

    [Fact]
    public async Task PresetPackIsImportedFromItsArchiveOnce()
    {
        string pack = Directory.CreateTempSubdirectory().FullName;
        string identifier = Guid.NewGuid().ToString();
        Directory.CreateDirectory(Path.Combine(pack, "config"));
        File.WriteAllText(Path.Combine(pack, "config", "config.json"), $$"""{ "identifier": "{{identifier}}", "name": "Film" }""");
        WriteCollection(Path.Combine(pack, _collection), _collection, "Film Stocks", "film", "Portra");
        string archive = pack + ".zip";
        ZipFile.CreateFromDirectory(pack, archive);
        var loader = (PresetsLoaderBase)_container.Resolve<IExternalPresetsLoader>();

        Assert.Equal(identifier, await loader.LoadTemplateCollectionAsync(archive));
        await loader.LoadTemplateCollectionAsync(archive);

        var provider = _container.Resolve<IPresetsProvider>();
        INewTemplateCollectionModel collection = Assert.Single(provider.GetExternalCollections());
        Assert.Equal("Portra", Assert.Single(collection.Children).Name);
        Assert.True(Directory.Exists(Path.Combine(_paths.GetExternalPresetsFolderPath(), identifier, _collection)));
    }

    [Fact]
    public async Task BoughtCategoryIsMergedIntoTheCategoriesConfig()
    {
        string config = _paths.GetCategoriesConfigFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(config));
        string category = Guid.NewGuid().ToString();
        File.WriteAllText(config, $$"""{ "version": 1, "categories": [ { "identifier": "{{category}}", "collections": ["a"] } ] }""");
        var updater = new ConfigsUpdater(new System.IO.Abstractions.FileSystem(), _paths, null);

        Assert.True(await updater.AddOrUpdateCategoryAsync(new CategoryConfig(category.ToUpperInvariant(), new[] { "b" })));
        Assert.True(await updater.AddOrUpdateCategoryAsync(new CategoryConfig("other", new[] { "c" })));

        string merged = File.ReadAllText(config);
        Assert.Contains("\"b\"", merged);
        Assert.Contains("\"other\"", merged);
        File.Delete(config);
        Assert.False(await updater.AddOrUpdateCategoryAsync(new CategoryConfig("none", new[] { "d" })));
    }

    [Fact]
    public async Task OverlayContainerBringsItsCategoriesAndOverlays()
    {
        string container = Directory.CreateTempSubdirectory().FullName;
        File.WriteAllText(Path.Combine(container, "config.json"), """{ "identifier": "grunge-pack", "type": "Overlays", "items": ["grunge"] }""");
        string category = Directory.CreateDirectory(Path.Combine(container, "grunge")).FullName;
        File.WriteAllBytes(Path.Combine(category, "dust.png"), [1, 2, 3]);
        Guid dust = Guid.NewGuid();
        File.WriteAllText(Path.Combine(category, "config.json"), $$"""
            { "guid": "{{Guid.NewGuid()}}", "name": "Grunge", "packs": [ { "name": "Dust", "overlays": [
              { "guid": "{{dust}}", "name": "Dust", "file": "dust.png", "opacity": 0.5, "blendMode": "Screen" } ] } ] }
            """);
        Directory.CreateDirectory(Path.Combine(container, "unlisted"));
        string archive = container + ".zip";
        ZipFile.CreateFromDirectory(container, archive);
        IReadOnlyCollection<IOverlayCategoryModel> loaded = null;
        _container.Resolve<IOverlaysNotifier>().PurchasedOverlaysLoaded += categories => loaded = categories;

        await _container.Resolve<ISWPhotoEditorZipArchiveLoader>().LoadAsync(archive);

        IOverlayCategoryModel grunge = Assert.Single(loaded);
        Assert.Equal(OverlayType.Purchased, grunge.OverlayType);
        IOverlayModel overlay = Assert.Single(grunge.Children);
        Assert.Equal(dust, overlay.Guid);
        Assert.Equal(0.5f, overlay.Opacity);
        Assert.Equal(MiplBlendMode.Screen, (MiplBlendMode)overlay.BlendMode);
        Assert.True(overlay.FileInfo.Exists);
        Assert.Contains(grunge, _container.Resolve<IOverlaysStorage>().GetAllOverlayCategories());
        Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(overlay.FileInfo.DirectoryName), "unlisted")));
    }

    private static void WriteOldPreset(string path, string uuid) => File.WriteAllText(path, $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <plist version="1.0"><dict><key>uuid</key><string>{uuid}</string><key>name</key><string>Old</string></dict></plist>
        """);

    [Fact]
    public void FirstLaunchTakesTheOlderVersionsPresetsIntoTheLegacyFolder()
    {
        string old = new L4PathsProvider("SWPhotoEditor 4").GetExternalPresetsPath();
        string warm = Guid.NewGuid().ToString();
        Directory.CreateDirectory(Path.Combine(old, "Two.plist"));
        WriteOldPreset(Path.Combine(old, "Warm.plist"), warm);
        WriteOldPreset(Path.Combine(old, "Two.plist", "a.plist"), Guid.NewGuid().ToString());
        WriteOldPreset(Path.Combine(old, "Two.plist", "b.plist"), Guid.NewGuid().ToString());
        WriteOldPreset(Path.Combine(old, "Broken.plist"), "not-a-guid");
        _container.RegisterInstance(SmallPartsTests.Fake<IDAMSettings>.Create().Returns("IsFirstLaunch", true).Object);
        try
        {
            _container.Resolve<IMigrator>().MigrateResources();
        }
        finally
        {
            Directory.Delete(old, true);
        }

        string legacy = _paths.GetLegacyTemplatesFolderPath();
        string preset = File.ReadAllText(Path.Combine(legacy, warm, "preset.json"));
        Assert.Contains("<string>Warm</string>", preset);
        Assert.Contains("<key>creationInfo</key>", preset);
        Assert.Equal(new[] { warm }, Directory.GetDirectories(legacy).Select(Path.GetFileName));
    }

    [Fact]
    public void StateSettingsAreWrittenAndReadBack()
    {
        var settings = new L5StateSettings(_paths);

        Assert.False(settings.Load());
        settings.Save();
        Assert.True(settings.Load());
        File.WriteAllText(_paths.GetStateSettingsFilePath(), "<broken");
        Assert.False(settings.Load());
    }

    [Fact]
    public void FilterStepIsDoneOnceByAChangeOfItsFilter()
    {
        var executor = SmallPartsTests.Fake<IHintExecutor>.Create();
        var step = new FilterStep(FilterType.Develop, executor.Object);
        int done = 0;
        step.StepExecuted += () => done++;
        step.HookElement();
        var action = (IUserAction)executor.Last("HookUserChange")[1];

        action.EffectParameterChanged();
        action.EffectParameterChanged();

        Assert.Equal(1, done);
        Assert.Equal(FilterType.Develop, executor.Last("UnHookUserChange")[0]);
    }

    internal sealed class AmountParameter : IMiplParameter
    {
        public string GetName() => "Amount";

        public float GetDefaultValue() => 0f;
    }

    [Fact]
    public async Task EditSavedAsAUserPresetIsAppliedAgain()
    {
        string effect = "Exposure-" + Guid.NewGuid().ToString("N");
        NativeMethods.AimerRegisterEffect(new MiplEffect(effect, 0, new[] { new AmountParameter() }, null));
        string image = Path.Combine(Directory.CreateTempSubdirectory().FullName, "photo.ppm");
        File.WriteAllBytes(image, [.. "P6\n2 1\n255\n"u8, 9, 9, 9, 9, 9, 9]);
        IComposer composer = new ComposerFactory().CreateComposer(image, "templates", "sRGB", new List<ToolDescription>(),
            new List<ToolDescription>(), new List<IEnumerable<ToolDescription>>(), "image");
        composer.StartLoadImage(null, null, false);
        Common.ImageProcessing.Base.ILayer layer = composer.GetLayersInfo().Single().Layer;
        IEdit edit = layer.CreateEdit(new ToolDescription("Develop", new[] { effect }));
        layer.SetEffectParameter(edit.Id, effect, "Amount", 0.7f, null);
        var imageComposer = new ImageComposer(composer, null, null, new ImageOperationManager(), SmallPartsTests.Fake<IHistoryNavigator>.Create().Object,
            new EventAggregator(), SmallPartsTests.Fake<IStateManager>.Create().Object, SmallPartsTests.Fake<ILocalHistoriesManager>.Create().Object,
            new ProcessingStatusReporter());
        _container.RegisterInstance(SmallPartsTests.Fake<IImageComposerStorage>.Create().Returns("CurrentImageComposer", imageComposer).Object);
        _container.RegisterInstance(SmallPartsTests.Fake<INavigationManager>.Create().Returns("ExitBrushModeAsync", Task.CompletedTask).Object);
        _container.Resolve<IPresetsProvider>();

        INewPresetModel preset = await _container.Resolve<IPresetSaver>().SaveNewUserTemplateAsync("Warm", null);
        layer.SetEffectParameter(edit.Id, effect, "Amount", 0.1f, null);
        preset.UpdateAmount(1f);

        Assert.Equal("Warm", preset.Name);
        Assert.True(preset.GetIs(PresetType.User));
        Assert.True(File.Exists(Path.Combine(preset.Directory.FullName, "preset.json")));
        Assert.Equal(0.7f, layer.GetEditParameters(edit.Id)[effect].Single().GetValue());
    }

    [Fact]
    public void TipsGoOnToTheLastAndThenCloseTheTourOnTheFirst()
    {
        var tips = new ToolTipsViewModel(new OnboardingService());
        int finished = 0;
        tips.FinishOnboarding += () => finished++;
        tips.InitToolTips();
        Assert.Equal("Tip 1 of 4", tips.CurrentTipText);
        Assert.False(tips.IsPreviousTipAvailable);

        tips.NextTipCommand.Execute();
        tips.PreviousTipCommand.Execute();
        tips.NextTipCommand.Execute();
        tips.NextTipCommand.Execute();
        tips.NextTipCommand.Execute();
        Assert.Equal("Got it", tips.NextTipText);
        Assert.Equal("Export", tips.ToolTipTitle);
        tips.NextTipCommand.Execute();

        Assert.Equal(1, finished);
        Assert.Equal("Tip 1 of 4", tips.CurrentTipText);
    }
}
