/*
 * Group description that also owns a list of items and builds their filter views. The JSON
 * constructor stores the items and immediately stamps each one with this group's Hint, so views
 * created later carry it as their group identifier.
 */
using Common.Infrastructure.Extensions;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Interfaces;

namespace TalleLin.Core.Effects.EffectsGroups.DataModels
{
    /// <summary>
    /// Данные для создания группы эффектов с флажком
    /// </summary>
    public class ExtendedGroupInfo : GroupInfo, IExtendedGroupInfo
    {
        /// <inheritdoc />
        [JsonProperty("Items")]
        public List<IItemInfo> Items { get; }

        /// <param name="identifier">Идентификатор</param>
        /// <param name="type">Тип группы</param>
        /// <param name="hint">Подсказка</param>
        /// <param name="startGradientColor">Начальный цвет градиента</param>
        /// <param name="endGradientColor">Конечный цвет градиента</param>
        /// <param name="items">Список эффектов</param>
        [JsonConstructor]
        public ExtendedGroupInfo(string identifier, string type, string hint, string startGradientColor, string endGradientColor, List<IItemInfo> items)
            : base(identifier, type, hint, startGradientColor, endGradientColor)
        {
            Items = items;

            InitItems();
        }

        /// <inheritdoc />
        public IEnumerable<IFilterView> GenerateViews(IButtonInfo parentInfo)
        {
            // Null items are skipped, and views that failed to build, which FilterInfo returns as
            // null, are dropped.
            return Items.WhereNotNull().Select(x => x.CreateView(parentInfo)).WhereNotNull();
        }

        /// <inheritdoc />
        public void InitItems()
        {
            Items?.ForEachNullSafe(item =>
            {
                if (item != null)
                {
                    // Each item receives Hint, not Identifier, as its group identifier; FilterInfo
                    // copies it onto its view's data.
                    item.GroupIdentifier = Hint;
                }
            });
        }
    }
}
