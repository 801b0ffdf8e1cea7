/*
 * Bokeh filter that can be turned on only while the current image composer's active layer is its
 * base layer. When that condition fails, a translated hint is shown at the top of the panel. The
 * conditional-enable base calls GetEnabledCondition whenever the composer, detection or current
 * layer changes. This class overrides CheckFilterIsEnabled so it can set the hint's visibility
 * before the base queues the new enabled state. Masking and split compare are turned off, and the
 * brush settings start as bokeh brush settings.
 */
using System.Collections.Generic;
using Common.Brush.ViewModels;
using Common.Core;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces.ImageView;
using Common.Core.Models.Instruments.Settings;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Filters;
using Common.Localizer.Helpers;
using CyraTo;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Interfaces;
using FenteNo.Filters.Models;
using FenteNo.Filters.ViewModels.Base;

namespace BravoRix.Filters.Models.Filters;

public class BokehFilterModel : ConditionalEnabledFilterModel
{
    /// <summary>
    /// The text is passed through Translate once, in the constructor, so the hint keeps the wording
    /// translated at construction time.
    /// </summary>
    private const string HintMessage = "Portrait Bokeh is available only in Full image layer";

    private readonly HintViewModel? _hint;
    private readonly IBrushStateReporter _brushStateReporter;
    private readonly EffectModel? _amount;
    private readonly IImageComposerStorage? _composerStorage;
    private readonly IBrushHistoryManager _brushHistoryManager;

    public override bool IsMaskingEnabled => false;

    public override bool AllowsSplitCompare => false;

    protected override InstrumentBrushSettings Settings { get; set; } = new BokehBrushSettings();

    public BokehFilterModel(IFilterDTO filter,
        IEffectsFactory? effectsFactory,
        PaintBrushSettingsViewModel brushSettingsViewModel,
        IDispatcher dispatcher,
        IBrushStateReporter brushStateReporter,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IImageComposerStorage? composerStorage,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IBrushHistoryManager brushHistoryManager,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, composerStorage, dispatcher, editsManager, maskManager, filtersAvailabilityProvider,
            eventAggregator, descriptionInfoProvider)
    {
        _brushStateReporter = brushStateReporter;
        _amount = GetEffect("Amount");
        _composerStorage = composerStorage;
        _brushHistoryManager = brushHistoryManager;

        _hint = new HintViewModel(HintMessage.Translate());
    }

    /// <summary>
    /// Returns false when there is no composer storage or it has no current composer. Otherwise it
    /// returns true only when the current layer and the base layer are equal by ==.
    /// </summary>
    protected override bool GetEnabledCondition()
    {
        var composer = _composerStorage?.CurrentImageComposer;
        return composer != null && composer.CurrentLayer == composer.BaseLayer;
    }

    public override List<IFilterItem> GetFilterItems()
    {
        var filterItems = base.GetFilterItems();

        // Index 0 puts the hint above every item the base returns. The null-forgiving operator
        // relies on the constructor always creating _hint.
        filterItems.Insert(0, _hint!);

        return filterItems;
    }

    protected override void CheckFilterIsEnabled()
    {
        var isEnabled = GetEnabledCondition();

        // The hint is updated synchronously here, while the base only posts the enabled state to
        // the dispatcher, so the hint can change before CanEnableFilter does. The condition is
        // evaluated twice per check: once here and once in the base.
        _hint!.IsVisible = !isEnabled;

        base.CheckFilterIsEnabled();
    }
}
