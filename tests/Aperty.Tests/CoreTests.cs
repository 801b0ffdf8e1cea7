/*
 * Exercises core services resolved from the container that StartTests.CreateCoreContainer builds
 * over a paths provider named uniquely for each test instance. The areas covered are preset
 * loading and tag-based suggestions, preset-pack and overlay archive imports, category config
 * merging, migration of an older version's presets, state settings, layer render status,
 * onboarding hint steps and the tip tour. Each test writes its own folders and files under these
 * paths, and Dispose deletes the app-settings folder afterwards. Fakes from SmallPartsTests record
 * calls, return set values and raise events, and several tests drive them directly.
 */
using System.IO.Compression;
using BravoRix.Core.Providers;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Models.History;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.Interfaces;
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
using TalleLin.Core.Layers;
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
    /// <summary>
    /// A new name per instance keeps each test's folders apart, so Dispose deletes only what that
    /// test wrote.
    /// </summary>
    private readonly L5PathsProvider _paths = new("ApertyTests" + Guid.NewGuid().ToString("N"));
    private readonly IUnityContainer _container;
    /// <summary>
    /// Serves as both folder name and identifier for the collection in the pack test.
    /// </summary>
    private readonly string _collection = Guid.NewGuid().ToString();

    public CoreTests()
    {
        _container = StartTests.CreateCoreContainer(_paths);
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so this recursive delete runs once per test.
    /// </summary>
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
        // The $$ raw string leaves single braces as JSON and interpolates only inside double
        // braces.
        File.WriteAllText(Path.Combine(folder, "preset.json"), $$"""{ "name": "{{name}}", "uuid": "{{uuid}}" }""");
    }

    /// <summary>
    /// A collection folder: its config.json, tagged, and one preset.
    /// </summary>
    private static void WriteCollection(string folder, string identifier, string name, string tag, string presetName)
    {
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "config.json"), $$"""{ "identifier": "{{identifier}}", "name": "{{name}}", "tags": ["{{tag}}"] }""");
        // The preset goes in its own randomly named subfolder beneath the collection.
        WritePreset(Path.Combine(folder, Guid.NewGuid().ToString()), presetName, Guid.NewGuid().ToString());
    }

    /// <summary>
    /// The program's presets: its built-in category of one collection, and one preset of the
    /// user's.
    /// </summary>
    private async Task<IPresetsProvider> LoadPresetsAsync()
    {
        // Writes only the user's preset. The Color category with its Essentials collection, which
        // the next test expects, comes from the container's own setup.
        WritePreset(Path.Combine(_paths.GetUserTemplatesFolderPath(), Guid.NewGuid().ToString()), "Mine", Guid.NewGuid().ToString());
        var provider = _container.Resolve<IPresetsProvider>();
        await provider.InitAsync();
        return provider;
    }

    [Fact]
    public async Task PresetsLoadFromTheirFoldersByCategoryAndCollection()
    {
        IPresetsProvider provider = await LoadPresetsAsync();

        INewTemplateCategoryModel category = Assert.Single(provider.GetAllCategories());
        // The category's display name is found by matching its identifier in the categories
        // config.
        Assert.Equal("Color", Assert.Single(provider.CategoriesCollection, config => config.Identifier == category.Identifier).Name);
        INewTemplateCollectionModel collection = Assert.Single(category.Children);
        Assert.Equal("Essentials", collection.Name);
        // Presets keep the order Warm then Bright.
        Assert.Equal(new[] { "Warm", "Bright" }, collection.Children.Select(preset => preset.Name));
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

        // Tag weights map a tag to a score. "color" at 0.9 matches the one collection's tag, while
        // "portrait" matches none and yields null.
        Assert.Equal(category.Children.Single().Guid, finder.GetMarketplaceSuggestedItem(category, new Dictionary<string, float> { ["color"] = 0.9f }).Guid);
        Assert.Null(finder.GetMarketplaceSuggestedItem(category, new Dictionary<string, float> { ["portrait"] = 0.9f }));
    }

    [Fact]
    public async Task PresetPackIsImportedFromItsArchiveOnce()
    {
        // Pack layout: config/config.json holds the pack's identifier and name, next to one
        // collection folder tagged "film" that holds one preset.
        string pack = Directory.CreateTempSubdirectory().FullName;
        string identifier = Guid.NewGuid().ToString();
        Directory.CreateDirectory(Path.Combine(pack, "config"));
        File.WriteAllText(Path.Combine(pack, "config", "config.json"), $$"""{ "identifier": "{{identifier}}", "name": "Film" }""");
        WriteCollection(Path.Combine(pack, _collection), _collection, "Film Stocks", "film", "Portra");
        string archive = pack + ".zip";
        ZipFile.CreateFromDirectory(pack, archive);
        var loader = (PresetsLoaderBase)_container.Resolve<IExternalPresetsLoader>();

        // The import returns the pack's identifier. The second import of the same archive must not
        // add a second collection, as the single-collection check below shows.
        Assert.Equal(identifier, await loader.LoadTemplateCollectionAsync(archive));
        await loader.LoadTemplateCollectionAsync(archive);

        var provider = _container.Resolve<IPresetsProvider>();
        INewTemplateCollectionModel collection = Assert.Single(provider.GetExternalCollections());
        Assert.Equal("Portra", Assert.Single(collection.Children).Name);
        // The pack is extracted beneath the external presets folder, as identifier/collection.
        Assert.True(Directory.Exists(Path.Combine(_paths.GetExternalPresetsFolderPath(), identifier, _collection)));
    }

    [Fact]
    public async Task BoughtCategoryIsMergedIntoTheCategoriesConfig()
    {
        string config = _paths.GetCategoriesConfigFilePath();
        Directory.CreateDirectory(Path.GetDirectoryName(config));
        string category = Guid.NewGuid().ToString();
        // The config holds one category with collection "a".
        File.WriteAllText(config, $$"""{ "version": 1, "categories": [ { "identifier": "{{category}}", "collections": ["a"] } ] }""");
        var updater = new ConfigsUpdater(new System.IO.Abstractions.FileSystem(), _paths, null);

        // The upper-cased identifier still updates the existing category, adding "b", while
        // "other" is added as a new entry. Both calls return true.
        Assert.True(await updater.AddOrUpdateCategoryAsync(new CategoryConfig(category.ToUpperInvariant(), new[] { "b" })));
        Assert.True(await updater.AddOrUpdateCategoryAsync(new CategoryConfig("other", new[] { "c" })));

        string merged = File.ReadAllText(config);
        Assert.Contains("\"b\"", merged);
        Assert.Contains("\"other\"", merged);
        File.Delete(config);
        // Once the config file is gone, the update returns false.
        Assert.False(await updater.AddOrUpdateCategoryAsync(new CategoryConfig("none", new[] { "d" })));
    }

    [Fact]
    public async Task OverlayContainerBringsItsCategoriesAndOverlays()
    {
        string container = Directory.CreateTempSubdirectory().FullName;
        // The container's config lists only "grunge", so the "unlisted" folder created below must
        // not be extracted.
        File.WriteAllText(Path.Combine(container, "config.json"), """{ "identifier": "grunge-pack", "type": "Overlays", "items": ["grunge"] }""");
        string category = Directory.CreateDirectory(Path.Combine(container, "grunge")).FullName;
        // Three placeholder bytes; the test checks only that the file exists.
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
        // Captures the categories the notifier reports once the archive is loaded.
        _container.Resolve<IOverlaysNotifier>().PurchasedOverlaysLoaded += categories => loaded = categories;

        await _container.Resolve<ISWPhotoEditorZipArchiveLoader>().LoadAsync(archive);

        IOverlayCategoryModel grunge = Assert.Single(loaded);
        Assert.Equal(OverlayType.Purchased, grunge.OverlayType);
        IOverlayModel overlay = Assert.Single(grunge.Children);
        Assert.Equal(dust, overlay.Guid);
        Assert.Equal(0.5f, overlay.Opacity);
        // The stored blend mode casts back to Screen, as written in the category's config.
        Assert.Equal(MiplBlendMode.Screen, (MiplBlendMode)overlay.BlendMode);
        Assert.True(overlay.FileInfo.Exists);
        Assert.Contains(grunge, _container.Resolve<IOverlaysStorage>().GetAllOverlayCategories());
        // The folder above the overlay's category is where categories land, and "unlisted" must be
        // absent there.
        Assert.False(Directory.Exists(Path.Combine(Path.GetDirectoryName(overlay.FileInfo.DirectoryName), "unlisted")));
    }

    /// <summary>
    /// An old plist preset carrying the given uuid and the name "Old".
    /// </summary>
    private static void WriteOldPreset(string path, string uuid) => File.WriteAllText(path, $"""
        <?xml version="1.0" encoding="UTF-8"?>
        <plist version="1.0"><dict><key>uuid</key><string>{uuid}</string><key>name</key><string>Old</string></dict></plist>
        """);

    [Fact]
    public void FirstLaunchTakesTheOlderVersionsPresetsIntoTheLegacyFolder()
    {
        // The older version's real external presets folder, which is removed in finally whatever
        // the migration does.
        string old = new L4PathsProvider("SWPhotoEditor 4").GetExternalPresetsPath();
        string warm = Guid.NewGuid().ToString();
        // "Two.plist" is a directory holding two plists, and Broken.plist has a uuid that is not a
        // GUID. Only Warm.plist is expected to come through.
        Directory.CreateDirectory(Path.Combine(old, "Two.plist"));
        WriteOldPreset(Path.Combine(old, "Warm.plist"), warm);
        WriteOldPreset(Path.Combine(old, "Two.plist", "a.plist"), Guid.NewGuid().ToString());
        WriteOldPreset(Path.Combine(old, "Two.plist", "b.plist"), Guid.NewGuid().ToString());
        WriteOldPreset(Path.Combine(old, "Broken.plist"), "not-a-guid");
        // Fake settings reporting a first launch, registered before IMigrator is resolved so the
        // migrator receives them.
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
        // The migrated preset takes its name, Warm, from the file name rather than from the "Old"
        // inside the file, and it gains a creationInfo key.
        Assert.Contains("<string>Warm</string>", preset);
        Assert.Contains("<key>creationInfo</key>", preset);
        // The legacy folder ends up with exactly one directory, named after Warm's uuid.
        Assert.Equal(new[] { warm }, Directory.GetDirectories(legacy).Select(Path.GetFileName));
    }

    [Fact]
    public void StateSettingsAreWrittenAndReadBack()
    {
        var settings = new L5StateSettings(_paths);

        // Load returns false while no file exists, true after Save writes one, and false once the
        // file can't be parsed.
        Assert.False(settings.Load());
        settings.Save();
        Assert.True(settings.Load());
        File.WriteAllText(_paths.GetStateSettingsFilePath(), "<broken");
        Assert.False(settings.Load());
    }

    [Fact]
    public void AParameterRenderIsInProgressFromItsStartUntilTheEngineFinishesOrCompletesIt()
    {
        // The fake layer reports its Id as "layer-1", which the finished events carry.
        var layer = SmallPartsTests.Fake<Common.ImageProcessing.Base.ILayer>.Create().Returns("Id", "layer-1");
        var model = new LayerModel(layer.Object, "Photo", SmallPartsTests.Fake<IProcessingStatusReporter>.Create().Object);
        var finished = new List<string>();
        model.ParamRenderFinished += finished.Add;

        // Start marks a render as in progress. Finished and Completed each end it and raise
        // ParamRenderFinished, so the layer's id is reported twice.
        layer.Raise("ToolProcessingStatusChanged", ProcessingType.EffectParamRendered, ProcessingStatusEnum.Start, "Develop");
        bool started = model.EffectRenderInProgress;
        layer.Raise("ToolProcessingStatusChanged", ProcessingType.EffectParamRendered, ProcessingStatusEnum.Finished, "Develop");
        layer.Raise("ToolProcessingStatusChanged", ProcessingType.EffectParamRendered, ProcessingStatusEnum.Completed, "Develop");

        Assert.True(started);
        Assert.False(model.EffectRenderInProgress);
        Assert.Equal(new[] { "layer-1", "layer-1" }, finished);
    }

    [Fact]
    public void FilterStepIsDoneOnceByAChangeOfItsFilter()
    {
        var executor = SmallPartsTests.Fake<IHintExecutor>.Create();
        var step = new FilterStep(FilterType.Develop, executor.Object);
        int done = 0;
        step.StepExecuted += () => done++;
        step.HookElement();
        // HookUserChange receives the step's user action as its second argument; the step is
        // driven through that action.
        var action = (IUserAction)executor.Last("HookUserChange")[1];

        // The first change executes the step and unhooks its filter type; the second change is not
        // counted.
        action.EffectParameterChanged();
        action.EffectParameterChanged();

        Assert.Equal(1, done);
        Assert.Equal(FilterType.Develop, executor.Last("UnHookUserChange")[0]);
    }

    [Fact]
    public void ANewDevelopHooksTheHookedFilterAndMaskStepsAgainUntilTheirNextChange()
    {
        var executor = SmallPartsTests.Fake<IHintExecutor>.Create();
        var filter = new FilterStep(FilterType.Develop, executor.Object);
        var mask = new MaskStep(FilterType.Develop, executor.Object);
        // Two more steps that are never hooked. After DevelopCreated, only the two hooked steps
        // hook again, giving four hook calls in all.
        _ = new FilterStep(FilterType.Develop, executor.Object);
        _ = new MaskStep(FilterType.Develop, executor.Object);
        int done = 0;
        filter.StepExecuted += () => done++;
        mask.StepExecuted += () => done++;
        filter.HookElement();
        mask.HookElement();

        executor.Raise("DevelopCreated");
        var actions = executor.Calls.Where(call => call.Member == "HookUserChange").Select(call => (IUserAction)call.Args[1]).ToList();
        // Actions 2 and 3 are the filter's and the mask's new hooks. Each fires once, so two
        // executions are counted.
        actions[2].EffectParameterChanged();
        actions[3].MaskChanged();

        Assert.Equal(4, actions.Count);
        Assert.Equal(2, done);
    }

    internal sealed class AmountParameter : IMiplParameter
    {
        public string GetName() => "Amount";

        public float GetDefaultValue() => 0f;
    }

    [Fact]
    public void TipsGoOnToTheLastAndThenCloseTheTourOnTheFirst()
    {
        // A four-tip tour. Next, Previous and Next return to tip 2, and two more Nexts reach tip
        // 4, where the button reads "Got it".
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
        // Next on the last tip finishes onboarding once and returns the tour to tip 1.
        tips.NextTipCommand.Execute();

        Assert.Equal(1, finished);
        Assert.Equal("Tip 1 of 4", tips.CurrentTipText);
    }
}
