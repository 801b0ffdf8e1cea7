using System.Reflection;
using Common.Core.Interfaces;
using Common.Core.Interfaces.ImageView;
using Common.Core.Interfaces.Instruments;
using Common.Core.Models.History;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Luminosity.Models;
using Common.Luminosity.ViewModels;
using FenteNo.DAM.Core.Logics;
using ImageProcessing;
using Prism.Events;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Layers;
using TalleLin.UI.ViewModels;
using TalleLin.UI.ViewModels.RightPanel.Masking;
using TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The masking panel's mask tabs on a photo opened as the program opens it, a dark pixel and a
/// light one: what they keep for a discard and the steps of the image's history they make.
/// </summary>
[Collection("IOContainer")]
public class MaskingPanelTests : EditorTestsBase
{
    private IImageComposer _composer;
    private AllMasksTabViewModel _allMasks;
    private readonly MaskingTabNavigator _tabs = new();
    private readonly MaskNavigator _maskNavigator = new();

    public MaskingPanelTests()
    {
        _container.RegisterInstance<INavigationManager>(new NavigationManager());
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        // As the view models' locator registers the image view's brush, which reports the pointer.
        _container.RegisterInstance(SmallPartsTests.Fake<IBrushStateReporter>.Create().Object);
    }

    public override async Task InitializeAsync()
    {
        await StartTests.OpenImageAsync(_container, _folder, [.. "P6\n2 1\n255\n"u8, 40, 30, 20, 200, 200, 200]);
        _composer = _container.Resolve<IImageComposerStorage>().CurrentImageComposer;
        // The layers' mask previews are WPF images, which these tests cannot load: none are made.
        ((ImageComposer)_composer).GetComposer().SetMaskPreviewSize(default);
        // The masking panel's all-masks tab, which the Add Mask items and the layers' mask items
        // open the mask tabs through.
        _allMasks = new AllMasksTabViewModel(_tabs, null, null, null, _container.Resolve<INavigationManager>(),
            _container.Resolve<IImageComposerStorage>(), _container.Resolve<IEventAggregator>(), _container.Resolve<ICurrentInstrumentStorage>(),
            _container.Resolve<IBrushHistoryManager>(), null);
    }

    /// <summary>
    /// The masking panel over the all-masks tab, its Discard and Back, as the program makes it.
    /// </summary>
    private MaskingViewModel OpenPanel() => new(_container.Resolve<IEventAggregator>(), null, _tabs, _maskNavigator,
        _container.Resolve<IImageComposerStorage>(), _allMasks, new BrushTabViewModel(null, _container.Resolve<INavigationManager>(),
            _container.Resolve<IImageComposerStorage>(), _container.Resolve<ICurrentInstrumentStorage>()), _container.Resolve<IBrushHistoryManager>());

    /// <summary>
    /// A copy of the layer's mask in the engine, one value a pixel (null for none).
    /// </summary>
    private float[] MaskOf(ILayerModel layer)
    {
        object engine = typeof(Composer).GetField("_miplApi", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(((ImageComposer)_composer).GetComposer());
        return ((EngineLayer)typeof(MiplApi).GetMethod("FindLayer", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(engine, [layer.Id])).Mask?.ToArray();
    }

    [Fact]
    public async Task AMaskTabKeepsItsLayersMaskForADiscardAndAMaskStepIsUndoneAndRedone()
    {
        var masks = _container.Resolve<IMaskManager>();
        var history = _container.Resolve<IBrushHistoryManager>();
        var image = _container.Resolve<IImageOperationManager>();
        ILayerModel photo = _composer.CurrentLayer;
        _composer.AddAdjustmentLayer("Mask 1", LayerMaskingType.None);
        ILayerModel layer = _composer.CurrentLayer;

        // Brush opened on the layer, filled by the layer tool, then opened again (as its menu's
        // Add > Brush does) and cleared; the discard puts back the mask it opened with.
        _allMasks.ShowBrush();
        masks.FillMask();
        bool hasMask = !layer.HasDefaultProperties();
        _allMasks.ShowBrush();
        masks.ClearMask();
        _composer.RestoreMask(history.InitialMaskId);
        float[] restored = MaskOf(layer);
        masks.ClearMask();
        history.AddOperation(MaskingType.Brush);
        Assert.True(await image.UndoAsync());
        float[] undone = MaskOf(layer);
        Assert.True(await image.RedoAsync());
        // On the photo's layer, an invert and its undo (another invert).
        _composer.SetCurrentLayer(photo);
        _allMasks.ShowBrush();
        masks.InvertMask();
        masks.InvertMask();

        Assert.True(hasMask);
        Assert.Equal([1f, 1f], restored);
        Assert.Equal([1f, 1f], undone);
        Assert.Equal([0f, 0f], MaskOf(layer));
        Assert.Equal([1f, 1f], MaskOf(photo));
    }

    [Fact]
    public async Task ALuminosityRangeMasksItsTonesAndLeavingTheTabMakesItAStepOfTheImagesHistory()
    {
        var image = _container.Resolve<IImageOperationManager>();
        var model = _container.Resolve<ILuminosityModel>();
        var settings = _container.Resolve<LuminositySettingsViewModel>();
        // Add Mask > Luminosity: the layer, then its tab and its module.
        _composer.AddAdjustmentLayer("Luminosity 1", LayerMaskingType.Luminosity);
        ILayerModel layer = _composer.CurrentLayer;
        _allMasks.ShowLuminosityCommandExecute();
        model.OnNavigateTo();

        // The range slider dragged to the light tones.
        settings.BeginDragCommand.Execute();
        (settings.SelectionStart, settings.SelectionEnd) = (50, 100);
        settings.EndDragCommand.Execute();
        float[] masked = MaskOf(layer);
        model.OnNavigateFrom(NavigationToViewEnum.AllMasks);
        Assert.True(await image.UndoAsync());

        Assert.Equal([0f, 1f], masked);
        Assert.Null(MaskOf(layer));
        Assert.Contains(layer, _composer.GetLayers());
    }

    [Fact]
    public void ADiscardEndsItsSessionSoALaterDiscardPutsBackNoMask()
    {
        MaskingViewModel panel = OpenPanel();
        ILayerModel photo = _composer.CurrentLayer;

        // The photo layer's menu Add > Brush, a fill, Discard: its mask is none again. Then the
        // layer menu's Fill on the all-masks page, and Discard once more.
        _maskNavigator.SelectMaskTab(NavigationToViewEnum.BrushMask);
        _container.Resolve<IMaskManager>().FillMask();
        panel.DiscardCommand.Execute();
        float[] discarded = MaskOf(photo);
        _container.Resolve<ILayerManipulator>().FillLayer(photo.Id);
        Exception error = Record.Exception(() => panel.DiscardCommand.Execute());

        Assert.Null(discarded);
        Assert.Null(error);
        Assert.Equal([1f, 1f], MaskOf(photo));
    }

    /// <summary>
    /// A layer menu's mask action (Fill, Clear), recorded as the layer's view model records it.
    /// </summary>
    private void RecordLayerMenuAction(ILayerModel layer, Action<string> action)
    {
        string before = layer.StoreAdjustmentLayerState();
        _container.Resolve<IImageOperationManager>().RecordAction(() =>
        {
            action(layer.Id);
            return Task.CompletedTask;
        }, () =>
        {
            layer.RestoreAdjustmentLayerState(before);
            return Task.CompletedTask;
        }, "Modify " + layer.Name);
    }

    [Fact]
    public async Task ANewMaskLayerWithAMaskIsRecordedAsMadeAndALaterOneLeftWithNoMaskIsRemoved()
    {
        var image = _container.Resolve<IImageOperationManager>();
        MaskingViewModel panel = OpenPanel();
        var steps = new List<string>();
        image.ImageHistoryStepChanged += steps.Add;
        // An image layer added before, which is made at once.
        string picture = Path.Combine(_folder, "layer.ppm");
        File.WriteAllBytes(picture, [.. "P6\n2 1\n255\n"u8, 0, 0, 0, 9, 9, 9]);
        _composer.CreateLayer(picture, 1f, CyraTo.MiplBlendMode.Normal, ScaleMode.AspectFit);
        ILayerModel imageLayer = _composer.CurrentLayer;
        // Add Mask > Brush, the new layer's menu Fill, Back; then undone step by step, and redone.
        _composer.AddAdjustmentLayer("Mask 1", LayerMaskingType.None);
        ILayerModel layer = _composer.CurrentLayer;
        _allMasks.ShowBrush();
        RecordLayerMenuAction(layer, _container.Resolve<ILayerManipulator>().FillLayer);
        panel.BackCommand.Execute();
        float[] filled = MaskOf(layer);
        Assert.True(await image.UndoAsync());
        float[] emptied = MaskOf(layer);
        Assert.True(await image.UndoAsync());
        bool gone = !_composer.GetLayers().Contains(layer);
        Assert.True(await image.RedoAsync());
        Assert.True(await image.RedoAsync());
        // Add Mask > Brush again, and Back with no mask.
        _composer.AddAdjustmentLayer("Mask 2", LayerMaskingType.None);
        ILayerModel second = _composer.CurrentLayer;
        _allMasks.ShowBrush();
        panel.BackCommand.Execute();

        Assert.Equal([1f, 1f], filled);
        Assert.Null(emptied);
        Assert.Equal(["Modify Mask 1", "Create Mask 1", "Create Mask 1", "Modify Mask 1"], steps);
        Assert.True(gone);
        Assert.Equal([1f, 1f], MaskOf(layer));
        Assert.Contains(layer, _composer.GetLayers());
        Assert.DoesNotContain(second, _composer.GetLayers());
        Assert.Contains(imageLayer, _composer.GetLayers());
    }

    [Fact]
    public async Task ClearOnANewMaskLayerKeepsItWithAnEmptyMask()
    {
        var image = _container.Resolve<IImageOperationManager>();
        _composer.AddAdjustmentLayer("Mask 1", LayerMaskingType.None);
        ILayerModel layer = _composer.CurrentLayer;
        _allMasks.ShowBrush();
        Exception error = Record.Exception(() => RecordLayerMenuAction(layer, _container.Resolve<ILayerManipulator>().ClearLayer));
        float[] cleared = MaskOf(layer);
        Assert.True(await image.UndoAsync());

        Assert.Null(error);
        Assert.Equal([0f, 0f], cleared);
        Assert.Contains(layer, _composer.GetLayers());
    }

    [Fact]
    public async Task LeavingTheLuminosityPageForAllMasksMakesItsMaskOneStep()
    {
        var image = _container.Resolve<IImageOperationManager>();
        var model = _container.Resolve<ILuminosityModel>();
        MaskingViewModel panel = OpenPanel();
        var undone = new List<string>();
        image.ImageHistoryStepChanged += undone.Add;

        // Add Mask > Luminosity, a tone picked, Back; then the navigation model tells the luminosity
        // screen that it is left for the all-masks page.
        _composer.AddAdjustmentLayer("Luminosity 1", LayerMaskingType.Luminosity);
        ILayerModel layer = _composer.CurrentLayer;
        _allMasks.ShowLuminosityCommandExecute();
        model.OnNavigateTo();
        model.CalculateLuminositySettings(new IntPoint(1, 0));
        panel.BackCommand.Execute();
        model.OnNavigateFrom(NavigationToViewEnum.AllMasks);
        Assert.True(await image.UndoAsync());
        float[] mask = MaskOf(layer);
        bool kept = _composer.GetLayers().Contains(layer);
        Assert.True(await image.UndoAsync());

        Assert.Equal(["Luminosity", "Create Luminosity 1"], undone);
        Assert.Null(mask);
        Assert.True(kept);
    }
}
