/*
 * Drives effect-panel models directly, replacing their collaborators with SmallPartsTests.Fake
 * objects that record each call by member name and answer through Returns or Replies. Most tests
 * build one model, push it through its public methods, then check the calls the fakes recorded,
 * the model's properties, or what went out through an event aggregator or Trace. CreateCurve puts
 * a fresh container into the global IOContainer. The class sits in the "IOContainer" collection,
 * so xUnit runs it one test at a time with the other classes in that collection.
 */
using System.Diagnostics;
using BravoRix.Core.Filters.LogicalOperation;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Managers;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.DataModels.History;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Core.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.Interfaces.Instruments;
using Common.Infrastructure.Interfaces.Managers;
using Common.Infrastructure.Interfaces.Models;
using Common.Infrastructure.Interfaces.Plugin;
using Common.Settings;
using FenteNo.DAM.Core.Models;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.RightPanel.ViewModels.Tabs;
using FenteNo.Filters.Models.Effects;
using FenteNo.Instruments.ViewModels;
using FenteNo.RightPanel.Filters;
using FenteNo.RightPanel.Models;
using Unity;
using Xunit;

namespace Aperty.Tests;

/// <summary>
/// The effect panels' models that run without WPF: optional data with its undo and redo, the
/// effects' conditions, the collapser, the histogram, the erase button, the analytics of effect
/// use and fresh filter descriptions.
/// </summary>
[Collection("IOContainer")]
public class FiltersTests
{
    /// <summary>
    /// Builds a curve whose effect starts with the given points and with "start" as its
    /// optional-data info. The new model is bound to the fake filter and to the histories manager
    /// passed in.
    /// </summary>
    private static OptionalDataModel<List<float>> CreateCurve(SmallPartsTests.Fake<IFilterModel> filter, ILocalHistoriesManager histories, List<float> points)
    {
        var container = new UnityContainer();
        container.RegisterInstance(SmallPartsTests.Fake<IImageComposerStorage>.Create().Object);
        // IOContainer is global, so this replaces whatever container an earlier test initialised;
        // the fake storage is registered first, so it is already in place when the model is
        // constructed.
        IOContainer.Init(container);
        var effect = new EffectDTO { ParamName = "Curve", EffectName = "Curves", OptionalData = points, OptionalDataInfo = "start" };
        return new OptionalDataModel<List<float>>(filter.Object, effect, histories);
    }

    [Fact]
    public void OptionalDataIsUndoneAndRedoneOnlyForItsOwnEdit()
    {
        // The filter's EditId is "edit"; the history step recorded below is matched against it
        // when undone or redone.
        var filter = SmallPartsTests.Fake<IFilterModel>.Create().Returns("EditId", "edit");
        var histories = SmallPartsTests.Fake<ILocalHistoriesManager>.Create();
        var before = new List<float> { 0, 0, 1, 1 };
        var after = new List<float> { 0, 0.2f, 1, 1 };
        var curve = CreateCurve(filter, histories.Object, before);
        // Loads the effect's own data into the model, so the later edit has the starting list as
        // its old value.
        curve.UpdateModel(curve.EffectData);

        curve.UpdateValue(after);

        // With no local history started, UpdateValue gives the filter a
        // HistoryEffectOptionalParameter as the third argument of SetOptionalData, holding both
        // the new and the old list.
        var step = (HistoryEffectOptionalParameter)filter.Last("SetOptionalData")[2];
        Assert.Equal((after, before), (step.NewValue, step.OldValue));
        // A step replayed for a different edit id leaves the curve holding the very same list
        // instance it had before.
        step.UpdateDataModelAndView("another edit", before, "start");
        Assert.Same(after, curve.Value);
        step.UpdateDataModelAndView("edit", before, "start");
        Assert.Equal(before, curve.Value);
        Assert.Equal(1, filter.Count("UpdateEffect"));

        // Once a local history is running, the change goes to the histories manager's
        // AddSetOptionalParam and the filter gets a null step instead.
        histories.Returns("IsLocalHistoryStarted", true);
        curve.UpdateValue(after);
        Assert.Equal(1, histories.Count("AddSetOptionalParam"));
        Assert.Null(filter.Last("SetOptionalData")[2]);
    }

    [Fact]
    public void AnEffectIsDisabledByTheConditionOnItsNeighboursValues()
    {
        // The textual condition is parsed into the form QueryAll evaluates over effects keyed by
        // ParamName.
        string predicate = LogicalExpressionsParser.ParseToDictionaryExpression("(Mode.value = 0) || (Strength.hasChanges)");
        var mode = new EffectDTO { ParamName = "Mode", Value = 0 };
        var strength = new EffectDTO { ParamName = "Strength", Value = 0, Default = 0 };
        bool IsDisabled() => new IEffectDTO[] { mode, strength }.ToSafeIndexerDictionary(x => x.ParamName).ToQueryableObject().QueryAll(predicate);

        // Trace: Mode 0 makes it true; Mode 1 with Strength equal to its Default 0 makes it false;
        // Strength 3 differs from Default 0, so hasChanges makes it true again.
        Assert.True(IsDisabled());
        mode.Value = 1;
        Assert.False(IsDisabled());
        strength.Value = 3;
        Assert.True(IsDisabled());
        // With no Mode entry in the dictionary, the query yields false instead of throwing.
        Assert.False(new IEffectDTO[] { strength }.ToSafeIndexerDictionary(x => x.ParamName).ToQueryableObject()
            .QueryAll(LogicalExpressionsParser.ParseToDictionaryExpression("(Mode.value = 0)")));
    }

    [Fact]
    public void ExpandingAnInstrumentCollapsesTheOneOpenBefore()
    {
        var collapser = new InstrumentCollapser();
        var first = SmallPartsTests.Fake<ICollapsible>.Create();
        var second = SmallPartsTests.Fake<ICollapsible>.Create();
        var busy = new List<bool>();
        // Records IsBusy at the moment the first instrument is collapsed; one entry, true, means
        // it was collapsed once, while the collapser was busy.
        first.Replies["FastCollapse"] = _ => { busy.Add(collapser.IsBusy); return null; };

        collapser.CollapseLastExpandedAsync(first.Object);
        // Expanding the second instrument collapses the first; asking again for the same
        // instrument collapses nothing.
        collapser.CollapseLastExpandedAsync(second.Object);
        collapser.CollapseLastExpandedAsync(second.Object);

        Assert.Equal(new[] { true }, busy);
        Assert.False(collapser.IsBusy);
        Assert.Equal(0, second.Count("FastCollapse"));
        // The fast path collapses the instrument still open and leaves no masking instrument.
        collapser.FastCollapseLastExpanded();
        Assert.Equal(1, second.Count("FastCollapse"));
        Assert.Null(collapser.CurrentMaskingInstrument);
    }

    [Fact]
    public void TheHistogramCyclesItsChannelsOverTheRenderedImage()
    {
        // Two pixels (RGBA): a pure red one and a mid-grey one.
        var generator = new HistogramGenerator(new[] { 1f, 0f, 0f, 1f, 0.5f, 0.5f, 0.5f, 1f });
        var manager = SmallPartsTests.Fake<IHistogramManager>.Create();
        var fakeGenerator = SmallPartsTests.Fake<IHistogramGenerator>.Create();
        manager.Returns("HistogramGenerator", fakeGenerator.Object);
        // The model asks the manager for its generator, which records each channel it is asked to
        // draw.
        var model = new HistogramModel(manager.Object);
        // Init draws RGB first, then each SelectNextHistogram draws the next channel; after White
        // the cycle goes on with Red, not RGB.
        model.Init();

        for (int i = 0; i < 5; i++)
        {
            model.SelectNextHistogram();
        }

        Assert.Equal(new object[] { HistogramEnum.RGB, HistogramEnum.Red, HistogramEnum.Green, HistogramEnum.Blue, HistogramEnum.White, HistogramEnum.Red },
            fakeGenerator.Calls.Select(call => call.Args[0]));
        // The red pixel's 1.0 lands in red bin 255, and the grey pixel's 0.5 rounds into red bin
        // 128.
        Assert.Equal(1, generator.GetCounts(HistogramEnum.Red)[255]);
        Assert.Equal(1, generator.GetCounts(HistogramEnum.Red)[128]);
        // Green bin 0 holds the red pixel, whose green value is 0.
        Assert.Equal(1, generator.GetCounts(HistogramEnum.Green)[0]);
    }

    [Fact]
    public void TheEraseButtonShowsItsWorkUntilTheEraseIsFinished()
    {
        int erased = 0;
        // The erase action counts its runs; the third delegate reads that count.
        var button = new EraseButtonViewModel("Erase", () => erased++, () => erased == 0);

        button.ButtonCommand.Execute();

        // Executing runs the erase once, marks the button as removing and swaps its text while the
        // erase is in progress.
        Assert.Equal((1, true, "Erasing..."), (erased, button.IsRemoving, button.ButtonText));
        Assert.False(button.ButtonCommand.CanExecute());
        // Finishing the erase restores the text and clears the removing state; Init(true) sets the
        // removing state again directly.
        button.OnEraseFinished();
        Assert.Equal((false, "Erase"), (button.IsRemoving, button.ButtonText));
        button.Init(true);
        Assert.True(button.IsRemoving);
    }

    /// <summary>
    /// Collects every message written to Trace, so a test can count the analytics lines.
    /// </summary>
    private sealed class Messages : TraceListener
    {
        public List<string> Lines { get; } = new();

        public override void Write(string message) => Lines.Add(message);

        public override void WriteLine(string message) => Lines.Add(message);
    }

    [Fact]
    public void AnEffectsUseIsReportedOncePerImage()
    {
        var storage = SmallPartsTests.Fake<IImageComposerStorage>.Create().Returns("CurrentImageDocumentGuid", "image 1");
        var tracker = new EffectAnalyticsTracker(storage.Object);
        var effect = new EffectDTO { EffectName = "MIPLLensCorrectionEffect", ParamName = "Distortion" };
        var messages = new Messages();
        Trace.Listeners.Add(messages);
        try
        {
            // Two changes on "image 1" give one report, the change on "image 2" gives a second,
            // and the effect named "Unknown" adds none, for two lines containing "Analytics:" in
            // all.
            tracker.TrackEffectChange(effect, "10");
            tracker.TrackEffectChange(effect, "20");
            storage.Returns("CurrentImageDocumentGuid", "image 2");
            tracker.TrackEffectChange(effect, "30");
            tracker.TrackEffectChange(new EffectDTO { EffectName = "Unknown", ParamName = "X" }, "1");
        }
        finally
        {
            // Removed in finally, so a failing assertion does not leave the listener catching
            // later tests' trace output.
            Trace.Listeners.Remove(messages);
        }

        Assert.Equal(2, messages.Lines.Count(line => line.Contains("Analytics:")));
    }

    [Fact]
    public void AFreshFilterCopiesItsEffectsAndGivesItsIdToItsSubFilters()
    {
        var shared = new EffectDTO { ParamName = "Amount", EffectName = "E", Value = 5 };
        var child = new AdjustmentLayerInfo(null, null, "child", "Child", null, "Child", null, FilterType.Base, null, null,
            new List<IEffectDTO> { new EffectDTO { ParamName = "Inner", EffectName = "E" } }, null, null, null, null, null);
        var info = new AdjustmentLayerInfo(null, null, "bw", "Black & White", null, "Black & White", null, FilterType.Black_White, null, null,
            new List<IEffectDTO> { shared }, null, null, null, null, new List<AdjustmentLayerInfo> { child });
        var filtersInfo = SmallPartsTests.Fake<IFiltersInfo>.Create();
        // Only Black_White has layer info; every other type gets null.
        filtersInfo.Replies["GetAdjustmentLayerInfo"] = args => (FilterType)args[0] == FilterType.Black_White ? info : null;
        var factory = new FiltersDTOFactory(filtersInfo.Object);

        var filter = (FilterDTO)factory.CreateFilter(FilterType.Black_White);
        // Editing the new filter's effect leaves the shared template untouched, so the factory
        // copies effects rather than reusing them.
        filter.Effects[0].OptionalDataInfo = "changed";

        Assert.Null(shared.OptionalDataInfo);
        // The top filter keeps the layer's original name and has LayerId 0, while its sub-filter's
        // LayerId is the parent's ID.
        Assert.Equal(("Black & White", 0u), (filter.NameOriginal, filter.LayerId));
        Assert.Equal(filter.ID, ((FilterDTO)Assert.Single(filter.SubFilters)).LayerId);
        // The full list is the filter's own effects followed by those of its sub-filters.
        Assert.Equal(new[] { "Amount", "Inner" }, filter.GetFullListEffects().Select(effect => effect.ParamName));
        // With no layer info no filter is made, yet the original name falls back to the enum
        // member's name.
        Assert.Null(factory.CreateFilter(FilterType.Base));
        Assert.Equal("Base", factory.GetFilterNameOriginal(FilterType.Base));
    }

    [Fact]
    public void TheInfoTabWritesTheExifOfTheCurrentImage()
    {
        var storage = SmallPartsTests.Fake<IImageComposerStorage>.Create().Object;
        var button = SmallPartsTests.Fake<IButtonInfo>.Create().Returns("Name", "Info").Returns("Identifier", ButtonType.Info);
        // Every collaborator but the image is an empty fake; only the image's attributes reach the
        // tab's text.
        var info = new InfoTabViewModel(button.Object, SmallPartsTests.Fake<IFiltersFactory>.Create().Object, storage,
            SmallPartsTests.Fake<IInstrumentCollapser>.Create().Object, SmallPartsTests.Fake<IToolsFiltersTabStateReporter>.Create().Object,
            PhotoManagerTests.NoDispatcher, SmallPartsTests.Fake<IFiltersAvailabilityProvider>.Create().Object,
            SmallPartsTests.Fake<IRightPanelNavigationModel>.Create().Object, SmallPartsTests.Fake<IModeManager>.Create().Object,
            SmallPartsTests.Fake<IPluginHelper>.Create().Object, SmallPartsTests.Fake<IPluginManager>.Create().Object,
            new EffectAnalyticsTracker(storage), SmallPartsTests.Fake<ICommonSettings>.Create().Object);
        var image = SmallPartsTests.Fake<IDAMImageModel>.Create().Returns("GetFileName", "a.jpg").Returns("Size", 2048L)
            .Returns("ImageAttributesModel", new ImageAttributesModel
            {
                CameraName = "Canon", CameraModel = "Canon EOS R5", MinFocalLength = 24, MaxFocalLength = 70, FocalLength = 35,
                ISO = 100, Aperture = 2.8f, ShutterSpeed = 0.004,
            });

        info.OnCurrentImageChanged(image.Object);

        // 2048 bytes show as "2 KB" and the 24 to 70 focal range as "Lens: 24 - 70 mm".
        Assert.Equal(("a.jpg", "Canon EOS R5", "Lens: 24 - 70 mm", "2 KB"), (info.FileName, info.CameraName, info.LensName, info.FileSize));
        // A 0.004 s shutter shows as "1/250s", aperture 2.8 as "ƒ/2.8", and the exposure value as
        // "-".
        Assert.Equal(("100", "35", "ƒ/2.8", "1/250s", "-"), (info.ISO, info.FocalLength, info.Aperture, info.ShutterSpeed, info.ExposureValue));
    }

    [Fact]
    public void AMaskIsPastedOnlyAfterOneWasCopiedAndEachChangeIsPublished()
    {
        var composer = SmallPartsTests.Fake<IImageComposer>.Create();
        var storage = SmallPartsTests.Fake<IImageComposerStorage>.Create().Returns("CurrentImageComposer", composer.Object);
        var events = SmallPartsTests.CreateEvents();
        var published = new List<string>();
        events.GetEvent<Common.Core.Events.DocumentEvents.MaskChanged>().Subscribe(() => published.Add("changed"));
        events.GetEvent<Common.Core.Events.DocumentEvents.MaskCleared>().Subscribe(() => published.Add("cleared"));
        var masks = new MaskManager(storage.Object, events);

        // Pasting before any copy never reaches the composer, and CanPasteMask stays false.
        masks.PasteMask();
        Assert.False(masks.CanPasteMask());
        masks.FillMask();
        masks.CopyMask();
        masks.PasteMask();
        masks.SetShowMask(true);
        masks.ClearMask();

        // Every call from the fill onward reaches the composer in order; published gets three
        // change events and then one clear.
        Assert.Equal(new[] { "FillMask", "CopyMask", "PasteMask", "SetShowMask", "ClearMask" }, composer.Calls.Select(call => call.Member));
        Assert.Equal(new[] { "changed", "changed", "changed", "cleared" }, published);
        // Without a current composer nothing can be pasted, and clearing publishes nothing more,
        // leaving the count at 4.
        storage.Returns("CurrentImageComposer", null);
        Assert.False(masks.CanPasteMask());
        masks.ClearMask();
        Assert.Equal(4, published.Count);
    }
}
