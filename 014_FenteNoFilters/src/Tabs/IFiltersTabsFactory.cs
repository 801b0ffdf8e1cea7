/*
 * Creates the tab button for an edit tab from a button description.
 */
using FenteNo.Filters.DataModels.PanelItems;
using FenteNo.Filters.Tabs.Buttons;

namespace FenteNo.Filters.Tabs
{
    public interface IFiltersTabsFactory
    {
        ITabButton<IEditTabViewModel> CreateEditsButton(IButtonInfo buttonInfo);
    }
}
