/*
 * Customizes the generic filter model in two ways. The item list built by the base has its sixth
 * entry replaced by a BetweenBlockSize margin. The slider whose ParamName is "Distortion" gets a
 * GridSliderViewModel, while every other slider uses the base view model.
 */
using Common.Filters.Interfaces;
using FenteNo.Filters.Models.Effects;
using FenteNo.Filters.ViewModels;
using FenteNo.Filters.ViewModels.BaseEffects;
using FenteNo.Filters.ViewModels.Sliders;
using FenteNo.Filters.Interfaces;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.ImageProcessing;
using Common.Infrastructure.ImageProcessing.Layers;
using Prism.Events;
using FenteNo.Filters.Edits;
using Common.Infrastructure.Interfaces;
using System.Collections.Generic;
using Common.Infrastructure.Interfaces.Filters;

namespace FenteNo.Filters.Models.Filters
{
    public class OpticsFilterModel : FilterModel
    {
        /// <summary>
        /// Zero-based index into the base item list; the list must hold at least six items, or the
        /// assignment in GetFilterItems throws.
        /// </summary>
        private const int MarginPosition = 5;
        private const string DistortionParamName = "Distortion";

        public OpticsFilterModel(
            IFilterDTO filter,
            IEffectsFactory effectsFactory,
            IEditsManager editsManager,
            IMaskManager maskManager,
            IFiltersAvailabilityProvider filtersAvailabilityProvider,
            IEventAggregator eventAggregator,
            IDescriptionInfoProvider descriptionInfoProvider)
            : base(filter, effectsFactory, editsManager, maskManager, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
        {
        }

        public override List<IFilterItem> GetFilterItems()
        {
            var filterItems = base.GetFilterItems();

            // Replaces rather than inserts, so the item count and the positions of later items
            // stay as the base produced them.
            filterItems[MarginPosition] = new MarginItemViewModel(MarginItemsEnum.BetweenBlockSize);

            return filterItems;
        }

        public override SliderViewModel CreateSliderViewModel(ISliderEffectModel slider, LayerInfo layerInfo)
        {
            if (IsLensDistortion(slider))
            {
                return new GridSliderViewModel(slider, layerInfo);
            }

            return base.CreateSliderViewModel(slider, layerInfo);
        }

        private static bool IsLensDistortion(ISliderEffectModel sliderModel)
        {
            // String equality here is ordinal and case-sensitive, so only an exact "Distortion"
            // matches.
            return sliderModel.ParamName == DistortionParamName;
        }
    }
}
