/*
 * Builds filter DTO trees from the adjustment-layer info that the injected filters info returns
 * for a filter type. CreateFilter looks the info up and returns null when there is none. Otherwise
 * CreateFilterDTO builds the root with layer id 0 and recurses through Child. Each node gets its
 * layer's effect groups, its effects regrouped by name, and sub-filters built from its children.
 */
namespace FenteNo.RightPanel.Filters
{
#pragma warning disable SA1649
using System.Collections.Generic;
using System.Linq;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common.Collections;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Extensions;
using Unity;

    /// <inheritdoc />
    public class FiltersDTOFactory : IFiltersDTOFactory
    {
        private readonly IFiltersInfo _filtersInfo;

        /// <summary>
        /// Initializes a new instance of the <see cref="FiltersDTOFactory"/> class.
        /// </summary>
        /// <param name="filtersInfo">Information about filters.</param>
        [InjectionConstructor]
        public FiltersDTOFactory(IFiltersInfo filtersInfo)
        {
            this._filtersInfo = filtersInfo;
        }

        /// <inheritdoc />
        public IFilterDTO CreateFilter(FilterType filterType)
        {
            return this.CreateFiltersGroupDTO(filterType);
        }

        /// <inheritdoc />
        public string GetFilterNameOriginal(FilterType filterType)
        {
            // Falls back to the enum member's name when no info exists for the type or its
            // NameOriginal is null.
            return _filtersInfo.GetAdjustmentLayerInfo(filterType)?.NameOriginal
                ?? filterType.ToString();
        }

        private IFilterDTO CreateFiltersGroupDTO(FilterType filterType)
        {
            var info = this._filtersInfo.GetAdjustmentLayerInfo(filterType);

            if (info == null)
            {
                return null;
            }

            // The root always gets layer id 0; only nested filters get a non-zero parent id,
            // through the recursion below.
            return CreateFilterDTO(info, 0);
        }

        private static IFilterDTO CreateFilterDTO(AdjustmentLayerInfo layerInfo, uint layerId)
        {
            var effectsGroups = layerInfo.GetEffectsGroups();

            var filterDto = new FilterDTO(
                layerInfo.FilterType,
                layerInfo.Name,
                layerInfo.NameOriginal,
                effectsGroups,
                default,
                default,
                false,
                layerId)
            {
                Effects = CreateFilterEffectsList(layerInfo.GetAllEffects())
            };

            // A null Child leaves SubFilters null rather than empty. Each child gets this DTO's ID
            // as its layerId, so the tree is built depth-first down to the leaves.
            filterDto.SubFilters = layerInfo.Child?
                .Select(x => CreateFilterDTO(x, filterDto.ID)).ToExtendedReadOnly();

            return filterDto;
        }

        private static List<IEffectDTO> CreateFilterEffectsList(List<IEffectDTO> infoEffectDTO)
        {
            var outEffects = new List<IEffectDTO>();

            // GroupBy keeps the order in which each name first appears, so the output puts
            // same-named effects next to each other. For example, A1, B1, A2 becomes A1, A2, B1.
            var infoEffectsGroup = infoEffectDTO
                .GroupBy(p => p.EffectName, x => x);

            foreach (var item in infoEffectsGroup)
            {
                var outList = new List<IEffectDTO>();

                foreach (var effect in item)
                {
                    var effectDTO = (IEffectDTO)effect.Clone();
                    outList.Add(effectDTO);
                }

                outEffects.AddRange(outList);
            }

            return outEffects;
        }
    }
}
