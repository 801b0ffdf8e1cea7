/*
 * Abstract base for sky filters that caches whether the filter is applicable and tells listeners
 * when that changes. While the filter panel is open, detection, composer and composer-loading
 * events from the image composer storage each run CheckHasSky. CheckHasSky queues the cached-flag
 * update on the dispatcher and calls OnHasSkyChanged at once. CanEnableFilter and
 * GetFilterApplicable report the cached flag. Handlers are added in NavigateToFilterPanel and
 * removed in NavigateFromFilterPanel, so calls to the two should alternate.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Common.Extensions;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;
using System;

namespace BravoRix.Filters.Models.Filters.Sky;

public abstract class SkyFilterModel : TextureFilterModel
{
    private IImageComposerStorage _composerStorage;
    /// <summary>
    /// Starts false, so the filter cannot be enabled until the first dispatched update has run.
    /// </summary>
    private bool _hasSky;

    public override event Action<bool>? FilterApplicableChanged;

    public override bool CanEnableFilter => _hasSky;
    protected IDispatcher Dispatcher { get; }

    protected SkyFilterModel(IFilterDTO filter, IEffectsFactory effectsFactory, IDispatcher dispatcher,
        IEditsManager editsManager, IMaskManager maskManager, IImageComposerStorage composerStorage,
        IFiltersAvailabilityProvider filtersAvailabilityProvider, IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider)
        : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        _composerStorage = composerStorage;
        Dispatcher = dispatcher;
    }

    public override void NavigateToFilterPanel()
    {
        base.NavigateToFilterPanel();

        _composerStorage.DetectionChanged += OnDetectionChanged;
        _composerStorage.ComposerChanged += OnComposerChanged;
        _composerStorage.ComposerLoading += OnComposerLoading;

        CheckHasSky();
    }

    public override void NavigateFromFilterPanel()
    {
        base.NavigateFromFilterPanel();

        _composerStorage.DetectionChanged -= OnDetectionChanged;
        _composerStorage.ComposerChanged -= OnComposerChanged;
        _composerStorage.ComposerLoading -= OnComposerLoading;
    }

    private void OnComposerChanged(IImageComposer? composer)
    {
        CheckHasSky();
    }

    private void OnComposerLoading()
    {
        CheckHasSky();
    }

    private void OnDetectionChanged()
    {
        CheckHasSky();
    }

    private void CheckHasSky()
    {
        // The value is fixed at true. The first check flips the cached flag from false to true,
        // and later checks leave it as it is.
        bool hasSky = true;
        Dispatcher.InvokeAsync(() => RaiseIsApplicableChanged(hasSky)).DontAwait();
        // Runs synchronously, so a subclass gets the new value before the queued update has
        // written _hasSky.
        OnHasSkyChanged(hasSky);
    }

    protected virtual void OnHasSkyChanged(bool hasSky)
    {
    }

    protected override bool GetFilterApplicable()
    {
        return _hasSky;
    }

    private void RaiseIsApplicableChanged(bool hasSky)
    {
        // The equality guard keeps repeated detection or composer events from raising
        // FilterApplicableChanged again with the same value.
        if (_hasSky != hasSky)
        {
            _hasSky = hasSky;
            FilterApplicableChanged?.Invoke(hasSky);
        }
    }
}
