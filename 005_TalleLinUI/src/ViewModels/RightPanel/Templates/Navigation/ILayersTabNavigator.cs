/*
 * Navigates layer tabs, and can also open one overlay filter's details and navigate back.
 */
using FenteNo.Filters.Tabs;
using TalleLin.UI.ViewModels.LeftPanel.Base;
using BravoRix.Filters.Models.Filters;

namespace TalleLin.UI.ViewModels.RightPanel.Templates.Navigation;
public interface ILayersTabNavigator : ITabNavigator<BaseLayersTabContent>
{
    void NavigateToOverlayDetails(OverlayFilterModel filter);

    void NavigateBack();
}
