/*
 * Keeps the Amount effect of a filter's panel in step with the image composer storage while that
 * panel is shown. Opening the panel subscribes to the storage's detection, composer and loading
 * events and runs CheckHasSky once; closing the panel removes the same three handlers. Each of
 * those events, like the first call, ends in CheckHasSky, which posts an IsEnabledChanged raise on
 * the Amount effect through the dispatcher.
 */
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.Interfaces.Filters;
using Prism.Events;
using FenteNo.Filters.Edits;
using FenteNo.Filters.Models;

namespace BravoRix.Filters.Models.Filters
{
    public class AIEnhanceFilterModel : FilterModel
    {
        private readonly IImageComposerStorage _composerStorage;
        private readonly EffectModel _skyEnhanceEffect;
        private readonly IDispatcher _dispatcher;

        public AIEnhanceFilterModel(
            IFilterDTO filter,
            IEffectsFactory effectsFactory,
            IDispatcher dispatcher,
            IEditsManager editsManager,
            IMaskManager maskManager,
            IImageComposerStorage composerStorage,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IEventAggregator eventAggregator,
            IDescriptionInfoProvider descriptionInfoProvider)
            : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            _composerStorage = composerStorage;

            // Looked up once at construction; if it is null, the raise in CheckHasSky is skipped.
            _skyEnhanceEffect = GetEffect("Amount");
            _dispatcher = dispatcher;
        }

        public override void NavigateToFilterPanel()
        {
            base.NavigateToFilterPanel();

            // Each += adds another handler, so every call here must be paired with
            // NavigateFromFilterPanel, or each event would run CheckHasSky more than once.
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

        private void OnComposerChanged(IImageComposer composer)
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
            // The flag is fixed at true, so every call passes true to RaiseIsEnabledChanged.
            var hasSky = true;
            // Queued through the dispatcher with InvokeAsync instead of raised inline, so the
            // method returns before the raise runs.
            _dispatcher.InvokeAsync(() =>
            {
                _skyEnhanceEffect?.RaiseIsEnabledChanged(hasSky);
            });
        }
    }
}
