/*
 * Drives filter classes directly through their public calls, with hand-built fakes standing in for
 * their collaborators, and asserts what comes out. xUnit makes a new instance per test, so each
 * test gets its own temp folder, and Dispose deletes it afterwards. CreateSkies wires a real
 * sky-texture model, settings file and texture loader over fakes for paths, dialogs and path
 * checks, so the add-sky tests decide which file the dialog returns. CreateLayer does the same for
 * the brush-history tests. Sharing the IOContainer collection keeps these tests from running in
 * parallel with others that use that container.
 */
using BravoRix.Filters.Factories;
using BravoRix.Filters.History;
using BravoRix.Filters.Models.Filters;
using BravoRix.Filters.Models.Textures;
using BravoRix.Filters.ViewModels.Textures;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.Filters;
using Common.Core.Models.History;
using Common.Core.Storages.Files;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Enums.Dialogs;
using Common.Infrastructure.Events.FiltersCommandEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ImageProcessing.Layers.Edits;
using Common.Infrastructure.Interfaces.Dialogs;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Settings;
using Common.Web.Interfaces;
using CyraTo;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Helpers;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.Models.Filters;
using Prism.Events;
using System.IO.Abstractions;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Part 023's filters that run without WPF: textures (their names, categories, custom skies),
/// the filter view cache, effect models from descriptions, a filter's availability, and the
/// image's and the brush tools' histories.
/// </summary>
[Collection("IOContainer")]
public class BravoRixFiltersTests : IDisposable
{
    /// <summary>
    /// The "N" format gives 32 hex digits without hyphens, so parallel or repeated runs never share
    /// a folder; nothing here creates it, only the tests that write files do.
    /// </summary>
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "ApertyTextures" + Guid.NewGuid().ToString("N"));

    /// <summary>
    /// Checked first because several tests, such as the effect and history ones, never create the
    /// folder; the recursive delete also removes the copied skies and the settings file.
    /// </summary>
    public void Dispose()
    {
        if (Directory.Exists(_folder))
        {
            Directory.Delete(_folder, true);
        }
    }

    [Fact]
    public void ATexturesInfoSplitsIntoCategoryAndNameAndNamesItsHistoryStep()
    {
        // Example: path skies/dusk.jpg with category Sunsets becomes "Sunsets:dusk", category then
        // file name without its extension.
        string info = TexturesOptionalDataHelper.GetOptionalDataInfo(new ResourceInfo(Path.Combine("skies", "dusk.jpg"), "Sunsets"));
        var model = SmallPartsTests.Fake<ITextureDataModel>.Create().Returns("Value", "dusk.jpg").Returns("OptionalDataInfo", info);

        // Reads back from the fake: FilePath from Value, Name and Category from the info string.
        ResourceInfo resource = TexturesOptionalDataHelper.GetResourceInfo(model.Object);

        Assert.Equal("Sunsets:dusk", info);
        Assert.Equal(("dusk.jpg", "dusk", "Sunsets"), (resource.FilePath, resource.Name, resource.Category));
        // Everything after the first colon is the name, so a second colon stays in it; text with
        // no colon has no name.
        Assert.Equal("b:c", "a:b:c".GetName());
        Assert.Null("no colon".GetName());
        Assert.Equal("Sky: dusk", new TextureHistoryNameBuilder("Sky", model.Object).GetStepName());
        // Reconfiguring the same fake to return null info leaves only the filter's own name as the
        // step name.
        Assert.Equal("Sky", new TextureHistoryNameBuilder("Sky", model.Returns("OptionalDataInfo", null).Object).GetStepName());
    }

    [Fact]
    public void TextureCategoriesListTheUsersOwnFirstThenTheRestByName()
    {
        var categories = new List<string> { "oceans", "X Membership Skies", "Blue", "Custom", "Purchased Skies" };

        categories.Sort(new TextureCategoryComparer());

        // The three user-owned categories come first in this fixed order, whatever their spelling
        // would sort to, then the rest follow by name.
        Assert.Equal(new[] { "Custom", "Purchased Skies", "X Membership Skies", "Blue", "oceans" }, categories);
    }

    [Fact]
    public void TheViewCacheHandsOutAViewOnceUntilResetAndKeepsAReplacement()
    {
        var cache = new FiltersViewCache();
        var cached = SmallPartsTests.Fake<IFilterView>.Create().Object;
        var replacement = SmallPartsTests.Fake<IFilterView>.Create().Object;
        int made = 0;
        // The first call hands out the cached view; each later call makes a fresh fake, so made
        // counts how often the cache really called the factory.
        IFilterView Make() => made++ == 0 ? cached : SmallPartsTests.Fake<IFilterView>.Create().Object;

        Assert.Same(cached, cache.GetOrAdd(FilterType.SkyReplacement, Make));
        // Without a reset the cache does not hand the same view out twice, so this call runs Make
        // again (made becomes 2).
        IFilterView repeat = cache.GetOrAdd(FilterType.SkyReplacement, Make);
        cache.Reset();
        // After Reset the first view comes back without Make being called.
        IFilterView afterReset = cache.GetOrAdd(FilterType.SkyReplacement, Make);
        cache.ReplaceFilterView(FilterType.SkyReplacement, replacement);
        // A replacement survives the next Reset and is returned without calling Make, which is why
        // made stays at 2.
        cache.Reset();

        Assert.NotSame(cached, repeat);
        Assert.Same(cached, afterReset);
        Assert.Same(replacement, cache.GetOrAdd(FilterType.SkyReplacement, Make));
        Assert.Equal(2, made);
    }

    [Fact]
    public void TheSkyStorageKeepsASnapshotOfTheLists()
    {
        var storage = new SkyReplacementTexturesStorage();
        var items = new List<ITextureItem> { SmallPartsTests.Fake<ITextureItem>.Create().Object };

        storage.UpdateAllItems(items);
        // Clearing the caller's list afterwards shows the storage keeps its own copy; the promo
        // list stays null because only the full list was given.
        items.Clear();

        Assert.Single(storage.AllTextureItems);
        Assert.Null(storage.PromoTextureItems);
    }

    /// <summary>
    /// Both the settings folder and the resource folder point at the test folder, so the custom
    /// skies land under Skies/Custom inside it.
    /// </summary>
    private (AddTextureViewModel Add, SkyReplacementTexturesModel Model, SmallPartsTests.Fake<IDialog> Dialog, SmallPartsTests.Fake<ITextureDataModel> Texture, CommonSettings Settings) CreateSkies()
    {
        var paths = SmallPartsTests.Fake<IPathsProvider>.Create().Returns("GetAppSettingsFolder", _folder).Returns("GetAppResourcePath", _folder);
        var provider = new SkyReplacementResourcesProvider(paths.Object);
        var texture = SmallPartsTests.Fake<ITextureDataModel>.Create();
        var settings = new CommonSettings(Path.Combine(_folder, "CommonSettings.json"));
        var model = new SkyReplacementTexturesModel(texture.Object, settings, provider, SmallPartsTests.Fake<IExtensionsManager>.Create().Object, new FileSystem());
        var dialog = SmallPartsTests.Fake<IDialog>.Create();
        var dialogs = SmallPartsTests.Fake<IDialogCreator>.Create();
        // The fake dialog is handed out only for this exact filter string; any other request gets
        // null.
        dialogs.Replies["CreateLoadDialog"] = args => args[0] as string == "*.jpg;*.jpeg;*.png|*.jpg;*.jpeg;*.png" ? dialog.Object : null;
        var validator = SmallPartsTests.Fake<IPathValidator>.Create();
        // Writes the checked path back into the second argument unchanged and reports success, so
        // every picked path is accepted as it is.
        validator.Replies["ValidatePath"] = args =>
        {
            args[1] = args[0];
            return true;
        };
        var loader = new TextureLoader(dialogs.Object, provider, validator.Object);
        return (new AddTextureViewModel(model, loader), model, dialog, texture, settings);
    }

    [Fact]
    public void AddingASkyCopiesItIntoTheCustomFolderAndChoosesIt()
    {
        var skies = CreateSkies();
        Directory.CreateDirectory(_folder);
        string picked = Path.Combine(_folder, "dusk.jpg");
        File.WriteAllText(picked, "first");
        // The dialog reports Ok and the picked file for every add that follows.
        skies.Dialog.Returns("ShowDialog", DialogResult.Ok).Returns("FileName", picked);
        var added = new List<ResourceInfo>();
        skies.Add.NewTextureAdded += added.Add;

        skies.Add.AddTextureCommand.Execute();
        // Rewriting the source between the two adds shows the second add overwrote the earlier
        // copy instead of keeping it.
        File.WriteAllText(picked, "second");
        skies.Add.AddTextureCommand.Execute();

        string copy = Path.Combine(_folder, "Skies", "Custom", "dusk.jpg");
        Assert.Equal("second", File.ReadAllText(copy));
        Assert.Equal(("dusk", "Custom", copy), (added[0].Name, added[0].Category, added[0].FilePath));
        // Only the second add is checked against the texture model's last UpdateTexture call.
        Assert.Same(added[1], skies.Texture.Last("UpdateTexture")[0]);
        Assert.Equal(copy, skies.Settings.GetCustomSkyTexture());

        // A file that cannot be copied is neither chosen nor remembered.
        skies.Dialog.Returns("FileName", Path.Combine(_folder, "gone.jpg"));
        skies.Add.AddTextureCommand.Execute();
        // The added event still fires, but with null in place of a resource.
        Assert.Null(added[2]);
        Assert.Equal(2, skies.Texture.Count("UpdateTexture"));
        Assert.Equal(copy, skies.Settings.GetCustomSkyTexture());
    }

    [Fact]
    public void ACancelledSkyDialogAddsNothing()
    {
        var skies = CreateSkies();
        skies.Dialog.Returns("ShowDialog", DialogResult.Cancel).Returns("FileName", "dusk.jpg");
        var added = new List<ResourceInfo>();
        skies.Add.NewTextureAdded += added.Add;

        skies.Add.AddTextureCommand.Execute();

        Assert.Empty(added);
        Assert.Equal(0, skies.Texture.Count("UpdateTexture"));
        // A cancel stops before anything is copied, so not even the custom folder is created.
        Assert.False(Directory.Exists(Path.Combine(_folder, "Skies", "Custom")));
    }

    [Fact]
    public async Task TheCustomSkiesAreReloadedOnlyWhenTheirFolderChanged()
    {
        var skies = CreateSkies();
        string custom = Path.Combine(_folder, "Skies", "Custom");
        Directory.CreateDirectory(custom);

        // Example: the first check sees the empty folder for the first time and reports a change;
        // the second sees nothing new; a new file makes the third report a change again.
        bool first = await skies.Model.CheckIsCustomItemsChangedAsync();
        bool unchanged = await skies.Model.CheckIsCustomItemsChangedAsync();
        File.WriteAllText(Path.Combine(custom, "dawn.png"), "sky");
        bool added = await skies.Model.CheckIsCustomItemsChangedAsync();

        Assert.Equal((true, false, true), (first, unchanged, added));
    }

    /// <summary>
    /// Uses one text for both the parameter and the effect name; optionalData decides which model
    /// ExtraData becomes.
    /// </summary>
    private static EffectDTO Effect(EffectType type, string paramName = "Amount", object optionalData = null) =>
        new() { EffectType = type, ParamName = paramName, EffectName = paramName, OptionalData = optionalData };

    [Fact]
    public void ExtraDataIsATextureOrACurveByItsPayload()
    {
        var container = new UnityContainer();
        container.RegisterInstance(SmallPartsTests.Fake<IImageComposerStorage>.Create().Object);
        // The factory is built only after IOContainer holds a container with a fake composer
        // storage.
        IOContainer.Init(container);
        var factory = new EffectsFactory(SmallPartsTests.Fake<ILocalHistoriesManager>.Create().Object, SmallPartsTests.Fake<IModeManager>.Create().Object);
        var filter = SmallPartsTests.Fake<IFilterModel>.Create().Object;

        // A string payload or no payload gives a texture model, a float list gives a curves model,
        // and an int payload throws NotImplementedException.
        Assert.IsType<TextureDataModel>(factory.CreateEffect(Effect(EffectType.ExtraData, optionalData: "sky.jpg"), filter));
        Assert.IsType<TextureDataModel>(factory.CreateEffect(Effect(EffectType.ExtraData), filter));
        Assert.IsType<BravoRix.Filters.DataModels.CurvesDataModel>(factory.CreateEffect(Effect(EffectType.ExtraData, optionalData: new List<float> { 0, 0, 1, 1 }), filter));
        Assert.Throws<NotImplementedException>(() => factory.CreateEffect(Effect(EffectType.ExtraData, optionalData: 3), filter));
    }

    [Fact]
    public void BodySkinIsOnlyForAllPeople()
    {
        var dto = new FilterDTO(FilterType.BodySkin, "Body", "Body", new List<EffectsGroup>(), LayerEnabledEnum.LayerOn, MiplBlendMode.Normal, false, 0);
        var edits = SmallPartsTests.Fake<IEditsManager>.Create().Returns("GetDtoFromEdit", dto);
        var filter = new BodySkinFilterModel(dto, null, edits.Object, null, null, SmallPartsTests.CreateEvents(), null);

        // SetEditModel is where the filter rechecks whether it is enabled, so it is called again
        // after the fake starts saying the layer is in the all-people group.
        filter.SetEditModel(null, null);
        bool alone = filter.IsFilterEnabled;
        edits.Returns("IsCurrentLayerInAllPeopleGroup", true);
        filter.SetEditModel(null, null);

        Assert.Equal((false, true), (alone, filter.IsFilterEnabled));
    }

    [Fact]
    public void ATutorialStepHearsTheUsersChangesOfItsFilterWhileItIsHooked()
    {
        var dto = new FilterDTO(FilterType.BodySkin, "Body", "Body", new List<EffectsGroup>(), LayerEnabledEnum.LayerOn, MiplBlendMode.Normal, false, 0);
        var edits = SmallPartsTests.Fake<IEditsManager>.Create().Returns("GetDtoFromEdit", dto);
        var filter = new FilterModel(dto, null, edits.Object, null, null, SmallPartsTests.CreateEvents(), null);
        var effect = new EffectDTO { EffectName = "Smooth", ParamName = "Amount" };
        var step = new TalleLin.EducationCenter.Models.UserAction();
        var heard = new List<string>();
        step.UserChangedEffectParameter += () => heard.Add("parameter");
        step.UserChangedMask += () => heard.Add("mask");

        // Set before the step is hooked, so this change goes unheard.
        filter.SetEffectParameter(effect, 0.2, false, null);
        filter.SetUserAction(step);
        filter.SetEffectParameter(effect, 0.5, false, null);
        // The same value again reports nothing, so only one parameter change is heard while
        // hooked.
        filter.SetEffectParameter(effect, 0.5, false, null);
        // Preparing the mask for editing reports a mask change to the hooked step.
        filter.PrepareModelForEditMask();
        filter.SetUserAction(null);
        // After unhooking with null, changes are no longer passed to the step.
        filter.SetEffectParameter(effect, 0.8, false, null);

        Assert.Equal(new[] { "parameter", "mask" }, heard);
    }

    [Fact]
    public void AiFiltersWithoutALevelOrALayerAreOpenedAndClosedQuietly()
    {
        FilterDTO Dto(FilterType type) => new(type, "AI", "AI", new List<EffectsGroup>(), LayerEnabledEnum.LayerOn, MiplBlendMode.Normal, false, 0);
        var edits = SmallPartsTests.Fake<IEditsManager>.Create().Object;
        var storage = SmallPartsTests.Fake<IImageComposerStorage>.Create().Object;
        var navigation = SmallPartsTests.Fake<INavigationManager>.Create();
        var events = SmallPartsTests.CreateEvents();
        // The level and layer arguments are null; opening and closing must still not navigate
        // anywhere.
        var denoise = new DenoiseAIFilterModel(Dto(FilterType.DenoiseAI), null, null, edits, null, storage, null, navigation.Object, events, null, null);
        var deblur = new DeblurAIFilterModel(Dto(FilterType.DeblurAI), null, edits, null, storage, navigation.Object, events, null, null);

        denoise.StartExpand();
        deblur.StartExpand();
        // Publishing the masking-tab unload while both filters are open must not trigger
        // navigation either.
        events.GetEvent<FilterMaskingTabUnloaded>().Publish();
        denoise.StartCollapse();

        Assert.Equal(0, navigation.Count("NavigateToModuleAsync"));
    }

    [Fact]
    public async Task ATransactionIsUndoneAsOneStep()
    {
        var history = new ImageOperationManager();
        var done = new List<string>();
        var told = new List<string>();
        history.ImageHistoryStepChanged += told.Add;
        Func<Task> Step(string name) => () =>
        {
            done.Add(name);
            return Task.CompletedTask;
        };

        history.StartTransaction();
        // Recorded without running, so add and move appear in done only on redo.
        history.RecordActionWithoutExecute(Step("add"), Step("undo add"), "Add light");
        history.RecordActionWithoutExecute(Step("move"), Step("undo move"), "Move light");
        history.FinishTransaction();
        // RecordAction runs its step at once, which is why blur is first in done.
        history.RecordAction(Step("blur"), Step("undo blur"));

        // Undo order: blur alone, then the transaction as one step, newest action first (undo
        // move, then undo add); a third undo finds nothing left and returns false.
        Assert.True(await history.UndoAsync());
        Assert.True(await history.UndoAsync());
        Assert.False(await history.UndoAsync());
        // Redo runs the transaction's actions in their recorded order, add then move.
        Assert.True(await history.RedoAsync());
        Assert.Equal(new[] { "blur", "undo blur", "undo move", "undo add", "add", "move" }, done);
        Assert.Equal(new string[] { null, "Move light", "Move light" }, told);
    }

    private static (SmallPartsTests.Fake<ILayerModel> Layer, IImageComposer Composer) CreateLayer()
    {
        var edit = SmallPartsTests.Fake<IEditModel>.Create().Returns("Id", "dodge").Returns("IsCurrent", true);
        var layer = SmallPartsTests.Fake<ILayerModel>.Create().Returns("GetEdits", new[] { edit.Object });
        int stored = 0;
        // Each store returns a numbered snapshot, "state 0" first, so the asserts can tell which
        // stored state was restored.
        layer.Replies["StoreEditFully"] = _ => "state " + stored++;
        layer.Replies["RestoreEditFullyAsync"] = _ => Task.FromResult(true);
        return (layer, SmallPartsTests.Fake<IImageComposer>.Create().Returns("CurrentLayer", layer.Object).Object);
    }

    [Fact]
    public async Task ABrushToolsStepsBecomeOneImageStepWhenItCloses()
    {
        var image = new ImageOperationManager();
        var local = new LocalHistoriesManager(image);
        var (layer, composer) = CreateLayer();
        var updated = new List<string>();
        double amount = 0;
        int steps = 0;
        local.LocalHistoryStepChanged += _ => steps++;

        // The callback collects the ids of the edits the history updates, and the name labels the
        // local history.
        local.StartLocalHistory(composer, updated.Add, "Dodge & Burn");
        local.AddOperation(MaskingType.Brush);
        local.AddSetParam(50, 0, value => amount = value);
        Assert.True(await local.UndoStepAsync());
        Assert.Equal(0, amount);
        Assert.True(await local.RedoStepAsync());
        local.FinishLocalHistory();
        // Closing the local history left one image step; undoing it restores the edit "dodge" from
        // the first stored snapshot instead of replaying the brush steps.
        await image.UndoAsync();

        Assert.False(local.IsLocalHistoryStarted);
        Assert.Equal(2, steps);
        Assert.Equal(0, amount);
        Assert.Equal(new object[] { "dodge", "state 0" }, layer.Last("RestoreEditFullyAsync"));
        Assert.Equal(new[] { "dodge" }, updated);
    }

    [Fact]
    public async Task DiscardingABrushToolUndoesItsStepsAndLeavesTheImageHistory()
    {
        var image = new ImageOperationManager();
        var local = new LocalHistoriesManager(image);
        var (_, composer) = CreateLayer();
        var amounts = new List<double>();

        // Recorded before the local history starts, so the 10 is never passed back by the discard.
        local.AddSetParam(10, 0, amounts.Add);
        local.StartLocalHistory(composer);
        local.AddSetParam(20, 0, amounts.Add);
        // Example: 30 with previous value 20; discarding undoes newest first, passing 20, then 0
        // for the step that set 20.
        local.AddSetParam(30, 20, amounts.Add);
        local.SetDiscardChanges(true);
        local.FinishLocalHistory();
        // Yields so the discard's undo calls have run before the asserts.
        await Task.Yield();

        Assert.Equal(new double[] { 20, 0 }, amounts);
        // A discarded brush session leaves nothing in the image history to undo.
        Assert.False(await image.UndoAsync());
    }
}
