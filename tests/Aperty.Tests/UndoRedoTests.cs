using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Core.Models.Zoom.Points;
using Common.ImageProcessing.Base.Edits;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using CyraTo;
using FenteNo.DAM.Core.Documents;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using ImageProcessing;
using TalleLin.Core.Edits;
using TalleLin.Core.Layers;
using TalleLin.UI.Models.Modes.Erase;
using TalleLin.UI.ViewModels.Modes;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// Undo and redo as the menu, the shortcuts and the develop panel run them (DamHistoryCommands),
/// through the history manager the start creates, on a photo opened in the editor as the program
/// opens it.
/// </summary>
[Collection("IOContainer")]
public class UndoRedoTests : EditorTestsBase
{
    private readonly DAMHistoryCommandManager _commands;
    private readonly SemaphoreSlim _statesKept = new(0);
    private readonly string _effect = "Exposure-" + Guid.NewGuid().ToString("N");
    private IDAMImageModel _image;
    private IImageComposer _composer;
    private ILayerModel _layer;
    private string _editId;

    public UndoRedoTests()
    {
        _container.RegisterInstance<INavigationManager>(new NavigationManager());
        NativeMethods.AimerRegisterEffect(new MiplEffect(_effect, 0, new[] { new CoreTests.AmountParameter() }, null));
        var mediator = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(mediator);
        // The history manager that the start creates plugs them.
        _commands = mediator.DamHistoryCommands;
    }

    /// <summary>
    /// A photo opened in the editor as the program opens it, with an edit of the effect.
    /// </summary>
    public override async Task InitializeAsync()
    {
        _image = await StartTests.OpenImageAsync(_container, _folder, [.. "P6\n3 1\n255\n"u8, 9, 9, 9, 200, 200, 200, 9, 9, 9]);
        _composer = _container.Resolve<IImageComposerStorage>().CurrentImageComposer;
        _composer.StateChanged += _ => _statesKept.Release();
        _layer = _composer.CurrentLayer;
        _editId = ((LayerModel)_layer).CreateEdit(new ToolDescription("Develop", new[] { _effect })).Id;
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

        return _image.CurrentState.Hash;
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

    /// <summary>
    /// The interface thread as far as the engine's answers go: what is posted to it runs once the
    /// action on it has returned.
    /// </summary>
    private sealed class InterfaceThread : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback Callback, object State)> _posted = new();

        public override void Post(SendOrPostCallback d, object state) => _posted.Enqueue((d, state));

        public void Run(Action action)
        {
            SynchronizationContext previous = Current;
            SetSynchronizationContext(this);
            try
            {
                action();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }

            while (_posted.TryDequeue(out var posted))
            {
                posted.Callback(posted.State);
            }
        }
    }

    /// <summary>
    /// The red (0 to 255) of a pixel of the image as it is rendered.
    /// </summary>
    private double RedAt(int x)
    {
        ICommonImageInfo rendered = null;
        Action<IExportImageInfo> take = info => rendered = info.GetExportedImage();
        _composer.ExportRequested += take;
        _composer.GenerateDataForExport(new IntSize(3, 1), false);
        _composer.ExportRequested -= take;
        return Math.Round(((CreatedImageInfo)rendered).Pixels[x * 4] * 255);
    }

    /// <summary>
    /// The erase tool as its panel runs it (its sliders' models build WPF brushes): the edits tab
    /// gives its model the layer's edit of its filter, and entering the tool navigates to its
    /// mode, which the main screen shows as the erase view over the image; the panel's collapse
    /// (Done) navigates back to the image.
    /// </summary>
    private async Task InEraseToolAsync(Action<L5EraseModel, L5EraseViewModel> use)
    {
        var erase = _container.Resolve<L5EraseModel>();
        var view = new L5EraseViewModel(erase);
        ILayerModel layer = _composer.CurrentLayer;
        erase.SetEditManager(new EditsManager(_container.Resolve<IFiltersDTOFactory>(), _container.Resolve<IImageComposerStorage>(), _container.Resolve<ICacheManager>()));
        erase.SetEditModel(layer.GetEdits().Single(edit => edit.FilterType == erase.FilterType), layer);
        erase.SetBrushSettings(null);
        Task Show(NavigationToViewEnum mode) => mode == NavigationToViewEnum.Erase ? view.OnNavigateToAsync()
            : mode == NavigationToViewEnum.ProCrop ? view.OnNavigateFromAsync() : Task.CompletedTask;
        NavigationManager.Instance.NavigationStarted += Show;
        try
        {
            await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.EditErase);
            use(erase, view);
            await NavigationManager.Instance.NavigateToModuleAsync(NavigationToViewEnum.ProCrop);
        }
        finally
        {
            NavigationManager.Instance.NavigationStarted -= Show;
        }
    }

    /// <summary>
    /// A stroke on the pixel, then the Erase button, on the interface thread, which the engine
    /// then tells of the end.
    /// </summary>
    private static void EraseAt(L5EraseModel erase, L5EraseViewModel view, int x)
    {
        view.StartStroke(new ImagePoint((x + 0.5) / 3, 0.5));
        view.StopStroke();
        new InterfaceThread().Run(erase.Erase);
    }

    [Fact]
    public async Task AMarkedSpotIsErasedAndDoneMakesItOneStepThatUndoTakesBack()
    {
        await InEraseToolAsync((erase, view) =>
        {
            Assert.Contains("ERASE_MASKED", erase.GetModeCurrentEdit()["ERASE"].Select(parameter => parameter.GetName()));
            EraseAt(erase, view, 1);
            Assert.Equal((9.0, 9.0, true), (RedAt(1), RedAt(0), view.IsDrawingAllowed));
            // While the tool is open, undo and redo take its steps.
            _commands.Undo.Execute();
            double undone = RedAt(1);
            _commands.Redo.Execute();
            Assert.Equal((200.0, 9.0), (undone, RedAt(1)));
        });

        var image = _container.Resolve<IImageOperationManager>();
        Assert.True(image.CanUndo);
        _commands.Undo.Execute();
        Assert.Equal((200.0, false), (RedAt(1), image.CanUndo));
    }

    /// <summary>
    /// Clone and stamp, as its model drives the engine (the model holds WPF sizes and points): a
    /// press with the source key sets the source, a press beside it the stamp point, and the
    /// stroke copies the source; each state is kept in the tool's history.
    /// </summary>
    [Fact]
    public void AStampTakesTheSourcePixelAndUndoTakesItBack()
    {
        var clone = _container.Resolve<CloneHistoryManager>();
        string editId = _layer.GetEdits().Single(edit => edit.FilterType == FilterType.CloneAndStamp).Id;
        var target = new Offset(1.5 / 3, 0.5);
        void Keep() => clone.AddOperationToUndoRedo(new CloneHistoryInfo(editId, _composer.StoreCloneAndStamp(), default, default));

        clone.StartLocalHistory(editId, 5, null);
        _composer.BeginCloneAndStampModeOnLayer(_layer.Id, editId);
        _composer.SetClonePoint(new Offset(0.5 / 3, 0.5));
        _composer.SetStampPoint(target);
        Keep();
        _composer.StartStroke();
        _composer.Stroke(target, new RoundBrushSettings(0.03f, 1f, 0f));
        _composer.FinishStroke();
        Keep();
        Assert.Equal(9, RedAt(1));

        _commands.Undo.Execute();
        Assert.Equal(200, RedAt(1));
    }

    /// <summary>
    /// The brush Size, measured on the image as the view shows it (3 pixels wide): the larger
    /// size reaches the next pixel.
    /// </summary>
    [Fact]
    public async Task ALargerBrushSizeErasesFarther()
    {
        var reached = new List<double>();
        await InEraseToolAsync((erase, view) =>
        {
            foreach (int size in new[] { 1, 3 })
            {
                erase.SetBrushSize(size);
                EraseAt(erase, view, 0);
                reached.Add(RedAt(1));
            }
        });

        Assert.Equal(new[] { 200.0, 9.0 }, reached);
    }

    /// <summary>
    /// An erased pixel is kept with the image's state: the image left and opened again shows it
    /// erased, until the tool's reset gives it back.
    /// </summary>
    [Fact]
    public async Task AnErasedPixelIsKeptWhenTheImageOpensAgainUntilTheToolIsReset()
    {
        // The panel dumps the state when the engine tells of the erase's end.
        await InEraseToolAsync((erase, view) => { EraseAt(erase, view, 1); _composer.DumpState(); });
        await SavedStateAsync(1);
        var storage = _container.Resolve<IImageComposerStorage>();
        await storage.CancelCurrentComposerAsync();
        await _container.Resolve<DAMLoader>().OpenCurrentImageAsync();
        _composer = storage.CurrentImageComposer;
        double reopened = RedAt(1);

        await InEraseToolAsync((erase, _) => erase.Reset(erase.EditId));
        Assert.Equal((9.0, 200.0), (reopened, RedAt(1)));
    }
}
