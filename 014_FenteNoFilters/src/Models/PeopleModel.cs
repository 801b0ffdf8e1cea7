using System;
using Common.Core.Models.Instruments;
using Common.Infrastructure.Enums;
using Prism.Events;
using Common.Infrastructure.Interfaces.Filters;

namespace FenteNo.Filters.Models
{
    /// <summary>
    /// Модель инструмента Портретные улучшения
    /// </summary>
    public class PeopleModel(
        FilterType filterType,
        IFiltersAvailabilityProvider filtersAvailabilityProvider,
        IEventAggregator eventAggregator,
        IDescriptionInfoProvider descriptionInfoProvider) : BaseInstrumentModel(
        filterType, filtersAvailabilityProvider, eventAggregator, descriptionInfoProvider)
    {
        /// <summary>
        /// Событие, срабатывающее при обновлении слоя текущего инструмента в логике инструмента
        /// </summary>
        public event Action<string>? PeopleLayerUpdated;

        /// <summary>
        /// Событие, срабатывающее при принудительном обновлении всех слоёв
        /// </summary>
        public event Action? AllLayersUpdated;

        /// <summary>
        /// This tool exposes no edit id of its own.
        /// </summary>
        public override string EditId => string.Empty;

        /// <summary>
        /// Вызывает событие обновления слоя в логике инструмента
        /// </summary>
        public void UpdateLayerState(string layerId)
        {
            // Only forwards the layer id to subscribers. With none attached, the call does
            // nothing.
            PeopleLayerUpdated?.Invoke(layerId);
        }

        /// <summary>
        /// Вызывает событие принудительного обновления всех слоёв
        /// </summary>
        public void UpdateAllPeopleLayers()
        {
            AllLayersUpdated?.Invoke();
        }
    }
}
