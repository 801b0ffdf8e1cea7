using Common.Core.Managers;
using Common.Core.Models.History;
using Common.ImageProcessing.Base.Edits;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using CyraTo;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Mediators;
using FenteNo.DAM.Core.Models;
using TalleLin.Core.Layers;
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
        _image = await StartTests.OpenImageAsync(_container, _folder, [.. "P6\n2 1\n255\n"u8, 9, 9, 9, 9, 9, 9]);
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
