/*
 * Runs the RAW develop filter and adds one rule to raw validation. Temperature and Tint of the raw
 * develop effect are enabled only when the edit is not RAW or the layer is not monochrome. The
 * base validation runs after that.
 */
using Common.Filters.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Core.Interfaces;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Interfaces;
using Prism.Events;
using FenteNo.Filters.Edits;
using Common.Infrastructure.Interfaces.Filters;

namespace FenteNo.Filters.Models.Filters
{
    /// <summary>
    /// Модель фильтра основной обработки сырья
    /// </summary>
    public class DevelopFilterModel : RAWFilterModel
    {
        private readonly IImageComposerStorage _composerStorage;

        public DevelopFilterModel(
            IFilterDTO filter,
            IEffectsFactory effectsFactory,
            IDispatcher dispatcher,
            IEditsManager editsManager,
            IMaskManager maskManager,
            IImageComposerStorage composerStorage,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IEventAggregator eventAggregator,
            IDescriptionInfoProvider descriptionInfoProvider)
            : base(filter, effectsFactory, dispatcher, editsManager, maskManager, composerStorage, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
            _composerStorage = composerStorage;
        }

        /// <summary>
        /// Регистрация состояния сырья
        /// </summary>
        protected override void OnIsRawValidating(ILayerModel layerModel)
        {
            var _layer = layerModel;
            if (_layer is not null)
            {
                // Example: a RAW edit of a monochrome layer gives false and disables both sliders,
                // while a colour layer or a non-RAW edit gives true. A null layer skips this step,
                // but base validation still runs.
                var edit = !IsEditRaw() || !_layer.IsMonochrome;
                GetEffect("Temperature", "MIPLRawDevelopEffect")?.RaiseIsEnabledChanged(edit);
                GetEffect("Tint", "MIPLRawDevelopEffect")?.RaiseIsEnabledChanged(edit);
            }
            base.OnIsRawValidating(layerModel);
        }
    }
}
