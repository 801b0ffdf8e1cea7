using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.History;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Models.Image;
using Common.ImageProcessing.Base;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using CyraTo;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using FenteNo.DAM.History.Manager;
using ImageProcessing;
using Prism.Events;
using TalleLin.Core.ImageProcessing;
using TalleLin.Core.Layers;
using TalleLin.Core.Providers;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Undo and redo as the menu, the shortcuts and the develop panel run them (DamHistoryCommands),
/// through the history manager the start creates, on an image whose composer is made as the
/// composer creator makes it.
/// </summary>
[Collection("IOContainer")]
public class UndoRedoTests : IDisposable
{
    private readonly L5PathsProvider _paths = new("ApertyTests" + Guid.NewGuid().ToString("N"));
    private readonly UnityContainer _container;
    private readonly DAMHistoryCommandManager _commands;
    private readonly SmallPartsTests.Fake<IDAMImageModel> _image = SmallPartsTests.Fake<IDAMImageModel>.Create();
    private readonly ImageComposer _composer;
    private readonly SemaphoreSlim _statesKept = new(0);
    private readonly ILayerModel _layer;
    private readonly string _editId;
    private readonly string _effect = "Exposure-" + Guid.NewGuid().ToString("N");

    /// <summary>
    /// The view's state before the view has a size: nothing of the image is visible yet.
    /// </summary>
    private sealed class View : IImageState
    {
        public ImageStateInfo ImageStateInfo { get; } = new();
        public void SetImageLoadState(ImageLoadState state) { }
        public void ZoomScaleChange(double scale) { }
        public IntPoint GetFlipRotatePixel(IntPoint pixel) => pixel;
        public IntRect GetVisibleImageRect() => new(0, 0, 0, 0);
        public IntSize GetZoomImageSize(IntSize size) => size;
    }

    public UndoRedoTests()
    {
        _container = StartTests.CreateCoreContainer(_paths);
        _container.RegisterInstance<INavigationManager>(new NavigationManager());
        NativeMethods.AimerRegisterEffect(new MiplEffect(_effect, 0, new[] { new CoreTests.AmountParameter() }, null));
        string image = Path.Combine(Directory.CreateTempSubdirectory().FullName, "photo.ppm");
        File.WriteAllBytes(image, [.. "P6\n2 1\n255\n"u8, 9, 9, 9, 9, 9, 9]);
        IComposer engine = new ComposerFactory().CreateComposer(image, "templates", "sRGB", new List<ToolDescription>(),
            new List<ToolDescription>(), new List<IEnumerable<ToolDescription>>(), "photo");
        var render = new RenderManager();
        render.SetupRender(SmallPartsTests.Fake<IImageStorage>.Create().Returns("ImageState", new View()).Object, null, CancellationToken.None);
        // The open image's composer, as the composer creator makes it with the program's services.
        var composer = new ImageComposer(engine, render, _image.Object, _container.Resolve<IImageOperationManager>(),
            _container.Resolve<IHistoryNavigator>(), _container.Resolve<IEventAggregator>(), _container.Resolve<IStateManager>(),
            _container.Resolve<ILocalHistoriesManager>(), new ProcessingStatusReporter());
        composer.StartLoadImage(null, null, false);
        composer.InitComposer();
        _composer = composer;
        _composer.StateChanged += _ => _statesKept.Release();
        _container.RegisterInstance(SmallPartsTests.Fake<IImageComposerStorage>.Create().Returns("CurrentImageComposer", composer).Object);
        _layer = _composer.CurrentLayer;
        _editId = ((LayerModel)_layer).CreateEdit(new ToolDescription("Develop", new[] { _effect })).Id;

        var mediator = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(mediator);
        _commands = mediator.DamHistoryCommands;
        // As DAMContainer.InitManagers starts it.
        _container.Resolve<DAMHistoryManager>();
    }

    public void Dispose()
    {
        if (Directory.Exists(_paths.GetAppSettingsFolder()))
        {
            Directory.Delete(_paths.GetAppSettingsFolder(), true);
        }
    }

    private float Amount => _layer.GetEditParameters(_editId)[_effect].Single().GetValue();

    private (bool Undo, bool Redo) CanExecute => (_commands.Undo.CanExecute(), _commands.Redo.CanExecute());

    /// <summary>
    /// Waits for the image's state of the given number of dumps to be kept, and answers the state
    /// saved with the image.
    /// </summary>
    private async Task<string> SavedStateAsync(int dumps)
    {
        for (int dump = 0; dump < dumps; dump++)
        {
            Assert.True(await _statesKept.WaitAsync(TimeSpan.FromSeconds(10)));
        }

        return ((IDBImageStateWrapper)_image.Last("SaveImageState")[0]).Hash;
    }

    [Fact]
    public async Task AnEffectChangeIsUndoneAndRedoneOnTheOpenImageAndSavedWithIt()
    {
        var shown = new List<double>();
        var canExecute = new List<(bool, bool)> { CanExecute };

        _composer.SetEffectParameter(_editId, _effect, "Amount", 0.7f, new HistoryEffectParameter(0, 70, 0f, "Exposure", (_, value) => shown.Add(value)));
        string changed = await SavedStateAsync(1);
        canExecute.Add(CanExecute);
        _commands.Undo.Execute();
        float undone = Amount;
        string afterUndo = await SavedStateAsync(2);
        canExecute.Add(CanExecute);
        _commands.Redo.Execute();

        Assert.Equal((0f, 0.7f), (undone, Amount));
        Assert.Equal(new double[] { 70, 0, 70 }, shown);
        Assert.Equal(new[] { (false, false), (true, false), (false, true), (true, false) }, canExecute.Append(CanExecute));
        Assert.NotEqual(changed, afterUndo);
        Assert.Equal(changed, await SavedStateAsync(2));
    }

    [Fact]
    public async Task WithTheEraseToolOpenUndoTakesItsStepAndLeavesTheImagesHistory()
    {
        var image = _container.Resolve<IImageOperationManager>();
        var erase = _container.Resolve<EraseHistoryManager>();
        _composer.SetEffectParameter(_editId, _effect, "Amount", 0.7f, new HistoryEffectParameter(0, 70, 0f, "Exposure", null));

        // As the erase tool opens on the edit, and a stroke changes it.
        erase.StoreInitialEditState(_editId);
        erase.StartLocalHistory(_editId);
        _layer.SetEffectParameter(_editId, _effect, "Amount", 0.2f);
        erase.AddMaskOperationToUndoRedo(true);
        _commands.Undo.Execute();

        Assert.Equal(0.7f, Amount);
        Assert.Equal((false, true), CanExecute);
        Assert.Equal((true, false), (image.CanUndo, image.CanRedo));
        // The tool's step is kept with the image too.
        await SavedStateAsync(2);
    }
}
