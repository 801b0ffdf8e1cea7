using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Storages;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Managers;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.Core.Settings;
using FenteNo.DAM.Core.Storages;
using Prism.Events;
using TalleLin.Core.Edits;
using TalleLin.Core.Effects.EffectsLayout;
using TalleLin.Core.Effects.EffectsLayout.DataModels.LayoutItems;
using TalleLin.Core.Providers;
using TalleLin.Core.Templates.Interfaces;
using TalleLin.Core.Templates.Models;
using TalleLin.UI.ViewModels.RightPanel.Library;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// A photo opened in the single image view as the program opens it: its edits reach the image
/// and the catalog, and what leaving it keeps.
/// </summary>
[Collection("IOContainer")]
public class OpenImageTests : EditorTestsBase
{
    private const string Develop = "MIPLDevelopCommonEffectID";
    private readonly DAMCommandMediatorContainer _commands = new();
    private IDAMImageModel _image;

    public OpenImageTests()
    {
        _container.RegisterInstance<INavigationManager>(new NavigationManager());
        CommandMediatorContainer.Instance.RegisterMediatorContainer(_commands);
    }

    public override async Task InitializeAsync()
    {
        _image = await StartTests.OpenImageAsync(_container, _folder, [.. "P6\n2 1\n255\n"u8, 9, 9, 9, 9, 9, 9]);
    }


    private IImageComposerStorage Storage => _container.Resolve<IImageComposerStorage>();

    private string CatalogFile => File.ReadAllText(Path.Combine(_folder, "catalog", "Catalog.json"));

    /// <summary>
    /// Waits for the image's edit state, which the editor keeps in the background, to be kept so.
    /// </summary>
    private async Task StateKeptAsync(bool isOriginal)
    {
        for (int wait = 0; wait < 500 && _image.IsOriginalState != isOriginal; wait++)
        {
            await Task.Delay(20);
        }

        Assert.Equal(isOriginal, _image.IsOriginalState);
    }

    /// <summary>
    /// The Develop filter's edits manager, as the filters factory makes one for the filter's
    /// model, given the open layer's Develop edit as the edits tab gives it.
    /// </summary>
    private EditsManager DevelopEdits() => Edits(FilterType.Develop);

    private EditsManager Edits(FilterType filter)
    {
        ILayerModel layer = Storage.CurrentImageComposer.CurrentLayer;
        var edits = new EditsManager(_container.Resolve<IFiltersDTOFactory>(), Storage, _container.Resolve<ICacheManager>());
        edits.SetEditModel(layer.GetEdits().Single(edit => edit.FilterType == filter), layer);
        return edits;
    }

    private static float Exposure(EditsManager edits) => edits.GetParameters()[Develop].Single(parameter => parameter.GetName() == "Exposure").GetValue();

    private Task OpenAgainAsync() => _container.Resolve<DAMLoader>().OpenCurrentImageAsync();

    [Fact]
    public async Task TheDevelopExposureReachesTheImageIsKeptOnLeavingItAndResetTakesItBack()
    {
        EditsManager edits = DevelopEdits();
        // Both white balance pickers find their effects: the RAW one too.
        Assert.Contains(edits.GetDtoFromEdit(FilterType.Develop).Effects, effect => (effect.EffectName, effect.ParamName) == ("MIPLRawDevelopEffect", "Temperature"));

        edits.SetEffectParameter(Develop, "Exposure", 1.5f, new HistoryEffectParameter(0, 1.5, 0f, "Exposure", null));
        await StateKeptAsync(isOriginal: false);
        Assert.Equal(1.5f, Exposure(edits));

        await Storage.CancelCurrentComposerAsync();
        Assert.Contains(_image.CurrentState.Hash, CatalogFile);
        await OpenAgainAsync();
        edits = DevelopEdits();
        Assert.Equal(1.5f, Exposure(edits));

        // The develop panel's Reset reverts the open image, as a step of its history.
        _commands.GalleryCommands.ResetAdjustmentSingleImage.Execute();
        await StateKeptAsync(isOriginal: true);
        Assert.Equal(0f, Exposure(edits));
        Assert.True(_container.Resolve<IImageOperationManager>().CanUndo);
    }

    [Fact]
    public async Task LeavingAnUnchangedImageWritesNothingAndLeavingAfterARevertKeepsItOriginal()
    {
        string written = CatalogFile;
        await Storage.CancelCurrentComposerAsync();
        Assert.Equal(written, CatalogFile);

        // Edited, left, opened again and reverted to its original, then left.
        await OpenAgainAsync();
        DevelopEdits().SetEffectParameter(Develop, "Exposure", 1f, new HistoryEffectParameter(0, 1, 0f, "Exposure", null));
        await StateKeptAsync(isOriginal: false);
        await Storage.CancelCurrentComposerAsync();
        await OpenAgainAsync();
        await Storage.CurrentImageComposer.RevertToOriginalAsync();
        await StateKeptAsync(isOriginal: true);
        await Storage.CancelCurrentComposerAsync();

        Assert.True(_image.IsOriginalState);
        Assert.Contains("\"StateHash\": \"\"", CatalogFile);
    }

    private float Parameter(string name) =>
        DevelopEdits().GetParameters()[Develop].Single(parameter => parameter.GetName() == name).GetValue();

    [Fact]
    public async Task AClickOnABuiltInPresetAppliesItToTheOpenImage()
    {
        var presets = _container.Resolve<IPresetsProvider>();
        // As the start loads them.
        await presets.InitAsync();
        INewPresetModel warm = presets.GetAllCategories().Single().Children.Single().Children.First();

        // As the preset's click applies it, at full strength.
        warm.Select(1f);

        Assert.Equal((25f, 5f), (Parameter("Temperature"), Parameter("Tint")));
    }

    [Fact]
    public async Task TheImageSavedAsAUserPresetIsAppliedAgainAndRenamedUnderOneName()
    {
        await _container.Resolve<IPresetsProvider>().InitAsync();
        DevelopEdits().SetEffectParameter(Develop, "Exposure", 0.7f, new HistoryEffectParameter(0, 0.7, 0f, "Exposure", null));

        INewPresetModel preset = await _container.Resolve<IPresetSaver>().SaveNewUserTemplateAsync("Warm", null);
        DevelopEdits().SetEffectParameter(Develop, "Exposure", 0.1f, new HistoryEffectParameter(0.7, 0.1, 0.7f, "Exposure", null));
        preset.UpdateAmount(1f);
        Assert.Equal(0.7f, Parameter("Exposure"));

        // Named apart from the built-in Warm.
        Assert.NotEqual("Warm", preset.Name);
        Assert.True(preset.GetIs(PresetType.User));
        preset.UpdateName("Sunny");
        var file = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(preset.Directory.FullName, "preset.json")));
        Assert.Equal("Sunny", (string)file["name"]);
        Assert.Null(file["Name"]);
    }

    /// <summary>
    /// The filter's effects as the filters factory hands them to a filter's model: the effects
    /// description's DTO and the effects factory. A curve and the studio light's order are list
    /// models from the start, a texture a texture model. (The models of the whole filters, with
    /// their sliders, build WPF brushes.)
    /// </summary>
    [Fact]
    public void AnExtraDataEffectIsModelledByTheEnginesOptionalData()
    {
        var filters = _container.Resolve<IFiltersDTOFactory>();
        var effects = _container.Resolve<Common.Filters.Interfaces.IEffectsFactory>();
        Common.Filters.Interfaces.IEffectModel Model(FilterType filter, string parameter) =>
            effects.CreateEffect(filters.CreateFilter(filter).Effects.Single(effect => effect.ParamName == parameter), null);

        Assert.IsType<BravoRix.Filters.DataModels.CurvesDataModel>(Model(FilterType.Develop, "Curve"));
        Assert.IsType<BravoRix.Filters.DataModels.CurvesDataModel>(Model(FilterType.AiFaceDepth, "Order"));
        Assert.IsType<FenteNo.Filters.Models.Effects.TextureDataModel>(Model(FilterType.AiFaceDepth, "Texture_0"));
    }

    /// <summary>
    /// What the edit panel's filters read from the effects description as the program loaded it:
    /// the names of an option control's values (the item factory makes a level's buttons of three
    /// names or more), every parameter that the Blue hour's presets name, and the Effects tab offers
    /// no filter whose model takes no edit (Overlay, Texture).
    /// </summary>
    [Fact]
    public void TheEditPanelsFiltersFindWhatTheyReadInTheEffectsDescription()
    {
        var filters = _container.Resolve<IFiltersDTOFactory>();
        object Names(FilterType filter, string parameter) => FilterExpandedCollection.GetFilterExpandedData(
            Common.Core.DataModels.Layers.DefaultLayerInfo.JpgLayerInfo, filter, parameter);

        Assert.True(Assert.IsType<List<string>>(Names(FilterType.DenoiseAI, "Level")).Count >= 3);
        Assert.Equal(4, Assert.IsType<List<string>>(Names(FilterType.Blur, "BlurType")).Count);
        Assert.Subset(filters.CreateFilter(FilterType.BlueHourEffect).Effects.Select(effect => effect.ParamName).ToHashSet(), new HashSet<string>
            { "Amount", "SkyExposure", "Temperature", "Tint", "DawnAmount", "DawnSize", "DawnTemperature", "DawnTint", "DawnExpAmount", "SceneShade",
              "Relighting Saturation", "Relight Human", "Feathering" });
        var tabs = _container.Resolve<FenteNo.Filters.Interfaces.IEditPanelLayoutDeserializer>().GetButtonsInfo();
        Assert.DoesNotContain(tabs.SelectMany(tab => tab.Items), item => item.Identifier.ToFilterType() is FilterType.Overlay or FilterType.Texture);
    }

    /// <summary>
    /// The studio light's panel as the items factory reads it from the layout, with the effects the
    /// description gives its filter: each light has its Hue and Saturation sliders ahead of its
    /// texture switch (the light takes the first items so named, and its colour from them), and
    /// the switch holds the light's two texture angles, named as its filter's model finds them to
    /// make the texture's position. (The panel itself is not made: its sliders build WPF brushes.)
    /// </summary>
    [Fact]
    public void EachStudioLightHasItsColourAndATextureSwitchWithTheTexturesAngles()
    {
        var layout = new EffectsLayoutDeserializer(new EffectsLayoutProvider()).GetEffectsLayout().EffectsLayout;
        var effects = _container.Resolve<IFiltersDTOFactory>().CreateFilter(FilterType.AiFaceDepth).Effects.ToDictionary(effect => effect.ParamName);
        var lights = layout[FilterType.AiFaceDepth].SelectMany(group => group.Children.SelectMany(row => row)).OfType<LightTabs>().Single().TabGroups;

        Assert.Equal(5, lights.Count);
        foreach (var (light, n) in lights.Select((light, n) => (light, n)))
        {
            var textureSwitch = Assert.IsType<ItemsEnablingSwitch>(light.Children[^1]);
            Assert.Equal(new[] { $"Amount_{n}", $"Hue_{n}", $"Saturation_{n}" }, light.Children.SkipLast(1).Cast<Effect>().Select(item => item.ParameterName));
            Assert.Equal(new[] { $"TextureAngleV_{n}", $"TextureAngleH_{n}" }, textureSwitch.Children.Cast<Effect>().Select(item => item.ParameterName));
            Assert.Equal(EffectType.CheckBox, effects[textureSwitch.ParameterName].EffectType);
            Assert.Equal(new[] { ($"Hue_{n}", 0.0, 360.0), ($"Saturation_{n}", 0, 100), ($"TextureAngleV_{n}", -180, 180), ($"TextureAngleH_{n}", -180, 180) },
                new[] { $"Hue_{n}", $"Saturation_{n}", $"TextureAngleV_{n}", $"TextureAngleH_{n}" }.Select(name => effects[name])
                    .Where(effect => effect.EffectType == EffectType.Slider && effect.EffectName == "MIPLAIFaceDepthEffect").Select(effect => (effect.Name, effect.MinValue, effect.MaxValue)));
        }
    }

    /// <summary>
    /// The Dodge & Burn tool on the open image, as its filter's model runs it (its sliders' models
    /// build WPF brushes): the panel's expand opens the tool's history, the Amount slider sets
    /// its value there, and the tool's close hands its steps to the image's history as one step.
    /// </summary>
    [Fact]
    public async Task TheDodgeAndBurnToolsChangesAreOneStepOfTheImagesHistory()
    {
        const string DodgeBurn = "MIPLDodgeBurnEffect";
        var tool = _container.Resolve<IBrushHistoryManager>();
        var history = _container.Resolve<IImageOperationManager>();
        EditsManager edits = Edits(FilterType.DodgeAndBurn);
        float Amount() => edits.GetParameters()[DodgeBurn].Single(parameter => parameter.GetName() == "Amount").GetValue();
        void SetAmount(double value) => edits.SetEffectParameter(DodgeBurn, "Amount", (float)value, null);

        tool.StartLocalHistory(Storage.CurrentImageComposer, null, "Dodge & Burn");
        _container.Resolve<ILocalHistoriesManager>().AddSetParam(40, 0, SetAmount);
        SetAmount(40);
        Assert.False(history.CanUndo);
        tool.FinishLocalHistory();

        Assert.Equal(40f, Amount());
        Assert.True(await history.UndoAsync());
        Assert.Equal((0f, false), (Amount(), history.CanUndo));
    }

    /// <summary>
    /// LUTs picked in the LUT filter's loader, as its model hands them to the edits manager of the
    /// open layer's LUT edit: the cache manager answers, for the copy that the edit holds, the path
    /// that the loader's menu item holds (the item it checks), and so for the LUT that Undo hands
    /// back to the model, as the model kept it. (The filter's model, whose slider builds WPF
    /// brushes, and its loader are not made.)
    /// </summary>
    [Fact]
    public async Task TheCacheNamesTheLutWhoseCopyTheEditHoldsAndTheOneUndoHandsBack()
    {
        const string Lut = "MIPLLutMappingEffect";
        string folder = Directory.CreateDirectory(_paths.GetCustomLutsFolderPath()).FullName;
        string warm = Path.Combine(folder, "Warm.cube"), cold = Path.Combine(folder, "Cold.cube");
        File.WriteAllText(warm, "LUT_3D_SIZE 2\n");
        File.WriteAllText(cold, "LUT_3D_SIZE 2\n");
        var cache = _container.Resolve<ICacheManager>();
        EditsManager edits = Edits(FilterType.LutMapping);
        string undone = null;

        edits.SetEffectOptionalDataParameter(Lut, "Texture", 0, warm, new HistoryEffectOptionalParameter(warm, null, "Warm", null, null, "LUT"));
        edits.SetEffectOptionalDataParameter(Lut, "Texture", 0, cold,
            new HistoryEffectOptionalParameter(cold, warm, "Cold", "Warm", (_, value, _) => undone = (string)value, "LUT"));
        string held = (string)edits.GetDtoFromEdit(FilterType.LutMapping).Effects.Single(effect => effect.ParamName == "Texture").OptionalData;
        Assert.NotEqual(cold, held);
        Assert.Equal(cold, cache.GetKeyByResourceName(Path.GetFileName(held)));
        Assert.True(await _container.Resolve<IImageOperationManager>().UndoAsync());

        Assert.Equal(warm, cache.GetKeyByResourceName(Path.GetFileName(undone)));
    }

    [Fact]
    public void TheInfoPanelShowsTheImageThatTheGallerySelects()
    {
        var info = new ExifInfoViewModel(_container.Resolve<DAMStorage>(), _container.Resolve<IEventAggregator>(), _container.Resolve<IPluginManager>());

        _container.Resolve<GalleryManager>().SelectImage(_image, null);

        Assert.Same(_image, info.SelectedImage);
        Assert.Equal(("photo.ppm", "2 x 1", "ISO -"), (info.FileName, info.FileDimensions, info.ISO));
    }

    /// <summary>
    /// The develop panel's histogram, as the start makes it before any image opens: it shows the
    /// image as soon as it opens (its one grey level), and takes the render that an edit brings.
    /// </summary>
    [Fact]
    public async Task TheHistogramShowsTheOpenedImageAndTheRenderOfEachEdit()
    {
        await Storage.CancelCurrentComposerAsync();
        var histogram = _container.Resolve<IHistogramManager>();
        async Task<HistogramGenerator> RenderedAsync(IHistogramGenerator before)
        {
            for (int wait = 0; wait < 500 && (histogram.HistogramGenerator ?? before) == before; wait++)
            {
                await Task.Delay(20);
            }

            Assert.NotSame(before, histogram.HistogramGenerator);
            return Assert.IsType<HistogramGenerator>(histogram.HistogramGenerator);
        }

        await OpenAgainAsync();
        var opened = await RenderedAsync(null);
        Assert.Equal(1, opened.GetCounts(HistogramEnum.Red)[9]);

        DevelopEdits().SetEffectParameter(Develop, "Exposure", -2f, new HistoryEffectParameter(0, -2, 0f, "Exposure", null));
        await RenderedAsync(opened);
    }

    /// <summary>
    /// Image > Reset Edits (the bottom bar's Reset and Ctrl+Shift+R too) on the image open in the
    /// editor reverts it there, as a step of its history.
    /// </summary>
    [Fact]
    public async Task ResetEditsRevertsTheOpenImageInTheEditorAndUndoBringsTheEditBack()
    {
        DevelopEdits().SetEffectParameter(Develop, "Exposure", 1f, new HistoryEffectParameter(0, 1, 0f, "Exposure", null));
        await StateKeptAsync(isOriginal: false);

        _commands.GalleryCommands.ResetAdjustment.Execute();
        await StateKeptAsync(isOriginal: true);
        Assert.Equal(0f, Exposure(DevelopEdits()));

        Assert.True(await _container.Resolve<IImageOperationManager>().UndoAsync());
        await StateKeptAsync(isOriginal: false);
        Assert.Equal(1f, Exposure(DevelopEdits()));
    }

    [Fact]
    public void TheImageOpenedInTheEditorIsKeptAsTheSelectedDocument()
    {
        Assert.Equal(_image.Guid, SettingsProvider.DAMSettings.SelectedDocumentGuid);
    }
}
