/*
 * Filter model that relays state changes to its listeners. The constructor subscribes to the edits
 * manager's PresetAdded and to the composer storage's composer and current-layer changes. The last
 * two are re-raised with this model as sender. A preset being added and a call to SetEditModel
 * both run OnIsRawValidating, which raises HeaderChanged. Dispose detaches all three handlers, and
 * that is what releases the model from those publishers.
 */
using Common.Infrastructure.ApplicationEnvironment;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Filters.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Events.EventArgs;
using Common.Infrastructure.Helpers;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Composer;
using Common.Infrastructure.ImageProcessing.Layers;
using Prism.Events;
using FenteNo.Filters.Edits;
using System;
using Common.Infrastructure.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing.Layers.Edits;

namespace FenteNo.Filters.Models.Filters
{
    public class RAWFilterModel : FilterModel
    {
        private readonly IEditsManager _editsManager;
        private readonly FilterType _filterType;
        private readonly IImageComposerStorage _composerStorage;

        public event Action HeaderChanged;
        public event EventHandler<IImageComposer> ComposerChanged;
        public event EventHandler<CurrentLayerChangedEventArgs> CurrentLayerChanged;

        /// <summary>
        /// Masking is offered only when the base reports the filter as not raw.
        /// </summary>
        public override bool IsMaskingEnabled => !IsFilterRaw;

        /// <summary>
        /// Reads from whichever composer is current at call time; returns 0 when there is none.
        /// </summary>
        public float ImageISO => _composerStorage.CurrentImageComposer?.ISO ?? 0;

        public RAWFilterModel(
            IFilterDTO filter,
            IEffectsFactory effectsFactory,
            IDispatcher dispatcher,
            IEditsManager editsManager,
            IMaskManager maskManager,
            IImageComposerStorage composerStorage,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IEventAggregator eventAggregator,
            IDescriptionInfoProvider descriptionInfoProvider
        )
            : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            _filterType = filter.FilterType;
            _composerStorage = composerStorage;
            _editsManager = editsManager;

            _editsManager.PresetAdded += OnPresetAdded;
            _composerStorage.ComposerChanged += OnComposerChanged;
            _composerStorage.CurrentLayerChanged += OnCurrentLayerChanged;
        }

        private void OnComposerChanged(IImageComposer composer) => ComposerChanged?.Invoke(this, composer);

        private void OnCurrentLayerChanged(CurrentLayerChangedEventArgs args) => CurrentLayerChanged?.Invoke(this, args);

        /// <summary>
        /// Reads IsFilterRaw from the edits manager, whereas IsEditRaw returns the base model's own
        /// IsFilterRaw.
        /// </summary>
        public bool GetIsRawMode()
        {
            return _editsManager.IsFilterRaw;
        }

        private void OnPresetAdded()
        {
            // The layer is null when no composer is current.
            OnIsRawValidating(_composerStorage.CurrentImageComposer?.CurrentLayer);
        }

        public bool IsEditRaw()
        {
            return IsFilterRaw;
        }

        public override void SetEditModel(IEditModel editModel, ILayerModel layerModel)
        {
            // The base runs first, so header listeners react after the new edit model is in place.
            base.SetEditModel(editModel, layerModel);

            OnIsRawValidating(layerModel);
        }

        /// <summary>
        /// Override point that receives the layer; this version ignores it and only raises
        /// HeaderChanged.
        /// </summary>
        protected virtual void OnIsRawValidating(ILayerModel layerModel)
        {
            HeaderChanged?.Invoke();
        }

        public override void StartExpand()
        {
            base.StartExpand();
        }

        public override void StartCollapse()
        {
            base.StartCollapse();
        }

        public override void Dispose()
        {
            base.Dispose();

            _editsManager.PresetAdded -= OnPresetAdded;
            _composerStorage.ComposerChanged -= OnComposerChanged;
            _composerStorage.CurrentLayerChanged -= OnCurrentLayerChanged;
        }
    }
}
