/*
 * Base class for filters whose availability depends on the current image composer. While the
 * filter panel is open, it listens to four composer-storage events. Each event, like a new DTO,
 * runs CheckFilterIsEnabled, which evaluates the subclass's GetEnabledCondition and posts the
 * result to the dispatcher. The posted callback stores the result in _isEnabled and raises
 * FilterApplicableChanged only when the value differs. CanEnableFilter and GetFilterApplicable
 * both read that cached value.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;

namespace BravoRix.Filters.Models.Filters;

public abstract class ConditionalEnabledFilterModel : FilterModel
{
    private readonly IDispatcher _dispatcher;

    private readonly IImageComposerStorage? _composerStorage;

    /// <summary>
    /// Cached result of the last dispatched check. It starts false, so the filter reports itself
    /// unavailable until the first posted callback runs.
    /// </summary>
    private bool _isEnabled;

    public override event Action<bool>? FilterApplicableChanged;

    public override bool CanEnableFilter => _isEnabled;

    public ConditionalEnabledFilterModel(IFilterDTO filter,
        IEffectsFactory? effectsFactory,
        IImageComposerStorage? composerStorage,
        IDispatcher dispatcher,
        IEditsManager editsManager,
        IMaskManager maskManager,
        IFiltersAvailabilityProvider? filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator,
            descriptionInfoProvider)
    {
        _composerStorage = composerStorage;
        _dispatcher = dispatcher;
    }

    public override void NavigateToFilterPanel()
    {
        base.NavigateToFilterPanel();

        // Handlers stay attached only between this call and NavigateFromFilterPanel. The two calls
        // must alternate, because a second entry without leaving attaches every handler again.
        _composerStorage!.DetectionChanged += OnDetectionChanged;
        _composerStorage.ComposerChanged += OnComposerChanged;
        _composerStorage.ComposerLoading += OnComposerLoading;
        _composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;

        // The immediate check picks up any layer or composer change that happened while the
        // handlers were detached.
        CheckFilterIsEnabled();
    }

    public override void NavigateFromFilterPanel()
    {
        base.NavigateFromFilterPanel();

        _composerStorage!.DetectionChanged -= OnDetectionChanged;
        _composerStorage.ComposerChanged -= OnComposerChanged;
        _composerStorage.ComposerLoading -= OnComposerLoading;
        _composerStorage.CurrentLayerChanged -= OnCurrentLayerChanged;
    }

    protected override void SetDTO(IFilterDTO filter)
    {
        base.SetDTO(filter);

        CheckFilterIsEnabled();
    }

    private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs obj)
    {
        CheckFilterIsEnabled();
    }

    private void OnComposerChanged(IImageComposer composer)
    {
        CheckFilterIsEnabled();
    }

    private void OnComposerLoading()
    {
        CheckFilterIsEnabled();
    }

    protected override bool GetFilterApplicable()
    {
        return _isEnabled;
    }

    protected virtual void CheckFilterIsEnabled()
    {
        var isEnabled = GetEnabledCondition();

        // The condition is read on the calling thread. The state change and the event run later
        // through the dispatcher and are not awaited, so this method returns before _isEnabled
        // changes.
        _dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(isEnabled)).DontAwait();
    }

    private void RaiseIsApplicableChanged(bool result)
    {
        // Example: two checks that both yield true raise the event once, because the second finds
        // _isEnabled already true and does nothing.
        if (_isEnabled != result)
        {
            _isEnabled = result;
            FilterApplicableChanged?.Invoke(_isEnabled);
        }
    }

    private void OnDetectionChanged()
    {
        CheckFilterIsEnabled();
    }

    /// <summary>
    /// Subclasses report whether the filter can be used right now. It is called from SetDTO, from
    /// panel entry and from each composer-storage handler.
    /// </summary>
    protected abstract bool GetEnabledCondition();
}
