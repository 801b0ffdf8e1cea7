using FenteNo.Filters.Interfaces;
using System.Collections.Generic;

namespace FenteNo.Filters.DataModels.PanelItems
{
    public interface IExtendedGroupInfo : IGroupInfo
    {
        List<IItemInfo> Items { get; }

        /// <summary>
        /// Генерация набора представлений
        /// </summary>
        /// <returns> Набор представлений </returns>
        IEnumerable<IFilterView> GenerateViews(IButtonInfo parentInfo);
    }
}
