/*
 * Describes one panel item by its filter type and group identifier, and creates its view for a
 * parent button description.
 */
using FenteNo.Filters.Interfaces;
using Common.Infrastructure.Enums;

namespace FenteNo.Filters.DataModels.PanelItems
{
    public interface IItemInfo
    {
        FilterType Identifier { get; set; }

        string GroupIdentifier { get; set; }

        IFilterView CreateView(IButtonInfo parentInfo);
    }
}
