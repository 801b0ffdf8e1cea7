/*
 * Button description whose Items hides the base list and holds group descriptions instead of edit
 * entries.
 */
using System.Collections.Generic;

namespace FenteNo.Filters.DataModels.PanelItems
{
    public interface IExtendedButtonInfo : IButtonInfo
    {
        List<IExtendedGroupInfo> Items { get; }
    }
}
