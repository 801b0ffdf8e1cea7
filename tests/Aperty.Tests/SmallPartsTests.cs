/*
 * Tests for the luminosity mask model and its local history, the masking and plain animation
 * overlays, and the top toolbar models, plus the Fake<T> proxy and CreateEvents helper that
 * ShellUiTests also imports. The Image fixture connects a fake composer, layer, composer storage
 * and masking instrument through chained replies. It registers them, with a new aggregator, in a
 * Unity container handed to IOContainer before any model is built. Luminosity and Toolbar build
 * their models on such fixtures. A test drives a model by navigation, commands, published events
 * or Raise on a fake. It then reads the calls the fakes recorded, the values collected from events
 * and the results of the history's Undo and Redo.
 */
using System.ComponentModel;
using System.Reflection;
using Common.Animation.Models;
using Common.Animation.ViewModels;
using Common.Core;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Brush;
using Common.Core.Interfaces.ImageView;
using Common.Core.Interfaces.Instruments;
using Common.Core.Managers;
using Common.Core.Models.Image;
using Common.Core.Models.Instruments.Settings;
using Common.ImageProcessing.Primitives;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Events.ExportEvents;
using Common.Infrastructure.Events.Navigation;
using Common.Infrastructure.Events.TopToolbarEnabledEvents;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Events.WebEvents;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Infrastructure.Mediators;
using Common.Luminosity.Models;
using Common.Luminosity.ViewModels;
using Common.UI.Interfaces;
using Common.UI.Popups.PopupEvents;
using Common.Web.Licensing;
using FenteNo.Core.Interfaces.Tutorial;
using FenteNo.DAM.Core.DAMEvents;
using FenteNo.DAM.Core.DataModels;
using FenteNo.DAM.Core.Enums;
using FenteNo.DAM.Core.EventArgs;
using FenteNo.DAM.Core.Logics;
using FenteNo.DAM.Core.Models;
using FenteNo.TopBar.Models;
using Prism.Events;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The tilt-shift band, the AI and masking progress overlay, the luminosity mask and the top
/// toolbar models. The luminosity model reaches the program-wide container, so these tests run in
/// its collection.
/// </summary>
[Collection("IOContainer")]
public class SmallPartsTests
{
    /// <summary>
    /// A stand-in for an interface of the parts: it records each call, answers with the reply set
    /// for a member (the type's default otherwise) and keeps event handlers so a test can raise
    /// them.
    /// </summary>
    public class Fake<T> : DispatchProxy where T : class
    {
        /// <summary>
        /// Event handlers keyed by event name, which is the accessor name without "add_" or
        /// "remove_". Delegate.Combine and Remove keep several subscribers per event. Removing the
        /// last one leaves null, which makes Handles false.
        /// </summary>
        private readonly Dictionary<string, Delegate> _handlers = new();

        /// <summary>
        /// Each non-event call in order. A property getter is recorded under the property's name,
        /// while a setter keeps its "set_" prefix.
        /// </summary>
        public List<(string Member, object[] Args)> Calls { get; } = new();

        /// <summary>
        /// Replies keyed by the same names as Calls. A reply receives the call's arguments, so it
        /// can answer differently per argument, as CalculateLuminosityBrackets does below.
        /// </summary>
        public Dictionary<string, Func<object[], object>> Replies { get; } = new();

        /// <summary>
        /// DispatchProxy.Create returns an object that both derives from Fake&lt;T&gt; and
        /// implements T, so the proxy can be cast either way.
        /// </summary>
        public T Object => (T)(object)this;

        public static Fake<T> Create() => (Fake<T>)(object)DispatchProxy.Create<T, Fake<T>>();

        /// <summary>
        /// Replaces any earlier reply for the member, so a test can change an answer partway
        /// through, as the CurrentLayer and GetCurrentModule tests do. Returns this so replies can
        /// be chained.
        /// </summary>
        public Fake<T> Returns(string member, object value)
        {
            Replies[member] = _ => value;
            return this;
        }

        public int Count(string member) => Calls.Count(call => call.Member == member);

        /// <summary>
        /// Enumerable.Last with a predicate throws when the member was never called, so an assert
        /// on Last also fails if the call is missing.
        /// </summary>
        public object[] Last(string member) => Calls.Last(call => call.Member == member).Args;

        public bool Handles(string eventName) => _handlers.GetValueOrDefault(eventName) != null;

        /// <summary>
        /// DynamicInvoke calls every combined handler with the arguments, which must match the
        /// event's delegate. An event with no subscriber does nothing.
        /// </summary>
        public void Raise(string eventName, params object[] args) => _handlers.GetValueOrDefault(eventName)?.DynamicInvoke(args);

        /// <summary>
        /// Every member of T lands here. Event accessors are handled first and are not recorded in
        /// Calls.
        /// </summary>
        protected override object Invoke(MethodInfo method, object[] args)
        {
            string name = method.Name;
            if (name.StartsWith("add_"))
            {
                _handlers[name[4..]] = Delegate.Combine(_handlers.GetValueOrDefault(name[4..]), (Delegate)args[0]);
                return null;
            }

            if (name.StartsWith("remove_"))
            {
                _handlers[name[7..]] = Delegate.Remove(_handlers.GetValueOrDefault(name[7..]), (Delegate)args[0]);
                return null;
            }

            // Stripping "get_" lets Returns("Width", …) answer the Width property. Methods such as
            // GetFileName keep their full name.
            name = name.StartsWith("get_") ? name[4..] : name;
            Calls.Add((name, args));
            if (Replies.TryGetValue(name, out var reply))
            {
                return reply(args);
            }

            // Without a reply, a value type gets its default (false, 0 or the zero enum value),
            // and void and reference types get null. Void is excluded because Activator cannot
            // create it. This default false is what sends ShellUiTests to LostImage.
            return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
        }
    }

    /// <summary>
    /// Made with no synchronization context, so UI-thread subscribers are called at once, as they
    /// are when the program publishes on its UI thread.
    /// </summary>
    internal static EventAggregator CreateEvents()
    {
        // The current context is saved and restored in finally, so the caller's context is
        // unchanged even if the constructor throws.
        SynchronizationContext context = SynchronizationContext.Current;
        SynchronizationContext.SetSynchronizationContext(null);
        try
        {
            return new EventAggregator();
        }
        finally
        {
            SynchronizationContext.SetSynchronizationContext(context);
        }
    }

    /// <summary>
    /// Unity sets the Events property when it builds this type or injects into it.
    /// </summary>
    private sealed class NeedsEvents
    {
        [Dependency]
        public IEventAggregator Events { get; set; }
    }

    /// <summary>
    /// The image, its layer and composer, and the services a brush tool's model works with.
    /// </summary>
    private sealed class Image
    {
        public readonly EventAggregator Events = CreateEvents();
        /// <summary>
        /// The layer's Id "layer-1" is what the picking test matches against the first argument of
        /// CalculateLuminosityBrackets.
        /// </summary>
        public readonly Fake<ILayerModel> Layer = Fake<ILayerModel>.Create().Returns("Id", "layer-1");
        public readonly Fake<IImageComposer> Composer = Fake<IImageComposer>.Create();
        public readonly Fake<IImageComposerStorage> Storage = Fake<IImageComposerStorage>.Create();
        public readonly UIController UI = new();
        /// <summary>
        /// Counts UI.FilterMaskChanged, which is raised when a preview sets the layer's mask.
        /// </summary>
        public int MaskChanges;
        public readonly Fake<IBrushManager> Brush = Fake<IBrushManager>.Create();
        public readonly Fake<IBrushHistoryManager> BrushHistory = Fake<IBrushHistoryManager>.Create();
        public readonly Fake<ICurrentInstrumentStorage> Instruments = Fake<ICurrentInstrumentStorage>.Create();
        public readonly Fake<IInstrumentModel> Instrument = Fake<IInstrumentModel>.Create();
        /// <summary>
        /// Returned as the masking instrument's BrushSettings. Tests set MaskingButtonType on it,
        /// even after a model is built, to choose which result the overlay waits for.
        /// </summary>
        public readonly InstrumentBrushSettings Settings = new();
        /// <summary>
        /// The same history instance is passed to LuminosityModel, so tests can call Undo and Redo
        /// on it directly.
        /// </summary>
        public readonly LuminosityHistoryManager History = new();

        public Image()
        {
            // These replies chain storage to composer to layer, and instrument storage to
            // instrument to settings, matching the path the models follow.
            Composer.Returns("CurrentLayer", Layer.Object);
            Storage.Returns("CurrentImageComposer", Composer.Object);
            Instrument.Returns("BrushSettings", Settings);
            Instruments.Returns("CurrentMaskingInstrument", Instrument.Object);
            UI.FilterMaskChanged += () => MaskChanges++;

            // Each Image hands a new container to the program-wide IOContainer, which is why these
            // tests share the container's collection.
            var container = new UnityContainer();
            container.RegisterInstance<IEventAggregator>(Events);
            container.RegisterInstance<IRenderManager>(new RenderManager());
            container.RegisterInstance(Storage.Object);
            container.RegisterInstance(Instruments.Object);
            container.RegisterInstance(Brush.Object);
            IOContainer.Init(container);
        }

        /// <summary>
        /// Collects every value published from this call on. Values published earlier are not
        /// included, which the leaving test relies on.
        /// </summary>
        public List<bool> Published<TEvent>() where TEvent : PubSubEvent<bool>, new()
        {
            var values = new List<bool>();
            Events.GetEvent<TEvent>().Subscribe(values.Add);
            return values;
        }

        /// <summary>
        /// Arguments of the latest AppendLuminosity call, read as settings and preview flag. Throws
        /// if nothing was appended.
        /// </summary>
        public (object Settings, object Preview) LastAppended()
        {
            object[] args = Composer.Last("AppendLuminosity");
            return (args[0], args[1]);
        }
    }

    private sealed class Luminosity
    {
        public readonly Image Image = new();
        public readonly LuminosityModel Model;
        public readonly List<LuminositySettings> Changed = new();
        public readonly List<bool> ResetEnabled = new();

        public Luminosity()
        {
            Model = new LuminosityModel(new RenderManager(), Image.Brush.Object, Image.Instruments.Object, Image.UI,
                Image.Storage.Object, Image.BrushHistory.Object, Image.History);
            // OnNavigateTo runs before the handlers are attached, so anything raised while
            // navigating to the model is not in Changed or ResetEnabled.
            Model.OnNavigateTo();
            Model.Changed += Changed.Add;
            Model.ResetEnabledChanged += ResetEnabled.Add;
        }
    }

    /// <summary>
    /// Three distinct settings, so each assert can tell which commit an undo or redo restored.
    /// </summary>
    private static readonly LuminositySettings Shadows = new(0f, 0.3f);
    private static readonly LuminositySettings Highlights = new(0.7f, 1f);
    private static readonly LuminositySettings Midtones = new(0.3f, 0.7f);

    private static MaskingAnimationModel CreateMaskingAnimation(Image image, MaskingType type)
    {
        // The type is stored on the shared settings before the model is built. Later tests also
        // change it on a built model.
        image.Settings.MaskingButtonType = type;
        return new MaskingAnimationModel(new RenderManager(), image.Storage.Object, image.Instruments.Object, image.Brush.Object, image.Events);
    }

    /// <summary>
    /// The toolbar of a program whose state manager enables catalog navigation, full screen and
    /// the panels-view button only in Develop.
    /// </summary>
    private sealed class Toolbar
    {
        public readonly EventAggregator Events = CreateEvents();
        public readonly DAMCommandMediatorContainer Commands = new();
        public readonly Fake<IPluginHelper> Plugin = Fake<IPluginHelper>.Create();
        public readonly Fake<INavigationManager> Navigation = Fake<INavigationManager>.Create().Returns("GetCurrentModule", NavigationToViewEnum.Gallery);
        public readonly Fake<ITopBarButtonsStateManager> States = Fake<ITopBarButtonsStateManager>.Create();
        public readonly List<string> Notices = new();
        public readonly TopToolbarEnabledModel Model;

        public Toolbar(bool isPluginMode = false)
        {
            CommandMediatorContainer.Instance.RegisterMediatorContainer(Commands);
            Plugin.Returns("IsPluginMode", isPluginMode);
            // The reply writes into the state object that the model passes as the second argument.
            // It returns null because SetState returns nothing.
            States.Replies["SetState"] = args =>
            {
                var state = (TopBarButtonsState)args[1];
                bool isDevelop = (NavigationToViewEnum)args[0] == NavigationToViewEnum.Develop;
                state.IsCatalogNavigationEnabled = isDevelop;
                state.IsFullScreenEnabled = isDevelop;
                state.IsPanelsViewButtonVisible = isDevelop;
                return null;
            };
            Model = new TopToolbarEnabledModel(Plugin.Object, Navigation.Object, Events,
                Fake<IRightPanelNavigationModel>.Create().Object, States.Object);
            // Each change event appends a tagged string, so a test can compare both the values and
            // their order across events.
            Model.CatalogNavigationEnabledChanged += enabled => Notices.Add($"catalog {enabled}");
            Model.PanelsViewButtonVisibilityChangedAction += visible => Notices.Add($"panels {visible}");
            Model.ViewModuleChanged += view => Notices.Add($"module {view}");
            Model.DevelopButtonEnabledChanged += enabled => Notices.Add($"develop {enabled}");
            Model.RightPanelModeButtonsEnabledChanged += enabled => Notices.Add($"right panel modes {enabled}");
            Model.UIEnabledChanged += enabled => Notices.Add($"ui {enabled}");
        }
    }

    private static IDAMImageModel CreateImageModel(bool isVideo, bool isPathAccessible) =>
        Fake<IDAMImageModel>.Create().Returns("IsVideo", isVideo).Returns("GetIsPathAccessible", isPathAccessible).Object;

    [Fact]
    public void LuminosityCommitIsUndoneToTheSettingsBeforeItAndRedone()
    {
        var luminosity = new Luminosity();
        // BeginMasking opens the stroke. Each ApplyMask with preview false is one recorded step.
        luminosity.Model.BeginMasking();
        luminosity.Model.ApplyMask(Shadows, false);
        luminosity.Model.ApplyMask(Highlights, false);

        // Undo restores the settings that came before the last commit: Shadows is appended again,
        // not as a preview, and reported through Changed. Redo appends Highlights again.
        Assert.True(luminosity.Image.History.Undo());
        Assert.Equal((Shadows, false), luminosity.Image.LastAppended());
        Assert.Equal(Shadows, luminosity.Changed.Last());

        Assert.True(luminosity.Image.History.Redo());
        Assert.Equal((Highlights, false), luminosity.Image.LastAppended());
        Assert.Equal(Highlights, luminosity.Changed.Last());
    }

    [Fact]
    public void LuminosityCommitAfterAnUndoIsUndoneToTheSettingsShownBeforeIt()
    {
        var luminosity = new Luminosity();
        luminosity.Model.BeginMasking();
        luminosity.Model.ApplyMask(Shadows, false);
        luminosity.Model.ApplyMask(Highlights, false);
        luminosity.Image.History.Undo();
        // A new commit after an undo drops the Highlights step from redo. The following undo
        // therefore returns to Shadows, the settings shown before Midtones.
        luminosity.Model.ApplyMask(Midtones, false);

        Assert.True(luminosity.Image.History.Undo());
        Assert.Equal((Shadows, false), luminosity.Image.LastAppended());
        Assert.Equal(Shadows, luminosity.Changed.Last());
    }

    [Fact]
    public void LuminosityPreviewIsShownOnTheLayerButNotRecorded()
    {
        var luminosity = new Luminosity();
        luminosity.Model.BeginMasking();

        // A preview is appended with true, sets the layer's mask and raises one mask change. It
        // records nothing, so Undo has nothing to undo.
        luminosity.Model.ApplyMask(Shadows, true);

        Assert.Equal((Shadows, true), luminosity.Image.LastAppended());
        Assert.Equal(new object[] { true }, luminosity.Image.Layer.Last("SetHasMask"));
        Assert.Equal(1, luminosity.Image.MaskChanges);
        Assert.False(luminosity.Image.History.Undo());
    }

    [Fact]
    public void LuminosityResetClearsTheMaskAndIsUndoneToTheLastCommit()
    {
        var luminosity = new Luminosity();
        luminosity.Model.BeginMasking();
        luminosity.Model.ApplyMask(Shadows, false);

        // A reset clears the mask through the composer, reports default settings and turns reset
        // off.
        luminosity.Model.ResetMask();

        Assert.Equal(1, luminosity.Image.Composer.Count("ResetLuminosity"));
        Assert.Equal(default(LuminositySettings), luminosity.Changed.Last());
        Assert.False(luminosity.ResetEnabled.Last());

        Assert.True(luminosity.Image.History.Undo());
        // Undo after a reset opens a new stroke, which makes the second StartStroke after
        // BeginMasking's, and reapplies the last commit.
        Assert.Equal(2, luminosity.Image.Composer.Count("StartStroke"));
        Assert.Equal((Shadows, false), luminosity.Image.LastAppended());
        Assert.Equal(Shadows, luminosity.Changed.Last());
    }

    [Fact]
    public void PickingAPointAppliesTheLevelsOfThatPixel()
    {
        var luminosity = new Luminosity();
        // The reply answers Highlights only for "layer-1" at (40, 30), so a wrong layer or point
        // gives default settings and fails the asserts.
        luminosity.Image.Composer.Replies["CalculateLuminosityBrackets"] =
            args => (string)args[0] == "layer-1" && args[1].Equals(new IntPoint(40, 30)) ? Highlights : default(LuminositySettings);

        luminosity.Model.CalculateLuminositySettings(new IntPoint(40, 30));

        // Picking commits without BeginMasking: one Changed value, a non-preview append and an
        // undoable step.
        Assert.Equal(new[] { Highlights }, luminosity.Changed);
        Assert.Equal((Highlights, false), luminosity.Image.LastAppended());
        Assert.True(luminosity.Image.History.Undo());
    }

    [Fact]
    public void LeavingTheLuminosityToolRecordsTheMaskAsOneStep()
    {
        var luminosity = new Luminosity();
        luminosity.Model.BeginMasking();
        luminosity.Model.ApplyMask(Shadows, false);

        // Leaving finishes the stroke once and records one brush-history operation of the
        // Luminosity type. It ends the brush for the module being entered, reports default
        // settings and drops the local steps, so Undo is false.
        luminosity.Model.OnNavigateFrom(NavigationToViewEnum.Masking);

        Assert.Equal(1, luminosity.Image.Composer.Count("FinishStroke"));
        Assert.Equal(new object[] { MaskingType.Luminosity }, luminosity.Image.BrushHistory.Last("AddOperation"));
        Assert.Equal(new object[] { NavigationToViewEnum.Masking }, luminosity.Image.Brush.Last("FinishBrush"));
        Assert.Equal(default(LuminositySettings), luminosity.Changed.Last());
        Assert.False(luminosity.Image.History.Undo());
    }

    [Fact]
    public void LuminositySettingsPanelShowsTheMaskOnlyWhileTheToolIsOpen()
    {
        var settings = new LuminositySettingsViewModel(new Luminosity().Model);
        var shown = new List<bool>();
        settings.MaskVisibilityChanged += shown.Add;

        // Making the mask visible reports true, leaving reports false and returning reports true
        // again, so the panel restores the visibility it had before leaving.
        settings.IsMaskVisible = true;
        settings.OnNavigateFrom();
        settings.OnNavigateTo();

        Assert.Equal(new[] { true, false, true }, shown);
    }

    [Fact]
    public void MaskingOverlayShowsUntilTheResultOfItsTypeArrives()
    {
        var image = new Image();
        List<bool> zoom = image.Published<ZoomEnabled>();
        List<bool> quickCompare = image.Published<QuickCompareEnabled>();
        MaskingAnimationModel model = CreateMaskingAnimation(image, MaskingType.AI);
        int results = 0;
        model.ResultObtained += () => results++;

        // Navigating to the model shows the overlay, prepares the instrument for mask editing and
        // begins the brush once.
        model.OnNavigateTo();
        Assert.True(model.GetIsAnimationVisible());
        Assert.Equal(1, image.Instrument.Count("PrepareModelForEditMask"));
        Assert.Equal(1, image.Brush.Count("BeginBrush"));

        // The AI result fires ResultObtained once and hides the overlay. Zoom and quick compare
        // are each published as false and then true.
        image.Composer.Raise("AiMaskingObtained", new List<AIMaskingObject> { AIMaskingObject.PEOPLE });

        Assert.Equal(1, results);
        Assert.False(model.GetIsAnimationVisible());
        Assert.Equal(new[] { false, true }, zoom);
        Assert.Equal(new[] { false, true }, quickCompare);
    }

    [Fact]
    public void PlainAnimationSwitchesZoomAndCompareOffAndBackOn()
    {
        var image = new Image();
        List<bool> zoom = image.Published<ZoomEnabled>();
        List<bool> quickCompare = image.Published<QuickCompareEnabled>();
        List<bool> splitCompare = image.Published<SplitCompareEnabled>();
        var model = new AnimationModel(image.Events);

        // AnimationModel publishes zoom, quick compare and split compare as false and then true
        // across one visit. GetIsAnimationVisible still answers true after leaving.
        model.OnNavigateTo();
        model.OnNavigateFrom(NavigationToViewEnum.Develop);

        Assert.True(model.GetIsAnimationVisible());
        Assert.Equal(new[] { false, true }, zoom);
        Assert.Equal(new[] { false, true }, quickCompare);
        Assert.Equal(new[] { false, true }, splitCompare);
    }

    [Fact]
    public void AnimationViewStartsFittedAndHidesTheOverlayWhenTheResultArrives()
    {
        var image = new Image();
        image.Settings.MaskingButtonType = MaskingType.BackgroundRemoval;
        Fake<IImageViewModel> imageViewModel = Fake<IImageViewModel>.Create();
        // The view model is given only a fake image view, yet it reacts to an event raised on
        // Image's composer, which Image registered in the container.
        var viewModel = new AnimationViewModel(Fake<IImageView>.Create().Returns("ViewModel", imageViewModel.Object).Object, true);
        var changed = new List<string>();
        ((INotifyPropertyChanged)viewModel).PropertyChanged += (_, e) => changed.Add(e.PropertyName);

        viewModel.OnNavigateTo();
        var settings = (ControlSettings)imageViewModel.Last("LoadControlSettings")[0];
        // Clearing after navigation leaves only the property changes caused by the result.
        changed.Clear();
        image.Composer.Raise("BackgroundRemovalObtained", new List<AIMaskingObject>());

        // The control settings the view loads start fitted, use the object-selection control type
        // and disallow split compare.
        Assert.Equal(ZoomModeEnum.Fit, settings.StartZoomMode);
        Assert.Equal(NavigationToViewEnum.AIProcessingObjectSelectionView, settings.ControlType);
        Assert.False(settings.IsCanSplitCompare);
        Assert.Equal(new[] { nameof(AnimationViewModel.IsAnimationVisible) }, changed);
        Assert.False(viewModel.IsAnimationVisible);
    }

    [Fact]
    public void ToolbarTakesTheButtonStateOfTheModuleNavigatedTo()
    {
        var toolbar = new Toolbar();

        toolbar.Events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Develop);

        // The expected array reuses the recorded state object, so only the module and the false
        // third argument are really compared.
        Assert.Equal(new object[] { NavigationToViewEnum.Develop, toolbar.States.Last("SetState")[1], false }, toolbar.States.Last("SetState"));
        // Notices come in the order catalog, panels, right-panel modes, module. Right-panel modes
        // stay false because no gallery images were added.
        Assert.Equal(new[] { "catalog True", "panels True", "right panel modes False", "module Develop" }, toolbar.Notices);
        // Full screen follows the flag the scripted SetState set for Develop.
        Assert.True(toolbar.Commands.ContentCommands.FullScreen.FunctionCanExecute());
    }

    [Fact]
    public void ToolbarModelForwardsLicenceAndExportNotices()
    {
        var events = CreateEvents();
        var commands = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
        Fake<ILicenseChecker> licence = Fake<ILicenseChecker>.Create();
        Fake<IHintExecutor> hints = Fake<IHintExecutor>.Create();
        var model = new TopToolbarModel(events, licence.Object, hints.Object);
        var notices = new List<string>();
        model.UserChanged = () => notices.Add("user");
        model.IsLiteVersionChanged += isLite => notices.Add($"lite {isLite}");
        model.ExportFinished = () => notices.Add("exported");

        // Licence changes are relayed to the model's own callbacks. An export that ends as
        // Cancelled still counts as finished and is passed to the hint executor once.
        licence.Raise("UserChanged", "someone");
        licence.Raise("IsLiteVersionChanged", true);
        events.GetEvent<ExportFinished>().Publish(ExportResultEnum.Cancelled);

        Assert.Equal(new[] { "user", "lite True", "exported" }, notices);
        Assert.Equal(1, hints.Count("ExportFinished"));
    }

    [Fact]
    public void ToolbarModelAppliesToThePluginAndAsksForTheSharePopup()
    {
        var events = CreateEvents();
        var commands = new DAMCommandMediatorContainer();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(commands);
        // A null hint executor is accepted when no export-finished event is published.
        var model = new TopToolbarModel(events, Fake<ILicenseChecker>.Create().Object, null);
        int exports = 0;
        commands.FilesCommands.ExportToPlugin.ActionExecute = () => exports++;
        var popups = new List<bool>();
        events.GetEvent<PopupShareExecuteEvent>().Subscribe(popups.Add);

        // ExportToPlugin runs the ExportToPlugin command, and ShowPopup publishes its argument on
        // PopupShareExecuteEvent.
        model.ExportToPlugin();
        model.ShowPopup(true);

        Assert.Equal(1, exports);
        Assert.Equal(new[] { true }, popups);
    }

    [Fact]
    public void UndoingTheFirstLuminosityCommitClearsTheMaskAndRedoReopensIt()
    {
        var luminosity = new Luminosity();
        luminosity.Model.BeginMasking();
        luminosity.Model.ApplyMask(Shadows, false);

        // Undoing the first commit has no earlier settings to return to, so the mask is reset and
        // reset is turned off.
        luminosity.Image.History.Undo();

        Assert.Equal(1, luminosity.Image.Composer.Count("ResetLuminosity"));
        Assert.False(luminosity.ResetEnabled.Last());

        // Redo reopens a stroke, the second StartStroke, reapplies Shadows and turns reset on
        // again.
        luminosity.Image.History.Redo();

        Assert.Equal(2, luminosity.Image.Composer.Count("StartStroke"));
        Assert.Equal((Shadows, false), luminosity.Image.LastAppended());
        Assert.True(luminosity.ResetEnabled.Last());

        luminosity.Model.ApplyMask(Highlights, false);
        // After the redo, undoing a later commit returns to Shadows without another reset, so the
        // reset count stays at 1.
        luminosity.Image.History.Undo();

        Assert.Equal(1, luminosity.Image.Composer.Count("ResetLuminosity"));
        Assert.Equal((Shadows, false), luminosity.Image.LastAppended());
    }

    [Fact]
    public void BeginMaskingOpensOneStrokeSeededWithDefaultSettings()
    {
        var luminosity = new Luminosity();

        luminosity.Model.BeginMasking();
        // The second BeginMasking opens no second stroke. The single stroke is seeded with default
        // settings as a preview.
        luminosity.Model.BeginMasking();

        Assert.Equal(1, luminosity.Image.Composer.Count("StartStroke"));
        Assert.Equal(1, luminosity.Image.Composer.Count("AppendLuminosity"));
        Assert.Equal((default(LuminositySettings), true), luminosity.Image.LastAppended());
    }

    [Fact]
    public void PickingWithoutValidLevelsOrWithoutALayerChangesNothing()
    {
        var luminosity = new Luminosity();
        // Equal bounds (0.5, 0.5) are not valid levels, so the first pick reports and appends
        // nothing.
        luminosity.Image.Composer.Returns("CalculateLuminosityBrackets", new LuminositySettings(0.5f, 0.5f));

        luminosity.Model.CalculateLuminositySettings(new IntPoint(1, 1));
        luminosity.Image.Composer.Returns("CurrentLayer", null);
        // With no current layer, the model does not even ask for brackets, so the brackets count
        // stays at 1.
        luminosity.Model.CalculateLuminositySettings(new IntPoint(1, 1));

        Assert.Equal(1, luminosity.Image.Composer.Count("CalculateLuminosityBrackets"));
        Assert.Empty(luminosity.Changed);
        Assert.Equal(0, luminosity.Image.Composer.Count("AppendLuminosity"));
    }

    [Fact]
    public void LocalHistoryRecordsOnlyWhileOpenAndDropsItsStepsWhenFinished()
    {
        var history = new LuminosityHistoryManager();
        var done = new List<string>();

        // Outside a local history, RecordAction runs the redo action at once but keeps no step, so
        // Undo is false.
        history.RecordAction(() => done.Add("redo outside"), () => done.Add("undo outside"));
        Assert.False(history.Undo());

        history.StartLocalHistory();
        // Inside a local history, RecordActionWithoutExecute stores the step without running it.
        // FinishLocalHistory drops the step, so Undo is again false.
        history.RecordActionWithoutExecute(() => done.Add("redo"), () => done.Add("undo"));
        history.FinishLocalHistory();

        Assert.False(history.Undo());
        Assert.Equal(new[] { "redo outside" }, done);
        // A null redo action is refused with ArgumentNullException.
        Assert.Throws<ArgumentNullException>(() => history.RecordAction(null, () => { }));
    }

    [Fact]
    public void LayerChangeMakesTheMaskingOverlayWaitForNewResults()
    {
        var image = new Image();
        MaskingAnimationModel model = CreateMaskingAnimation(image, MaskingType.Human);
        model.OnNavigateTo();
        // The object result hides the overlay. A later layer change shows it again until a new
        // result arrives.
        image.Composer.Raise("HasAiObjectObtained", true);

        image.Storage.Raise("CurrentLayerChanged", new CurrentLayerChangedEventArgs());

        Assert.True(model.GetIsAnimationVisible());
    }

    [Fact]
    public void LeavingKeepsObjectResultsButDropsSmartAndLuminosityResults()
    {
        var image = new Image();
        MaskingAnimationModel model = CreateMaskingAnimation(image, MaskingType.AI);
        model.OnNavigateTo();
        image.Composer.Raise("AiMaskingObtained", new List<AIMaskingObject>());
        // The type is switched before leaving, so the second visit waits for the luminosity result
        // rather than an AI one.
        image.Settings.MaskingButtonType = MaskingType.Luminosity;
        model.OnNavigateFrom(NavigationToViewEnum.Masking);
        model.OnNavigateTo();
        image.Composer.Raise("LuminosityMaskInitialized", true);

        model.OnNavigateFrom(NavigationToViewEnum.Masking);
        // Subscribed only after leaving, so the list shows that the visibility reads below publish
        // nothing.
        List<bool> zoom = image.Published<ZoomEnabled>();
        image.Settings.MaskingButtonType = MaskingType.AI;
        // After leaving, the AI result is kept and no overlay shows, while the luminosity result
        // is dropped and the overlay would show again.
        bool isAiVisible = model.GetIsAnimationVisible();
        image.Settings.MaskingButtonType = MaskingType.Luminosity;

        Assert.False(isAiVisible);
        Assert.True(model.GetIsAnimationVisible());
        // Leaving unsubscribes from both result events on the composer.
        Assert.False(image.Composer.Handles("AiMaskingObtained"));
        Assert.False(image.Composer.Handles("LuminosityMaskInitialized"));
        Assert.Empty(zoom);
    }

    [Fact]
    public void NoMaskingInstrumentOrAnUnlistedTypeShowsNoOverlay()
    {
        var image = new Image();
        List<bool> zoom = image.Published<ZoomEnabled>();
        MaskingAnimationModel model = CreateMaskingAnimation(image, MaskingType.Brush);

        // The Brush type is not one that waits for a result, so no overlay shows. With no masking
        // instrument, none shows either, and zoom is never published.
        model.OnNavigateTo();
        bool isBrushVisible = model.GetIsAnimationVisible();
        image.Instruments.Returns("CurrentMaskingInstrument", null);
        model.OnNavigateTo();

        Assert.False(isBrushVisible);
        Assert.False(model.GetIsAnimationVisible());
        Assert.Empty(zoom);
    }

    [Fact]
    public void SplitCompareStaysOffWhenLeavingForAdjustmentLayerMasking()
    {
        var image = new Image();
        List<bool> zoom = image.Published<ZoomEnabled>();
        List<bool> splitCompare = image.Published<SplitCompareEnabled>();

        // Leaving for adjustment-layer masking, without a visit first, turns zoom back on but
        // keeps split compare off.
        new AnimationModel(image.Events).OnNavigateFrom(NavigationToViewEnum.AdjustmentLayerMaskingView);

        Assert.Equal(new[] { true }, zoom);
        Assert.Equal(new[] { false }, splitCompare);
    }

    [Fact]
    public void OnboardingMasksTheToolbarAndNavigationKeepsItMasked()
    {
        var toolbar = new Toolbar();
        // The count is taken after construction, so the assert checks only the calls made by the
        // navigation.
        int states = toolbar.States.Count("SetState");

        // While onboarding, navigation does not call SetState. The toolbar reports every flag as
        // false and leaves share and full screen disabled.
        toolbar.Model.SetEnabledForOnboarding(true);
        toolbar.Events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Develop);

        Assert.Equal(states, toolbar.States.Count("SetState"));
        Assert.Equal(new[] { "catalog False", "panels False", "right panel modes False", "module Develop" }, toolbar.Notices);
        Assert.False(toolbar.Model.GetIsShareCanExecute());
        Assert.False(toolbar.Commands.ContentCommands.FullScreen.FunctionCanExecute());
    }

    [Fact]
    public void SelectionEnablesShareAndDevelopOnlyForAReachableStillImage()
    {
        var toolbar = new Toolbar();
        var selected = toolbar.Events.GetEvent<SelectedImageModelChanged>();

        // A reachable still image enables develop. A video or an image whose path is unreachable
        // disables it.
        selected.Publish(new SelectedImageChangedParameters(CreateImageModel(false, true)));
        selected.Publish(new SelectedImageChangedParameters(CreateImageModel(true, true)));
        selected.Publish(new SelectedImageChangedParameters(CreateImageModel(false, false)));
        bool shareWithImage = toolbar.Model.GetIsShareCanExecute();
        // A null selection adds no develop notice, so four publishes give three notices, but it
        // does disable share.
        selected.Publish(null);

        Assert.Equal(new[] { "develop True", "develop False", "develop False" }, toolbar.Notices);
        Assert.True(shareWithImage);
        Assert.False(toolbar.Model.GetIsShareCanExecute());
    }

    [Fact]
    public void AdjustersAreOffInProcessingModules()
    {
        var toolbar = new Toolbar();

        // The model asks for the current module on each call, so changing the reply between calls
        // changes the answer.
        toolbar.Navigation.Returns("GetCurrentModule", NavigationToViewEnum.AnimationView);
        bool inAnimation = toolbar.Model.GetAdjustersCommandCanExecute();
        toolbar.Navigation.Returns("GetCurrentModule", NavigationToViewEnum.Develop);

        Assert.False(inAnimation);
        Assert.True(toolbar.Model.GetAdjustersCommandCanExecute());
    }

    [Fact]
    public void PanelModeSwitchingNeedsGalleryImages()
    {
        var toolbar = new Toolbar();
        var added = toolbar.Events.GetEvent<GalleryImagesAdded>();

        // Only an update that carries images enables right-panel mode switching. A removal with no
        // images and a null argument both disable it.
        added.Publish(new ImagesUpdatedArgs(new[] { CreateImageModel(false, true) }, ImagesUpdateModeEnum.Replace));
        added.Publish(new ImagesUpdatedArgs(null, ImagesUpdateModeEnum.Remove));
        added.Publish(null);

        Assert.Equal(new[] { "right panel modes True", "right panel modes False", "right panel modes False" }, toolbar.Notices);
    }

    [Fact]
    public void BlockingOrAWebScreenDisablesTheToolbarUntilUnblocked()
    {
        var toolbar = new Toolbar();

        // Blocking and showing a web screen each disable the UI; unblocking and hiding the screen
        // enable it again.
        toolbar.Events.GetEvent<BlockUI>().Publish();
        toolbar.Events.GetEvent<UnblockUI>().Publish();
        toolbar.Events.GetEvent<ShowWebScreen>().Publish(WebScreenType.Feedback);
        toolbar.Events.GetEvent<HideWebScreen>().Publish();

        Assert.Equal(new[] { "ui False", "ui True", "ui False", "ui True" }, toolbar.Notices);
    }

    [Fact]
    public void PanelsViewButtonIsHiddenInPluginMode()
    {
        var toolbar = new Toolbar(isPluginMode: true);

        // Plugin mode keeps the panels-view button hidden even though the scripted SetState sets
        // it visible for Develop.
        toolbar.Events.GetEvent<NavigationToModuleEvent>().Publish(NavigationToViewEnum.Develop);

        Assert.Contains("panels False", toolbar.Notices);
        Assert.DoesNotContain("panels True", toolbar.Notices);
    }

    [Fact]
    public void OnlyAClosedPopupIsReportedAsTheSharePopupClosing()
    {
        var events = CreateEvents();
        CommandMediatorContainer.Instance.RegisterMediatorContainer(new DAMCommandMediatorContainer());
        var model = new TopToolbarModel(events, Fake<ILicenseChecker>.Create().Object, null);
        int closed = 0;
        model.PopupShareClosed = () => closed++;

        // An enable change that carries a popup control is not counted. Only the null one reports
        // that the share popup closed.
        events.GetEvent<PopupEnableChangedEvent>().Publish(Fake<IEffectPopupControl>.Create().Object);
        events.GetEvent<PopupEnableChangedEvent>().Publish(null);

        Assert.Equal(1, closed);
    }
}
