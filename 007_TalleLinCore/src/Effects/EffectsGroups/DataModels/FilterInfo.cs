using System;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics.Loggers;
using Newtonsoft.Json;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;
using TalleLin.Core.Effects.JsonConverters;

namespace TalleLin.Core.Effects.EffectsGroups.DataModels
{
    /// <summary>
    /// Данные для создания кнопок эффектов
    /// </summary>
    public class FilterInfo : IItemInfo
    {
        /// <summary>
        /// Фабрика фильтров
        /// </summary>
        [JsonIgnore]
        public IFiltersFactory FiltersFactory { get; set; }

        /// <summary>
        /// Identifier of group which contains this filter
        /// </summary>
        [JsonIgnore]
        public string GroupIdentifier { get; set; }

        /// <inheritdoc />
        [JsonConverter(typeof(EnumConverter<FilterType>))]
        public FilterType Identifier { get; set; }

        /// <inheritdoc />
        public IFilterView CreateView(IButtonInfo parentInfo)
        {
            // Stays null if creation fails, so callers must accept a null view.
            IFilterView filterView = null;
            try
            {
                // Throws and is logged below when FiltersFactory is unset or the view has no Data.
                filterView = FiltersFactory.GetOrCreateView(Identifier, parentInfo);
                // Set on every call, so a view shared by several groups keeps the group of the
                // latest caller.
                filterView.Data.GroupIdentifier = GroupIdentifier;
            }
            catch (Exception e)
            {
                // Теоретически можем дойти до сюда, если при создании DI контейнера не было найдено таких эффектов в списке
                Log.Error($"Can't create view for {Identifier}", e);
            }

            return filterView;
        }
    }
}
