/*
 * Tests for the erase and clone-and-stamp tool models, their parameter models, brush-size controls
 * and local histories, and for the mask navigators, masking tabs, layer tool and right panel, all
 * driven against fakes. Each test builds its own Tool, which chains storage to composer to layer
 * so a model reached through storage works on the fakes the test inspects. The composer's store
 * replies hand out numbered state ids, and Restored lists the ids later passed back to restore
 * calls, so a test can tell which stored state each undo or redo returned to. RecordedStep pulls
 * out the redo and undo delegates a history manager gives the image history, so a test can run
 * them itself. xUnit runs the tests of one collection one at a time, so no two tests hand
 * IOContainer.Init a container at once.
 */
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Instruments;
using Common.Core.Managers;
using Common.Core.Models.Instruments.Settings;
using Common.Core.Models.Zoom.Points;
using Common.Core.Models.History;
using Common.ImageProcessing.Base.Parameters;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Enums;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Logics;
using CyraTo.Custom;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.Filters.Edits;
using Prism.Events;
using TalleLin.UI.Models;
using TalleLin.UI.Models.Modes;
using TalleLin.UI.Models.Modes.CloneStamp;
using TalleLin.UI.Models.Modes.Erase;
using TalleLin.UI.ViewModels.Modes;
using TalleLin.UI.ViewModels.RightPanel.Masking;
using TalleLin.UI.ViewModels.RightPanel.Masking.Tabs;
using Unity;
using Xunit;
using static Aperty.Tests.SmallPartsTests;

namespace Aperty.Tests;

/// <summary>
/// The editing side of the right panel (part 005): the erase and clone and stamp tools, their
/// parameter models, brush size and local histories, and the mask navigators.
/// </summary>
[Collection("IOContainer")]
public class EditingUiTests
{
    /// <summary>
    /// Builds a named parameter with the given value; the other two constructor arguments are the
    /// same for every parameter here.
    /// </summary>
    private static Parameter Param(string name, float value) => new(name, value, 0f, null);

    /// <summary>
    /// One image with its layer and edit, and the services the brush tools' models take, joined
    /// as the program joins them (the history managers over the image's history).
    /// </summary>
    private sealed class Tool
    {
        public readonly EventAggregator Events = CreateEvents();
        /// <summary>
        /// The id "layer-1" is what the layer answer test raises with, so the model can match an
        /// answer to this layer.
        /// </summary>
        public readonly Fake<ILayerModel> Layer = Fake<ILayerModel>.Create().Returns("Id", "layer-1");
        public readonly Fake<IImageComposer> Composer = Fake<IImageComposer>.Create();
        public readonly Fake<IImageComposerStorage> Storage = Fake<IImageComposerStorage>.Create();
        public readonly Fake<IImageOperationManager> ImageHistory = Fake<IImageOperationManager>.Create();
        /// <summary>
        /// "edit-1" is the edit id the erase model hands the layer on entry, and the id every clone
        /// history entry here is stored under.
        /// </summary>
        public readonly Fake<IEditsManager> Edits = Fake<IEditsManager>.Create().Returns("EditId", "edit-1");
        public readonly Fake<INavigationManager> Navigation = Fake<INavigationManager>.Create();
        /// <summary>
        /// Both store replies share this counter, so the first state stored in a Tool is number 1
        /// whichever tool stores it, and later ids keep counting from there.
        /// </summary>
        private int _state;

        public Tool()
        {
            // Storage hands out the composer and the composer hands out the fake layer, so a model
            // that starts from storage reaches the same fakes the tests check.
            Composer.Returns("CurrentLayer", Layer.Object);
            Storage.Returns("CurrentImageComposer", Composer.Object);
            // Each stored state gets a new id, as the engine's do.
            Composer.Replies["StoreErase"] = _ => $"state-{++_state}";
            // The different prefix lets a test tell a clone state from an erase state in the
            // restore list.
            Composer.Replies["StoreCloneAndStamp"] = _ => $"clone-{++_state}";

            // Events is registered as the container's IEventAggregator before the container goes
            // to IOContainer.Init, which is why the class sits in the IOContainer collection.
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(Events);
            IOContainer.Init(container);
        }

        /// <summary>
        /// Each call makes a new manager over the same storage and image history; a test keeps the
        /// one it passes to Erase, so it can drive the history the model writes to.
        /// </summary>
        public EraseHistoryManager EraseHistory() => new(Storage.Object, ImageHistory.Object);

        public CloneHistoryManager CloneHistory() => new(Storage.Object, ImageHistory.Object);

        public L5EraseModel Erase(EraseHistoryManager history)
        {
            // The history and Events are the ones the test holds, and the remaining services are
            // empty fakes.
            var model = new L5EraseModel(new RenderManager(), PhotoManagerTests.NoDispatcher,
                Fake<IHintExecutor>.Create().Object, Navigation.Object, Storage.Object,
                Fake<IFiltersAvailabilityProvider>.Create().Object, history, Events,
                Fake<IDescriptionInfoProvider>.Create().Object, Fake<IProcessingStatusReporter>.Create().Object);
            // The edit manager is set after construction; its EditId is what the model passes to
            // BeginEraseModeOnLayer on entry.
            model.SetEditManager(Edits.Object);
            return model;
        }

        /// <summary>
        /// Takes the first argument of every restore call, in call order, so Last() is the most
        /// recent state restored and the whole list is the trail of undos and redos.
        /// </summary>
        public List<string> Restored() => Composer.Calls.Where(call => call.Member is "RestoreErase" or "RestoreCloneAndStamp").Select(call => (string)call.Args[0]).ToList();

        public (Func<Task> Redo, Func<Task> Undo) RecordedStep()
        {
            // The latest RecordActionWithoutExecute call gives its arguments as redo first and
            // undo second; a different order or type makes the casts throw.
            object[] args = ImageHistory.Last("RecordActionWithoutExecute");
            return ((Func<Task>)args[0], (Func<Task>)args[1]);
        }
    }

    [Fact]
    public void Erase_params_model_reads_the_erase_kinds_that_the_edit_holds()
    {
        var model = new EraseParamsModel();

        // -1 for ERASE_MASKED sets IsEraseExecuted, 0 for ERASE_DUST leaves dust unset, and the
        // unknown OTHER name changes nothing.
        model.SetMiplParams(new Dictionary<string, List<IParameter>>
        {
            ["ERASE"] = new() { Param("ERASE_MASKED", -1f), Param("ERASE_DUST", 0f), Param("OTHER", 1f) }
        });

        Assert.True(model.IsEraseExecuted);
        Assert.False(model.IsEraseDust);
        Assert.False(model.IsEraseWires);
        Assert.True(model.IsParamsChanged());
    }

    [Fact]
    public void Erase_params_model_keeps_missing_names_and_clears_without_an_erase_entry()
    {
        var model = new EraseParamsModel();
        // Wires is set directly first, so the next read can show that a name missing from the
        // entry leaves its flag as it was.
        model.EraseWiresExecuted();

        model.SetMiplParams(new Dictionary<string, List<IParameter>> { ["ERASE"] = new() { Param("ERASE_DUST", 1f) } });
        Assert.True(model.IsEraseWires);
        Assert.True(model.IsEraseDust);

        // A dictionary with no ERASE key clears every flag, even though it is not empty.
        model.SetMiplParams(new Dictionary<string, List<IParameter>> { ["CLONE"] = new() });
        Assert.False(model.IsParamsChanged());

        model.EraseDustExecuted();
        // Null is read like a dictionary with no ERASE key: the dust flag set just above is
        // cleared.
        model.SetMiplParams(null);
        Assert.False(model.IsEraseDust);
    }

    [Fact]
    public void Clone_params_model_reads_the_clone_geometry()
    {
        var model = new CloneParamsModel();

        model.SetMiplParams(new Dictionary<string, List<IParameter>> { [CloneParamsModel.ModeName] = new() { Param("CLONE_GEOMETRY", 2f) } });
        Assert.True(model.IsParamsChanged());

        // An entry without the geometry keeps the flag; no entry clears it.
        model.SetMiplParams(new Dictionary<string, List<IParameter>> { [CloneParamsModel.ModeName] = new() { Param("OTHER", 0f) } });
        // OTHER carries no geometry, so the flag set by the previous entry stays.
        Assert.True(model.IsCloneExecuted);
        model.SetMiplParams(new Dictionary<string, List<IParameter>>());
        Assert.False(model.IsCloneExecuted);

        // CloneExecuted sets the flag without any parameters, as the erase models' Executed
        // methods do.
        model.CloneExecuted();
        Assert.True(model.IsParamsChanged());
    }

    [Fact]
    public void Erase_brush_size_starts_at_twenty_and_stays_between_ten_and_two_hundred()
    {
        var tool = new Tool();
        var erase = tool.Erase(tool.EraseHistory());
        var controls = new EraseControlsModel(erase);
        var sizes = new List<int>();
        // BrushSizeChanged on the erase model reports each new size, so the last report must equal
        // the clamped bound.
        erase.BrushSizeChanged += sizes.Add;

        Assert.Equal(20, controls.BrushSize);

        // Twenty presses each way are enough to reach either bound from where the size stands, so
        // the later presses test that the size stays at the bound.
        for (var i = 0; i < 20; i++)
        {
            controls.IncreaseBrushSize();
        }

        Assert.Equal(200, controls.BrushSize);
        Assert.False(controls.CanIncreaseBrushSize());
        Assert.Equal(200, sizes.Last());

        for (var i = 0; i < 20; i++)
        {
            controls.DescreaseBrushSize();
        }

        Assert.Equal(10, controls.BrushSize);
        Assert.False(controls.CanDescreaseBrushSize());
        Assert.True(controls.CanIncreaseBrushSize());
    }

    [Fact]
    public void Erase_wheel_steps_reach_the_size_only_while_subscribed_and_are_clamped()
    {
        var tool = new Tool();
        var erase = tool.Erase(tool.EraseHistory());
        var controls = new EraseControlsModel(erase);

        // Before SubscribeToBrushSizeEvents the controls ignore wheel steps, so the size stays at
        // its starting 20.
        erase.SizeChangeWithDelta(50);
        Assert.Equal(20, controls.BrushSize);

        controls.SubscribeToBrushSizeEvents();
        // Subscribed: 20 + 50 gives 70, 70 - 500 clamps to 10, and 10 + 1000 clamps to 200.
        erase.SizeChangeWithDelta(50);
        Assert.Equal(70, controls.BrushSize);
        erase.SizeChangeWithDelta(-500);
        Assert.Equal(10, controls.BrushSize);
        erase.SizeChangeWithDelta(1000);
        Assert.Equal(200, controls.BrushSize);

        controls.UnsubscribeFromBrushSizeEvents();
        erase.SizeChangeWithDelta(-50);
        Assert.Equal(200, controls.BrushSize);

        // Selecting a size works without a subscription, and 25.9 becomes 25: the fraction is
        // dropped, not rounded.
        controls.SelectBrushSize(25.9);
        Assert.Equal(25, controls.BrushSize);
    }

    [Fact]
    public async Task Erase_strokes_are_undone_in_the_local_history_and_leave_as_one_image_step()
    {
        var tool = new Tool();
        var history = tool.EraseHistory();
        var erase = tool.Erase(history);
        // Entering stores the first state, state-1, and begins erase mode on the current layer
        // with the edit's id.
        await erase.OnNavigateToAsync();
        Assert.Equal("edit-1", tool.Layer.Last("BeginEraseModeOnLayer")[0]);

        // A stroke stores state-2 and marks the mask as changed.
        erase.StartStroke();
        erase.StopStroke();
        Assert.True(erase.IsMaskChanged);

        // The undo goes back to the state kept on entry, without a mask; the redo brings it back.
        Assert.True(await history.UndoStepAsync());
        Assert.False(erase.IsMaskChanged);
        Assert.Equal("state-1", tool.Restored().Last());
        // The entry state is the bottom of the local history, so a second undo has nothing to go
        // back to.
        Assert.False(await history.UndoStepAsync());
        Assert.True(await history.RedoStepAsync());
        Assert.True(erase.IsMaskChanged);
        Assert.Equal("state-2", tool.Restored().Last());

        await erase.OnNavigateFromAsync();
        // The whole session, one stroke here, becomes a single step in the image history.
        Assert.Equal(1, tool.ImageHistory.Count("RecordActionWithoutExecute"));

        // The image step is undone to the entry state and redone to the last one, closing and
        // reopening erase mode on the layer around it.
        tool.Navigation.Returns("GetCurrentModule", NavigationToViewEnum.Erase);
        // The step's delegates are run with the erase module reported as current.
        var step = tool.RecordedStep();
        await step.Undo();
        Assert.Equal("state-1", tool.Restored().Last());
        await step.Redo();
        Assert.Equal("state-2", tool.Restored().Last());
        // Three finishes in all: one on leaving the view, and one each around the undo and the
        // redo, which the subtraction leaves as two.
        Assert.Equal(2, tool.Layer.Count("FinishEraseMode") - 1);
        // Three begins: one on entering, and one each after the undo and the redo.
        Assert.Equal(3, tool.Layer.Count("BeginEraseModeOnLayer"));
    }

    [Fact]
    public async Task Erase_left_with_its_changes_discarded_goes_back_to_the_entry_state()
    {
        var tool = new Tool();
        var history = tool.EraseHistory();
        var erase = tool.Erase(history);
        await erase.OnNavigateToAsync();
        erase.StartStroke();
        erase.StopStroke();

        // Finishing with discard restores the entry state once and records nothing in the image
        // history.
        history.FinishLocalHistory(true);

        Assert.Equal(0, tool.ImageHistory.Count("RecordActionWithoutExecute"));
        Assert.Equal("state-1", tool.Restored().Single());
    }

    [Fact]
    public async Task Erase_left_without_changes_records_no_image_step()
    {
        var tool = new Tool();
        var erase = tool.Erase(tool.EraseHistory());
        await erase.OnNavigateToAsync();

        await erase.OnNavigateFromAsync();

        // With no stroke made, leaving the view records no image step.
        Assert.Equal(0, tool.ImageHistory.Count("RecordActionWithoutExecute"));

        // A visit with no current layer finishes nothing on the layer of the earlier one.
        tool.Composer.Returns("CurrentLayer", null);
        // No layer is current now, so leaving does not finish erase mode again on layer-1, and its
        // count stays at the one from the first visit.
        await erase.OnNavigateToAsync();
        await erase.OnNavigateFromAsync();
        Assert.Equal(1, tool.Layer.Count("FinishEraseMode"));
    }

    [Fact]
    public async Task Erase_answered_for_an_earlier_layer_still_waits_for_the_current_layers_answer()
    {
        var tool = new Tool();
        var erase = tool.Erase(tool.EraseHistory());
        var answered = new List<ImageInpaintStatuses>();
        erase.MaskedErased += answered.Add;
        await erase.OnNavigateToAsync();
        // Each Erase request is made on the layer current at the time: layer-1 first, then
        // layer-2.
        erase.Erase();
        await erase.OnNavigateFromAsync();
        var second = Fake<ILayerModel>.Create().Returns("Id", "layer-2");
        tool.Composer.Returns("CurrentLayer", second.Object);
        await erase.OnNavigateToAsync();
        erase.Erase();

        // The answer from layer-1 comes after the request has moved on to layer-2, so it is
        // dropped; only layer-2's TooWide reaches MaskedErased.
        tool.Layer.Raise("EraseMaskedRequested", ImageInpaintStatuses.Success, "layer-1");
        second.Raise("EraseMaskedRequested", ImageInpaintStatuses.TooWide, "layer-2");

        Assert.Equal(new[] { ImageInpaintStatuses.TooWide }, answered);
    }

    /// <summary>
    /// The clone and stamp model holds WPF sizes and points, so its history is followed here as
    /// the model drives it: a state stored by the composer after the stamp point and after each
    /// stroke, with the points it was made with.
    /// </summary>
    private static CloneHistoryInfo Stored(Tool tool, Offset clonePoint, Offset stampPoint) =>
        new("edit-1", tool.Composer.Object.StoreCloneAndStamp(), clonePoint, stampPoint);

    [Fact]
    public async Task Clone_and_stamp_keeps_five_local_steps_with_their_points()
    {
        var tool = new Tool();
        var history = tool.CloneHistory();
        var points = new List<(Offset Clone, Offset Stamp)>();
        // The step event carries only base event args, so they are cast to read the clone and
        // stamp points of the state returned to.
        history.LocalHistoryStepChanged += e => points.Add((((CloneAndStampHistoryStepEventArgs)e).ClonePoint, ((CloneAndStampHistoryStepEventArgs)e).StampPoint));

        // A size of 5 keeps at most five states, so the seven stores below leave clone-3 to
        // clone-7.
        history.StartLocalHistory("edit-1", 5, null);
        for (var i = 1; i <= 7; i++)
        {
            // Store i gives id clone-i with clone point (i, i) and stamp point (10i, 10i).
            history.AddOperationToUndoRedo(Stored(tool, new Offset(i, i), new Offset(10 * i, 10 * i)));
        }

        // Seven states were kept; only the last five can be gone back through.
        var undone = 0;
        while (await history.UndoStepAsync())
        {
            undone++;
        }

        // Five kept states give four steps back, from clone-7 to clone-3, restoring clone-6,
        // clone-5, clone-4 and clone-3 in turn.
        Assert.Equal(4, undone);
        Assert.Equal(new[] { "clone-6", "clone-5", "clone-4", "clone-3" }, tool.Restored());
        // The last step landed on clone-3, so its points are (3, 3) and (30, 30).
        Assert.Equal(new Offset(3, 3), points.Last().Clone);
        Assert.Equal(new Offset(30, 30), points.Last().Stamp);

        // One redo from clone-3 goes forward to clone-4.
        Assert.True(await history.RedoStepAsync());
        Assert.Equal("clone-4", tool.Restored().Last());

        // A new step drops the states that could be redone.
        history.AddOperationToUndoRedo(Stored(tool, default, default));
        Assert.False(await history.RedoStepAsync());
    }

    [Fact]
    public async Task Clone_and_stamp_session_becomes_one_image_step_from_its_first_state()
    {
        var tool = new Tool();
        var history = tool.CloneHistory();
        var updated = new List<string>();
        var changing = 0;
        var changed = 0;
        history.ImageHistoryStepChanging += () => changing++;
        history.ImageHistoryStepChanged += () => changed++;
        // The callback given here receives the edit id each time the image step is undone or
        // redone.
        history.StartLocalHistory("edit-1", 5, updated.Add);
        for (var i = 0; i < 8; i++)
        {
            history.AddOperationToUndoRedo(Stored(tool, default, default));
        }

        // Finishing without discard records one image step for the whole session.
        history.FinishLocalHistory(false);

        var step = tool.RecordedStep();
        await step.Undo();
        // The undo reaches clone-1, the state from before the session's changes, even though the
        // local history of five had already dropped it.
        Assert.Equal("clone-1", tool.Restored().Last());
        await step.Redo();
        Assert.Equal("clone-8", tool.Restored().Last());
        // The changing and changed events fire once around the undo and once around the redo, so
        // each count is 2.
        Assert.Equal(2, changing);
        Assert.Equal(2, changed);
        Assert.Equal(new[] { "edit-1", "edit-1" }, updated);
        // Finishing the session empties the local history.
        Assert.True(history.IsHistoryEmpty);
    }

    [Fact]
    public void Clone_and_stamp_session_discarded_goes_back_to_its_first_state()
    {
        var tool = new Tool();
        var history = tool.CloneHistory();
        history.StartLocalHistory("edit-1", 5, null);
        history.AddOperationToUndoRedo(Stored(tool, default, default));

        // A session of one state changed nothing.
        history.FinishLocalHistory(true);
        // With one state there is nothing to go back to, so no restore is made.
        Assert.Empty(tool.Restored());

        history.StartLocalHistory("edit-1", 5, null);
        history.AddOperationToUndoRedo(Stored(tool, default, default));
        history.AddOperationToUndoRedo(Stored(tool, default, default));
        history.FinishLocalHistory(true);

        // The counter carries on from the first session, so this session stored clone-2 and
        // clone-3; discarding restores clone-2, its first state.
        Assert.Equal("clone-2", tool.Restored().Single());
        Assert.Equal(0, tool.ImageHistory.Count("RecordActionWithoutExecute"));
    }

    [Fact]
    public void Clone_history_keeps_nothing_outside_a_session_and_refuses_a_size_under_one()
    {
        var tool = new Tool();
        var history = tool.CloneHistory();

        // No session was started, so the step is not kept.
        history.AddOperationToUndoRedo(new CloneHistoryInfo("edit-1", "clone-1", default, default));

        Assert.True(history.IsHistoryEmpty);
        // A local history must hold at least one state; 0 throws.
        Assert.Throws<ArgumentOutOfRangeException>(() => history.StartLocalHistory("edit-1", 0, null));
    }

    [Fact]
    public void Mask_navigator_passes_each_request_to_the_right_panel()
    {
        var navigator = new MaskNavigator();
        var tabs = new List<(NavigationToViewEnum View, bool Subtract)>();
        var created = new List<NavigationToViewEnum>();
        var allMasks = 0;
        var inverted = 0;

        // Requests made before the panel listens are lost.
        navigator.SelectMaskTab(NavigationToViewEnum.BrushMask);

        // The navigator raises each event only once something listens, which is why the BrushMask
        // request above leaves no trace.
        navigator.NavigateMaskTab += (view, subtract) => tabs.Add((view, subtract));
        navigator.CreateMaskAction += created.Add;
        navigator.NavigateAllMasksTab += () => allMasks++;
        navigator.InvertLayerMaskAction += () => inverted++;

        navigator.SelectMaskTab(NavigationToViewEnum.LinearGradientMask, true);
        // SelectMaskTab without the second argument passes false for subtract.
        navigator.SelectMaskTab(NavigationToViewEnum.RadialGradientMask);
        navigator.CreateMask(NavigationToViewEnum.BrushMask);
        navigator.NavigateToAllMasksTab();
        navigator.InvertLayerMask();

        Assert.Equal(new[] { (NavigationToViewEnum.LinearGradientMask, true), (NavigationToViewEnum.RadialGradientMask, false) }, tabs);
        Assert.Equal(new[] { NavigationToViewEnum.BrushMask }, created);
        Assert.Equal(1, allMasks);
        Assert.Equal(1, inverted);
    }

    [Fact]
    public void Masking_tab_navigator_can_navigate_only_once_the_panel_listens()
    {
        var navigator = new MaskingTabNavigator();
        var backs = 0;
        navigator.BackNavigated += () => backs++;

        // Only a listener on Navigated counts; the BackNavigated listener alone still leaves
        // CanNavigate false.
        Assert.False(navigator.CanNavigate());

        var shown = new List<BaseMaskingTabContent>();
        navigator.Navigated += shown.Add;
        // Navigating to null still raises Navigated once, with null as the content.
        navigator.Navigate(null);
        navigator.NavigateBack();

        Assert.True(navigator.CanNavigate());
        Assert.Single(shown);
        Assert.Equal(1, backs);
    }

    [Fact]
    public async Task Erase_view_enters_the_mode_with_the_view_and_records_a_press_to_release_as_one_stroke()
    {
        var tool = new Tool();
        var history = tool.EraseHistory();
        var erase = tool.Erase(history);
        var view = new L5EraseViewModel(erase);
        var controls = new EraseControlsModel(erase);
        // The view starts at the model's brush size of 20.
        Assert.Equal(20, view.BrushSize);

        await view.OnNavigateToAsync();
        // Press, move, release, release again, then move: only two points reach the composer's
        // Stroke and FinishStroke runs once, so the second release and the move after it add
        // nothing.
        view.StartStroke(new ImagePoint(0.1, 0.1));
        view.Stroke(new ImagePoint(0.2, 0.2));
        view.StopStroke();
        view.StopStroke();
        view.Stroke(new ImagePoint(0.3, 0.3));

        Assert.Equal(2, tool.Composer.Count("Stroke"));
        Assert.Equal(1, tool.Composer.Count("FinishStroke"));
        Assert.True(erase.IsMaskChanged);

        controls.SubscribeToBrushSizeEvents();
        // 20 - 40 clamps to 10, and both the controls and the view show it because the controls
        // are subscribed.
        view.ChangeBrushSize(-40);
        Assert.Equal(10, controls.BrushSize);
        Assert.Equal(10, view.BrushSize);

        // Leaving the view leaves the mode: erase mode ends on the layer and the session goes
        // into the image's history.
        await view.OnNavigateFromAsync();
        Assert.Equal(1, tool.Layer.Count("FinishEraseMode"));
        Assert.Equal(1, tool.ImageHistory.Count("RecordActionWithoutExecute"));
    }

    [Fact]
    public void Radial_gradient_and_luminosity_tabs_open_their_modules_and_set_the_masking_type()
    {
        var tool = new Tool();
        var settings = new InstrumentBrushSettings();
        var instrument = Fake<IInstrumentModel>.Create().Returns("BrushSettings", settings);
        var instruments = Fake<ICurrentInstrumentStorage>.Create().Returns("CurrentMaskingInstrument", instrument.Object);
        // The current layer has a mask, and the composer is told to show it when a tab opens.
        tool.Layer.Returns("HasMask", true);

        // The first argument is null; only navigation, storage and the masking instrument's
        // settings are used in this test.
        new RadialGradientTabViewModel(null, tool.Navigation.Object, tool.Storage.Object, instruments.Object).OnNavigateTo();

        Assert.Equal(NavigationToViewEnum.RadialGradient, tool.Navigation.Last("NavigateToModuleAsync")[0]);
        Assert.Equal(MaskingType.RadialGradient, settings.MaskingButtonType);
        Assert.Equal(true, tool.Composer.Last("SetShowMask")[0]);

        var luminosity = new LuminosityTabViewModel(tool.Navigation.Object, tool.Events, tool.Storage.Object, instruments.Object, null);
        luminosity.OnNavigateTo();
        // After the luminosity tab is left, the last SetShowMask call passes false, so the mask is
        // hidden again.
        luminosity.OnNavigateFrom();

        Assert.Equal(NavigationToViewEnum.Luminosity, tool.Navigation.Last("NavigateToModuleAsync")[0]);
        Assert.Equal(MaskingType.Luminosity, settings.MaskingButtonType);
        Assert.Equal(false, tool.Composer.Last("SetShowMask")[0]);
    }

    [Fact]
    public void Layer_tool_mask_commands_go_to_the_mask_view_and_collapsing_resets_the_refinement()
    {
        var tool = new Tool();
        var masks = Fake<IMaskManager>.Create();
        var layer = new LayerInstrumentModel(masks.Object, tool.Navigation.Object, Fake<IFiltersAvailabilityProvider>.Create().Object,
            tool.Events, Fake<IDescriptionInfoProvider>.Create().Object);

        Assert.Equal(FilterType.L5Layers, layer.FilterType);
        Assert.IsType<LayerBrushSettings>(layer.BrushSettings);

        // Both commands go through the mask view: the mask manager inverts the mask and shows it,
        // and the brush settings record that it is visible.
        layer.InvertLayerMask();
        layer.ShowHideMask(true);
        Assert.Equal(NavigationToViewEnum.Mask, tool.Navigation.Last("NavigateToModuleAsync")[0]);
        Assert.Equal(1, masks.Count("InvertMask"));
        Assert.Equal(true, masks.Last("SetShowMask")[0]);
        Assert.True(layer.BrushSettings.IsMaskVisible);

        layer.BrushSettings.SetRefinementMode(RefinementMode.Object);
        // Collapsing puts the refinement mode back to None and marks the mask hidden.
        layer.StartCollapse(null);

        Assert.Equal(RefinementMode.None, layer.BrushSettings.RefinementMode);
        Assert.False(layer.BrushSettings.IsMaskVisible);
    }

    [Fact]
    public void Right_panel_passes_the_panels_requests_to_the_develop_panel_and_hides_in_the_library()
    {
        var tool = new Tool();
        var panel = new L5RightPanelNavigationModel(null, tool.Events);
        var requests = new List<string>();
        panel.ToolsTabExitRequested += () => requests.Add("exit tools");
        panel.RefineMaskNavigationRequested += () => requests.Add("refine mask");
        panel.TabNavigationRequested += tab => requests.Add($"navigate {tab}");
        panel.OpenTabRequested += tab => requests.Add($"open {tab}");
        panel.DevelopTabChanged += tab => requests.Add($"changed {tab}");
        var views = 0;
        panel.CurrentViewChanged += _ => views++;

        // Each call raises its own event once, in the order made.
        panel.ExitToolsTab();
        panel.NavigateToRefineMaskTab();
        panel.NavigateToTab(ButtonType.EraseClone);
        panel.OpenTab(ButtonType.Info);
        panel.NotifyDevelopTabChanged(ButtonType.Info);
        // After the gallery is announced through the event aggregator, the panel reports itself
        // hidden, and no current-view change is raised.
        tool.Events.GetEvent<Common.Infrastructure.Events.Navigation.NavigationToModuleEvent>().Publish(NavigationToViewEnum.Gallery);

        Assert.Equal(new[] { "exit tools", "refine mask", "navigate EraseClone", "open Info", "changed Info" }, requests);
        Assert.False(panel.IsRightPanelVisible());
        Assert.Equal(0, views);
    }
}
