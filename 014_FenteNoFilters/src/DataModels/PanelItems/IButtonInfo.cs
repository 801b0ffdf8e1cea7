/*
 * Describes one edit-panel button: its type, hint, name, masking and tools flags, the edit entries
 * it holds and a people-edits group index. Create builds the button's tab through the given tab
 * factory.
 */
using System.Collections.Generic;
using Common.Infrastructure.Enums;
using FenteNo.Filters.Tabs;
using FenteNo.Filters.Tabs.Buttons;

namespace FenteNo.Filters.DataModels.PanelItems
{
    public interface IButtonInfo
    {
        ButtonType Identifier { get; }

        string Hint { get; }

        string Name { get; }

        bool MaskingAvailable { get; }
        
        bool IsToolsTab { get; }

        List<EditInfo> Items { get; }

        int PeopleEditsGroupIndex { get; }

        ITabButton<IEditTabViewModel> Create(IFiltersTabsFactory tabsFactory);
    }
}
